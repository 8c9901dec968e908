using System;
using System.Collections;
using System.Windows.Forms;

namespace EVTADOR.Windows.Forms.CommandManagement
{
	/// <summary>
	/// Holds a form's commands. Menu items and toolbar buttons are routed through their
	/// executors, and while the application is idle every command's update handler runs.
	/// </summary>
	public class CommandManager : IDisposable
	{
		private CommandList m_commands;
		private Hashtable m_executors = new Hashtable();

		public CommandManager()
		{
			m_commands = new CommandList( this );
			m_executors.Add( typeof( MenuItem ), new MenuCommandExecutor() );
			m_executors.Add( typeof( ToolBarButton ), new ToolbarCommandExecutor() );
			Application.Idle += new EventHandler( OnIdle );
		}

		public CommandList Commands
		{
			get { return m_commands; }
		}

		/// <summary>
		/// The executor for the item's type or its nearest base type.
		/// </summary>
		internal CommandExecutor GetCommandExecutor( object item )
		{
			for ( Type type = item.GetType(); type != null; type = type.BaseType )
			{
				CommandExecutor executor = m_executors[type] as CommandExecutor;
				if ( executor != null )
				{
					return executor;
				}
			}
			throw new ArgumentException( "No command executor handles " + item.GetType().Name + "." );
		}

		private void OnIdle( object sender, EventArgs e )
		{
			foreach ( Command command in m_commands )
			{
				command.ProcessUpdates();
			}
		}

		public void Dispose()
		{
			Application.Idle -= new EventHandler( OnIdle );
		}

		/// <summary>
		/// The commands of a manager, found by name.
		/// </summary>
		public class CommandList : IEnumerable
		{
			private CommandManager m_manager;
			private Hashtable m_commands = new Hashtable();

			internal CommandList( CommandManager manager )
			{
				m_manager = manager;
			}

			public void Add( Command command )
			{
				command.Manager = m_manager;
				m_commands.Add( command.Name, command );
			}

			public Command this[ string name ]
			{
				get { return (Command)m_commands[name]; }
			}

			public IEnumerator GetEnumerator()
			{
				return m_commands.Values.GetEnumerator();
			}
		}
	}
}
