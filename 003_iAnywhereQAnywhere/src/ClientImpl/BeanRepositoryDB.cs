/*
 * Maps bean objects to rows of one or more database tables through reflection and positional '?'
 * parameters. initialize sorts the bean type's properties into key, readable and writable lists
 * per schema helper, and ConstructSQL then builds the fixed statement strings once; each data
 * method later binds property values in the same order those strings list their columns. Each
 * method without a transaction argument starts a transaction from the factory, calls its
 * transaction overload, commits, and rolls back if anything throws first. Writes notify vetoable
 * listeners before the database is touched and plain listeners after success;
 * InvalidOperationException becomes BeanRepositoryException, and most other failures go to the
 * exception handler.
 */
using System;

using System.Text;
using System.Data;
using System.Collections;
using System.Reflection;
using iAnywhere.QAnywhere.Resources;




namespace iAnywhere.QAnywhere.ClientImpl
{
	/// <summary>
	/// Holds per-type SQL and property lists built once by initialize; every data method assumes
	/// initialize has already run.
	/// </summary>
	internal class BeanRepositoryDB : BeanRepository
	{
		

		
		private BeanRepositoryFactory factory;
		private DbExceptionHandler errHandler;
		/// <summary>
		/// Index 0 is the only table written by insert, update and delete; all helpers are joined
		/// in the from clause of selects.
		/// </summary>
		private SchemaHelper[] schemaHelpers;
		/// <summary>
		/// Applied to every select by AddDefaultFilter; when it is set, caller filters are joined
		/// to it with " and " instead of opening their own " where ".
		/// </summary>
		private Filter standardFilter;
		/// <summary>
		/// The select list without a from clause; callers append the from, filters and " FOR READ
		/// ONLY " themselves.
		/// </summary>
		private string selectStatementStr;
		private string selectOneStatementStr;
		private string existsStatementStr;
		private string insertStatementStr;
		private string upsertStatementStr;
		private string updateStatementStr;
		private string deleteStatementStr;
		private string deleteOneStatementStr;
		


		private Type beanType;
		private Type objType;
		/// <summary>
		/// Parameterless constructor of objType, invoked once per result row to make a fresh
		/// object.
		/// </summary>
		private ConstructorInfo constructor;
		/// <summary>
		/// One list per schema helper: writable non-key properties, filled from query results.
		/// </summary>
		private ArrayList[] nonKeyWriteProps;
		/// <summary>
		/// One list per schema helper: readable non-key properties, whose values are bound when
		/// writing rows.
		/// </summary>
		private ArrayList[] nonKeyReadProps;
		/// <summary>
		/// One list per schema helper: writable properties named as keys; they lead every select
		/// list and form every where-by-key clause.
		/// </summary>
		private ArrayList[] keyProps;
		/// <summary>
		/// Keyed by the listener itself, so adding the same listener twice still registers it once.
		/// </summary>
		private Hashtable changeListeners = new Hashtable();
		private Hashtable vetoableChangeListeners = new Hashtable();
		

		
		public BeanRepositoryDB(BeanRepositoryFactory factory, DbExceptionHandler errHandler )
		{
		
			this.factory = factory;
			this.errHandler = errHandler;
		}
		

		internal void initialize(SchemaHelper schemaHelper, Type beanType, Type objType )
		{
			// Single-table form with no standard filter, so caller filters always open with "
			// where ".
			this.initialize(new SchemaHelper[] { schemaHelper }, beanType, objType, null);
		}
		

		/// <summary>
		/// AnalyzeType must run before ConstructSQL, because the SQL text lists columns taken from
		/// the property lists it fills.
		/// </summary>
		internal void initialize(SchemaHelper[] schemaHelpers, Type beanType, Type objType, Filter filter )
		{
			this.beanType = beanType;
			this.objType = objType;
			this.schemaHelpers = schemaHelpers;
			this.standardFilter = filter;
			AnalyzeType();
			ConstructSQL();
		}
		
		// BEAN REPOSITORY CONTRACT METHODS
		public void Add(object obj)
		{
			// ok turns true only after Commit returns, so a failure in the operation or in Commit
			// itself leaves it false and the finally rolls back while the exception still
			// propagates.
			bool ok = false;
			BeanRepositoryTransaction transaction = factory.StartTransaction();
			try
			{
				Add(obj, transaction);
				transaction.Commit();
				ok = true;
			}
			finally
			{
				if (!ok)
					transaction.Rollback();
			}
		}
		

		public void Update(object obj)
		{
			bool ok = false;
			BeanRepositoryTransaction transaction = factory.StartTransaction();
			try
			{
				Update(obj, transaction);
				transaction.Commit();
				ok = true;
			}
			finally
			{
				if (!ok)
					transaction.Rollback();
			}		
		}
		
		public void Update(string[] propsToUpdate, string[] exprs, object[] exprParamz, Filter srchFilter, object[] paramz) 
		{
			bool ok = false;
			BeanRepositoryTransaction transaction = factory.StartTransaction();
			try
			{
				Update(propsToUpdate, exprs, exprParamz, srchFilter, paramz, transaction);
				transaction.Commit();
				ok = true;
			}
			finally
			{
				if (!ok)
					transaction.Rollback();
			}		
		}
		
		public void Upsert(object obj)
		{
			bool ok = false;
			BeanRepositoryTransaction transaction = factory.StartTransaction();
			try
			{
				Upsert(obj, transaction);
				transaction.Commit();
				ok = true;
			}
			finally
			{
				if (!ok)
					transaction.Rollback();
			}	
		}
		

		public void Remove(object obj) 
		{
			bool ok = false;
			BeanRepositoryTransaction transaction = factory.StartTransaction();
			try
			{
				Remove(obj, transaction);
				transaction.Commit();
				ok = true;
			}
			finally
			{
				if (!ok)
					transaction.Rollback();
			}		
		}
		
		public void Remove(Filter srchFilter, object[] paramz) 
		{
			bool ok = false;
			BeanRepositoryTransaction transaction = factory.StartTransaction();
			try
			{
				Remove(srchFilter, paramz, transaction);
				transaction.Commit();
				ok = true;
			}
			finally
			{
				if (!ok)
					transaction.Rollback();
			}		
		}
		
		public void CustomStatement(string sql, object[] paramz, bool isQuery)  
		{
			bool ok = false;
			BeanRepositoryTransaction transaction = factory.StartTransaction();
			try
			{
				CustomStatement(sql, paramz, isQuery, transaction);
				transaction.Commit();
				ok = true;
			}
			finally
			{
				if (!ok)
					transaction.Rollback();
			}		
		}
		
	
		/// <summary>
		/// The returned enumerator walks a list already fully read, so it stays usable after the
		/// transaction is committed.
		/// </summary>
		public IEnumerator GetAll()
		{
			bool ok = false;
			BeanRepositoryTransaction transaction = factory.StartTransaction();
			try
			{
				IEnumerator ans = GetAll(transaction);
				transaction.Commit();
				ok = true;
				return ans;
			}
			finally
			{
				if (!ok)
					transaction.Rollback();
			}			
		}
		
		public IEnumerator GetByFilter(Filter filter, object[] paramz) 
		{
			bool ok = false;
			BeanRepositoryTransaction transaction = factory.StartTransaction();
			try
			{
				IEnumerator ans = GetByFilter(filter, paramz, transaction);
				transaction.Commit();
				ok = true;
				return ans;
			}
			finally
			{
				if (!ok)
					transaction.Rollback();
			}			
		}
		
		public void Get(Object obj)  
		{
			bool ok = false;
			BeanRepositoryTransaction transaction = factory.StartTransaction();
			try
			{
				Get(obj, transaction);
				transaction.Commit();
				ok = true;
			}
			finally
			{
				if (!ok)
					transaction.Rollback();
			}		
		}
		
		public object GetFirstByFilter(Filter filter, object[] paramz) 	
		{
			bool ok = false;
			BeanRepositoryTransaction transaction = factory.StartTransaction();
			try
			{
				object ans = GetFirstByFilter(filter, paramz, transaction);
				transaction.Commit();
				ok = true;
				return ans;
			}
			finally
			{
				if (!ok)
					transaction.Rollback();
			}
		}
		
		public IEnumerator GetValues(string valueExpr, Filter filter, object[] paramz, bool distinct) 
		{
			bool ok = false;
			BeanRepositoryTransaction transaction = factory.StartTransaction();
			try
			{
				IEnumerator ans = GetValues(valueExpr, filter, paramz, distinct, transaction);
				transaction.Commit();
				ok = true;
				return ans;
			}
			finally
			{
				if (!ok)
					transaction.Rollback();
			}
		}
		
		public object GetScalar(string valueExpr, Filter filter, object[] paramz) 
		{
			bool ok = false;
			BeanRepositoryTransaction transaction = factory.StartTransaction();
			try
			{
				object ans = GetScalar(valueExpr, filter, paramz, transaction);
				transaction.Commit();
				ok = true;
				return ans;
			}
			finally
			{
				if (!ok)
					transaction.Rollback();
			}			
		}
		
		public long GetBytes(string valueExpr, Filter filter, Object[] paramz, long offset, long length, byte[] dest) 
		{
			bool ok = false;
			BeanRepositoryTransaction transaction = factory.StartTransaction();
			try
			{
				long ans = GetBytes(valueExpr, filter, paramz, offset, length, dest, transaction);
				transaction.Commit();
				ok = true;
				return ans;
			}
			finally
			{
				if (!ok)
					transaction.Rollback();
			}			
		}
		
		
		// BEAN REPOSITORY WITH TRANSACTION CONTRACT METHODS

		public void Add(object obj, BeanRepositoryTransaction transaction) 
		{
			// Vetoable listeners run first; a ChangeVetoException from one stops the insert and is
			// turned into BeanRepositoryException.
			ChangeEvent evt = new ChangeEvent(ChangeEventType.ADD, obj);
			try
			{
				NotifyVetoableChangeListeners(evt);
				IDbConnection conn = this.GetConnection(transaction);
				using (IDbCommand cmd = conn.CreateCommand())
				{
					cmd.CommandText = insertStatementStr;
					// Keys of table 0 are bound before its readable non-key properties, matching
					// the column list of insertStatementStr, e.g. "(K,A,B) values(?,?,?)" gets K,
					// A, B.
					int paramPos = 0;
					paramPos += BindProperties(cmd, obj, keyProps[0],paramPos);
					paramPos += BindProperties(cmd, obj, nonKeyReadProps[0], paramPos);
					StandardExecuteNonQuery(cmd);
				}
				NotifyChangeListeners(evt);
			}
			catch (InvalidOperationException e)
			{
				throw new BeanRepositoryException(e.Message);
			} 
			catch (ChangeVetoException) 
			{
				throw new BeanRepositoryException("Object add vetoed");
			}
			catch (Exception ex)
			{
				// If the handler returns without throwing, Add returns normally and change
				// listeners are not told.
				errHandler.Handle(ex);
			}		
		}
		

		public void Remove(object obj, BeanRepositoryTransaction transaction)  
		{
			ChangeEvent evt = new ChangeEvent(ChangeEventType.REMOVE, obj);
			try
			{
				NotifyVetoableChangeListeners(evt);
				IDbConnection conn = this.GetConnection(transaction);
				using (IDbCommand cmd = conn.CreateCommand())
				{
					cmd.CommandText = deleteOneStatementStr;
					// Only key values are bound, filling the "where K = ?" markers of
					// deleteOneStatementStr.
					BindProperties(cmd, obj, keyProps[0], 0);
					StandardExecuteNonQuery(cmd);
				}
				NotifyChangeListeners(evt);
			}
			catch (InvalidOperationException e)
			{
				throw new BeanRepositoryException(e.Message);
			}
			catch (ChangeVetoException) 
			{
				throw new BeanRepositoryException("Object removal vetoed");
			}
			catch(Exception ex)
			{
				errHandler.Handle(ex);
			}
		}
		

		public void Remove(Filter srchFilter, object[] paramz, BeanRepositoryTransaction transaction)
		{
			// The event carries no object, since the rows removed are chosen by the filter rather
			// than by a bean.
			ChangeEvent evt = new ChangeEvent(ChangeEventType.REMOVE_FILTER, null);
			try
			{
				NotifyVetoableChangeListeners(evt);
				IDbConnection conn = this.GetConnection(transaction);
				using (IDbCommand cmd = conn.CreateCommand())
				{
					StringBuilder buf = new StringBuilder();
					buf.Append(deleteStatementStr);
					AddFilterToStatement(buf, srchFilter, true);
					cmd.CommandText = buf.ToString();
					// Values are bound in array order after the filter text is built, so paramz
					// must line up with the '?' markers the filter wrote.
					for (int i = 0; paramz != null && i < paramz.Length ; i++)
					{
						BindParameter(cmd, paramz[i]);
					}
					StandardExecuteNonQuery(cmd);
				}
				NotifyChangeListeners(evt);
			}catch (InvalidOperationException e)
			{
				throw new BeanRepositoryException(e.Message);
			}catch (ChangeVetoException) 
			{
				throw new BeanRepositoryException("Objects update vetoed");
			}catch(Exception ex)
			{
				errHandler.Handle(ex);
			}
		}
		

		public void CustomStatement(string sql, object[] paramz, bool isQuery, BeanRepositoryTransaction transaction)
		{
			try
			{
				IDbConnection conn = this.GetConnection(transaction);

				
				using (IDbCommand cmd = conn.CreateCommand())
				{Object obj = null;
	
					cmd.CommandText = sql;
					// Values fill the '?' markers in sql in array order.
					BindParameters(cmd, paramz, 0);
					if(isQuery)
					{
						using (IDataReader reader = StandardExecuteQuery(cmd))
						{
							try
							{
								reader.Read();
								obj = reader.GetString(0);
							}
							catch(Exception e1)
							{
								errHandler.Handle(e1);
							}
						}
					}
					else
					{
						StandardExecuteNonQuery(cmd);
					}
					
				}

			}
			catch (InvalidOperationException e)
			{
				throw new BeanRepositoryException(e.Message);
			}
			catch(Exception e)
			{
				errHandler.Handle(e);
			}
		}
		

		public void Update(object obj, BeanRepositoryTransaction transaction) 
		{
			ChangeEvent evt = new ChangeEvent(ChangeEventType.UPDATE, obj);
			try
			{
				NotifyVetoableChangeListeners(evt);
				IDbConnection conn = this.GetConnection(transaction);
				using (IDbCommand cmd = conn.CreateCommand())
				{
					cmd.CommandText = updateStatementStr;
					int paramPos = 0;
					// The update statement lists "set A = ?,B = ?" before "where K = ?", so
					// non-key values are bound before keys, the reverse of Add.
					paramPos += BindProperties(cmd, obj, nonKeyReadProps[0], paramPos);
					paramPos += BindProperties(cmd, obj, keyProps[0], paramPos);
					StandardExecuteNonQuery(cmd);
				}
				NotifyChangeListeners(evt);
			}catch (InvalidOperationException e)
			{
				throw new BeanRepositoryException(e.Message);
			}catch (ChangeVetoException) 
			{
				throw new BeanRepositoryException("Object update vetoed");
			}catch(Exception ex)
			{
				errHandler.Handle(ex);
			}
		}
		

		/// <summary>
		/// Builds "update T set P1 = ?,P2 = expr" on table 0 only; e.g. propsToUpdate {"A","B"}
		/// with exprs {null,"B+1"} gives "update T set A = ?,B = B+1" followed by the filter.
		/// </summary>
		public void Update(string[] propsToUpdate, string[] exprs, object[] exprParamz, Filter srchFilter, object[] paramz, BeanRepositoryTransaction transaction)
		{
			ChangeEvent evt = new ChangeEvent(ChangeEventType.UPDATE_FILTER, null);
			try
			{
				NotifyVetoableChangeListeners(evt);
				StringBuilder builder = new StringBuilder();
				builder.Append("update " + schemaHelpers[0].TableName);
				builder.Append(" set ");
				bool first = true;
				for (int i = 0; i < propsToUpdate.Length; i++)
				{
					if (!first)
						builder.Append(',');
					first = false;
					builder.Append(propsToUpdate[i] + " = ");
					if (exprs != null && exprs[i] != null)
					{
						builder.Append(exprs[i]);
					}
					else
					{
						builder.Append('?');
					}
				}
				// Passing true makes the filter open with " where "; the standard filter is not
				// applied to this statement.
				AddFilterToStatement(builder, srchFilter, true);
				IDbConnection conn = this.GetConnection(transaction);
				using (IDbCommand cmd = conn.CreateCommand())
				{
					cmd.CommandText = builder.ToString();
					// Expression values are bound before filter values, matching the set clause
					// coming before the where clause; null entries are skipped rather than bound
					// as NULL, so only non-null entries take a marker.
					for (int i = 0; exprParamz != null && i < exprParamz.Length ; i++)
					{
						if (exprParamz[i] == null)
						{
							continue;
						}
						else
							BindParameter(cmd, exprParamz[i]);
					}
					for (int i = 0; paramz != null && i < paramz.Length ; i++)
					{
						BindParameter(cmd, paramz[i]);
					}
					StandardExecuteNonQuery(cmd);
				}
				NotifyChangeListeners(evt);
			}catch (InvalidOperationException e)
			{
				throw new BeanRepositoryException(e.Message);
			}catch (ChangeVetoException) 
			{
				throw new BeanRepositoryException("Objects update vetoed");
			}catch(Exception ex)
			{
				errHandler.Handle(ex);
			}
		}

		

		/// <summary>
		/// Builds a "col [NOT] IN ( select owner.col from ... )" condition, e.g. compColumn "m.Id",
		/// inColumn "Id", owner correlation "p" gives "m.Id IN ( select p.Id from ...", and returns
		/// it wrapped as a FilterByCondition.
		/// </summary>
		public Filter GetSubSelect(Filter filter, object[] paramz, string compColumn, string inColumn, int inColumnOwner, bool notIn) 
		{
			StringBuilder buf = new StringBuilder();
			buf.Append(compColumn);
			if ( notIn )
			{
				buf.Append(" NOT ");
			}
			buf.Append(" IN ( select ");
			buf.Append(schemaHelpers[inColumnOwner].CorrelationName + "." +inColumn);
			if ( filter is FilterBySelector )
			{
				GetBySelector(buf, (FilterBySelector)filter);
			}
			else {
				AddDefaultFromClause(buf);
				AddDefaultFilter(buf);
				AddFilterToStatement(buf, filter, standardFilter == null);
			}
			buf.Append(" ) ");

			String sql = null;
			try
			{
				// Uses a connection straight from the factory's data source instead of a
				// transaction; the command exists only to bind paramz and read back its text.
				IDbConnection conn = ((BeanRepositoryFactoryDB)this.factory).dataSource.GetConnection();


				
				using (IDbCommand cmd = conn.CreateCommand())
				{
					
					cmd.CommandText = buf.ToString();
					BindParameters(cmd, paramz, 0);
					sql = cmd.CommandText;

				}
			}catch(Exception e)
			{
				errHandler.Handle(e);
			}
			// If the handler swallowed an exception, sql is still null here and FlattenFilter
			// later appends nothing for this condition.
			return new FilterByCondition(sql, 0, null);
		}
		

		public void Upsert(object obj, BeanRepositoryTransaction transaction) 
		{
			ChangeEvent evt = new ChangeEvent(ChangeEventType.UPSERT, obj);
			try
			{
				// Upsert gets its own veto check; the Update or Add it calls below raises a second
				// event of its own type.
				NotifyVetoableChangeListeners(evt);
			}
			catch (ChangeVetoException)
			{
				throw new BeanRepositoryException("Object upsert vetoed");
			}

		
			IDbConnection conn = this.GetConnection(transaction);
			// Loops until an update or insert succeeds: an update that finds no row rechecks
			// existence, and an insert that fails while the row now exists, e.g. added meanwhile
			// by another writer, goes back round as an update.
			while (true)
			{
				if (Exists(obj, conn))
				{
					try
					{
						Update(obj, transaction);
						break;
					}
					catch (NotFoundException)
					{
					}
				}
				else
				{
					try
					{
						Add(obj, transaction);
						break;
					}
					catch(BeanRepositoryException ex)
					{
						if (Exists(obj, conn))
						{
							continue;
						}
						else
							throw ex;
					}
				}
			}
			NotifyChangeListeners(evt);
		}
		
		public IEnumerator GetAll(BeanRepositoryTransaction transaction)
		{
			// A null filter adds no where clause of its own, so only the standard filter limits
			// the rows.
			return GetByFilter(null, null, transaction);
		}
		

		public IEnumerator GetByFilter(Filter filter, object[] paramz, BeanRepositoryTransaction transaction) 
		{
			// The query is select list, from clause, standard filter, caller filter with any order
			// by, then " FOR READ ONLY ".
			StringBuilder builder = new StringBuilder(selectStatementStr);
			if ( filter is FilterBySelector ) 
			{
				GetBySelector(builder, (FilterBySelector)filter);
			} else 
			{
				AddDefaultFromClause(builder);
				AddDefaultFilter(builder);
				AddFilterToStatement(builder, filter, standardFilter == null);
			}
			builder.Append(" FOR READ ONLY ");
			try
			{
				IDbConnection conn = this.GetConnection(transaction);
				

				IDbCommand cmd =conn.CreateCommand();
				try
				{
					cmd.CommandText = builder.ToString();
					BindParameters(cmd, paramz, 0);
					IDataReader reader = StandardExecuteQuery(cmd);
					try
					{
					
						ArrayList list = new ArrayList();
						while(reader.Read())
						{
							// Columns are read in the same order as the select list: all key
							// lists, then all writable non-key lists; with 2 keys and 3 others the
							// keys take columns 0 and 1 and the rest 2 to 4.
							Object obj = constructor.Invoke(null);
							int offset = 0;
							for(int i = 0; i < this.keyProps.Length; i++)
							{
								ArrayList props = this.keyProps[i];
								// ReadBoundProperties returns how many columns it used, which
								// moves offset to the next list's first column.
								offset += ReadBoundProperties(reader, obj, props, offset);
							}
							for(int i = 0; i < this.nonKeyWriteProps.Length; i++)
							{
								ArrayList props = this.nonKeyWriteProps[i];
								offset += ReadBoundProperties(reader, obj, props, offset);
							}
							list.Add(obj);
						}

						// The whole result is copied into the list before the reader and command
						// are disposed.
						return list.GetEnumerator();
					}
					finally 
					{
						if( reader != null ) 
							reader.Dispose();
					}
				}
				finally
				{
					if( cmd != null ) 
						cmd.Dispose();
				}

			}
			catch (InvalidOperationException e)
			{
				throw new BeanRepositoryException(e.Message);
			}
			catch (Exception e)
			{
				errHandler.Handle(e);
				// Reached only if the handler returns, in which case callers receive null instead
				// of an enumerator.
				return null;
			}
		}
		

		public void Get(object obj, BeanRepositoryTransaction transaction)  
		{
			try
			{
				IDbConnection conn = this.GetConnection(transaction);




				using (IDbCommand cmd =conn.CreateCommand())
				{
					// selectOneStatementStr lists only non-key columns, so the object's own key
					// values pick the row and columns are read from index 0.
					cmd.CommandText = selectOneStatementStr;
					for (int i = 0; i < this.keyProps.Length; i++)
					{
						ArrayList props = this.keyProps[i];
						BindProperties(cmd, obj, props, 0);
					}

					IDataReader reader1 = StandardExecuteQuery(cmd);
					try
					{
						if( reader1.Read() ) 
						{
							int offsetProps = 0;
							for(int i = 0; i < this.nonKeyWriteProps.Length; i++)
							{
								ArrayList props = this.nonKeyWriteProps[i];
								offsetProps += ReadBoundProperties(reader1, obj, props, offsetProps);
							}
						} 
						else 
						{
							// Thrown inside the try, so it reaches the catch blocks below like any
							// other failure.
							throw new NotFoundException(obj.ToString());
						}					
					}
					finally 
					{
						if( reader1 != null ) 
							reader1.Dispose();
					}
				}

			}catch (InvalidOperationException e)
			{
				throw new BeanRepositoryException(e.Message);
			}catch(Exception ex)
			{
				errHandler.Handle(ex);
			}
		}
		
		public object GetFirstByFilter(Filter filter, object[] paramz, BeanRepositoryTransaction transaction)
		{
			// selectStatementStr begins with " select ", so index 7 is the space after "select"
			// and the text becomes " select first  ...".
			StringBuilder builder = new StringBuilder(selectStatementStr);
			builder.Insert(7, " first ");
			// Done before any filter is appended, so it removes only the distinct marker put
			// before MsgId in the select list, not words in the caller's filter.
			builder.Replace("distinct", "");
			
			if ( filter is FilterBySelector ) 
			{
				GetBySelector(builder, (FilterBySelector)filter);
			}
			else 
			{
				AddDefaultFromClause(builder);
				AddDefaultFilter(builder);
				AddFilterToStatement(builder, filter, standardFilter == null);
			}
			builder.Append(" FOR READ ONLY ");
			try
			{
				IDbConnection conn = this.GetConnection(transaction);
				

				IDbCommand cmd =conn.CreateCommand();
				try
				{
					cmd.CommandText = builder.ToString();
					BindParameters(cmd, paramz, 0);
					IDataReader reader = StandardExecuteQuery(cmd);
					try
					{
						bool ok = false;
						try 
						{
							ok = reader.Read();
						} 
						catch (InvalidOperationException e) 
						{
							throw new BeanRepositoryException(e.Message);
						} 
						catch (Exception ex) 
						{
							errHandler.Handle(ex);
						}
						if(ok)
						{
							object obj = constructor.Invoke(null);
							int offset = 0;
							for (int i = 0; i < this.keyProps.Length; i++)
							{
								ArrayList props = this.keyProps[i];
								offset += ReadBoundProperties(reader, obj, props, offset);
							}
							for (int i = 0; i < this.nonKeyWriteProps.Length; i++)
							{
								ArrayList props = this.nonKeyWriteProps[i];
								offset += ReadBoundProperties(reader, obj, props, offset);
							}
							return obj;
						} 
						else 
						{
							throw new NotFoundException(filter == null ? "null" : filter.ToString());
						}
					}
					finally 
					{
						if( reader != null ) 
							reader.Dispose();
					}
				}
				finally
				{
					if( cmd != null ) 
						cmd.Dispose();
				}
			}
			catch (InvalidOperationException e1)
			{
				throw new BeanRepositoryException(e1.Message);
			}
			catch(Exception ex)
			{
				errHandler.Handle(ex);
				return null;
			}
		}

		/// <summary>
		/// ExtendedFrom is appended straight after the default from clause, so it must bring its
		/// own comma or join keyword.
		/// </summary>
		private void GetBySelector(StringBuilder builder, FilterBySelector filter)
		{
			AddDefaultFromClause(builder);
			if ( filter.ExtendedFrom != null ) 
			{
				builder.Append(filter.ExtendedFrom);
			}
			AddDefaultFilter(builder);
			AddFilterToStatement(builder, filter, standardFilter == null);
		}

		public IEnumerator GetValues(string valueExpr, Filter filter, object[] paramz, bool distinct, BeanRepositoryTransaction transaction)
		{
			// Without a value expression the whole bean objects are returned instead of single
			// values.
			if ( valueExpr == null ) 
				return GetByFilter(filter, paramz, transaction);

			StringBuilder builder = new StringBuilder();
			if ( distinct )
				builder.Append("select distinct ");
			else
				builder.Append("select ");
			// valueExpr is copied into the SQL as written, so column names in it must use the
			// correlation names of the from clause.
			builder.Append(valueExpr);

			if ( filter is FilterBySelector ) 
			{
				GetBySelector(builder, (FilterBySelector)filter);
			}
			else 
			{
				AddDefaultFromClause(builder);
				AddDefaultFilter(builder);
				AddFilterToStatement(builder, filter, standardFilter == null);
			}
			builder.Append(" FOR READ ONLY ");
			try
			{
				IDbConnection conn = this.GetConnection(transaction);
				

				IDbCommand cmd =conn.CreateCommand();
				try
				{
					cmd.CommandText = builder.ToString();
					BindParameters(cmd, paramz, 0);
					IDataReader reader = StandardExecuteQuery(cmd);
					try
					{

						ArrayList list = new ArrayList();
						while(reader.Read())
						{
							// Null values are skipped. GetValue returns DBNull for SQL NULL.
							object obj = reader.GetValue(0);
							if ( obj == null || obj == DBNull.Value )
								continue;
							list.Add(obj);
						}

						return list.GetEnumerator();
					}
					finally 
					{
						if( reader != null ) 
							reader.Dispose();
					}
				}
				finally
				{
					if( cmd != null ) 
						cmd.Dispose();
				}
			}
			catch (InvalidOperationException e)
			{
				throw new BeanRepositoryException(e.Message);
			}
			catch (Exception e1)
			{
				errHandler.Handle(e1);
				return null;
			}		
		}
		public object GetScalar(string valueExpr, Filter filter, object[] paramz, BeanRepositoryTransaction transaction) 
		{
			if ( valueExpr == null ) 
			{
				// The result is then an enumerator of beans returned as an object.
				return GetByFilter(filter, paramz, transaction);
			}

			StringBuilder builder = new StringBuilder();
			builder.Append("select ");
			builder.Append(valueExpr);
			// Unlike GetValues, a FilterBySelector gets no extended from clause here.
			AddDefaultFromClause(builder);
			AddDefaultFilter(builder);
			AddFilterToStatement(builder, filter, standardFilter == null);
			builder.Append(" FOR READ ONLY ");
			try
			{
				IDbConnection conn = this.GetConnection(transaction);
				

				IDbCommand cmd =conn.CreateCommand();
				try
				{
					cmd.CommandText = builder.ToString();
					BindParameters(cmd, paramz, 0);
					IDataReader reader = StandardExecuteQuery(cmd);
					try
					{
						if( reader.Read() ) 
						{
							// Only the first column of the first row is returned; a SQL NULL comes
							// back as DBNull.Value.
							return reader.GetValue(0);

						} 
						else 
						{
							throw new NotFoundException(filter == null ? "null" : filter.ToString());
						}
					}
					finally 
					{
						if( reader != null ) 
							reader.Dispose();
					}
				}
				finally
				{
					if( cmd != null ) 
						cmd.Dispose();
				}
			}
			catch (InvalidOperationException e)
			{
				throw new BeanRepositoryException(e.Message);
			}
			catch (Exception e)
			{
				errHandler.Handle(e);
				return null;
			}	
		}
		public long GetBytes(string valueExpr, Filter filter, object[] paramz, long offset, long length, byte[] dest, BeanRepositoryTransaction transaction)
		{
			// -1 means no value, both here and when the column holds SQL NULL.
			if (valueExpr == null)
				return -1;
			StringBuilder builder = new StringBuilder();
			builder.Append("select ");
			builder.Append(valueExpr);
			AddDefaultFromClause(builder);
			AddDefaultFilter(builder);
			AddFilterToStatement(builder, filter, standardFilter == null);
			builder.Append(" FOR READ ONLY ");
			try
			{
				IDbConnection conn = this.GetConnection(transaction);
				

				IDbCommand cmd =conn.CreateCommand();
				try
				{
					cmd.CommandText = builder.ToString();
					BindParameters(cmd, paramz, 0);
					IDataReader reader = StandardExecuteQuery(cmd);
					try
					{
						if( reader.Read() ) 
						{
							if( reader.IsDBNull(0) ) 
							{
								dest = null;
								return -1;
							}
							// Copies up to length bytes of the column, starting at offset within
							// it, to the start of dest and returns how many were read.
							return reader.GetBytes(0, offset, dest, 0, (int)length);

						} 
						else 
						{
							throw new NotFoundException(filter == null ? "null" : filter.ToString());
						}
					}
					finally 
					{
						if( reader != null ) 
							reader.Dispose();
					}
				}
				finally
				{
					if( cmd != null ) 
						cmd.Dispose();
				}
			}
			catch (InvalidOperationException e)
			{
				throw new BeanRepositoryException(e.Message);
			}
			catch (Exception ex)
			{
				errHandler.Handle(ex);
				// A handled failure yields 0, which differs from -1 for an absent value.
				return 0;
			}
		}

		/// <summary>
		/// Returns the bean's values for the filter's keys in key order, matching the "K = ?"
		/// markers FlattenFilter writes for a FilterByKeys.
		/// </summary>
		public object[] ExtractValues(FilterByKeys filter, object obj)
		{
			object[] ans = new object[filter.Keys.Length];
			int pos = 0;
			foreach(string key in filter.Keys)
			{
				PropertyInfo prop = beanType.GetProperty(key);
				MethodInfo getMeth = prop.GetGetMethod();
				ans[pos++] = getMeth.Invoke(obj, null);
			}
			return ans;
		}
		
		public void AddChangeListener(ChangeListener listener)
		{
			this.changeListeners[listener] = listener;
		}
		

		public void RemoveChangeListener(ChangeListener listener)
		{
			changeListeners.Remove(listener);
		}
		

		public void AddVetoableChangeListener(VetoableChangeListener listener)
		{
			this.vetoableChangeListeners[listener] = listener;
		}
		

		public void RemoveVetoableChangeListener(VetoableChangeListener listener)
		{
			this.vetoableChangeListeners.Remove(listener);
		}
		


		/// <summary>
		/// Listeners are plain delegates called one after another; an exception from one stops the
		/// rest.
		/// </summary>
		protected void NotifyChangeListeners(ChangeEvent evt)
		{
			foreach(ChangeListener listener in changeListeners.Values)
			{
				listener(evt);
			}
		}
		

		/// <summary>
		/// A vetoable listener rejects a change by throwing ChangeVetoException, which the write
		/// methods turn into BeanRepositoryException.
		/// </summary>
		protected void NotifyVetoableChangeListeners(ChangeEvent evt)
		{
			foreach (VetoableChangeListener listener in vetoableChangeListeners.Values)
			{
				listener(evt);
			}
		}
		


	
		


	
		/// <summary>
		/// Only database transactions carry a connection; any other kind is rejected.
		/// </summary>
		internal IDbConnection GetConnection(BeanRepositoryTransaction transaction)
		{
			if (transaction == null)
			{
				throw new BeanRepositoryException("Null transaction");
			}
			if (transaction is BeanRepositoryTransactionDB)
			{
				return ((BeanRepositoryTransactionDB)transaction).Connection;
			}
			throw new BeanRepositoryException("Unsupported transaction");
		}
		

		/// <summary>
		/// Runs "select 1 from ... where K = ?" with the object's keys and reports whether a row
		/// came back; a handled failure counts as not existing.
		/// </summary>
		private bool Exists(object obj, IDbConnection conn)
		{
			try
			{
				using (IDbCommand cmd = conn.CreateCommand())
				{
					cmd.CommandText = existsStatementStr;
					for (int i = 0; i < this.keyProps.Length; i++)
					{
						ArrayList props = this.keyProps[i];
						BindProperties(cmd, obj, props, 0);
					}

					using (IDataReader reader = StandardExecuteQuery(cmd))
					{
						return reader.Read();
					}
				}
			}
			catch (InvalidOperationException e)
			{
				throw new BeanRepositoryException(e.Message);
			}
			catch(Exception ex)
			{
				errHandler.Handle(ex);
				return false;
			}
		}
		

		/// <summary>
		/// A FilterByKeys becomes " K1 = ? and K2 = ?"; a FilterByCondition is appended verbatim
		/// after a space; any other filter type throws.
		/// </summary>
		private void FlattenFilter(StringBuilder buf, Filter filter)
		{
			if (filter == null)
				return;
			if (filter is FilterByKeys)
			{
				string[] keyNames = ((FilterByKeys)filter).Keys;
				if (keyNames != null)
				{
					bool first = true;
					foreach(string keyName in keyNames)
					{
						if (first)
						{
							first = false;
							buf.Append(' ');
						}
						else
						{
							buf.Append(" and ");
						}
						buf.Append(keyName + " = ?");
					}
				}
			}
			else if (filter is FilterByCondition)
			{
				string condition = ((FilterByCondition)filter).Condition;
				if (condition != null)
				{
					buf.Append(" " + condition);
				}
			}
			else
			{
				throw new BeanRepositoryException(filter.GetType().ToString() + " is supported filter type");
			}
		}
		

		/// <summary>
		/// Writes " order by A,B" from the filter's list; nothing is written for a null or empty
		/// list.
		/// </summary>
		private void OrderBy(StringBuilder buf, Filter filter)
		{
			if ( filter.OrderBy == null || filter.OrderBy.Length == 0 )
				return;
			buf.Append(" order by ");
			bool first = true;
			foreach(String orderBy in filter.OrderBy)
			{
				if ( !first )
				{
					buf.Append(",");
				}
				first = false;
				buf.Append(orderBy);
			}
		}

	
		/// <summary>
		/// Parameters are positional, so their order in cmd.Parameters decides which '?' each
		/// fills; returns how many were bound.
		/// </summary>
		private int BindParameters(IDbCommand cmd, object[] paramz, int offset)
		{
			if (paramz == null) 
				return 0;
			foreach(Object val in paramz)
			{	
				BindParameter(cmd, val);
			}
			return paramz.Length;
		}
		


		/// <summary>
		/// Reads each property through its getter and binds it in list order; returns the count so
		/// callers can track positions.
		/// </summary>
		private int BindProperties(IDbCommand cmd, object obj, ArrayList props, int offset)
		{
			foreach(PropertyInfo prop in props)
			{
				MethodInfo getMeth = prop.GetGetMethod();
				Object val = getMeth.Invoke(obj, null);
				BindParameter(cmd, val);
			}
			return props.Count;
		}
		private void BindParameter(IDbCommand cmd, Object val)
		{
			IDataParameter param = cmd.CreateParameter();
			
			// && binds tighter than ||, so both null and an empty byte array are stored as SQL
			// NULL, while a non-empty array is bound as is.
			if( val == null || val.GetType().Equals(typeof(byte[]))  && ((byte[])val).Length == 0) 
			{
				param.Value = DBNull.Value;
			}
			else 
			{
				param.Value = val;
			}
			cmd.Parameters.Add(param);
		}

		/// <summary>
		/// offset is the column of the first property; it advances locally and the caller moves on
		/// by the returned count.
		/// </summary>
		private int ReadBoundProperties(IDataRecord row, object obj, ArrayList props, int offset)
		{
			foreach(PropertyInfo prop in props)
			{
				MethodInfo setMeth = prop.GetSetMethod();
				object val;
				// A long property over an INTEGER column is read with GetInt32 and widened, so
				// values above the Int32 range cannot arrive this way.
				if (prop.PropertyType == typeof(long) && row.GetDataTypeName(offset).ToUpper() == "INTEGER")
				{
					//Special case for UltraLite databases whose driver reports Int64 as Int32
					long tempVal = row.GetInt32(offset++);
					val = tempVal;
				}
				else
					val = row.GetValue(offset++);

				// SQL NULL is given to the setter as null.
				object[] setParams = new object [] { val == DBNull.Value ? null : val };
				setMeth.Invoke(obj, setParams);
			}
			return props.Count;
		}

		private string AddFilterToStatement(string statementStr, Filter filter, bool first)
		{
			StringBuilder builder = new StringBuilder(statementStr);
			AddFilterToStatement(builder, filter, first);
			return builder.ToString();
		}

		/// <summary>
		/// first is true when no standard filter exists; otherwise " and " extends the where clause
		/// AddDefaultFilter already opened.
		/// </summary>
		private void AddFilterToStatement(StringBuilder builder, Filter filter, bool first)
		{
			if (filter == null)
				return;
			if (!first)
			{
				builder.Append(" and ");
			}
			else 
			{
				builder.Append(" where ");
			}
			FlattenFilter(builder, filter);
			// Order by is only written after a non-null filter, since the method returns early on
			// null.
			OrderBy(builder, filter);
		}

		/// <summary>
		/// Every helper is analyzed against the same bean type; only the key, include and exclude
		/// lists differ between them.
		/// </summary>
		private void AnalyzeType()
		{
			// Taken from objType, not beanType, because result rows are turned into objType
			// instances.
			constructor = this.objType.GetConstructor(new Type[0]);
			keyProps = new ArrayList[schemaHelpers.Length];
			nonKeyReadProps = new ArrayList[schemaHelpers.Length];
			nonKeyWriteProps = new ArrayList[schemaHelpers.Length];
			//For each SchemaHelper
			for(int i = 0; i < schemaHelpers.Length; i++)
			{
				keyProps[i] = new ArrayList();
				nonKeyReadProps[i] = new ArrayList();
				nonKeyWriteProps[i] = new ArrayList();
				this.AnalyzeType(schemaHelpers[i], keyProps[i], nonKeyReadProps[i], nonKeyWriteProps[i]);
			}
		}

		/// <summary>
		/// A null array stays null so "no list given" differs from an empty list: an empty include
		/// list includes nothing.
		/// </summary>
		private Hashtable CopyStringArrayToHashtable(string[] source)
		{
			if ( source == null )
				return null;
			Hashtable dest = new Hashtable();
			foreach(string str in source)
				dest[str] = str;
			return dest;
		}

		/// <summary>
		/// Analyzes class properties to split them into three
		/// categories:
		///		1) the keyProps list contains the keyProps
		///		2) the nonKeyReadProps list contains non-key read bit properties
		///		3) the nonKeyWriteProps list contains non-key write bit properties
		/// </summary>
		private void AnalyzeType(SchemaHelper schemaHelper, ArrayList keyProps, ArrayList nonKeyReadProps, ArrayList nonKeyWriteProps)
		{
			Hashtable includeReadableProps = CopyStringArrayToHashtable(schemaHelper.IncludeReadableProps);
			Hashtable excludeReadableProps = CopyStringArrayToHashtable(schemaHelper.ExcludeReadableProps);
			Hashtable includeWritableProps = CopyStringArrayToHashtable(schemaHelper.IncludeWritableProps);
			Hashtable excludeWritableProps = CopyStringArrayToHashtable(schemaHelper.ExcludeWritableProps);
			Hashtable keys = CopyStringArrayToHashtable(schemaHelper.Keys);
			if ( keys == null)
			{
				keys = new Hashtable();
			}

			// The same PropertyInfo lists feed both the SQL text and the binding, so column and
			// parameter order always agree.
			PropertyInfo[] props = this.beanType.GetProperties();
			foreach(PropertyInfo prop in props)
			{
				if (prop.CanWrite)
				{
					// A writable key goes only to the key list, whatever the include and exclude
					// lists say.
					if (keys[prop.Name] != null)
					{
						keyProps.Add(prop);
					}
					else if (includeWritableProps != null)
					{
						//Only include property if its listed in the include list
						if (includeWritableProps[prop.Name] != null)
							nonKeyWriteProps.Add(prop);
					}
					else if (excludeWritableProps != null)
					{
						//Only exclude property if its listed in the exclude list
						//Exclusion takes precedence over inclusion
						if (excludeWritableProps[prop.Name] == null)
							nonKeyWriteProps.Add(prop);
					}
					else
					{
						//No explicit inclusion or exclusions, so include attribute
						nonKeyWriteProps.Add(prop);
					}
				}
				if (prop.CanRead)
				{
					if (keys[prop.Name] != null)
					{
						// Key values are bound separately, so a readable key never joins the
						// non-key read list.
						continue;
					}
					else if (includeReadableProps != null)
					{
						//Only include property if its listed in the include list
						if (includeReadableProps[prop.Name] != null)
							nonKeyReadProps.Add(prop);
					}
					else if (excludeReadableProps != null)
					{
						//Only exclude property if its listed in the exclude list
						//Exclusion takes precedence over inclusion
						if (excludeReadableProps[prop.Name] == null)
							nonKeyReadProps.Add(prop);
					}
					else
					{
						//No explicit inclusion or exclusions, so include attribute
						nonKeyReadProps.Add(prop);
					}
				}
			}
		}


		/// <summary>
		/// Joins every helper's table with its correlation name, e.g. " from T1 a left outer join
		/// T2 b on( cond)" when the second helper is a left outer join with a condition, or " from
		/// T1 a,T2 b" for a cross join.
		/// </summary>
		private void AddDefaultFromClause(StringBuilder builder)
		{
			builder.Append(" from ");
			bool first = true;
			foreach(SchemaHelper helper in schemaHelpers)
			{
				if (!first)
				{
					if (helper.JoinType == JoinTypeType.CROSS)
						builder.Append(',');
					else if (helper.JoinType == JoinTypeType.LOJ)
					{
						builder.Append(" left outer join ");
					}
				}
				else
				{
					first = false;
				}
				builder.Append(helper.TableName + " " + helper.CorrelationName);
                //allow custom join conditions
                if (helper.JoinType == JoinTypeType.LOJ && helper.JoinCondition != null)
                    builder.Append(" on( " + helper.JoinCondition + ")");
			}
		}
		

		/// <summary>
		/// Writes unqualified "Name = ?" terms joined by " and ", in list order, for keys bound
		/// later in that same order.
		/// </summary>
		private void AddParamtersToWhereClause(StringBuilder builder, ArrayList props, bool firstSet)
		{
			foreach(PropertyInfo prop in props)
			{
				if (!firstSet)
				{
					builder.Append(" and ");
				}
				firstSet = false;
				builder.Append(prop.Name);
				builder.Append(" = ?");
			}
		}

		/// <summary>
		/// Each column is written as "corr.Name as Name" so result columns carry the bare property
		/// names.
		/// </summary>
		private void AddPropsToSelectClause(StringBuilder builder, ArrayList[] props, bool firstSet)
		{
			for(int i = 0; i < this.schemaHelpers.Length ; i++)
			{
				foreach(PropertyInfo prop in props[i])
				{
					if (!firstSet)
					{
						builder.Append(',');
					}
					firstSet = false;
					// A property named MsgId gets " distinct " in front of it, which
					// GetFirstByFilter strips again.
					if (prop.Name.Equals("MsgId"))
						builder.Append(" distinct ");
					builder.Append(schemaHelpers[i].CorrelationName);
					builder.Append('.');
					builder.Append(prop.Name);
					builder.Append(" as ");
					builder.Append(prop.Name);
				}
			}
		}

		private void AddDefaultFilter(StringBuilder builder)
		{
			if ( this.standardFilter == null ) 
				return;
			builder.Append(" where ");
			FlattenFilter(builder, this.standardFilter);
		}

		protected void ConstructSQL()
		{
			StringBuilder selectStatement = new StringBuilder();
			StringBuilder existsStatement = new StringBuilder();
			// The leading space before "select" matters to GetFirstByFilter, which inserts " first
			// " at index 7.
			selectStatement.Append(" select ");
			AddPropsToSelectClause(selectStatement, this.keyProps, true);
			AddPropsToSelectClause(selectStatement, this.nonKeyWriteProps, false);
			selectStatementStr = selectStatement.ToString();

			//To get new instances after add to repository
			selectStatement.Remove(0, selectStatement.Length);
			// The select-one statement lists only writable non-key columns, since Get already
			// holds the key values.
			selectStatement.Append("select first ");
			AddPropsToSelectClause(selectStatement, this.nonKeyWriteProps, true);
			AddDefaultFromClause(selectStatement);
			selectStatement.Append(" where ");

			existsStatement.Append("select 1 ");
			AddDefaultFromClause(existsStatement);
			existsStatement.Append(" where ");

			// Key terms of every helper are joined with " and "; firstSet turns false after the
			// first helper so later helpers start with " and ".
			bool firstSet = true;
			for(int i = 0; i < this.schemaHelpers.Length; i++)
			{
				AddParamtersToWhereClause(selectStatement, keyProps[i], firstSet);
				AddParamtersToWhereClause(existsStatement, keyProps[i], firstSet);
				firstSet = false;
			}
			// For now, in the datasource mode, we can only handle a 
			// key on one table.  Later, we can do more with this, but this
			// is sufficient for now:
			selectOneStatementStr = selectStatement.ToString();
			selectOneStatementStr += " FOR READ ONLY ";

			existsStatementStr = existsStatement.ToString() + " FOR READ ONLY ";

			selectStatement.Remove(0, selectStatement.Length);
			existsStatement.Remove(0, existsStatement.Length);

			// The builders are reused: selectStatement now holds "insert into T (K,A,B) " and
			// existsStatement "values(?,?,?)", one marker per key and readable non-key property of
			// table 0.
			selectStatement.Append("insert into ");
			selectStatement.Append(schemaHelpers[0].TableName);
			selectStatement.Append(" (");

			//now we have the keyProps
			firstSet = true;
			foreach(PropertyInfo prop in keyProps[0])
			{
				if (!firstSet)
				{
					selectStatement.Append(',');
				}
				firstSet = false;
				selectStatement.Append(prop.Name);
			}
			foreach(PropertyInfo prop in nonKeyReadProps[0])
			{
				selectStatement.Append(',');
				selectStatement.Append(prop.Name);
			}
			selectStatement.Append(") ");
			existsStatement.Append("values(");
			for(int i = 0; i < keyProps[0].Count + nonKeyReadProps[0].Count ; i++)
			{
				if (i != 0)
				{
					existsStatement.Append(',');
				}
				existsStatement.Append('?');
			}
			existsStatement.Append(')');
			// With one key and two readable properties: "insert into T (K,A,B) values(?,?,?)".
			insertStatementStr = selectStatement.ToString() + existsStatement.ToString();
			// Insert-or-update statement ('on existing update'), as supported by UltraLite
			upsertStatementStr = selectStatement.ToString() + " on existing update " + existsStatement.ToString();

			//Append the update statement
			selectStatement.Remove(0, selectStatement.Length);
			existsStatement.Remove(0, selectStatement.Length);
			// Gives "update T set A = ?,B = ? where K = ?", using table 0's readable non-key
			// properties and keys.
			selectStatement.Append("update ");
			selectStatement.Append(schemaHelpers[0].TableName);
			selectStatement.Append(" set ");
			firstSet = true;
			foreach(PropertyInfo prop in nonKeyReadProps[0])
			{
				if (!firstSet)
				{
					selectStatement.Append(',');
				}
				firstSet = false;
				selectStatement.Append(prop.Name);
				selectStatement.Append(" = ?");
			}
			selectStatement.Append (" where ");
			AddParamtersToWhereClause(selectStatement, keyProps[0], true);

			updateStatementStr = selectStatement.ToString();


			//Append the delete statement
			selectStatement.Remove(0, selectStatement.Length);
			selectStatement.Append("delete from ");
			selectStatement.Append(schemaHelpers[0].TableName);
			// Stored without a where clause so Remove with a filter can append its own.
			deleteStatementStr = selectStatement.ToString();
			selectStatement.Append(" where ");
			AddParamtersToWhereClause(selectStatement, keyProps[0], true);
			// Removes one row by table 0's keys.
			deleteOneStatementStr = selectStatement.ToString();
		}
		/// <summary>
		/// Hook for derived classes: returning true makes the execute helpers wait five seconds and
		/// retry the command; here no failure is retried.
		/// </summary>
		protected virtual bool RetrySituation(Exception exception) 
		{ 
			return false;
		}

		/// <summary>
		/// Runs cmd until it succeeds; InvalidOperationException is rethrown as
		/// BeanRepositoryException and never retried.
		/// </summary>
		private void StandardExecuteNonQuery(IDbCommand cmd)
		{
			while(true) 
			{
				try 
				{
					cmd.ExecuteNonQuery();
					break;
				}
				catch (InvalidOperationException e) 
				{
					throw new BeanRepositoryException(e.Message);
				} 
				catch (Exception ex) 
				{
					if( RetrySituation(ex)) 
					{
						System.Threading.Thread.Sleep(5000);
					}
					else 
					{
						// If Handle returns instead of throwing, the loop runs the command again,
						// so leaving the loop on failure relies on the handler throwing.
						errHandler.Handle(ex);
					}
				}
			}
		}

		/// <summary>
		/// Returns the reader once the command runs, with the same retry and handler rules as
		/// StandardExecuteNonQuery; the caller owns and disposes the reader.
		/// </summary>
		private IDataReader StandardExecuteQuery(IDbCommand cmd)
		{
			while(true) 
			{
				try 
				{
					return cmd.ExecuteReader();
				} 
				catch (InvalidOperationException e) 
				{
					throw new BeanRepositoryException(e.Message);
				} 
				catch (Exception ex) 
				{
					if( RetrySituation(ex)) 
					{
						System.Threading.Thread.Sleep(5000);
					}
					else 
					{
						errHandler.Handle(ex);
					}
				}
			}
		}

	}
}
