/*
 * Sends a message to every agent an AgentFactory supplies for the given settings. Notify does this
 * synchronously, and BeginNotify runs Notify through an asynchronous delegate call. Each
 * BeginNotify must be paired with an EndNotify on the returned result to get the combined outcome.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Remoting.Messaging;
using EVTADOR.Logging.Agents;

namespace EVTADOR.Logging
{
	public class LoggingManager
	{
		private LoggingManager()
		{
		}

		public static bool Notify ( AgentFactory factory, string message, ILoggingSettings settings )
		{
			Debug.WriteLine( "Calling Agents" );
			bool retVal = true;

			List<IAgent> agents = factory.GetAgents( settings );

			Debug.WriteLine( "Agent Count: " + agents.Count.ToString() );

			foreach ( IAgent agent in agents )
			{
				Debug.WriteLine( "Agent Post" );
				// Post runs before the && so that every agent is called even after one fails. The
				// result is true only if all agents succeed, and it is also true for an empty
				// list.
				bool agentReturn = agent.Post( message, settings );

				retVal = retVal && agentReturn;
			}

			return retVal;
		}

		public static void NotifyIf ( bool condition, AgentFactory factory, string message, ILoggingSettings settings )
		{
			if ( condition )
			{
				Notify(factory, message, settings );
			}
		}

		public static IAsyncResult BeginNotify ( AgentFactory factory, string message, ILoggingSettings settings, AsyncCallback callback, object state )
		{
			LoggingManagerNotifyInvoker invoker = new LoggingManagerNotifyInvoker ( Notify );

			return invoker.BeginInvoke ( factory, message, settings, callback, state );
		}

		public static bool EndNotify ( IAsyncResult asyncResult )
		{
			AsyncResult result = ( AsyncResult )asyncResult;
			LoggingManagerNotifyInvoker invoker = ( LoggingManagerNotifyInvoker )result.AsyncDelegate;

			return invoker.EndInvoke ( result );
		}
	}
}
