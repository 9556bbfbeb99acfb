/*
 * Checks that QAManagerFactory.Instance is one shared object and that its managers keep the
 * properties read from a temporary ini file. The header and the commented LOG_FILE line are
 * skipped and values are trimmed. A plain manager is not transactional, the parameterless overload
 * gives an empty table, and a missing file throws FileNotFoundException.
 */
using System.Collections;
using System.IO;
using iAnywhere.QAnywhere.StandAloneClient;
using Xunit;

public class QAManagerFactoryTests
{
	[Fact]
	public void InstanceMakesManagersThatKeepTheirProperties()
	{
		QAManagerFactory factory = QAManagerFactory.Instance;
		Assert.Same(factory, QAManagerFactory.Instance);
		string ini = Path.GetTempFileName();
		File.WriteAllText(ini, "[client]\n; LOG_FILE=commented.log\nLOG_FILE = client.log\nRETRIES=5\n");
		QAManager manager = factory.CreateQAManager(ini);
		Assert.IsNotAssignableFrom<QATransactionalManager>(manager);
		Assert.Equal(new Hashtable { { "LOG_FILE", "client.log" }, { "RETRIES", "5" } }, ((QAManagerImpl)manager).Properties);
		Assert.Equal("5", ((QAManagerImpl)factory.CreateQATransactionalManager(ini)).Properties["RETRIES"]);
		Assert.Empty(((QAManagerImpl)factory.CreateQATransactionalManager()).Properties);
		Assert.IsAssignableFrom<QATransactionalManager>(factory.CreateQATransactionalManager(new Hashtable()));
		Assert.Throws<FileNotFoundException>(() => factory.CreateQAManager(ini + ".missing"));
	}
}
