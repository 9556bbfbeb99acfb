using System;
using System.Data;
using iAnywhere.Data.UltraLite;

namespace iAnywhere.QAnywhere.ClientImpl
{
	/// <summary>
	/// Starts the transactions that bean repositories work in.
	/// </summary>
	internal interface BeanRepositoryFactory
	{
		BeanRepositoryTransaction StartTransaction();
	}

	/// <summary>
	/// The start of the repository layer over a database: it creates the bean repositories, and
	/// the transactions they work in, each on a connection of its own from dataSource.
	/// </summary>
	internal class BeanRepositoryFactoryDB : BeanRepositoryFactory
	{
		internal DataSource dataSource;

		public BeanRepositoryFactoryDB(string connectionString)
		{
			dataSource = new DataSource(connectionString);
		}

		public BeanRepository CreateBeanRepository(SchemaHelper schemaHelper, Type beanType, Type objType)
		{
			BeanRepositoryDB repository = new BeanRepositoryDB(this, new DbExceptionHandler());
			repository.initialize(schemaHelper, beanType, objType);
			return repository;
		}

		public BeanRepository CreateBeanRepository(SchemaHelper[] schemaHelpers, Type beanType, Type objType, Filter filter)
		{
			BeanRepositoryDB repository = new BeanRepositoryDB(this, new DbExceptionHandler());
			repository.initialize(schemaHelpers, beanType, objType, filter);
			return repository;
		}

		public BeanRepositoryTransaction StartTransaction()
		{
			return new BeanRepositoryTransactionDB(dataSource.GetConnection());
		}
	}

	/// <summary>
	/// Opens connections to one database.
	/// </summary>
	internal class DataSource
	{
		private string connectionString;

		public DataSource(string connectionString)
		{
			this.connectionString = connectionString;
		}

		public IDbConnection GetConnection()
		{
			IDbConnection conn = new ULConnection(connectionString);
			conn.Open();
			return conn;
		}
	}
}
