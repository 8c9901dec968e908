using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Text;

namespace GarriVan.Communications
{
	/// <summary>
	/// This class is used to communication to indicators using the GarriVan TCP
	/// network interface.
	/// </summary>
	public class IndicatorCommunicationsTCP : IndicatorCommunications, IIndicatorCommunications, IDisposable
	{	
		private IPEndPoint m_remoteEndpoint;
		/// <summary>
		/// Replaced by a fresh socket on each Open and set to null by Close.
		/// </summary>
		private Socket m_socket;
		
		private bool m_disposed;

		#region Constructors

		public IndicatorCommunicationsTCP(IPEndPoint remoteEndpoint, StreamWriter commLogStream)
			: base(commLogStream)
		{
			if (remoteEndpoint == null)
				throw new ArgumentNullException("remoteEndpoint can not be null");
			
			m_remoteEndpoint = remoteEndpoint;
			// This socket starts unconnected. Open replaces it with another before connecting.
			InitializeSocket();
		}

		public IndicatorCommunicationsTCP(IPAddress ipAddress, int port, StreamWriter commLogStream)
			: base(commLogStream)
		{
			if (ipAddress == null)
				throw new ArgumentNullException("ipAddress can not be null");
			
			// 0xFFFF is 65535, the highest TCP port number.
			if (port < 0 || port > 0xFFFF)
				throw new ArgumentOutOfRangeException("port is out of range.");
			
			m_remoteEndpoint = new IPEndPoint(ipAddress, port);
			InitializeSocket();
		}

		public IndicatorCommunicationsTCP(string ipAddress, int port, StreamWriter commLogStream)
			: base(commLogStream)
		{
			if (ipAddress == null)
				throw new ArgumentNullException("ipAddress can not be null");
			
			if (ipAddress == string.Empty)
				throw new ArgumentOutOfRangeException("ipAddress can not be an empty string");
			
			if (port < 0 || port > 0xFFFF)
				throw new ArgumentOutOfRangeException("port is out of range.");
			
			// IPAddress.Parse throws FormatException for text that isn't an address.
			m_remoteEndpoint = new IPEndPoint(IPAddress.Parse(ipAddress), port);
			InitializeSocket();
		}
		
		/// <summary>
		/// Only marks the object disposed. The socket is closed only through Dispose.
		/// </summary>
		~IndicatorCommunicationsTCP()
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
				// Close acts only while IsOpen reports a live connection.
				Close();
				GC.SuppressFinalize(this);
			}
			
			m_disposed = true;
		}
		
		public void Dispose()
		{
			Dispose(true);
		}
		
		#endregion

		#region protected methods

		protected override string WriteCommandToDevice(string command, int characterDelay, bool removeEcho, ReceiveProcessor receiveProcessor)
		{
			StringBuilder inputBuffer = new StringBuilder(255);
			string outputCommand = command;
			WriteCommLog(outputCommand, true);
			// Unlike the serial path, no input is discarded before sending, so bytes already
			// queued on the socket become part of this reply.
			SendData(outputCommand, characterDelay);
			
			// Gives the device 50 ms before the first read.
			Delay(50);
			
			string receivedData = "";
			bool someEcho = false;
			int previousLength = 0;
			
			do
			{
				// Each pass adds to the same buffer and is logged whatever its status. Only a
				// reply that is all echo causes another pass, until a pass times out.
				receiveProcessor.Receive(inputBuffer, outputCommand);
				string incomingData = inputBuffer.ToString();
                WriteCommLog(incomingData, false);
				
				if (removeEcho == true)
				{
					string strippedData = StripEcho(command, incomingData);
					
					someEcho = (strippedData.Length == 0 && incomingData.Length > previousLength);
					previousLength = incomingData.Length;
					
					receivedData = strippedData;
				}
				else
				{
					receivedData = incomingData;
					break;
				}
			}
			while (receivedData.Length == 0 && someEcho == true && receiveProcessor.ReceiveProcessStatus != ReceiveProcessStatus.TimeoutElapsed);

			return receivedData;
		}
		
		protected override string SendDataImpl(string data, int characterDelay)
		{
			try
			{
				// An empty string sends nothing.
				if (data != string.Empty)
				{
					// characterDelay has no effect here. The whole command goes out in one write.
					byte[] packet = m_encoding.GetBytes(data);
					
					// Passing false leaves the socket open when the stream is disposed, so the
					// connection outlives this call.
					using (NetworkStream networkStream = new NetworkStream(m_socket, false))
					{
						networkStream.Write(packet, 0, packet.Length);						
						networkStream.Flush();						
					}
				}

				return data;
			}
			catch (Exception e)
			{
				// Any failure surfaces as a CommunicationsException with the original exception
				// inside.
				throw new CommunicationsException("There was a problem sending data to the remote device.", e);
			}
		}
		
		private void InitializeSocket()
		{
			// InterNetwork makes this an IPv4 socket, so the endpoint must hold an IPv4 address.
			m_socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.IP);
		}
		
		private void receiveProcessor_Receiving(object sender, ReceivingEventArgs e)
		{
			OnReceiving(e);
		}

		#endregion
		
		#region Public Methods
		
		/// <summary>
		/// Opens the communication session.
		/// </summary>
		public void Open()
		{
			if (IsOpen == false)
			{
				// A new socket is needed because Close shuts down and discards the previous one.
				InitializeSocket();
				m_socket.Connect(m_remoteEndpoint);
			}
		}
		
		/// <summary>
		/// Closes the communication session.
		/// </summary>
		public void Close()
		{
			if (IsOpen == true)
			{
				m_socket.Shutdown(SocketShutdown.Both);
				m_socket.Close();
				m_socket = null;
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
			// Defaults are 10 s per attempt and up to 6 sends (retryCount 0 through 5).
			return SendImmediateCommand(command, 0, responseTimeout, 5);
		}

        /// <summary>
        /// This method is used to send an immediate command to a device and wait for a response.  The response
        /// determines whether a valid command got through, and enables automatic retransmits when corrupted data is received.
        /// Immediate commands are very useful for configuring devices without having to first put them in setup mode 
        /// or into immediate mode.
        /// </summary>
        /// <returns></returns>
        /// <param name="command"></param>
        /// <param name="characterDelay"></param>
        /// <param name="responseTimeout"></param>
        /// <param name="maxRetryCount"></param>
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

			// The stream doesn't own the socket. One stream and one processor serve every retry.
			using (NetworkStream networkStream = new NetworkStream(m_socket, false))
			{
				ResponseTimeoutTCPReceiveProcessor receiveProcessor = new ResponseTimeoutTCPReceiveProcessor(responseTimeout, terminators, networkStream, Encoding);
				receiveProcessor.Receiving += new ReceivingEventHandler(receiveProcessor_Receiving);

				try
				{
					do
					{
						strippedEcho = WriteCommandToDevice(command, characterDelay, true, receiveProcessor);

						if (strippedEcho.Contains("OK\r"))
						{
							return true;
						}
						
						if (strippedEcho.Contains("??\r") || 
							strippedEcho.Contains("? Unknown Command\r") ||
							strippedEcho.Contains("? Bad Parameter\r"))
						{
							return false;
						}
						
						// Timeouts and garbled replies lead to another send, while error replies
						// return false at once.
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
		}

        // used for software discovery.  device responds immediately.  Example: KITS or KRRM,1
        // KNIX causes a lot of devices to just sit there and wait, requiring CR to terminate.
		public string GetNonTerminatedData(string command)
		{
			// 400 ms of quiet ends the reply. Unlike the serial version, there is no baud scaling.
			TimeSpan waitDelay = TimeSpan.FromMilliseconds(400);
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

			using (NetworkStream networkStream = new NetworkStream(m_socket, false))
			{
				// The processor's first Read blocks until data arrives or the connection closes.
				WaitDelayTCPReceiveProcessor receiveProcessor = new WaitDelayTCPReceiveProcessor(waitDelay, networkStream, m_encoding);

				try
				{
					receiveProcessor.Receiving += new ReceivingEventHandler(receiveProcessor_Receiving);
					response = WriteCommandToDevice(command, characterDelay, removeEcho, receiveProcessor);
				}
				finally
				{
					receiveProcessor.Receiving -= new ReceivingEventHandler(receiveProcessor_Receiving);
				}

				return response;
			}
		}


		public string GetTerminatedData(string command)
		{
			TimeSpan responseTimeout = TimeSpan.FromMilliseconds(10000.0);
			List<string> terminators = new List<string>();
			terminators.Add("\r\n");
			terminators.Add("\r");
			return GetTerminatedData(command, 0, responseTimeout, terminators);
		}
		
		/// <summary>
		/// Returns the response from a device.
		/// </summary>
		/// <param name="command">The command to send to the indicator.</param>
		/// <param name="characterDelay">The amount of time, in milliseconds, to wait between
		/// 							 sending each character.
		///								 Old terminals, printers, and PCs require more time to collect outgoing characters.</param>
		/// <param name="responseTimeout">The amount of time, in milliseconds, to wait until a
		/// 							  response is received.</param>
		/// <param name="terminators">Strings that mark the end of the response.</param>
		/// <returns></returns>
		public string GetTerminatedData(string command, int characterDelay, TimeSpan responseTimeout, List<string> terminators)
		{
			if (IsOpen == false)
				throw new InvalidOperationException("Can not send while the connection is closed.");

			StringBuilder inputBuffer = new StringBuilder(255);
			
			using (NetworkStream networkStream = new NetworkStream(m_socket, false))
			{
				ResponseTimeoutTCPReceiveProcessor receiveProcessor = new ResponseTimeoutTCPReceiveProcessor(responseTimeout, terminators, networkStream, Encoding);
				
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
		}
		
		#endregion

		#region Public Accessors
		
		public override bool IsOpen
		{
			get 
			{
				// An accurate test requires a little hack.
				// Testing the Connected property returns
				// only the state of the last service operation.
				// When this property is called some time after 
				// the last service operation is performed, the return 
				// value is wrong unless we do the little test below.
				// A socket that never connected is closed: Mono's zero-byte send would not fail.
				if (m_socket == null || m_socket.Connected == false)
				{
					return false;
				}
				
				// The blocking mode is saved so the finally can restore it after the probe.
				bool blockingState = m_socket.Blocking;
				
				try 
				{
					byte[] tmp = new byte[1];

					m_socket.Blocking = false;
					// A zero-byte send puts nothing on the wire but fails if the connection has
					// been reset or closed.
					m_socket.Send(tmp, 0, SocketFlags.None);
					return (true);
				}
				catch (SocketException e) 
				{
					// 10035 is WSAEWOULDBLOCK. The send would block, which still means the
					// connection is up.
					if (e.NativeErrorCode.Equals(10035))
					{
						return (true);
					}
					
					return false;
				}	
				catch (Exception)
				{
					// Any other failure, such as a disposed socket, counts as closed.
					return false;
				}
				finally
				{	
					m_socket.Blocking = blockingState;
				}
			}
		}
		
		public bool IsStreaming
		{
			get
			{
				// Streaming is detected when a character can be read within the receive timeout.
				if (IsOpen == true)
				{
					int buffer = -1;
					// Reads give up after 1 s. The finally restores 0, which means no timeout.
					m_socket.ReceiveTimeout = 1000;
				
					using (NetworkStream stream = new NetworkStream(m_socket, false))
					{
						// StreamReader may pull more than one character from the socket, and
						// everything it reads is dropped with it.
						StreamReader reader = new StreamReader(stream);
					
						// remove remaining echoes of streaming data when transitioning between this state and online state.
						Delay(50);
					
						try
						{
							// A timeout raises IOException and leaves buffer at -1, and end of
							// stream also returns -1. Either way the result is false.
							buffer = reader.Read();
						}
						catch (IOException)
						{
						}
						finally
						{
							m_socket.ReceiveTimeout = 0;
						}
					
						return (buffer != -1);
					}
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
