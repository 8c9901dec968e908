using System;
using System.IO;
using System.IO.Ports;
using System.Text;

namespace GarriVan.Communications
{
	/// <summary>
	/// Serial connection to an indicator on an addressed RS485 line.
	/// </summary>
	public class IndicatorCommunications485 : IndicatorCommunications232, IIndicatorCommunications, IDisposable
	{
		/// <summary>
		/// Kept as a char so it can be appended directly as the address byte of the frame.
		/// </summary>
		private char m_address;

		#region Constructors

		/// <summary>
		/// Uses the base defaults: COM1, 9600 baud, no parity, 8 data bits, one stop bit, and no
		/// log.
		/// </summary>
		public IndicatorCommunications485(byte address)
		{
			// A byte can't exceed 255, so only 0 is rejected here.
			if (address < 1)
				throw new ArgumentOutOfRangeException("Address must be between 1 and 255");

			m_address = (char)address;
		}

		public IndicatorCommunications485(byte address, string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits, StreamWriter commLogStream)
            : base(portName, baudRate, parity, dataBits, stopBits, commLogStream)
		{
			if (address < 1)
				throw new ArgumentOutOfRangeException("Address must be between 1 and 255");

			m_address = (char)address;
		}

		#endregion

		/// <summary>
		/// Adds STX, RS485 address byte, and terminating CR to outgoing data (if not already terminated).
		/// Transmits data using the underlying RS232 protocol, using the specified delay between characters.
		/// Strips any echo.
		/// Strips framing and control characters from incoming data.
		/// Returns resulting string.
		/// </summary>
		/// <param name="command">Outgoing data</param>
		/// <param name="characterDelay">Inter-character delay</param>
		/// <param name="removeEcho">True indicates that the response returned should omit the echo of the command.
		/// False indicates that the full response is required (not typical) (such as KNIX).</param>
		/// <param name="receiveProcessor">An object that manages the logic that determines
		/// when the input filter is satisfied and the function may return data to the caller.</param>
		/// <returns>Text returned from the device.</returns>
		protected override string WriteCommandToDevice(string command, int characterDelay, bool removeEcho, ReceiveProcessor receiveProcessor)
		{
			StringBuilder inputBuffer = new StringBuilder(255);
			m_commPort.DiscardInBuffer();

			// RS485 enhanced messages.
			string outputCommand = Wrap(command);
            WriteCommLog(outputCommand, true);
			SendData(outputCommand, characterDelay);
			
			string receivedData = "";
			bool someEcho = false;
			
			do
			{
				// Every pass is logged whatever its status. The loop repeats only while nothing
				// but echo has been received, until a pass times out.
				receiveProcessor.Receive(inputBuffer, outputCommand);
				string incomingData = inputBuffer.ToString();
                WriteCommLog(incomingData, false);

				if (removeEcho == true)
				{
					string strippedData = StripEcho(command, incomingData);
					
					if (strippedData.Length == 0 && incomingData.Length > 0)
					{
						// The outgoing command is returned as an echo by the remote indicator.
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
			while (receivedData.Length == 0 && someEcho == true && receiveProcessor.ReceiveProcessStatus != ReceiveProcessStatus.TimeoutElapsed);

			// Strip framing and control characters from incoming response.
			return Unwrap(receivedData);
		}

		/// <summary>
		/// The frame is STX, the address byte, the command, then CR if the command lacks one. For
		/// example, "KNIX" to address 1 becomes STX, 0x01, "KNIX", CR.
		/// </summary>
		protected string Wrap(string outgoingData)
		{
			StringBuilder builder = new StringBuilder();
			builder.Append('\u0002');
			builder.Append(m_address.ToString());
			builder.Append(outgoingData);
			
			if (outgoingData.EndsWith("\r") == false)
			{
				builder.Append("\r");
			}
			
			return builder.ToString();
		}

		// Strip Enhanced message enclosing characters from incoming data.
		protected string Unwrap(string incomingData)
		{
			int startIndex = -1;
			string response = "";

			// Five characters is the smallest frame with a payload: STX, address, one character,
			// ETX, CR.
			if (incomingData.Length >= 5)
			{
				startIndex = incomingData.IndexOf('\u0002');

				if (startIndex > -1)
				{
					// detect CR after the ETX
					int endIndex = incomingData.IndexOf("\u0003\r", startIndex);
					if (endIndex > -1)
					{
						// A reply from another address yields an empty string.
						if (char.Parse(incomingData.Substring(startIndex + 1, 1)) == m_address)
						{
							// Example: STX, address, "OK", ETX, CR is 6 characters. Substring(2,
							// 2) gives "OK", which is returned as "OK\r".
							response = incomingData.Substring(startIndex + 2, endIndex - startIndex - 2) + "\r";
						}
					}
				}
			}
			// Empty whenever the frame is too short, lacks STX or the ETX-CR pair, or carries
			// another address.
			return response;
		}

		// Changing address does not completely change the device configuration.
		// So we'll need to enhance this class to be able to cause a full reconfiguration of the device.
		public byte Address
		{
			get { return (byte)m_address; }
			set
			{
				// For a byte address, only 0 is out of range.
				if (value < 1)
					throw new ArgumentOutOfRangeException("Address must be between 1 and 255");

				m_address = (char)value;
			}
		}
	}
}
