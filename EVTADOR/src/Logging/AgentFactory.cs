using System.Collections.Generic;
using EVTADOR.Logging.Agents;

namespace EVTADOR.Logging
{
	/// <summary>
	/// Creates the agents that the settings turn on.
	/// </summary>
	public class AgentFactory
	{
		public AgentFactory()
		{
		}

		/// <summary>
		/// One agent for each of the e-mail, database, event log and file flags that is set.
		/// </summary>
		public virtual List<IAgent> GetAgents ( ILoggingSettings settings )
		{
			List<IAgent> agents = new List<IAgent>();

			if ( settings.EmailLogging )
				agents.Add( new EmailAgent() );
			if ( settings.DatabaseLogging )
				agents.Add( new DatabaseAgent() );
			if ( settings.EventLogLogging )
				agents.Add( new EventLogAgent() );
			if ( settings.FileLogging )
				agents.Add( new FileAgent() );

			return agents;
		}
	}
}
