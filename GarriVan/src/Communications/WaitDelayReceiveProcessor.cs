/*
 * Collects an unterminated reply from a serial port. Each pass takes whatever bytes are buffered,
 * appends them to the caller's buffer, raises Receiving, then waits a baud-scaled delay, and
 * passes repeat while more bytes are pending. No end marker is looked for, and the status ends as
 * Success unless a handler cancels.
 */
using System;
using System.Text;
using System.IO.Ports;
using System.Net.Sockets;

namespace GarriVan.Communications
{
	public class WaitDelayReceiveProcessor : ReceiveProcessor
	{
		private TimeSpan m_waitDelay;
		private SerialPort m_serialPort;
		private bool m_stripLinefeeds;
		private ReceiveProcessStatus m_receiveProcessStatus;
		
		public WaitDelayReceiveProcessor(TimeSpan waitDelay, SerialPort serialPort)
		{
			if (waitDelay <= TimeSpan.Zero)
				throw new ArgumentException("waitDelay must be greater than zero.");

			if (serialPort == null)
				throw new ArgumentNullException("serialPort can not be null.");

			m_waitDelay = waitDelay;
			m_serialPort = serialPort;
			m_stripLinefeeds = true;
		}
		
		/// <summary>
		/// Lengthens the wait at slow baud rates, where a reply takes longer to arrive; any rate
		/// not listed keeps 1.0.
		/// </summary>
		protected float GetBaudTimeFactor()
		{
            float factor = 1.0f;
            if (m_serialPort.BaudRate == 300)
                factor = 10.0f;
            else if (m_serialPort.BaudRate == 600)
                factor = 7.0f;
            else if (m_serialPort.BaudRate == 1200)
                factor = 3.0f;
            else if (m_serialPort.BaudRate == 2400)
                factor = 2.0f;
            else if (m_serialPort.BaudRate == 4800 || m_serialPort.BaudRate == 9600)
                factor = 1.5f;
            
			return factor;
        }

        public override void Receive(StringBuilder inputBuffer, string outgoingCommand)
        {
            m_receiveProcessStatus = ReceiveProcessStatus.Unknown;

            // The first pass runs even when nothing has arrived yet, so the device gets at least
            // one full delay to start replying.
            do
            {
                // Mono's ReadExisting with nothing received waits ReadTimeout, then throws TimeoutException.
                string incomingData = m_serialPort.BytesToRead > 0 ? m_serialPort.ReadExisting() : "";

                // Dynamic Weather API does not consistently terminate record displays with linefeeds.
                if (m_stripLinefeeds)
                {
                    incomingData = incomingData.Replace("\n", "");
                }

                inputBuffer.Append(incomingData);

                ReceivingEventArgs eventArgs = new ReceivingEventArgs(inputBuffer.Length, false);
                OnReceiving(eventArgs);

                if (eventArgs.Cancel == true)
                {
                    m_receiveProcessStatus = ReceiveProcessStatus.Cancelled;
                    return;
                }

                // Example: a 400 ms wait at 9600 baud gives 400 × 1.5 = 600 ms; at 300 baud 4000
                // ms; at 19200 baud 400 ms.
                int factor = (int)(m_waitDelay.TotalMilliseconds * GetBaudTimeFactor());
                Delay(factor);
            }
            while (m_serialPort.BytesToRead != 0);

            m_receiveProcessStatus = ReceiveProcessStatus.Success;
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
