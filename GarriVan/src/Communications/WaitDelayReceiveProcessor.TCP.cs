/*
 * Collects an unterminated reply from a TCP network stream by reading whatever arrives, then
 * waiting a fixed delay and reading again for as long as more data is pending. Each chunk is
 * decoded, appended to the caller's buffer and reported through Receiving, which can cancel;
 * otherwise the status ends as Success, even when nothing arrived.
 */
using System;
using System.Text;
using System.IO.Ports;
using System.Net.Sockets;

namespace GarriVan.Communications
{
	public class WaitDelayTCPReceiveProcessor : ReceiveProcessor
	{
		private TimeSpan m_waitDelay;
		private NetworkStream m_networkStream;
		private Encoding m_encoding;
		private bool m_stripLinefeeds;
		private ReceiveProcessStatus m_receiveProcessStatus;
		
		public WaitDelayTCPReceiveProcessor(TimeSpan waitDelay, NetworkStream networkStream, Encoding encoding)
		{
			// A zero or negative delay would leave no window for further data to arrive between
			// reads.
			if (waitDelay <= TimeSpan.Zero)
				throw new ArgumentException("waitDelay must be greater than zero.");

			if (networkStream == null)
				throw new ArgumentNullException("networkStream can not be null.");
			
			m_waitDelay = waitDelay;
			m_networkStream = networkStream;
			m_encoding = encoding;
			m_stripLinefeeds = true;
		}
		
		public override void Receive(StringBuilder inputBuffer, string outgoingCommand)
		{
			byte[] readBuffer = new byte[1024];
			m_receiveProcessStatus = ReceiveProcessStatus.Unknown;

			do
			{
				// This first Read blocks until some data arrives or the stream ends, and this
				// class sets no timeout of its own.
				int bytesRead = m_networkStream.Read(readBuffer, 0, readBuffer.Length);		
				string incomingData = m_encoding.GetString(readBuffer, 0, bytesRead);
				
				// Dynamic Weather API does not consistently terminate record displays with linefeeds.
				if (m_stripLinefeeds == true)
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
				
				Array.Clear(readBuffer, 0, readBuffer.Length);
				// Example: a 400 ms delay means the reply is taken as complete once 400 ms pass
				// with nothing new pending.
				Delay((int)m_waitDelay.TotalMilliseconds);
			}
			while (m_networkStream.DataAvailable == true);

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
