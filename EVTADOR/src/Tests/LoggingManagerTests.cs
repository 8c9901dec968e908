/*
 * Runs LoggingManager's synchronous Notify and its asynchronous BeginNotify/EndNotify pair with a
 * stub agent factory and stub settings. Each test checks that notification succeeds, that the
 * factory activated four agents, and then verifies the stub's mocks.
 */
using System;
using NUnit.Framework;

using EVTADOR.Logging;

namespace EVTADOR.Tests
{
	/// <summary>
	/// Summary description for LoggingManagerTests.
	/// </summary>
	[TestFixture]
	public class LoggingManagerTests
	{
		[SetUp]
		public void Init()
		{
			
		}

		[TearDown]
		public void Destroy()
		{
		}

		[Test]
		public void TestNotify()
		{
			// Each test builds its own factory, so the agent count starts fresh.
			StubAgentFactory agentFactory = new StubAgentFactory();
			Assert.IsTrue( LoggingManager.Notify( agentFactory, "Test Message", new StubLoggingManagerTestSettings() ) );
			Assert.AreEqual( 4, agentFactory.AgentCount, "An unexpected number of agents were activated." );
			agentFactory.VerifyMocks();
		}

		[Test]
		public void TestAsyncNotify()
		{
			StubAgentFactory agentFactory = new StubAgentFactory();
			IAsyncResult iar = LoggingManager.BeginNotify( agentFactory, "Test Message", new StubLoggingManagerTestSettings(), null, null );
			// Blocks until the asynchronous notify completes, before reading its result and the
			// agent count.
			iar.AsyncWaitHandle.WaitOne();
			Assert.IsTrue( LoggingManager.EndNotify( iar ) );
			Assert.AreEqual( 4, agentFactory.AgentCount, "An unexpected number of agents were activated." );
			agentFactory.VerifyMocks();
		}
	}
}
