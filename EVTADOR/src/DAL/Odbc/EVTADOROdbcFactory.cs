using System;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Diagnostics;
using EVTADOR.DAL.Abstracts;
using System.Text.RegularExpressions;

namespace EVTADOR.DAL.Odbc
{
	/// <summary>
	/// Runs requests over one shared OdbcConnection per instance. Each Execute call opens it for
	/// the request's role, so calls on one instance must not overlap.
	/// </summary>
	public class EVTADOROdbcFactory : EVTADORAbstractFactory, IDisposable
	{
		/// <summary>
		/// A constant string.  Used to retrieve the identity value from the last insert
		/// </summary>
		private const string GET_IDENTITY = "SELECT @@IDENTITY";

		/// <summary>
		/// Flag to indicate dispose state
		/// </summary>
		private bool _disposed;

		/// <summary>
		/// Our Odbc connection object
		/// </summary>
		OdbcConnection _connection = new OdbcConnection();

		/// <summary>
		/// Name of the identity column to fill in after a row insert
		/// </summary>
		private string m_identityColumn = null;

		/// <summary>
		/// Default constructor
		/// </summary>
		public EVTADOROdbcFactory()
		{
		}

		/// <summary>
		/// Default Destructor
		/// </summary>
		~EVTADOROdbcFactory()
		{
			// From the finalizer, managed objects such as the connection are left alone.
			Dispose(false);
		}

		protected void Dispose(bool disposing) 
		{
			// check to see if Dispose has already been called
			if(!_disposed)
			{
				// if disposing equals true, dispose all managed 
				// and unmanaged resources
				if(disposing)
				{
					// dispose managed resources
					if(_connection.State != System.Data.ConnectionState.Closed || _connection.State != System.Data.ConnectionState.Broken) 
					{
						_connection.Close();
					}
					
					// suppress finalization since we manually called dispose
					System.GC.SuppressFinalize(this);
				}
				// Set on both paths, so a Dispose after finalization, or a repeat call, does
				// nothing.
				_disposed = true;
			}
		}

		private string AdaptSqlStatement(string sqlStatement)
		{
			string commandText = sqlStatement;
			Regex parameterFinder = new Regex(@"[@]\w+(?=\s|$|'|}|%|\*|[,]|[)])");
			MatchCollection matches = parameterFinder.Matches(sqlStatement);

			foreach(Match thisparm in matches)
			{
				string parameter = thisparm.ToString();
				// parameter already starts with @, so this looks for "@@name". It keeps system
				// variables such as @@IDENTITY intact, whose inner "@IDENTITY" the pattern also
				// matches.
				if(commandText.IndexOf("@" + parameter) == -1)
				{
					// Replace swaps every occurrence at once, so a name used twice gives two
					// markers and needs a parameter bound for each of them.
					commandText = Regex.Replace(commandText, Regex.Escape(parameter) + @"(?!\w)", "?");
				}
			}
			return commandText;
		}

		/// <summary>
		/// A utility method to extract the ADO .Net command from our internal EVTADORRequest object
		/// </summary>
		/// <param name="request">The EVTADORRequest object that contains the command object</param>
		/// <param name="trans">The transaction object to associate the trans with (if any)</param>
		/// <returns>A valid OdbcCommand object ready for execution</returns>
		private OdbcCommand ExtractCommand(EVTADORRequest request, OdbcTransaction trans)
		{
			// The field is initialised at construction and this file never sets it to null.
			if(_connection == null)
			{
				throw new ApplicationException("No Connection");
			}

			// Ensure we have a typecompatible object 
			if(request.Command is OdbcCommand)
			{
				// Downcast our IDbCommand object to an OdbcCommand object
				OdbcCommand command = (OdbcCommand)request.Command;

				// Set the Connection object
				command.Connection = _connection;
				
				// Set the text property if this is a text statement
				if(command.CommandType == CommandType.Text)
				{
					// The command text is changed in place on the request's command. A second pass
					// finds no @names left, so reusing the request does not alter it again.
					command.CommandText = AdaptSqlStatement(command.CommandText);
				}

				// Set the transaction
				command.Transaction = trans;
				

				// Return the fully resolved command object.
				return command;
			}
			else
			{
				// Requests built by another provider's factory carry a different command type and
				// are rejected here.
				throw new ArgumentException("EVTADORRequest object contains an invalid command object.");
			}
		}

		#region Implementation of IDisposable

		/// <summary>
		/// Implementing IDisposable pattern
		/// </summary>
		public void Dispose()
		{
			// Closes the shared connection. The instance should not run further requests
			// afterwards.
			Dispose(true);
			// we want to supress the call to the finalizer here, because 
			// the object has been cleaned up and we don't want the GC to 
			// burn cycles.
			System.GC.SuppressFinalize(this);
		}

		#endregion

		#region Implementation of EVTADORAbstractFactory

		/// <summary>
		/// Concrete creational method to return a completely resolved EVTADORRequest 
		/// object.  Implements the Abstract Factory pattern
		/// </summary>
		/// <returns></returns>
		public override EVTADORRequest GetRequest()
		{
			// Wraps an OdbcCommand so the request passes the type check in the Execute methods.
			return new EVTADORRequest(new OdbcCommand());
		}

		/// <summary>
		/// Concrete creational method to return a completely resolved OdbcParameter
		/// object.  Implements the Abstract Factory pattern
		/// </summary>
		/// <returns></returns>
		public override IDataParameter GetParameter()
		{
			return new OdbcParameter();
		}

		/// <summary>
		/// Concrete method that executes an ADO .Net DataReader object.  Implements the
		/// bridge pattern
		/// </summary>
		/// <param name="request">The EVTADORRequest object that represents the query to execute</param>
		/// <returns>A concrete EVTADORDataReader object containing the results</returns>
		public override EVTADORDataReader ExecuteDataReader(ref EVTADORRequest request)
		{
			bool opened = false;
			try
			{
				// The connection string is chosen per call from the request's role. It can only be
				// set while the connection is closed, so the previous call's connection must
				// already be closed.
				_connection.ConnectionString = EVTADORConnStrings.GetInstance().GetConnectStringByRole(request.Role);
				_connection.Open();
				opened = true;

				OdbcCommand command;
				// Ensure we have a typecompatible object 
				if(request.Command is OdbcCommand)
				{
					// Downcast our IDbCommand object to an OdbcCommand object
					command = (OdbcCommand)request.Command;

					// Set the Connection object
					command.Connection = _connection;
				
					// Set the text property if this is a text statement
					if(command.CommandType == CommandType.Text)
					{
						command.CommandText = AdaptSqlStatement(command.CommandText);
					}
				}
				else
				{
					throw new ArgumentException("EVTADORRequest object contains an invalid command object.");
				}
				
				// Execute the query against the database
				OdbcDataReader reader = command.ExecuteReader();
			
				// return the valid reader object
				return new EVTADOROdbcDataReader(reader, _connection);
			}
			catch(OdbcException oe)
			{
				// Failures are not rethrown. The caller gets null and must inspect
				// request.Exception.
				Trace.WriteLine(oe.ToString());
				request.Exception = oe;
				if(opened)
				{
					_connection.Close();
				}
				return null;
			}
			catch(Exception  e)
			{
				Trace.WriteLine(e.ToString());
				request.Exception = e;
				if(opened)
				{
					_connection.Close();
				}
				return null;
			}
		}
		
		/// <summary>
		/// Concrete method that executes an ADO .Net DataSet object.  Implements the
		/// bridge pattern
		/// </summary>
		/// <param name="request">The EVTADORRequest object that represents the query to execute</param>
		/// <returns>A concrete EVTADORDataSet object containing the results</returns>
		public override EVTADORDataSet ExecuteDataSet(ref EVTADORRequest request)
		{
			OdbcTransaction trans = null;

			try
			{
				_connection.ConnectionString = EVTADORConnStrings.GetInstance().GetConnectStringByRole(request.Role);
				_connection.Open();

				OdbcCommand command;

				// Ensure we have a typecompatible object 
				if(request.Command is OdbcCommand)
				{
					// Downcast our IDbCommand object to an OdbcCommand object
					command = (OdbcCommand)request.Command;

					// Set the Connection object
					command.Connection = _connection;
				
					// Set the text property if this is a text statement
					if(command.CommandType == CommandType.Text)
					{
						command.CommandText = AdaptSqlStatement(command.CommandText);
					}
				}
				else
				{
					throw new ArgumentException("EVTADORRequest object contains an invalid command object.");
				}

				// Check to see if this is a transaction
				if(request.Transactional == true)
				{
					// Create a transaction
					trans = _connection.BeginTransaction();

					// Associalte the transaction with the command
					command.Transaction = trans;
				}

				// Create our dataset
				EVTADOROdbcDataSet retVal = new EVTADOROdbcDataSet();
				
				// Create our data adapter
				OdbcDataAdapter da = new OdbcDataAdapter(command);
				
				// Fill our dataset
				da.Fill(retVal.ReturnedDataSet);

				// Check the transactin flag and see if we need to commit
				if(request.Transactional == true && trans != null)
				{
					// Commits only after Fill has read every result set.
					trans.Commit();
				}
				
				// Return our valid dataset
				return retVal;
			}
			catch(OdbcException oe)
			{
				Trace.WriteLine(oe.ToString());
				request.Exception = oe;

				if(request.Transactional == true && trans != null)
				{
					trans.Rollback();
				}

				return null;
			}
			catch(Exception  e)
			{
				Trace.WriteLine(e.ToString());
				request.Exception = e;

				if(request.Transactional == true && trans != null)
				{
					trans.Rollback();
				}

				return null;
			}
			finally
			{
				// Close the database connection.
				if(_connection.State == ConnectionState.Open)
				{
					// The connection is closed on every path. The filled dataset is disconnected
					// and stays usable.
					_connection.Close();
				}
			}
		}

		/// <summary>
		/// Concrete method that executes an ADO .Net Scalar object.  Implements the
		/// bridge pattern
		/// </summary>
		/// <param name="request">The EVTADORRequest object that represents the query to execute</param>
		/// <returns>A concrete EVTADORScalar object containing the results</returns>
		public override EVTADORScalar ExecuteScalar(ref EVTADORRequest request)
		{
			OdbcTransaction trans = null;
			OdbcDataReader reader = null;

			try
			{
				_connection.ConnectionString = EVTADORConnStrings.GetInstance().GetConnectStringByRole(request.Role);
				_connection.Open();

				OdbcCommand command;

				// Ensure we have a typecompatible object 
				if(request.Command is OdbcCommand)
				{
					// Downcast our IDbCommand object to an OdbcCommand object
					command = (OdbcCommand)request.Command;

					// Set the Connection object
					command.Connection = _connection;
				
					// Set the text property if this is a text statement
					if(command.CommandType == CommandType.Text)
					{
						command.CommandText = AdaptSqlStatement(command.CommandText);
					}
				}
				else
				{
					throw new ArgumentException("EVTADORRequest object contains an invalid command object.");
				}

				// Check to see if this is a transaction
				if(request.Transactional == true)
				{
					// Create a transaction
					trans = _connection.BeginTransaction();

					// Associalte the transaction with the command
					command.Transaction = trans;
				}

				// Create our reader
				reader = command.ExecuteReader();

				// Move to our first recrowd and ignore the rest.  First columns 
				// contain our return value
				reader.Read();
				
				// Pack up our return value into a new scalar object
				EVTADOROdbcScalar retVal = new EVTADOROdbcScalar();
				// If the query returns no rows, Read is false and GetValue throws, so an empty
				// result ends in the catch and returns null with Exception set.
				retVal.ReturnedScalar = reader.GetValue(0);

				// Check the transactin flag and see if we need to commit
				if(request.Transactional == true && trans != null)
				{
					trans.Commit();
				}
				
				// Return our valid scalar
				return retVal;
			}
			catch(OdbcException oe)
			{
				Trace.WriteLine(oe.ToString());
				request.Exception = oe;

				if(request.Transactional == true && trans != null)
				{
					trans.Rollback();
				}

				return null;
			}
			catch(Exception  e)
			{
				Trace.WriteLine(e.ToString());
				request.Exception = e;

				if(request.Transactional == true && trans != null)
				{
					trans.Rollback();
				}

				return null;
			}
			finally
			{
				// Close the database connection.
				if(reader != null && !reader.IsClosed)
				{
					// The reader is closed before the connection, in both the success and the
					// failure path.
					reader.Close();
				}

				if(_connection.State == ConnectionState.Open)
				{
					_connection.Close();
				}
			}
		}
		
		/// <summary>
		/// Concrete method that executes an ADO .Net NonQuery object.  Implements the
		/// bridge pattern
		/// </summary>
		/// <param name="request">The EVTADORRequest object that represents the query to execute</param>
		/// <returns>A concrete EVTADORNonQuery object containing the results</returns>
		public override EVTADORNonQuery ExecuteNonQuery(ref EVTADORRequest request)
		{
			OdbcTransaction trans = null;

			try
			{
				_connection.ConnectionString = EVTADORConnStrings.GetInstance().GetConnectStringByRole(request.Role);
				_connection.Open();

				OdbcCommand command;

				// Ensure we have a typecompatible object 
				if(request.Command is OdbcCommand)
				{
					// Downcast our IDbCommand object to an OdbcCommand object
					command = (OdbcCommand)request.Command;

					// Set the Connection object
					command.Connection = _connection;
				
					// Set the text property if this is a text statement
					if(command.CommandType == CommandType.Text)
					{
						command.CommandText = AdaptSqlStatement(command.CommandText);
					}
				}
				else
				{
					throw new ArgumentException("EVTADORRequest object contains an invalid command object.");
				}

				// Check to see if this is a transaction
				if(request.Transactional == true)
				{
					// Create a transaction
					trans = _connection.BeginTransaction();

					// Associalte the transaction with the command
					command.Transaction = trans;
				}

				// Create our return value
				EVTADOROdbcNonQuery retVal = new EVTADOROdbcNonQuery();

				// Execute the command
				retVal.AffectedRecords = command.ExecuteNonQuery();

				// Retrieve the identity value if requested
				if(request.GetIdentity == true)
				{
					OdbcCommand identityCommand = new OdbcCommand();

					// The identity query shares the connection and, when transactional, the
					// transaction, because @@IDENTITY is scoped to the session that ran the
					// insert.
					identityCommand.Connection = _connection;
					identityCommand.CommandType = CommandType.Text;
					identityCommand.CommandText = GET_IDENTITY;

					if(request.Transactional == true)
					{
						identityCommand.Transaction = trans;
					}

					// @@IDENTITY comes back as a BIGINT from MariaDB/MySQL, so it is converted
					// rather than unboxed. DBNull throws, and the catch rolls back the insert when
					// transactional.
					request.Identity = Convert.ToInt32(identityCommand.ExecuteScalar());
				}
				
				// Check the transactin flag and see if we need to commit
				if(request.Transactional == true && trans != null)
				{
					trans.Commit();
				}
			
				// Return our valid result
				return retVal;
			}
			catch(OdbcException oe)
			{
				Trace.WriteLine(oe.ToString());
				request.Exception = oe;

				if(request.Transactional == true && trans != null)
				{
					trans.Rollback();
				}

				return null;
			}
			catch(Exception  e)
			{
				Trace.WriteLine(e.ToString());
				request.Exception = e;

				if(request.Transactional == true && trans != null)
				{
					trans.Rollback();
				}

				return null;
			}
			finally
			{
				// Close the database connection.
				if(_connection.State == ConnectionState.Open)
				{
					_connection.Close();
				}
			}
		}

		public override DataSet SaveDataset(bool transactional, DataSet dataSet, 
		                                    EVTADORRequest selectRequest, EVTADORRequest updateRequest, EVTADORRequest insertRequest, EVTADORRequest deleteRequest,
		                                    string identityColumn, DataTableMappingCollection tableMap)
		{
			OdbcTransaction trans = null;
			OdbcDataAdapter adapter = null;
						
			// Opening happens outside the try, so a bad role or a failed open throws to the caller
			// instead of returning null.
			_connection.ConnectionString = EVTADORConnStrings.GetInstance().GetConnectStringByRole(selectRequest.Role);
			_connection.Open();

			if(transactional)
			{
				trans = _connection.BeginTransaction();
			}

			try
			{
				// Every command shares the one connection and the optional transaction, so all
				// changes commit or roll back together.
				OdbcCommand selectCommand = ExtractCommand(selectRequest, trans);

				adapter = new OdbcDataAdapter(selectCommand);
				adapter.UpdateCommand = ExtractCommand(updateRequest, trans);
				adapter.DeleteCommand = ExtractCommand(deleteRequest, trans);
				adapter.InsertCommand = ExtractCommand(insertRequest, trans);
				
				// Passthrough keeps unmapped tables and columns under their source names.
				// AddWithKey brings primary key information so updated rows can be matched.
				adapter.MissingMappingAction = MissingMappingAction.Passthrough;
				adapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
				adapter.TableMappings.Clear();

				DataTableMapping[] tableMaps = new DataTableMapping[tableMap.Count];
				tableMap.CopyTo(tableMaps, 0);
				// A DataTableMapping can belong to only one collection, so the mappings are moved
				// out of the caller's collection. It is empty when this method returns.
				tableMap.Clear();
				adapter.TableMappings.AddRange(tableMaps);

				// Only do something if the dataSet indicates it has changes

				if(dataSet.HasChanges())
				{
					// Create a delegate to capture the identity value (if configured)
					// on a row update.
					if(m_identityColumn == null && identityColumn != String.Empty)
					{
						m_identityColumn = identityColumn;
						adapter.RowUpdated += new OdbcRowUpdatedEventHandler(adapter_RowUpdated);
					}
						
					try
					{
						// Update the database with the dataset fed by data bound grid.
						// We're assuming optimistic concurrency because its much better 
						// for performance

						if(adapter.Update(dataSet) == 0)
						{
							throw new ApplicationException("No records were updated.");
						}
					}
					finally
					{
						if(m_identityColumn != null)
						{
							// Remove the delegate
							m_identityColumn = null;
							// A new delegate instance still removes the handler, because delegates
							// compare equal by target and method.
							adapter.RowUpdated -= new OdbcRowUpdatedEventHandler(adapter_RowUpdated);
						}
					} // try to update
				} // dataset has changes

				// Commit the transaction (if any)
				if(trans != null)
				{	
					trans.Commit();
				}

				// Return the valid dataset
				return dataSet;
			}
			catch(Exception e)
			{
				// Rollback the transaction on an exception (if any)
				Trace.WriteLine(e.ToString());
				if(trans != null)
				{
					trans.Rollback();
				}
				// Only the trace records the exception here, so the caller sees just null.
				return null;
			}
			finally
			{
				// Dispose of the adapter object (if any)
				if(adapter != null)
				{
					adapter.Dispose();
				}

				// Close the connection
				if(_connection != null)
				{
					_connection.Close();
					// The shared connection is both closed and disposed at the end of every save.
					_connection.Dispose();
				}
			}
		}

		#endregion

		/// <summary>
		/// Custom event handler that captures the identity column on an update.
		/// Handles case when the row is being added to the database
		/// </summary>
		/// <param name="sender">Our OdbcDataAdapter object</param>
		/// <param name="e">The OdbcRowUpdatedEventArgs object that contains information about the recent operation</param>
		private void adapter_RowUpdated(object sender, OdbcRowUpdatedEventArgs e)
		{
			// validate the state
			if(m_identityColumn != null)
			{
				// Initialize the identity value
				int identity = 0;

				// Instantiate the select command
				OdbcCommand selectCommand = new OdbcCommand(GET_IDENTITY, _connection);
				// It runs inside the save's transaction, if any, like the insert it follows.
				selectCommand.Transaction = e.Command.Transaction;

				// Validate the state
				if(e.StatementType == StatementType.Insert)
				{
					// Execute the command and read back the identity value
					identity = Convert.ToInt32(selectCommand.ExecuteScalar());

					// Update the current row
					e.Row[m_identityColumn] = identity;
				} // record added
			} // identity used
		} // adapter_RowUpdated
	} // EVTADOROdbcFactory
}
