/*
 * Writes a logging message as an Error entry in the local Application event log, under a source
 * named after the entry assembly. Post is the IAgent entry point. Failures are reported to trace
 * output and standard error and come back as a false result rather than being thrown.
 */
using System;
using System.Reflection;
using System.Diagnostics;

namespace EVTADOR.Logging.Agents
{
	public class EventLogAgent : IAgent
	{
		private bool WriteToEventLog ( string message )
		{
			try
			{
				string eventLogSource = EventLogSource;

				// The source is registered on first use so that the WriteEntry call below can find
				// it.
				if ( !EventLog.SourceExists ( eventLogSource, "." ) )
				{
					EventLog.CreateEventSource(eventLogSource, "Application" );
				}

				EventLog log = new EventLog ( "Application" , "." , eventLogSource );
				log.WriteEntry ( message , EventLogEntryType.Error );
				return true;
			}
			catch ( Exception ex )
			{
				string s = "An exception occured in EventLogAgent::WriteToEventLog: \r\n" + ex.ToString ( );
				Trace.WriteLine ( s );
				Console.Error.WriteLine ( s );
				return false;
			}
		}

		public bool Post ( string message , ILoggingSettings settings )
		{
			Debug.Assert ( message != null , "message can not be null." );
			Debug.Assert ( settings != null , "settings can not be null." );

			Debug.WriteLine ( "EventLogAgent Post" );
			
			return WriteToEventLog ( message );
		}

		private string EventLogSource
		{
			get
			{
				// This fallback is used when there is no entry assembly or reading its name fails.
				string retVal = "EVTADOR Application";

				try
				{
					Assembly entryAssembly = Assembly.GetEntryAssembly ( );

					if ( entryAssembly != null )
					{
						retVal = entryAssembly.GetName ( ).Name;
					}
				}
				catch
				{
				}

				return retVal;
			}
		}
	}
}
