using System;
using System.IO;
using System.IO.Ports;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace GarriVan.Communications
{
	/// <summary>
	/// This class encapsulates a serial port connection.
	/// </summary>
	public class IndicatorCommunications232 : IndicatorCommunications, IDisposable, IIndicatorCommunications
	{	
		#region Private Fields
		
		/// <summary>
		/// This instance is the underlying serial port object.
		/// </summary>
		protected SerialPort m_commPort;
		
		/// <summary>
		/// These settings are applied only when Open creates the port, so changes made through the
		/// properties take effect at the next Open.
		/// </summary>
		private string m_portName;
		private int m_baudRate;
		private Parity m_parity;
		private int m_dataBits;
		private StopBits m_stopBits;
		private Handshake m_handshake;
		
		/// <summary>
		/// Set once Dispose has run, so later calls to Dispose do nothing.
		/// </summary>
		private bool m_disposed;

		#endregion
		
		#region Constructors

		/// <summary>
		/// Initialize the communications manager with default values.
		/// </summary>
		public IndicatorCommunications232()
			: this("COM1", 9600, Parity.None, 8, StopBits.One, null)
		{
		}
		
		/// <summary>
		/// Initialize the communications manager to the specified values.
		/// </summary>
		public IndicatorCommunications232(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits, StreamWriter commLogStream)
			: base(commLogStream)
		{
			m_portName = portName;
			m_baudRate = baudRate;
			m_parity = parity;
			m_dataBits = dataBits;
			m_stopBits = stopBits;
			// No handshaking is used unless the Handshake property is set before Open.
			m_handshake = Handshake.None;
		}
		
		/// <summary>
		/// The finalizer only marks the object disposed. The port is released only through Dispose.
		/// </summary>
		~IndicatorCommunications232()
		{
			Dispose(false);
		}

		#endregion
		
		#region Dispose
		
		protected virtual void Dispose(bool disposing)
		{
			if (m_disposed)
				return;
			
			if (disposing == true)
			{
				// Close disposes and nulls an open port, so the Dispose below only reaches a port
				// that exists but is no longer open.
				Close();
				
				if (m_commPort != null)
					m_commPort.Dispose();
				
				// Finalization is suppressed only on an explicit Dispose.
				GC.SuppressFinalize(this);
			}
			
			m_disposed = true;
		}
		
		public void Dispose()
		{
			Dispose(true);
		}
		
		#endregion
		
		#region Protected Methods
		
		/// <summary>
		/// Outgoing string data is emitted and data from the device is captured and returned by this method. 
		/// </summary>
		/// <param name="command">Outgoing indicator command.</param>
		/// <param name="characterDelay">
		/// A delay, in milliseconds, to observe between the transmission of each character.  
		/// This delay is mostly used when communicating with older terminals or interface devices 
		/// that are incapable of receiving characters full speed.  
		/// Typically this value should be zero.
		/// </param>
		/// <param name="removeEcho">True indicates that the response returned should omit the echo of the command.
		/// False indicates that the full response is required (not typical) (such as KNIX).</param>
		/// <param name="receiveProcessor">An object that manages the logic that determines when
		/// the input filter is satisfied and the function may return data to the caller.</param>
		/// <returns>The data string read from the device.</returns>
		protected override string WriteCommandToDevice(string command, int characterDelay, bool removeEcho, ReceiveProcessor receiveProcessor)
		{
			StringBuilder inputBuffer = new StringBuilder(255);
			// Bytes left from earlier traffic or streaming output are dropped so they can't be
			// read as part of this reply.
			m_commPort.DiscardInBuffer();
			
			string outputCommand = command;
			WriteCommLog(outputCommand, true);
			SendData(outputCommand, characterDelay);
			
			// Gives the device 50 ms before the first read.
			Delay(50);
			
			string receivedData = "";
			bool someEcho = false;
			
			// Each pass appends to the same inputBuffer, so echo stripping always sees everything
			// received since the command went out. Because && binds tighter than ||, the loop
			// repeats while each pass brings more data that is all echo, or while the processor
			// left its status Unknown. A timeout or cancel with no reply ends the loop and returns
			// an empty string.
			do
			{
				someEcho = false;
				int previousLength = inputBuffer.Length;
				receiveProcessor.Receive(inputBuffer, outputCommand);

				if (receiveProcessor.ReceiveProcessStatus == ReceiveProcessStatus.Success)
				{
					string incomingData = inputBuffer.ToString();
                    // Only completed receives are logged. Timed-out or cancelled passes are not.
                    WriteCommLog(incomingData, false);
					
					if (removeEcho == true)
					{
						string strippedData = StripEcho(command, incomingData);
						
						// Data that was nothing but echo means the real reply may still be coming,
						// so another pass is made, as long as each pass brings more data.
						if (strippedData.Length == 0 && incomingData.Length > previousLength)
						{
							someEcho = true;
						}
						
						receivedData = strippedData;
					}
					else
					{
						receivedData = incomingData;
						break;
					}
				}
			}
			while (receivedData.Length == 0 && someEcho == true && receiveProcessor.ReceiveProcessStatus != ReceiveProcessStatus.TimeoutElapsed || receiveProcessor.ReceiveProcessStatus == ReceiveProcessStatus.Unknown);

			return receivedData;
		}
		
		/// <summary>
		/// This method transmits string data to the remote device with an optional delay between each character.
		/// </summary>
		/// <param name="data">Data to be sent.</param>
		/// <param name="characterDelay">The inter-character delay.</param>
		/// <returns>Any echo from the remote device.</returns>
		protected override string SendDataImpl(string data, int characterDelay)
		{
			// With a positive delay, each character is written on its own and followed by the
			// delay. Zero or less sends the whole string in one write.
			if (characterDelay > 0)
			{
				char[] chars = data.ToCharArray();
				
				foreach (char c in chars)
				{
					m_commPort.Write(c.ToString());
					Delay(characterDelay);
				}
			}
			else
			{
				m_commPort.Write(data);
			}

			// Returns the text as written. Nothing is read back here.
			return data;
		}
		
		private void receiveProcessor_Receiving(object sender, ReceivingEventArgs e)
		{
			OnReceiving(e);
		}

		#endregion
		
		#region Public Static Methods

		/// <summary>
		/// Gets all serial port names available on this machine.
		/// </summary>
		/// <returns></returns>
		public static string[] GetPortNames()
		{
			return SerialPort.GetPortNames();
		}
		
		#endregion
		
		#region Public Methods
		
		/// <summary>
		/// Opens the communications session.
		/// </summary>
		public void Open()
		{
			if (IsOpen == false)
			{
				// A new port object is built on every Open because Close disposes and discards the
				// previous one.
				m_commPort = new SerialPort(m_portName, m_baudRate, m_parity, m_dataBits, m_stopBits);
				// The 5 s timeout governs blocking reads. The receive processors use ReadExisting
				// and BytesToRead, which return at once.
				m_commPort.ReadTimeout = 5000;
				m_commPort.Handshake = m_handshake;
				m_commPort.Open();
			}
		}
		
		/// <summary>
		/// Closes the communications session.
		/// </summary>
		public void Close()
		{
			if (IsOpen == true)
			{
				m_commPort.Close();
				m_commPort.Dispose();
				m_commPort = null;
			}
		}
		
		// used for software discovery.  device responds immediately.  Example: KITS or KRRM,1
		// KNIX causes a lot of devices to just sit there and wait, requiring CR to terminate.
		public string GetNonTerminatedData(string command)
		{
			// 400 ms of quiet ends the reply. The wait processor scales this by baud rate, for
			// example to 600 ms per pass at 9600 baud.
			TimeSpan waitDelay = TimeSpan.FromMilliseconds(400.0);
			return GetNonTerminatedData(command, 0, true, waitDelay);
		}
		
		/// <summary>
		/// Used for data requests that do not place an explicit terminator on the string.
		/// The response is collected until no more data arrives within the wait delay.
		/// </summary>
		/// <param name="command"></param>
		/// <param name="characterDelay"></param>
		/// <param name="removeEcho"></param> 
		/// <param name="waitDelay"></param>
		/// <returns></returns>
		public string GetNonTerminatedData(string command, int characterDelay, bool removeEcho, TimeSpan waitDelay)
		{
			if (IsOpen == false)
				throw new InvalidOperationException("Can not send while the connection is closed.");
			
			string response = "";
			WaitDelayReceiveProcessor receiveProcessor = new WaitDelayReceiveProcessor(waitDelay, m_commPort);

			try
			{
				// Removing a new delegate in the finally works because delegates compare by target
				// and method, so the handler added here is the one removed.
				receiveProcessor.Receiving += new ReceivingEventHandler(receiveProcessor_Receiving);
				response = WriteCommandToDevice(command, characterDelay, removeEcho, receiveProcessor);
			}
			finally
			{
				receiveProcessor.Receiving -= new ReceivingEventHandler(receiveProcessor_Receiving);
			}

			return response;
		}

		// Used to process the response of queries used to dynamically build an editor.
		// Typical queries: Binary, command lists
		public string GetTerminatedData(string command)
		{
			TimeSpan responseTimeout = TimeSpan.FromMilliseconds(10000.0);
			List<string> terminators = new List<string>();
			// Linefeeds are stripped from input by default, so a bare CR is what normally ends the
			// reply. "\r\n" only matters when stripping is off.
			terminators.Add("\r\n");
			terminators.Add("\r");
			return GetTerminatedData(command, 0, responseTimeout, terminators);
		}

		/// <summary>
		/// Returns the indicator's response to the given query.
		/// </summary>
		/// <param name="command">The command to send to the indicator.</param>
		/// <param name="characterDelay">The amount of time, in milliseconds, to wait between sending each character.</param>
		/// <param name="responseTimeout">The amount of time, in milliseconds, to wait until a response is received.</param>
		/// <returns></returns>
		public string GetTerminatedData(string command, int characterDelay, TimeSpan responseTimeout, List<string> terminators)
		{
			if (IsOpen == false)
				throw new InvalidOperationException("Can not send while the connection is closed.");

			StringBuilder inputBuffer = new StringBuilder(255);
			ResponseTimeoutReceiveProcessor receiveProcessor = new ResponseTimeoutReceiveProcessor(responseTimeout, terminators, m_commPort);

			receiveProcessor.Receiving += new ReceivingEventHandler(receiveProcessor_Receiving);

			try
			{
				return WriteCommandToDevice(command, characterDelay, true, receiveProcessor);
			}
			finally
			{
				receiveProcessor.Receiving -= new ReceivingEventHandler(receiveProcessor_Receiving);
			}
		}
		
		/// <summary>
		/// This method is used to send an immediate command to a device and wait for a response.  The response
		/// determines whether a valid command got through, and enables automatic retransmits when corrupted data is received.
		/// Immediate commands are very useful for configuring devices without having to first put them in setup mode 
		/// or into immediate mode.
		/// </summary>
		/// <param name="command"></param>
		/// <returns>Returns <b>success</b> status of the immediate command</returns>
		public bool SendImmediateCommand(string command)
		{
			TimeSpan responseTimeout = TimeSpan.FromMilliseconds(10000.0);
			// Defaults are 10 s per attempt and up to 6 sends, because the loop runs while
			// retryCount <= maxRetryCount (0 through 5).
			return SendImmediateCommand(command, 0, responseTimeout, 5);
		}

		/// <summary>
		/// This method is used to send an immediate command to a device and wait for a response.  The response
		/// determines whether a valid command got through, and enables automatic retransmits when corrupted data is received.
		/// Immediate commands are very useful for configuring devices without having to first put them in setup mode 
		/// or into immediate mode.
		/// </summary>
		/// <param name="command"></param>
		/// <param name="characterDelay"></param>
		/// <param name="responseTimeout"></param>
		/// <param name="maxRetryCount"></param>
		/// <returns></returns>
		public bool SendImmediateCommand(string command, int characterDelay, TimeSpan responseTimeout, int maxRetryCount)
		{
			if (IsOpen == false)
				throw new InvalidOperationException("Can not send while the connection is closed.");

			int retryCount = 0;
			StringBuilder inputBuffer = new StringBuilder(255);
			string strippedEcho = "";
			List<string> terminators = new List<string>();
			terminators.Add("\r\n");
			terminators.Add("\r");
			ResponseTimeoutReceiveProcessor receiveProcessor = new ResponseTimeoutReceiveProcessor(responseTimeout, terminators, m_commPort);
			receiveProcessor.Receiving += new ReceivingEventHandler(receiveProcessor_Receiving);

			try
			{
				do
				{
					strippedEcho = WriteCommandToDevice(command, characterDelay, true, receiveProcessor);

					// OK is tested first, so a reply that holds both OK and an error text counts
					// as success.
					if (strippedEcho.Contains("OK\r"))
					{
						return true;
					}
					
					// These replies mean the device received the command and rejected it, so no
					// retry is made.
					if (strippedEcho.Contains("??\r") || 
						strippedEcho.Contains("? Unknown Command\r") ||
						strippedEcho.Contains("? Bad Parameter\r"))
					{
						return false;
					}
					
					// Anything else, including a timeout or garbled text, leads to the command
					// being sent again.
					retryCount++;
				}
				while (retryCount <= maxRetryCount);
				
				return false;
			}
			finally
			{
				receiveProcessor.Receiving -= new ReceivingEventHandler(receiveProcessor_Receiving);
			}
		}
		
		#endregion
		
		#region Public Accessors
		
		public string PortName
		{
			get { return m_portName; }
			set { m_portName = value; }
		}
		
		public int BaudRate
		{
			get { return m_baudRate; }
			set { m_baudRate = value; }
		}
		
		public Parity Parity
		{
			get { return m_parity; }
			set { m_parity = value; }
		}
		
		public int DataBits
		{
			get { return m_dataBits; }
			set { m_dataBits = value; }
		}
		
		public StopBits StopBits
		{
			get { return m_stopBits; }
			set { m_stopBits = value; }
		}

		public Handshake Handshake
		{
			get { return m_handshake; }
			set { m_handshake = value; }
		}

		public override bool IsOpen
		{
			// True only once Open has created the port and the port reports itself open.
			get { return (m_commPort != null && m_commPort.IsOpen); }
		}

		public bool IsStreaming
		{
			get
			{
				// Streaming is detected when data keeps arriving after the input buffer was discarded.
				if (m_commPort != null)
				{
					// Reading this property discards anything waiting in the input buffer.
					m_commPort.DiscardInBuffer();
					Delay(100);
					// Bytes that arrive during the 100 ms after the discard mean the device is
					// sending unprompted.
					return (m_commPort.BytesToRead > 0);
				}
				else
				{
					return false;
				}
			}
		}
		
		/// <summary>
		/// Determines if the device is in setup mode.
		/// </summary>
		public override bool IsInSetupMode
		{
			get
			{
				// We can't use WriteCommands to test the connection because 
				// WriteCommands may have side-effects in certain error conditions.
				return (IsOpen == true && SendImmediateCommand(PrepareOutgoingCommand("KNIX")) == true);
			}
		}
		#endregion
	}
}
