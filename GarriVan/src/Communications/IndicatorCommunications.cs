/*
 * Abstract base for a device connection. Subclasses supply the open and setup state and the actual
 * transfer, while this base checks input, raises Sending and offers helpers for logging, echo
 * removal and timed waits. SendData checks that the connection is open and the data is not null,
 * fires Sending with a trimmed copy, then passes the untrimmed data to SendDataImpl and returns
 * its response. Text uses ASCII unless Encoding is changed, and logging goes to an optional writer
 * passed in at construction.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace GarriVan.Communications
{
	public abstract class IndicatorCommunications
	{
		protected static class NativeMethods
		{
            /// <summary>
            /// timeGetTime returns milliseconds since Windows started; declared here as int, the
            /// value wraps around, which Delay handles with unchecked subtraction.
            /// </summary>
            [DllImport( "winmm.dll", EntryPoint = "timeGetTime" )]
            public static extern int timeGetTime();
		}

		#region Private Data

		protected Encoding			m_encoding;

		/// <summary>
		/// May be null, in which case WriteCommLog writes nothing.
		/// </summary>
		protected StreamWriter		m_commLogStream;

		#endregion Private Data

		#region Constructors
		
		protected IndicatorCommunications(StreamWriter commLogStream )
		{
			m_commLogStream = commLogStream;
            m_encoding      = Encoding.ASCII;
		}

		#endregion Constructors
		
		#region Methods

		/// <summary>
		/// Writes the passed data to the communications log.
		/// </summary>
		protected void WriteCommLog(string data, bool isOutput)
		{
			if (m_commLogStream != null)
			{
				// Control characters become readable tags, so "AB\r\n" is logged as "AB<CR><LF>"
				// after "OUT [time] :" or " IN [time] :"; the leading space keeps both direction
				// tags three characters wide.
				string newData = data.Replace("\r", "<CR>");
				newData = newData.Replace("\n", "<LF>");
				newData = newData.Replace("\t", "<TAB>");
				newData = newData.Replace("\x2", "<STX>");
				newData = newData.Replace("\x3", "<ETX>");

				m_commLogStream.WriteLine( string.Format("{0} [{1}] :{2}", 
															 (isOutput) ? "OUT" : " IN",
					                                         DateTime.Now.ToLongTimeString(),
                        					                   	 newData ) );
				// Flushing after each line keeps the log complete up to the last exchange.
				m_commLogStream.Flush();
			}
		}

		/// <summary>
		/// If the echo is turned on remove the echo of the command from the front of the data string.
		/// </summary>
		protected string StripEcho(string command, string data)
		{
			// Only an exact leading copy of the command is removed, e.g. command "P\r" with data
			// "P\r123\r" gives "123\r"; any other data is returned unchanged, and null data
			// throws.
			if (data.StartsWith(command))
			{
				// Strip off the echo 
                data = data.Substring(command.Length);
			}
			return data;
		}

		protected int Delay(int milliseconds)
		{
			// Busy-waits by polling timeGetTime and returns the real elapsed milliseconds, which
			// can exceed the request; zero or a negative request skips the loop and returns 0.
			int     startTicks  = NativeMethods.timeGetTime();
			int     lastTicks   = startTicks;
			int		count		= 0;

			// Unchecked subtraction keeps the elapsed time right across the wrap, e.g. a start of
			// int.MaxValue-5 and a later reading of int.MinValue+4 give 10.
			while ( unchecked(lastTicks - startTicks) < milliseconds )
			{
				// count starts at 0, so messages are pumped on the first pass and then every 25
				// polls; other event handlers can run during the wait.
				if ( (count % 25) == 0 )
				{
					Application.DoEvents();
					count = 0;
				}
				++count;
				lastTicks = NativeMethods.timeGetTime();
			}
			
			return unchecked(lastTicks - startTicks);
		}
		#endregion Methods

		#region Events

		/// <summary>
		/// Occurs when data is being sent.
		/// </summary>
		public event SendingEventHandler Sending;

		protected void OnSending (SendingEventArgs e)
		{
			if (Sending != null)
				Sending (this, e);
		}

		/// <summary>
		/// Occurs when data is being received.
		/// </summary>
		public event ReceivingEventHandler Receiving;
		
		protected void OnReceiving (ReceivingEventArgs e)
		{
			if (Receiving != null)
				Receiving (this, e);
		}
		#endregion Events

		#region Abstract Members

		public abstract bool IsOpen { get; }

		public abstract bool IsInSetupMode { get; }
		
		protected abstract string WriteCommandToDevice(string command, int characterDelay, bool removeEcho, ReceiveProcessor receiveProcessor);
		
		protected abstract string SendDataImpl (string data, int characterDelay);
		#endregion Abstract Members

		#region Public Static Methods

		/// <summary>
		/// Ends the command with exactly one CR: "ABC\r\n" loses its last character to become
		/// "ABC\r", "ABC" becomes "ABC\r", and "ABC\r" is unchanged.
		/// </summary>
		public static string PrepareOutgoingCommand (string command)
		{	
			if (command.EndsWith ("\r\n"))
                command = command.Substring (0, command.Length - 1);
			if (command.EndsWith ("\r") == false)
				command = command + "\r";
			return command;
		}

		#endregion Public Static Methods

		#region Public Methods

		/// <summary>
		/// Sends data to the device.
		/// </summary>
		/// <param name="data">Data to be transmitted.</param>
		/// <param name="characterDelay">Character delay in milliseconds</param>
		/// <returns>The response from the device.</returns>
		public virtual string SendData(string data, int characterDelay)
		{
			if (IsOpen == false)
			{
				throw new InvalidOperationException("Can not send data while the connection is closed.");
			}

			if ( data == null )
			{
				throw new ArgumentNullException("data can not be null");
			}

			// Listeners see the trimmed text, but SendDataImpl gets the original data with its
			// whitespace and terminators.
			OnSending( new SendingEventArgs ( data.Trim() ) );

			return SendDataImpl (data, characterDelay);			
		}

		#endregion Public Methods

		#region Public Properties

		public Encoding Encoding
		{
			get
			{
				return m_encoding;
			}
			set
			{
				m_encoding = value;
			}
		}
		#endregion Public Properties
	}
}
