using System;
using System.Collections;
using System.IO;
using iAnywhere.QAnywhere.StandAloneClient;

// Makes managers through the factory's single instance: from an ini file and from a property table.
class Program
{
	static void Main()
	{
		string ini = Path.Combine(Path.GetTempPath(), "client.ini");
		File.WriteAllText(ini, "[client]\nLOG_FILE=client.log\n");
		QAManager fromFile = QAManagerFactory.Instance.CreateQAManager(ini);
		Hashtable properties = new Hashtable();
		properties["LOG_FILE"] = "table.log";
		QATransactionalManager fromTable = QAManagerFactory.Instance.CreateQATransactionalManager(properties);
		Console.WriteLine("from " + ini + ": " + fromFile.GetType().Name);
		Console.WriteLine("from a property table: " + fromTable.GetType().Name);
	}
}
