namespace EVTADOR.Logging
{
	/// <summary>
	/// The shape of LoggingManager.Notify, run asynchronously by BeginNotify.
	/// </summary>
	public delegate bool LoggingManagerNotifyInvoker ( AgentFactory factory, string message, ILoggingSettings settings );
}
