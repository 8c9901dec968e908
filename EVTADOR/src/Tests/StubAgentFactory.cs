using System;
using System.Collections.Generic;
using EVTADOR.Logging;
using EVTADOR.Logging.Agents;
using NUnit.Framework;

namespace EVTADOR.Tests
{
	/// <summary>
	/// An AgentFactory whose agents only record what they are sent. It asks the real factory
	/// which agents the settings turn on, and hands out one mock agent for each.
	/// </summary>
	public class StubAgentFactory : AgentFactory
	{
		private List<MockAgent> m_mocks = new List<MockAgent>();

		public override List<IAgent> GetAgents( ILoggingSettings settings )
		{
			List<IAgent> agents = new List<IAgent>();
			foreach ( IAgent real in base.GetAgents( settings ) )
			{
				MockAgent mock = new MockAgent( real.GetType() );
				m_mocks.Add( mock );
				agents.Add( mock );
			}
			return agents;
		}

		public int AgentCount
		{
			get { return m_mocks.Count; }
		}

		/// <summary>
		/// Each of the four kinds of agent was created once and posted once with the settings.
		/// </summary>
		public void VerifyMocks()
		{
			List<Type> kinds = m_mocks.ConvertAll( m => m.Kind );
			CollectionAssert.AreEquivalent( new Type[] { typeof( EmailAgent ), typeof( DatabaseAgent ), typeof( EventLogAgent ), typeof( FileAgent ) }, kinds );
			foreach ( MockAgent mock in m_mocks )
			{
				Assert.AreEqual( 1, mock.Posts, mock.Kind.Name + " was not posted exactly once." );
			}
		}

		private class MockAgent : IAgent
		{
			public readonly Type Kind;
			public int Posts;

			public MockAgent( Type kind )
			{
				Kind = kind;
			}

			public bool Post( string message, ILoggingSettings settings )
			{
				Posts++;
				return message != null && settings != null;
			}
		}
	}
}
