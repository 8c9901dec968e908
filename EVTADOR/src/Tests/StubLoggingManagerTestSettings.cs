using EVTADOR.Logging;

namespace EVTADOR.Tests
{
	/// <summary>
	/// Settings with all four agents turned on; the strings are never read, since the stub
	/// factory's agents do not write anywhere.
	/// </summary>
	public class StubLoggingManagerTestSettings : ILoggingSettings
	{
		public bool EmailLogging { get { return true; } set { } }
		public bool DatabaseLogging { get { return true; } set { } }
		public bool EventLogLogging { get { return true; } set { } }
		public bool FileLogging { get { return true; } set { } }
		public string DatabaseConnectionString { get { return ""; } set { } }
		public string EmailServer { get { return ""; } set { } }
		public string EmailTo { get { return ""; } set { } }
		public string EmailFrom { get { return ""; } set { } }
		public string FileLog { get { return ""; } set { } }
		public string Subject { get { return "Test Subject"; } set { } }
	}
}
