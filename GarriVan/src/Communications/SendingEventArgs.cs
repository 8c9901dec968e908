namespace GarriVan.Communications
{
	/// <summary>
	/// Provides event properties for sending events.
	/// </summary>
	public class SendingEventArgs
	{
		private string m_command;
		
		/// <summary>
		/// Handlers can read Command but can't replace it.
		/// </summary>
		public SendingEventArgs(string command)
		{
			m_command = command;
		}
		
		public string Command
		{
			get { return m_command; }
		}
	}
}
