using System;
using System.Collections;

namespace EVTADOR.Windows.Forms.CommandManagement
{
	/// <summary>
	/// A named action of the user interface. Every menu item and toolbar button added to its
	/// instances runs the execute handler and shows the command's enabled state; the update
	/// handler, run by the command manager, decides that state.
	/// </summary>
	public class Command
	{
		public delegate void ExecuteEventHandler( object sender, CommandExecuteEventArgs e );
		public delegate void UpdateEventHandler( object sender, CommandUpdateEventArgs e );

		private string m_name;
		private ExecuteEventHandler m_execute;
		private UpdateEventHandler m_update;
		private bool m_enabled = true;
		private CommandManager m_manager;
		private CommandInstanceList m_instances;

		/// <param name="update">May be null: the command then stays enabled.</param>
		public Command( string name, ExecuteEventHandler execute, UpdateEventHandler update )
		{
			m_name = name;
			m_execute = execute;
			m_update = update;
			m_instances = new CommandInstanceList( this );
		}

		public string Name
		{
			get { return m_name; }
		}

		/// <summary>
		/// Enables or disables every instance of the command.
		/// </summary>
		public bool Enabled
		{
			get { return m_enabled; }
			set
			{
				if ( m_enabled != value )
				{
					m_enabled = value;
					foreach ( object item in m_instances )
					{
						m_manager.GetCommandExecutor( item ).Enable( item, value );
					}
				}
			}
		}

		public CommandInstanceList CommandInstances
		{
			get { return m_instances; }
		}

		internal CommandManager Manager
		{
			get { return m_manager; }
			set { m_manager = value; }
		}

		public void Execute()
		{
			if ( m_execute != null )
			{
				m_execute( this, new CommandExecuteEventArgs( this ) );
			}
		}

		/// <summary>
		/// Runs the update handler, which sets the command's state.
		/// </summary>
		public void ProcessUpdates()
		{
			if ( m_update != null )
			{
				m_update( this, new CommandUpdateEventArgs( this ) );
			}
		}

		/// <summary>
		/// The menu items and toolbar buttons of a command. Adding one hands it to the executor
		/// of its type, which routes its clicks to the command. The command must be in a
		/// manager's Commands first.
		/// </summary>
		public class CommandInstanceList : IEnumerable
		{
			private Command m_command;
			private ArrayList m_items = new ArrayList();

			internal CommandInstanceList( Command command )
			{
				m_command = command;
			}

			public void Add( object[] items )
			{
				foreach ( object item in items )
				{
					CommandExecutor executor = m_command.Manager.GetCommandExecutor( item );
					m_items.Add( item );
					executor.InstanceAdded( item, m_command );
					executor.Enable( item, m_command.Enabled );
				}
			}

			public IEnumerator GetEnumerator()
			{
				return m_items.GetEnumerator();
			}
		}
	}
}
