/*
 * Reads an indicator's reply from a TCP network stream until a terminator string appears after any
 * echo of the command, a Receiving handler cancels, or the response timeout passes. Receive polls
 * the stream about once per millisecond, decodes each chunk with the given encoding and appends it
 * to the caller's buffer, so repeated calls on the same buffer accumulate. The outcome is left in
 * ReceiveProcessStatus for the caller to check after each call.
 */
using System;
using System.Text;
using System.Net.Sockets;
using System.Collections.Generic;

namespace GarriVan.Communications
{
	public class ResponseTimeoutTCPReceiveProcessor : ReceiveProcessor
	{
		private TimeSpan m_responseTimeout;
		private List<string> m_terminators;
		private bool m_stripLinefeeds;
		private Encoding m_encoding;
		private ReceiveProcessStatus m_receiveProcessStatus;
		private NetworkStream m_networkStream;

		public ResponseTimeoutTCPReceiveProcessor(TimeSpan responseTimeout, List<string> terminators, NetworkStream networkStream, Encoding encoding)
		{
			m_responseTimeout = responseTimeout;
			m_terminators = terminators;
			m_networkStream = networkStream;
			m_encoding = encoding;
			// With stripping on, "\r\n" can no longer occur in the buffer, so a plain CR
			// terminator is what ends the read.
			m_stripLinefeeds = true;
		}
		
		public override void Receive(StringBuilder inputBuffer, string outgoingCommand)
		{
			byte[] readBuffer = new byte[1024];
			m_receiveProcessStatus = ReceiveProcessStatus.Unknown;

			int start = NativeMethods.timeGetTime();
			
			// Example: with a 10000 ms timeout the loop runs until timeGetTime passes start +
			// 10000, waiting 1 ms between polls when nothing is available.
			do
			{
				if (m_networkStream.DataAvailable == true)
				{
					int bytesRead = m_networkStream.Read(readBuffer, 0, readBuffer.Length);		
					string incomingData = m_encoding.GetString(readBuffer, 0, bytesRead);
					
					// Dynamic Weather API does not consistently terminate record displays with linefeeds.
					if (m_stripLinefeeds == true)
					{
						incomingData = incomingData.Replace("\n", "");
					}
					
					inputBuffer.Append(incomingData);

					if (inputBuffer.Length > 0)
					{
						ReceivingEventArgs eventArgs = new ReceivingEventArgs(inputBuffer.Length, false);
						OnReceiving(eventArgs);
						
						if (eventArgs.Cancel == true)
						{
							m_receiveProcessStatus = ReceiveProcessStatus.Cancelled;
							return;
						}
						
						string data = inputBuffer.ToString();
						
						// Example: outgoing "KNIX\r" and buffer "KNIX\r12\r" leave "12\r", which
						// holds a terminator; searching the echo itself would end the read early
						// on the echo's own CR.
						if (data.Contains(outgoingCommand) == true)
						{
							// An echo is part of the input stream.  So look past the echo
							// for a receive terminator.
							string echoStripped = data.Substring(outgoingCommand.Length);
							
							foreach (string terminator in m_terminators)
							{
								if (echoStripped.Contains(terminator) == true)
								{
									m_receiveProcessStatus = ReceiveProcessStatus.Success;
									return;
								}
							}
						}
						else
						{
							foreach (string terminator in m_terminators)
							{
								if (data.Contains(terminator) == true)
								{
									m_receiveProcessStatus = ReceiveProcessStatus.Success;
									return;
								}
							}
						}
					}

					Array.Clear(readBuffer, 0, readBuffer.Length);
				}
				
				// Does not like delays less than 1
				Delay(1);
			}
			while (NativeMethods.timeGetTime() <= start + m_responseTimeout.TotalMilliseconds);
			// Reached only when no terminator was found and no handler cancelled before the
			// timeout.
			m_receiveProcessStatus = ReceiveProcessStatus.TimeoutElapsed;
		}
		
		#region Public Accessors
		
		public bool StripLinefeeds
		{
			get { return m_stripLinefeeds; }
			set { m_stripLinefeeds = value; }
		}
		
		public override ReceiveProcessStatus ReceiveProcessStatus
		{
			get { return m_receiveProcessStatus; }
		}

		#endregion
	}
}
