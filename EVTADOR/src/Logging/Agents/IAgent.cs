namespace EVTADOR.Logging.Agents
{
	/// <summary>
	/// One place a logged message goes to.
	/// </summary>
	public interface IAgent
	{
		/// <summary>
		/// Writes the message; true when it was written.
		/// </summary>
		bool Post ( string message , ILoggingSettings settings );
	}
}
