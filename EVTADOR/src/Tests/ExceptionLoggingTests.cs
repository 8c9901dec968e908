using System;
using System.Diagnostics;
using System.IO;
using EVTADOR.Logging;
using EVTADOR.Settings;
using NUnit.Framework;

namespace EVTADOR.Tests
{
	/// <summary>
	/// LoggingManager with the real agents, as the Logging/exceptions section of app.config turns
	/// them on: e-mail to the local SMTP server, the Mono local event log (MONO_EVENTLOG_TYPE,
	/// set by test.sh) and a file.
	/// </summary>
	[TestFixture]
	public class ExceptionLoggingTests
	{
		private ExceptionLoggingSettings m_settings;

		[SetUp]
		public void Init()
		{
			m_settings = new ExceptionLoggingSettings();
			Assert.IsTrue( m_settings.ReadSettings() );
			File.Delete( m_settings.FileLog );
		}

		[TearDown]
		public void Destroy()
		{
			File.Delete( m_settings.FileLog );
		}

		private static int EventLogEntries( string message )
		{
			int count = 0;
			foreach ( EventLogEntry entry in new EventLog( "Application", "." ).Entries )
			{
				if ( entry.Message == message ) count++;
			}
			return count;
		}

		[Test]
		public void NotifyPostsToEveryAgentTheConfigTurnsOn()
		{
			string first = "First failure " + Guid.NewGuid();
			string second = "Second failure " + Guid.NewGuid();
			using ( SmtpTestServer smtp = new SmtpTestServer() )
			{
				Assert.IsTrue( LoggingManager.Notify( new AgentFactory(), first, m_settings ) );
				LoggingManager.NotifyIf( true, new AgentFactory(), second, m_settings );
				LoggingManager.NotifyIf( false, new AgentFactory(), "not logged", m_settings );

				string mail = smtp.WaitFor( second );
				StringAssert.Contains( first, mail );
				StringAssert.Contains( "Subject: EVTADOR exception", mail );
			}
			string file = File.ReadAllText( m_settings.FileLog );
			StringAssert.Contains( first, file );
			StringAssert.Contains( second, file );
			StringAssert.DoesNotContain( "not logged", file );
			Assert.AreEqual( 1, EventLogEntries( first ) );
			Assert.AreEqual( 1, EventLogEntries( second ) );
		}

		[Test]
		public void OneFailingAgentFailsTheNotifyButTheOthersStillWrite()
		{
			// No SMTP server is running, so the e-mail agent fails.
			string message = "Unsent failure " + Guid.NewGuid();
			IAsyncResult result = LoggingManager.BeginNotify( new AgentFactory(), message, m_settings, null, null );
			Assert.IsFalse( LoggingManager.EndNotify( result ) );
			StringAssert.Contains( message, File.ReadAllText( m_settings.FileLog ) );
			Assert.AreEqual( 1, EventLogEntries( message ) );
		}
	}
}
