using System;

namespace EVTADOR.Windows.Forms.CommandManagement
{
	/// <summary>
	/// Passed to a command's update handler, which sets the command's state.
	/// </summary>
	public class CommandUpdateEventArgs : EventArgs
	{
		private Command m_command;

		public CommandUpdateEventArgs( Command command )
		{
			m_command = command;
		}

		public Command Command
		{
			get { return m_command; }
		}
	}
}
