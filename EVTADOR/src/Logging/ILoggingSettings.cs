namespace EVTADOR.Logging
{
	/// <summary>
	/// What the logging agents need: which agents are on, and where each one writes.
	/// </summary>
	public interface ILoggingSettings
	{
		bool EmailLogging { get; set; }
		bool DatabaseLogging { get; set; }
		bool EventLogLogging { get; set; }
		bool FileLogging { get; set; }

		string DatabaseConnectionString { get; set; }
		string EmailServer { get; set; }
		string EmailTo { get; set; }
		string EmailFrom { get; set; }
		string FileLog { get; set; }
		string Subject { get; set; }
	}
}
