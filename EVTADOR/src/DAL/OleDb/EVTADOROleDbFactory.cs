using System;
using System.Data;
using System.Data.OleDb;
using System.Data.Common;
using System.Diagnostics;
using System.Text.RegularExpressions;
using EVTADOR.DAL.Abstracts;	using System.Text;
	using System.Collections.Generic;
 	
 namespace EVTADOR.DAL.OleDb 
{
	/// <summary>
	/// OleDb implementation of the data access factory.
	/// </summary>
	public class EVTADOROleDbFactory: EVTADORAbstractFactory, IDisposable
	{
		#region Constants
		private const string GET_IDENTITY = "SELECT @@IDENTITY";
		#endregion		

		#region Class Variables
		private bool _disposed;
		private OleDbConnection _connection = new OleDbConnection();
		/// <summary>
		/// Set only for the duration of adapter.Update in SaveDataset and read by
		/// adapter_RowUpdated, which has no other way to reach the column name or transaction.
		/// </summary>
		private string m_identityColumn = null;
		private OleDbTransaction m_currentTransaction = null;
		#endregion

		#region Constructors and Destructors
		public EVTADOROleDbFactory()
		{
		}

		/// <summary>
		/// The finalizer passes false so that the managed connection, which may already be
		/// finalized, is not touched.
		/// </summary>
		~EVTADOROleDbFactory()
		{
			Dispose( false );
		}
		#endregion

		protected void Dispose(bool disposing)
		{
			if( !_disposed )
			{
				if ( disposing )
				{
					if (_connection.State != ConnectionState.Closed || _connection.State != ConnectionState.Broken)
					{
						_connection.Close();
					}

					GC.SuppressFinalize(this);  
				}    
                
				// Indicate that this instance has been disposed.
				_disposed = true;   
			}

       
		}

		#region Private Methods
        /// <summary>
        /// Converts the SQL statement to an OleDB suitable form.
        /// </summary>
        /// <param name="sqlStatement">The original Parameterized SQL Statement.</param>
        /// <returns>A SQL statement with all the named paramaters replaced with ? (question marks).</returns>
        private string AdaptSqlStatement(string sqlStatement)
        {
            // OleDb binds parameters by position, not by name. For example, "WHERE Id = @Id AND
            // Name = @Name" becomes "WHERE Id = ? AND Name = ?", so parameters must be added in
            // the order the placeholders appear.
            string answer = sqlStatement;

            // Use regular expressions to find any elements that start with an @ sign and contain  a word.
            string regexSource =	@"[@]\w+(?=\s|$|'|}|%|\*|[,]|[)])";
            // A name counts only when followed by whitespace, end of text, a quote, }, %, *, a
            // comma or ).
            Regex regex = new Regex(regexSource);
            MatchCollection matches = regex.Matches(sqlStatement);

            foreach (Match m in matches)
            {
                // Each match already includes its @. Checking for "@" + match leaves system
                // variables such as @@IDENTITY untouched: the regex matches their trailing
                // "@IDENTITY", but the "@@" form is present in the text.
                string paramName = m.ToString();
                // Make sure the param name is not part of another param name (ex ... @Param2=@Param)
                if (answer.IndexOf("@" + paramName) == -1)
                {
                    // Replaces every occurrence at once, so a name used twice becomes two ?s and
                    // needs its parameter added twice. Text that is already rewritten contains no
                    // @names, so running it again changes nothing.
                    answer = Regex.Replace(answer, Regex.Escape(paramName) + @"(?!\w)", "?");
                }
            }

            return answer;
        }

        /// <summary>
        /// Binds the request's command to the shared connection and the given transaction, which
        /// may be null, and rewrites text commands in place on the request.
        /// </summary>
        private OleDbCommand ExtractCommand(EVTADORRequest request, OleDbTransaction trans)
		{
			if (_connection == null)
			{
				throw new ApplicationException("No Connection");
			}

			if (request.Command is OleDbCommand)
			{
				OleDbCommand cmd = (OleDbCommand) request.Command;

				cmd.Connection = _connection;

				if ( cmd.CommandType == CommandType.Text )
				{
                    cmd.CommandText = AdaptSqlStatement(cmd.CommandText);
                }

                System.Diagnostics.Debug.WriteLine(cmd.CommandText);

                cmd.Transaction = trans;
				return cmd;
			}
			else
			{
				throw new ArgumentException("EVTADORRequest object contains an invalid command object.");
			}
		}


		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			Dispose( true );
			GC.SuppressFinalize(this);
		}

		#endregion

		#region IRLWSFactory Members

		public override EVTADORRequest GetRequest()
		{
			return new EVTADORRequest(new OleDbCommand());
		}

		public override IDataParameter GetParameter()
		{
			return new OleDbParameter();
		}

		/// <summary>
		/// On success the connection stays open and is handed to the returned reader wrapper; this
		/// method never closes it. On failure it returns null and the error is stored in
		/// request.Exception.
		/// </summary>
		public override EVTADORDataReader ExecuteDataReader (ref EVTADORRequest request)
		{
			bool opened = false;
			try
			{
				// First, set the connectionstring/role.
				_connection.ConnectionString = EVTADORConnStrings.GetInstance().GetConnectStringByRole(request.Role);

				// Now, open the connection.
				_connection.Open();
				opened = true;
				if (request.Command is OleDbCommand)
				{
					OleDbCommand cmd = (OleDbCommand) request.Command;

					cmd.Connection = _connection;

					if ( cmd.CommandType == CommandType.Text )
					{
						cmd.CommandText = AdaptSqlStatement(cmd.CommandText);
                    }
				}
				else
				{
					throw new ArgumentException("EVTADORRequest object contains an invalid command object.");
				}

				OleDbDataReader reader = ((OleDbCommand)request.Command).ExecuteReader();
				return new EVTADOROleDbDataReader(reader, _connection);
				// Don't close the connection here since we are returning an open data reader

			} 
			catch (OleDbException x)
			{
				System.Diagnostics.Trace.WriteLine(x.ToString());
				request.Exception = x;
				if (opened)
				{
					_connection.Close();
				}
				return null;
			}
			catch (Exception x)
			{
				System.Diagnostics.Trace.WriteLine(x.ToString());
				request.Exception = x;
				if (opened)
				{
					_connection.Close();
				}
				return null;
			}
			finally
			{
				//Don't close here because we are returning an open DataReader
			}
        }

		/// <summary>
		/// Returns null on any failure, after rolling back when transactional; the connection is
		/// always closed on exit.
		/// </summary>
		public override EVTADORDataSet ExecuteDataSet(ref EVTADORRequest request)
		{
			OleDbTransaction trans = null;
			try
			{
				// First, set the connectionstring/role.
				_connection.ConnectionString = EVTADORConnStrings.GetInstance().GetConnectStringByRole(request.Role);

				// Now, open the connection.
				_connection.Open();
				OleDbCommand cmd;
				if (request.Command is OleDbCommand)
				{
					cmd = (OleDbCommand) request.Command;

					cmd.Connection = _connection;

					if ( cmd.CommandType == CommandType.Text )
					{
						cmd.CommandText = AdaptSqlStatement(cmd.CommandText);
                    }
				}
				else
				{
					throw new ArgumentException("EVTADORRequest object contains an invalid command object.");
				}

				if (request.Transactional)
				{
					trans = _connection.BeginTransaction();
					cmd.Transaction = trans;
				}

				EVTADOROleDbDataSet dataset = new EVTADOROleDbDataSet();
				OleDbDataAdapter adapter = new OleDbDataAdapter(cmd);
				adapter.Fill(dataset.ReturnedDataSet);

				if (request.Transactional && trans != null)
				{
					trans.Commit();
				}
				
				return dataset;
			}
			catch (OleDbException x)
			{
				System.Diagnostics.Trace.WriteLine(x.ToString());
				request.Exception = x;
				if (request.Transactional && trans != null)
				{
					trans.Rollback();
				}

				return null;
			}
			catch (Exception x)
			{
				System.Diagnostics.Trace.WriteLine(x.ToString());
				request.Exception = x;
				if (request.Transactional && trans != null)
				{
					trans.Rollback();
				}
				return null;
			}
			finally
			{
				if (_connection.State == ConnectionState.Open)
				{
					_connection.Close();
				}
			}
		}

		public override EVTADORScalar ExecuteScalar (ref EVTADORRequest request)
		{
			OleDbTransaction trans = null;
			OleDbDataReader reader = null;
			try
			{
				// First, set the connectionstring/role.
				_connection.ConnectionString = EVTADORConnStrings.GetInstance().GetConnectStringByRole(request.Role);

				// Now, open the connection.
				_connection.Open();
				OleDbCommand cmd;
				if (request.Command is OleDbCommand)
				{
					cmd = (OleDbCommand) request.Command;

					cmd.Connection = _connection;

					if ( cmd.CommandType == CommandType.Text )
					{
						cmd.CommandText = AdaptSqlStatement(cmd.CommandText);
                    }
				}
				else
				{
					throw new ArgumentException("EVTADORRequest object contains an invalid command object.");
				}

				if (request.Transactional)
				{
					trans = _connection.BeginTransaction();
					cmd.Transaction = trans;
				}

				reader = cmd.ExecuteReader();
				// The result of Read is ignored. If there is no row, GetValue throws, and the
				// catch turns that into a null return. Only column 0 of the first row is used.
				reader.Read(); // only 1 is expected (the scalar value), otherwise throw exception
				EVTADOROledbScalar scalar = new EVTADOROledbScalar();
				scalar.ReturnedScalar = reader.GetValue(0);
				
				if (request.Transactional && trans != null)
				{
					trans.Commit();
				}
				return scalar;
			}
			catch (OleDbException x)
			{
				System.Diagnostics.Trace.WriteLine(x.ToString());
				request.Exception = x;
				if (request.Transactional && trans != null)
				{
					trans.Rollback();
				}
				return null;
			}
			catch (Exception x)
			{
				System.Diagnostics.Trace.WriteLine(x.ToString());
				request.Exception = x;
				if (request.Transactional && trans != null)
				{
					trans.Rollback();
				}
				return null;
			}
			finally
			{
				if (reader != null && !reader.IsClosed)
				{
					reader.Close();
				}
				if (_connection.State == ConnectionState.Open)
				{
					_connection.Close();
				}
			}
		}
		public override EVTADORNonQuery ExecuteNonQuery (ref EVTADORRequest request)
		{
			OleDbTransaction trans = null;
			try
			{
				// First, set the connectionstring/role.
				_connection.ConnectionString = EVTADORConnStrings.GetInstance().GetConnectStringByRole(request.Role);

				// Now, open the connection.
				_connection.Open();
				OleDbCommand cmd;
				if (request.Command is OleDbCommand)
				{
					cmd = (OleDbCommand) request.Command;

					cmd.Connection = _connection;

					if ( cmd.CommandType == CommandType.Text )
					{
						cmd.CommandText = AdaptSqlStatement(cmd.CommandText);
                    }
				}
				else
				{
					throw new ArgumentException("EVTADORRequest object contains an invalid command object.");
				}

				if (request.Transactional)
				{
					trans = _connection.BeginTransaction();
					cmd.Transaction = trans;
				}

				EVTADOROleDbNonQuery nonq = new EVTADOROleDbNonQuery();
				nonq.AffectedRecords = cmd.ExecuteNonQuery();

				// Extra if required. Compared to MSSQL where one request is enough to achieve the goal.
				// Perhaps a better way can be found. This one works though...
				// Know way to execute to different statements with one command. Go see the method BuildStoredInsertCommand
				// in the RLWSSQLProxy.
				if (request.GetIdentity)
				{
					OleDbCommand identityCmd = new OleDbCommand();
					identityCmd.Connection = _connection;
					identityCmd.CommandType = CommandType.Text;
					identityCmd.CommandText = GET_IDENTITY;

					if (request.Transactional)
					{
						// OleDb requires every command on a connection with a pending transaction
						// to carry that transaction.
						identityCmd.Transaction = trans;
					}

					// The unboxing cast needs the provider to return a boxed Int32. Any other type
					// throws, and the whole call, including the non-query, is rolled back when
					// transactional and returns null.
					request.Identity = (int) identityCmd.ExecuteScalar();
				}

				if (request.Transactional && trans != null)
				{
					trans.Commit();
				}

				return nonq;
			}
			catch (OleDbException x)
			{
				System.Diagnostics.Trace.WriteLine(x.ToString());
				request.Exception = x;
				if (request.Transactional && trans != null)
				{
					trans.Rollback();
				}
				return null;
			}
			catch (Exception x)
			{
				System.Diagnostics.Trace.WriteLine(x.ToString());
				request.Exception = x;
				if (request.Transactional && trans != null)
				{
					trans.Rollback();
					trans = null;
				}
				return null;
			}
			finally
			{
				if (_connection.State == ConnectionState.Open)
				{
					_connection.Close();
				}
			}
        }

        /// <summary>
        /// All four commands run under selectRequest's role. Opening happens outside the try, so a
        /// connection failure propagates instead of returning null.
        /// </summary>
        public override DataSet SaveDataset(bool transactional, DataSet dataSet, EVTADORRequest selectRequest, EVTADORRequest updateRequest, EVTADORRequest insertRequest, EVTADORRequest deleteRequest, string identityColumn, DataTableMappingCollection tableMap)
        {
			OleDbTransaction trans = null;
			OleDbDataAdapter adapter = null;
			
			// First, set the connectionstring/role.
			_connection.ConnectionString = EVTADORConnStrings.GetInstance().GetConnectStringByRole(selectRequest.Role);

			// Now, open the connection.
			_connection.Open();

			// The transaction must exist before ExtractCommand runs, because each command is bound
			// to it there.
			if (transactional)
			{
				trans = _connection.BeginTransaction();
			}
			try
			{
				OleDbCommand selectCmd = ExtractCommand(selectRequest, trans);
                adapter			= new OleDbDataAdapter(selectCmd);
                adapter.UpdateCommand	= ExtractCommand(updateRequest, trans);
				adapter.DeleteCommand	= ExtractCommand(deleteRequest, trans);
				adapter.InsertCommand	= ExtractCommand(insertRequest, trans);

				adapter.MissingMappingAction = MissingMappingAction.Passthrough;
				// AddWithKey brings primary-key information into tables the adapter creates.
				adapter.MissingSchemaAction  = MissingSchemaAction.AddWithKey;
	

				// make sure there are no existing table mappings that will conflict with the one being added.
				adapter.TableMappings.Clear();

				// Copy the mappings because as soon as they get added, they are removed from the map collection therefore making it impossible
				// to add them twice. Perhaps a shallow copy suffices... I don't take the risk.
                DataTableMapping[] tableMap2 = new DataTableMapping[tableMap.Count];
				tableMap.CopyTo(tableMap2, 0);
				// A DataTableMapping can belong to only one collection, so the caller's collection
				// is emptied before the copies are added to the adapter. After this call tableMap
				// is empty.
				tableMap.Clear();

				// Add the stupid table mappings.
				adapter.TableMappings.AddRange(tableMap2);

				if (dataSet.HasChanges())
				{
					if (identityColumn != null && identityColumn != String.Empty)
					{
						m_currentTransaction = trans;
						m_identityColumn = identityColumn;
						// register our event handler so we can save any auto-generated keys back when we are inserting records
						adapter.RowUpdated += new OleDbRowUpdatedEventHandler(adapter_RowUpdated);
					}

					try
					{
						// Zero affected rows is treated as a failure, so the rollback runs and the
						// method returns null.
						if (adapter.Update(dataSet) == 0)
						{
							throw new ApplicationException("No records were updated.");
						}
					}
					finally
					{
						// deregister our event handler so we don't print out other invalid autogenerated keys
						// post-insert
						if (identityColumn != null)
						{
							m_currentTransaction = null;
							m_identityColumn = null;
							adapter.RowUpdated -= new OleDbRowUpdatedEventHandler( adapter_RowUpdated );
						}
					}
				} //if changes

				if (trans != null)
				{
					trans.Commit();
				}
				return dataSet;
			}
			catch (Exception x)
			{
				System.Diagnostics.Trace.WriteLine(x.ToString());
				if (trans != null)
				{
					trans.Rollback();
				}
				return null;
			}
			finally
			{
				if (adapter != null)
				{
					adapter.Dispose();
				}
				if (_connection != null)
				{
					_connection.Close();
					_connection.Dispose();
				}
			}
		}

		/// <summary>
		/// Fires after each row's command has run. Only for inserts does it read the new key on the
		/// shared connection and transaction and write it into the row, so the DataSet holds the
		/// database value (for example 42) rather than a client-side placeholder.
		/// </summary>
		private void adapter_RowUpdated(object sender, OleDbRowUpdatedEventArgs e)
		{
			// the issue is that we won't have a correct identity value until the insert
			// succeeds and this only fires after the insert has successfully executed.
			// By catching this event, we can capture the identity generated and store it
			// back into the row that's going to get updated...
			if ( m_identityColumn != null )
			{
				int scopeId = 0;
				OleDbCommand cmd = new OleDbCommand( GET_IDENTITY, _connection );
				cmd.Transaction = m_currentTransaction ;
				if (e.StatementType == StatementType.Insert)
				{
					scopeId = (int)cmd.ExecuteScalar();
					e.Row[m_identityColumn] = scopeId;
				}
			}
		}
		#endregion
	}
}
