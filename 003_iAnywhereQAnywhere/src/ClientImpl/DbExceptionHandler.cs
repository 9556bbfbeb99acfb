using System;

namespace iAnywhere.QAnywhere.ClientImpl
{
	/// <summary>
	/// Handle always throws, since the execute helpers run a command again when it returns. A
	/// BeanRepositoryException goes on as it is; anything else becomes one.
	/// </summary>
	internal class DbExceptionHandler
	{
		public void Handle(Exception ex)
		{
			if (ex is BeanRepositoryException)
			{
				throw ex;
			}
			throw new BeanRepositoryException(ex.Message);
		}
	}
}
