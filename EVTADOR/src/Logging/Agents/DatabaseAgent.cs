using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;

namespace EVTADOR.Logging.Agents
{
	/// <summary>
	/// Writes log messages to a database.
	/// </summary>
	public class DatabaseAgent : IAgent
	{
		#region Public Agent API
		/// <summary>
		/// Default constructor.
		/// </summary>
		public DatabaseAgent()
		{}
		#endregion

		#region Agent Specific API
		/// <summary>
		/// Writes the message out to the database
		/// </summary>
		/// <param name="message">The message to write to the database.</param>
		/// <param name="settings">The connection string to connect to the database.</param>
		/// <returns>True, if exactly one row was written.</returns>
		private bool WriteMessageToDatabase(string message, ILoggingSettings settings)
		{
			Debug.Assert(message != null, "Message can not be null.");
			Debug.Assert(settings!=null,"Settings can not be null.");
			try
			{
				// A blank or whitespace-only connection string skips the write and returns false.
				// A null one throws here, and the catch below turns that into false.
				if (settings.DatabaseConnectionString.Trim().Length > 0)
				{
					// open the connection
					using(SqlConnection conn = new SqlConnection(settings.DatabaseConnectionString))
					{
						conn.Open();
						using(SqlCommand cmd = new SqlCommand(INSERT_PROC,conn))
						{
							cmd.CommandType = CommandType.StoredProcedure;
							// The message is sent as non-Unicode VarChar of size 100; the
							// parameter cuts longer text to 100 characters.
							cmd.Parameters.Add(ERROR_MESSAGE_PARM,SqlDbType.VarChar,100);
							cmd.Parameters[ERROR_MESSAGE_PARM].Value = message;
							cmd.Parameters.Add(ERROR_ID_PARM,SqlDbType.Int);
							cmd.Parameters[ERROR_ID_PARM].Direction = ParameterDirection.Output;
							int count = cmd.ExecuteNonQuery();

							// This is set before the row count is checked, so it changes even when
							// the result is false. If the procedure leaves @ID null, the cast
							// throws, the catch returns false and the previous value stays.
							m_lastIdentity = (int)cmd.Parameters[ERROR_ID_PARM].Value;
							// A procedure that sets NOCOUNT on makes ExecuteNonQuery return -1,
							// which reads as failure.
							return(count == 1);
						}
					}
				}
				else
				{
					System.Diagnostics.Debug.WriteLine("ConnectionString is empty.");
				}
				return(false);
			}
			catch(Exception ex)
			{
				// Errors are never rethrown; Post reports them only through its false result.
				System.Diagnostics.Trace.WriteLine(ex.ToString());
				System.Console.Error.WriteLine(ex.ToString());
				return(false);
			}
		}
		#endregion 
		#region IAgent Members

		/// <summary>
		/// Sends the message to this agent.
		/// </summary>
		/// <param name="message">The message to write to the log.</param>
		/// <param name="settings">The settings passed in by the manager.</param>
		/// <returns>True, if the agent was able to write the information without error.</returns>
		public bool Post(string message, ILoggingSettings settings)
		{
			Debug.Assert(message != null, "message can not be null.");
			Debug.Assert(settings != null, "settings can not be null.");
			System.Diagnostics.Debug.WriteLine("DatabaseAgent Post");
			return (WriteMessageToDatabase(message, settings));
		}
		
		/// <summary>
		/// Retrieves the last record identifier that was posted to the database.
		/// This id comes from the related table, the 'identity key' in the table.
		/// </summary>
		public int LastIdentity
		{
			get 
			{
				return(m_lastIdentity);
			}
		}
		#endregion

		#region Constants
		/// <summary>
		/// The name of the stored procedure used on the back-end to
		/// write the log message into the database for this agent.
		/// </summary>
		private const string INSERT_PROC = "AddError";

		/// <summary>
		/// The parameter name of the input parameter in the database's stored procedure.
		/// </summary>
		private const string ERROR_MESSAGE_PARM = "@ErrorMessage";

		/// <summary>
		/// The parameter name of the returned id column in the database row that was just
		/// inserted.
		/// </summary>
		private const string ERROR_ID_PARM = "@ID";
		#endregion

		#region Member Variables
		/// <summary>
		/// A value denoting the last identifier for the row inserted by this agent.
		/// Great for documenting reported problems for diagnostics later.
		/// </summary>
		private int m_lastIdentity = -1;
		#endregion
	}
}
