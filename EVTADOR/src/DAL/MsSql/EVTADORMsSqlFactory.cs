using System;
using System.Diagnostics;
using System.Text.RegularExpressions;

using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;

using System.Data.Common;

using EVTADOR.DAL.Abstracts;

namespace EVTADOR.DAL.MsSql
{
	/// <summary>
	/// SQL Server implementation of the data access factory.
	/// </summary>
	public class EVTADORMsSqlFactory : EVTADOR.DAL.Abstracts.EVTADORAbstractFactory, IDisposable
	{
		#region Private Members
			private bool _disposed = false;
		#endregion
		#region PVARS
			private SqlConnection _connection = new SqlConnection();
			private string m_identityColumn = null;
		#endregion
		#region Constants
			/// <summary>
			/// Run on the same connection directly after the insert, so it reads the identity from
			/// that session.
			/// </summary>
			const string GET_IDENTITY = @"SELECT SCOPE_IDENTITY()";
		#endregion
		#region Construction
			public EVTADORMsSqlFactory() : base()
			{
				
			}

			/// <summary>
			/// The finalizer only marks the object disposed; it does not touch the connection,
			/// which may already have been finalized.
			/// </summary>
			~EVTADORMsSqlFactory()
			{
				Dispose(false);
			}
			/// <summary>
		    /// releases the database connection
		    /// </summary>
		    ///  <param name="disposing"></param>
			protected void Dispose(bool disposing) 
			{
		        if (_disposed) 
		        {
		               return;
		        }

		        if (disposing) 
		        {
		            if (_connection.State != ConnectionState.Closed || _connection.State != ConnectionState.Broken)
					{
						_connection.Close();
					}
		            GC.SuppressFinalize(this);
		        }
		        _disposed = true;
			}
		#endregion
		#region Private Methods
			/// <summary>
			/// Handles conversion of ODBC @ bind variables to ODB '?' bind variables
			/// </summary>
			/// <param name="sqlStatement">string containing the sql statement to be executed.</param>
			/// <returns>returns reconstructed sql statement containing ODB '?' bind variable place holders.</returns>
			private string AdaptSqlStatement(string sqlStatement) 
			{
				// Matches @name only when followed by whitespace, end of text, a quote, a closing
				// brace, %, *, a comma or a closing parenthesis.
				const string pattern = @"[@]\w+(?=\s|$|'|}|%|\*|[,]|[)])";
				string workingStmt = sqlStatement;
				Regex r = new Regex(pattern);
				MatchCollection mc = r.Matches(sqlStatement);
				foreach (Match match in mc)
				{
					string s = match.ToString();
					if ( workingStmt.IndexOf("@"+s) == -1 ) 
					{
						workingStmt = workingStmt.Replace(s, "?");				
					}
				}

				return workingStmt;
			}
			/// <summary>
			/// Extracts the SqlCommand from a request and binds it to the connection
			/// </summary>
			/// <param name="request">EVTADORRequest object returned from other methods in this</param>
			/// <param name="trans">Optional SqlTransaction object</param>
			/// <returns>Returns a formatted SqlCommand object </returns>
			private SqlCommand ExtractCommand(EVTADORRequest request, SqlTransaction trans)
			{
				if (_connection == null)
				{
					throw new System.ApplicationException("No Connection");
				}
				// Only SqlCommand requests can be bound; any other command type is rejected.
				if (request.Command is SqlCommand)
				{

					SqlCommand cmd = (SqlCommand)request.Command;
					cmd.Connection = _connection;
					cmd.Transaction = trans;
					return cmd;
				}
				else 
				{
					throw new ArgumentException("EVTADORRequest object contains an invalid command object."); 
				}
			}
		#endregion
		#region Public Methods
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		public override EVTADORRequest GetRequest()
		{
			SqlCommand cmd = new SqlCommand();
			return new EVTADORRequest(cmd);
		}
		public override IDataParameter GetParameter()
		{
			return new SqlParameter();
		}
		/// <summary>
		/// Stored procedure with a RowCount expected returned value of size of a cursor will be executed
		/// </summary>
		/// <param name="request">RLSRequest object that contains the needed information to execu reader</param>
		/// <returns>returns a <seealso cref="EVTADORMsSqlDataReader">EVTADORMsSqlDataReader</seealso> object containing the results of the stored procedure</returns>
		public override EVTADORDataReader ExecuteDataReader(ref EVTADORRequest request)
		{
			EVTADORDataReader reader = null;
			bool opened = false;
			try
			{
				// Setting ConnectionString requires a closed connection. A reader returned earlier
				// by this factory keeps it open, so this fails until that connection is closed.
				_connection.ConnectionString = EVTADORConnStrings.GetInstance().GetConnectStringByRole(request.Role);
				_connection.Open();
				opened = true;

				SqlCommand cmd;
				if (request.Command is SqlCommand)
				{
					cmd = (SqlCommand)request.Command;
					cmd.Connection = _connection;
				}
				else 
				{
					throw new ArgumentException("EVTADORRequest object contains an invalid command object."); 
				}
				SqlDataReader sqlReader = cmd.ExecuteReader();
				// The connection is left open and handed to the reader wrapper together with the
				// SqlDataReader, since rows are read after this method returns.
				reader = new EVTADORMsSqlDataReader(sqlReader, _connection);
			}
			catch(SqlException ex)
			{
				Trace.WriteLine(ex.ToString());
				request.Exception = ex;
				// Failures are logged to Trace, stored on request.Exception and signalled by a
				// null result; the same pattern is used by every Execute method.
				return null;
			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex.ToString());
				request.Exception = ex;
				return null;
			}
			finally
			{
				if (opened && reader == null && _connection.State == ConnectionState.Open)
				{
					_connection.Close();
				}
			}

			return reader;
		}
		/// <summary>
		/// Stored procedure with an expected returned value of keyed dataset will be executed
		/// </summary>
		/// <param name="request">EVTADORRequest object that contains the needed information to execu reader</param>
		/// <returns>returns a <seealso cref="EVTADORMsSqlDataSet">EVTADORMsSqlDataSet</seealso> object containing the results of the stored procedure</returns>
		public override EVTADORDataSet ExecuteDataSet(ref EVTADORRequest request) 
		{
			SqlTransaction trans = null;
			try
			{
				_connection.ConnectionString = EVTADORConnStrings.GetInstance().GetConnectStringByRole(request.Role);
				_connection.Open();

				SqlCommand cmd;
				if (request.Command is SqlCommand)
				{
					cmd = (SqlCommand)request.Command;
					cmd.Connection = _connection;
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
				// Fill leaves an already open connection open; the finally closes it.
				EVTADORMsSqlDataSet dset = new EVTADORMsSqlDataSet();
				SqlDataAdapter da = new SqlDataAdapter(cmd);
				da.Fill(dset.ReturnedDataSet);
				if (request.Transactional && trans != null)
				{
					trans.Commit();
				}
				return dset;
			}
			catch(SqlException ex)
			{
				Trace.WriteLine(ex.ToString());
				request.Exception = ex;
				if (request.Transactional && trans != null)
				{
					trans.Rollback();
				}
				return null;
			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex.ToString());
				request.Exception = ex;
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
		/// <summary>
		/// Stored procedure with an expected returned value will be executed
		/// </summary>
		/// <param name="request">EVTADORRequest object that contains the needed information to execu reader</param>
		/// <returns>returns a <seealso cref="EVTADORMsSqlScalar">EVTADORMsSqlScalar</seealso> object containing the first value returned by the stored procedure, or null on failure</returns>
		public override EVTADORScalar ExecuteScalar(ref EVTADORRequest request) 
		{
			SqlTransaction trans = null;
			SqlDataReader reader = null;
			try
			{
				_connection.ConnectionString = EVTADORConnStrings.GetInstance().GetConnectStringByRole(request.Role);
				_connection.Open();

				SqlCommand cmd;
				if (request.Command is SqlCommand)
				{
					cmd = (SqlCommand)request.Command;
					cmd.Connection = _connection;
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
				// With no rows, GetValue throws, so an empty result comes back as null with
				// request.Exception set.
				reader.Read();
				EVTADORMsSqlScalar scalar = new EVTADORMsSqlScalar();
				scalar.ReturnedScalar = reader.GetValue(0);
				reader.Close();
				if (request.Transactional && trans != null)
				{
					trans.Commit();
				}
				return scalar;
			}
			catch(SqlException ex)
			{
				Trace.WriteLine(ex.ToString());
				request.Exception = ex;
				if (request.Transactional && trans != null)
				{
					trans.Rollback();
				}
				return null;
			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex.ToString());
				request.Exception = ex;
				if (request.Transactional && trans != null)
				{
					trans.Rollback();
				}
				return null;
			}
			finally
			{
				if (reader != null)
				{
					if (!reader.IsClosed)
					{
						reader.Close();
					}
				}
				if (_connection.State == ConnectionState.Open) 
				{
					_connection.Close();
				}
			}
		}
		/// <summary>
		/// Stored procedure with a expected new identity value will be executed
		/// </summary>
		/// <param name="request">EVTADORRequest object that contains the needed information to execu reader</param>
		/// <returns>returns a <seealso cref="EVTADORMsSqlNonQuery">EVTADORMsSqlNonQuery</seealso> object containing the number of affected records</returns>
		public override EVTADORNonQuery ExecuteNonQuery(ref EVTADORRequest request) 
		{
			SqlTransaction trans = null;
			try
			{
				_connection.ConnectionString = EVTADORConnStrings.GetInstance().GetConnectStringByRole(request.Role);
				_connection.Open();

				SqlCommand cmd;
				if (request.Command is SqlCommand)
				{
					cmd = (SqlCommand)request.Command;
					cmd.Connection = _connection;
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
				EVTADORMsSqlNonQuery nonquery = new EVTADORMsSqlNonQuery();
				nonquery.AffectedRecords = cmd.ExecuteNonQuery();
				if (request.GetIdentity)
				{
					cmd = new SqlCommand();
					cmd.Connection = _connection;
					cmd.CommandType = CommandType.Text;
					cmd.CommandText = GET_IDENTITY;
					// The identity query shares the open transaction, because SqlClient rejects a
					// command without it while one is pending.
					if (request.Transactional)
					{
						cmd.Transaction = trans;
					}
					// If SCOPE_IDENTITY yields NULL, or a value outside the Int32 range, the
					// conversion throws and the whole call fails and rolls back.
					request.Identity = Convert.ToInt32( cmd.ExecuteScalar() );
				}
				if (request.Transactional && trans != null)
				{
					trans.Commit();
				}
				return nonquery;
			}
			catch(SqlException ex)
			{
				Trace.WriteLine(ex.ToString());
				request.Exception = ex;
				if (request.Transactional && trans != null)
				{
					trans.Rollback();
				}
				return null;
			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex.ToString());
				request.Exception = ex;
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

		/// <summary>
		/// Responsible for saving a DataSet's changes to the database
		/// </summary>
		/// <param name="transactional">DataSet will se saved in transactional mode if set to true</param>
		/// <param name="dataSet">DataSet that containes rows to be saved</param>
		/// <param name="selectRequest">Select request - cloumn mappings are extracted from here</param>
		/// <param name="updateRequest">Update reqeust</param>
		/// <param name="insertRequest">Insert Request</param>
		/// <param name="deleteRequest">Delete Request</param>
		/// <param name="identityColumn">Name of identity column in the dataset (The returned object will be updated)</param>
		/// <param name="tableMap">Table mappings moved onto the data adapter</param>
		/// <returns>returns the saved DataSet, or null on failure</returns>
		public override DataSet SaveDataset(
			bool transactional,
			DataSet dataSet,
			EVTADORRequest selectRequest,
			EVTADORRequest updateRequest,
			EVTADORRequest insertRequest,
			EVTADORRequest deleteRequest,
			string identityColumn,
			DataTableMappingCollection tableMap)
		{
			SqlTransaction trans = null;
			SqlDataAdapter da = null;

			// The connection is opened outside the try, so a bad role or a failed open throws to
			// the caller instead of returning null.
			_connection.ConnectionString = EVTADORConnStrings.GetInstance().GetConnectStringByRole(selectRequest.Role);
			_connection.Open();
			if (transactional)
			{
				trans = _connection.BeginTransaction();
			}

			try
			{
				// SqlClient requires every command on a connection with a pending local
				// transaction to carry that transaction, so all four commands get trans, or null
				// when not transactional.
				SqlCommand cmd = ExtractCommand(selectRequest, trans);
				da = new SqlDataAdapter(cmd);
				da.UpdateCommand = ExtractCommand(updateRequest, trans);
				da.DeleteCommand = ExtractCommand(deleteRequest, trans);
				da.InsertCommand = ExtractCommand(insertRequest, trans);

				// Unmapped tables and columns keep their source names, and missing schema is added
				// with primary key information.
				da.MissingMappingAction = MissingMappingAction.Passthrough;
				da.MissingSchemaAction = MissingSchemaAction.AddWithKey;
				da.TableMappings.Clear();
				DataTableMapping[] tmaps = new DataTableMapping[tableMap.Count];
				tableMap.CopyTo(tmaps,0);
				// A DataTableMapping can belong to only one collection, so the caller's collection
				// is emptied before the mappings move to the adapter. The caller's tableMap is
				// left empty afterwards.
				tableMap.Clear();
				da.TableMappings.AddRange(tmaps);

				if (dataSet.HasChanges())
				{
					// The handler is attached only while m_identityColumn holds a name; the
					// finally below clears both so the next call starts with no handler.
					if (m_identityColumn==null && identityColumn != string.Empty)
					{
						m_identityColumn = identityColumn;
						da.RowUpdated += new SqlRowUpdatedEventHandler(adapter_RowUpdated);
					}
					try
					{
						// A data set that has changes but updates no rows is treated as a failure
						// and rolled back.
						if (da.Update(dataSet) == 0)
						{
							throw new ApplicationException("No records were updated.");
						}
					}
					finally
					{
						if (m_identityColumn!=null)
						{
							m_identityColumn = null;
							// Removing works with a new delegate because delegates compare by
							// target and method.
							da.RowUpdated -= new SqlRowUpdatedEventHandler(adapter_RowUpdated);
						}
					}

				}

				if (trans != null)
				{
					trans.Commit();
				}
				return dataSet;
			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex.ToString());
				if (trans != null)
				{
					trans.Rollback();
				}
				return null;
			}
			finally
			{
				if (da!=null)
				{
					da.Dispose();
				}
				// Unlike the other methods, which only close the connection, this one also
				// disposes the factory's connection.
				if (_connection != null)
				{
					_connection.Close();
					_connection.Dispose();
				}
			}
		}
		#endregion
		#region Helper Methods

			/// <summary>
			/// Runs after each row's command; only inserts read the new identity, which is queried
			/// on the adapter's own connection and written back into the row.
			/// </summary>
			private void adapter_RowUpdated(object sender, SqlRowUpdatedEventArgs e)
			{
				if (m_identityColumn!=null)
				{
					int newId = 0;
					SqlCommand cmd = new SqlCommand(GET_IDENTITY,_connection);
					// SqlClient needs the save's transaction on every command of the connection.
					cmd.Transaction = e.Command.Transaction;
					if (e.StatementType == StatementType.Insert)
					{
						newId = Convert.ToInt32(cmd.ExecuteScalar());
						e.Row[m_identityColumn] = newId;
					}
				}
			}

		#endregion
	}
}
