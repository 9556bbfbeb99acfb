using System.Data;

namespace iAnywhere.QAnywhere.ClientImpl
{
	internal interface BeanRepositoryTransaction
	{
		void Commit();
		void Rollback();
	}

	/// <summary>
	/// One database transaction on one connection, which is closed when the transaction ends.
	/// </summary>
	internal class BeanRepositoryTransactionDB : BeanRepositoryTransaction
	{
		private IDbConnection connection;
		private IDbTransaction transaction;

		public BeanRepositoryTransactionDB(IDbConnection connection)
		{
			this.connection = connection;
			transaction = connection.BeginTransaction();
		}

		public IDbConnection Connection
		{
			get
			{
				return connection;
			}
		}

		public void Commit()
		{
			transaction.Commit();
			connection.Close();
		}

		public void Rollback()
		{
			transaction.Rollback();
			connection.Close();
		}
	}
}
