using System;
using System.Diagnostics;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using NUnit.Framework;

namespace EVTADOR.Tests
{
	/// <summary>
	/// A local SMTP server for one test: Python's smtpd DebuggingServer on 127.0.0.1:25 (the
	/// port both mail senders use), which prints each message it receives.
	/// </summary>
	public sealed class SmtpTestServer : IDisposable
	{
		private Process m_process;
		private StringBuilder m_output = new StringBuilder();

		public SmtpTestServer()
		{
			ProcessStartInfo info = new ProcessStartInfo( "python3", "-u -W ignore -m smtpd -n -c DebuggingServer 127.0.0.1:25" );
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			m_process = Process.Start( info );
			m_process.OutputDataReceived += delegate( object sender, DataReceivedEventArgs e ) { lock ( m_output ) m_output.AppendLine( e.Data ); };
			m_process.BeginOutputReadLine();
			for ( int i = 0; ; i++ )
			{
				try
				{
					using ( new TcpClient( "127.0.0.1", 25 ) ) return;
				}
				catch ( SocketException )
				{
					if ( i == 50 || m_process.HasExited ) Assert.Fail( "The local SMTP server did not start on 127.0.0.1:25." );
					Thread.Sleep( 200 );
				}
			}
		}

		/// <summary>
		/// Everything the server printed, once it holds the text (at most 10 seconds).
		/// </summary>
		public string WaitFor( string text )
		{
			for ( int i = 0; i < 100; i++ )
			{
				lock ( m_output )
				{
					if ( m_output.ToString().Contains( text ) ) return m_output.ToString();
				}
				Thread.Sleep( 100 );
			}
			Assert.Fail( "The SMTP server received no message with: " + text );
			return null;
		}

		public void Dispose()
		{
			if ( !m_process.HasExited ) m_process.Kill();
			m_process.WaitForExit();
			m_process.Dispose();
		}
	}
}
