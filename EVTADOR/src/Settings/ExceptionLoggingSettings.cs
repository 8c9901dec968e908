/*
 * Holds the exception-logging switches and targets, read from the NameValueCollection returned for
 * the Logging/exceptions configuration section. The constructor sets defaults in which only
 * event-log logging is on and every string is empty, and ReadSettings overwrites them from
 * configuration. Callers can only read the values, since every ILoggingSettings setter and
 * WriteSettings throw NotSupportedException.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Diagnostics;
using EVTADOR.Logging;

namespace EVTADOR.Settings
{
	public class ExceptionLoggingSettings : SettingsBase, ILoggingSettings
	{
		private bool m_fileLogging;
		private bool m_eventLogLogging;
		private bool m_databaseLogging;
		private bool m_emailLogging;
		private string m_databaseConnectionString = "";
		private string m_emailServer = "";
		private string m_emailTo = "";
		private string m_emailFrom = "";
		private string m_fileLog = "";
		private string m_subject = "";

		public ExceptionLoggingSettings()
		{
			LoadDefaults ();
		}


		public override void LoadDefaults ()
		{
			m_emailLogging = false;
			m_databaseLogging = false;
			m_eventLogLogging = true;
			m_fileLogging = false;
			m_databaseConnectionString = "";
			m_emailServer = "";
			m_emailTo = "";
			m_emailFrom = "";
			m_fileLog = "";
			m_subject = "";
		}

		/// <summary>
		/// The persistSettings argument is not used, and the values always come from the
		/// application configuration through the parameterless overload.
		/// </summary>
		public override bool ReadSettings (IPersistSettings persistSettings)
		{
			return ReadSettings ();
		}
		public bool ReadSettings ()
		{
			NameValueCollection settings = (NameValueCollection)ConfigurationManager.GetSection ("Logging/exceptions");

			// A missing section leaves the current values untouched and returns false.
			if (settings != null)
			{
				try
				{
					// Boolean.Parse throws on a missing or non-boolean value such as "yes"; the
					// exception is traced and false is returned, but flags assigned before the
					// failing key keep their new values and the string settings keep their old
					// ones.
					m_emailLogging = Boolean.Parse (settings["Email"]);
					m_databaseLogging = Boolean.Parse (settings["Database"]);
					m_eventLogLogging = Boolean.Parse (settings["EventLog"]);
					m_fileLogging = Boolean.Parse (settings["File"]);

					// These keys are not checked, so a key absent from the section sets its
					// property to null instead of an empty string.
					m_databaseConnectionString = settings["DatabaseConnectionString"];
					m_emailServer = settings["EmailServerName"];
					m_emailTo = settings["EmailToAddress"];
					m_emailFrom = settings["EmailFromAddress"];
					m_fileLog = settings["FileName"];
					m_subject = settings["Subject"];
				
					return (true);
				}
				catch (Exception ex)
				{
					Trace.WriteLine (ex.ToString());
				}
			}
			return (false);
		}

		public override bool WriteSettings (IPersistSettings persistSettings)
		{
			throw new NotSupportedException();
		}

		#region ILoggingSettings Members

		public bool EmailLogging
		{
			get
			{
				return m_emailLogging;
			}
			set 
			{
				throw new NotSupportedException();
			}
		}

		public bool DatabaseLogging
		{
			get
			{
				return m_databaseLogging;
			}
			set 
			{
				throw new NotSupportedException();
			}
		}

		public bool EventLogLogging
		{
			get
			{
				return m_eventLogLogging;
			}
			set 
			{
				throw new NotSupportedException();
			}
		}

		public bool FileLogging
		{
			get
			{
				return m_fileLogging;
			}
			set 
			{
				throw new NotSupportedException();
			}
		}

		public string DatabaseConnectionString
		{
			get
			{
				return m_databaseConnectionString;
			}
			set 
			{
				throw new NotSupportedException();
			}
		}

		public string EmailServer
		{
			get
			{
				return m_emailServer;
			}
			set 
			{
				throw new NotSupportedException();
			}
		}

		public string EmailTo
		{
			get
			{
				return m_emailTo;
			}
			set 
			{
				throw new NotSupportedException();
			}
		}

		public string EmailFrom
		{
			get
			{
				return m_emailFrom;
			}
			set 
			{
				throw new NotSupportedException();
			}
		}

		public string FileLog
		{
			get
			{
				return m_fileLog;
			}
			set 
			{
				throw new NotSupportedException();
			}
		}

		public string Subject
		{
			get
			{
				return m_subject;
			}
			set 
			{
				throw new NotSupportedException();
			}
		}

		#endregion
	}
}
