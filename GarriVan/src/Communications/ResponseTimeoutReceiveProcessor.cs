using System;
using System.Text;
using System.IO.Ports;
using System.Collections.Generic;

namespace GarriVan.Communications
{
	/// <summary>
	/// Ends a receive when a terminator arrives after any echo, or when the timeout passes.
	/// </summary>
	public class ResponseTimeoutReceiveProcessor : ReceiveProcessor
	{
		private TimeSpan m_responseTimeout;
		private List<string> m_terminators;
		private bool m_stripLinefeeds;
		private ReceiveProcessStatus m_receiveProcessStatus;
		private SerialPort m_serialPort;
		
		public ResponseTimeoutReceiveProcessor(TimeSpan responseTimeout, List<string> terminators, SerialPort serialPort)
		{
			m_responseTimeout = responseTimeout;
			m_terminators = terminators;
			m_stripLinefeeds = true;
			m_serialPort = serialPort;
		}
		
		public override void Receive(StringBuilder inputBuffer, string outgoingCommand)
		{
			byte[] packet = new byte[1024];
			// Reset on each call so a reused processor reports only this receive.
			m_receiveProcessStatus = ReceiveProcessStatus.Unknown;

			int start = NativeMethods.timeGetTime();
			
			do
			{
				// ReadExisting returns at once, possibly empty, so this loop polls.
				// Mono's ReadExisting with nothing received waits ReadTimeout, then throws TimeoutException.
				string incomingData = m_serialPort.BytesToRead > 0 ? m_serialPort.ReadExisting() : "";
				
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
					
					// Example: the command "KNIX\r" with the buffer "KNIX\rOK\r". Skipping the
					// echo leaves "OK\r", which ends the wait. Without the skip, the echo's own CR
					// would end it before the reply.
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

				// Does not like delays less than 1
				Delay(1);
			}
			while (NativeMethods.timeGetTime() <= start + m_responseTimeout.TotalMilliseconds);
			// Reached when time runs out, with whatever arrived left in the caller's inputBuffer.
			// The loop always makes at least one pass, even with a zero timeout.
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
