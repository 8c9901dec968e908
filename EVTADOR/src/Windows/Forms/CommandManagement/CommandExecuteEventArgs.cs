using System;

namespace EVTADOR.Windows.Forms.CommandManagement
{
	/// <summary>
	/// Passed to a command's execute handler.
	/// </summary>
	public class CommandExecuteEventArgs : EventArgs
	{
		private Command m_command;

		public CommandExecuteEventArgs( Command command )
		{
			m_command = command;
		}

		public Command Command
		{
			get { return m_command; }
		}
	}
}
