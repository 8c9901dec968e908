/*
 * Fixed ILoggingSettings for tests: every getter returns a constant and every setter discards its
 * value, so assignments made by the code under test never change what is read back.
 */
using EVTADOR.Logging;

namespace EVTADOR.Tests
{
	public class StubEventLogSettings : ILoggingSettings
	{
		public StubEventLogSettings() { }

		public bool EmailLogging
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		public bool DatabaseLogging
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		public bool EventLogLogging
		{
			get
			{
				// Event log is the only logging channel reported as enabled; the other three flags
				// are false.
				return true;
			}
			set
			{
			}
		}

		public bool FileLogging
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		public string DatabaseConnectionString
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		public string EmailServer
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		public string EmailTo
		{
            get
            {
                return null;
            }
            set
            {
            }
		}

		public string EmailFrom
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		public string FileLog
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		public string Subject
		{
			get
			{
				// Subject is the only string with a value; connection string, server, addresses
				// and file are all null.
				return "Test Subject";
			}
			set
			{
			}
		}
	}
}
