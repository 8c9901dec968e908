/*
 * Sends text commands to a device over a serial port and reads back its replies. Open builds a
 * SerialPort from the stored settings. Each public send method first checks that the port is open.
 * It then builds a receive processor: either one that waits a fixed delay, or one that waits for
 * terminators or a timeout. It hooks the processor's Receiving event so progress is passed on
 * through OnReceiving, and then calls WriteCommandToDevice. That method clears pending input, logs
 * and sends the command, and loops on the processor until it gives a result. Dispose and Close
 * release the port.
 */
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.IO.Ports;

namespace Communications
{
    public class IndicatorCommunications232 : IndicatorCommunications, IIndicatorCommunications, IDisposable
    {
        /// <summary>
        /// Null whenever the connection is closed; Close sets it back to null, and IsOpen relies on
        /// that.
        /// </summary>
        protected SerialPort m_commPort;
        /// <summary>
        /// These settings are read only in Open, so changing them through the properties while the
        /// port is open has no effect until the next Open.
        /// </summary>
        private string m_portName;
        private int m_baudRate;
        private Parity m_parity;
        private int m_dataBits;
        private StopBits m_stopBits;
        private Handshake m_handshake;
        /// <summary>
        /// Makes Dispose idempotent, so a second call or the finalizer after Dispose does nothing.
        /// </summary>
        private bool m_disposed = false;

        #region Constructors/Destructors/Disposal

        /// <summary>
        /// Defaults to COM1 at 9600 baud, 8 data bits, no parity, one stop bit, and no log stream.
        /// </summary>
        public IndicatorCommunications232()
            : this("COM1", 9600, Parity.None, 8, StopBits.One, null)
        {
        }

        public IndicatorCommunications232(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits, StreamWriter commLogStream)
            :base(commLogStream)
        {
            m_portName = portName;
            m_baudRate = baudRate;
            m_parity = parity;
            m_dataBits = dataBits;
            m_stopBits = stopBits;
            // Handshake is not a constructor parameter; set the Handshake property before Open to
            // change it.
            m_handshake = Handshake.None;
        }

        ~IndicatorCommunications232()
        {
            // Do not re-create Dispose clean-up code here.
            // Calling Dispose(false) is optimal in terms of
            // readability and maintainability.
            Dispose(false);
        }

        /// <summary>
        /// Disposes all of the relevant resources used by this instance.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (m_disposed)
                return;

            // When called from the finalizer (disposing false), no managed objects are touched and
            // the instance is only marked disposed.
            if (disposing)
            {
                // Close already disposes and nulls an open port; the null check below covers a
                // port object that exists but is not open.
                Close();

                // Free managed resources.
                if (m_commPort != null)
                    m_commPort.Dispose();

                // As this object no longer needs the garbage
                // collector to call its finalizer
                // Call System.GC.SuppressFinalize.
                GC.SuppressFinalize(this);
            }

            // Indicate that the object has been disposed.
            m_disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion

        protected override string WriteCommandToDevice(string command, int characterDelay, bool removeEcho, ReceiveProcessor receiveProcessor)
        {
            StringBuilder receiveBuffer = new StringBuilder(255);
            string strippedResponse = "";
            bool streamingEchoDetected = false;

            // Stale bytes would otherwise be read as the start of this command's reply.
            m_commPort.DiscardInBuffer();

            string msgToSend = command;
            WriteCommLog(msgToSend, true);

            SendData(msgToSend, characterDelay);
            // Pauses 50 ms before the first poll of the receive processor.
            Delay(50);

            while (true)
            {
                int previousLength = receiveBuffer.Length;
                // Receive appends to receiveBuffer, and previousLength lets the loop tell whether
                // this pass added any bytes.
                receiveProcessor.Receive(receiveBuffer, msgToSend);

                if (receiveProcessor.ReceiveProcessStatus == ReceiveProcessStatus.Success)
                {
                    string received = receiveBuffer.ToString();
                    WriteCommLog(received, false);

                    if (removeEcho)
                    {
                        // Remove the command from the buffer (indicator command echo)
                        string strippedString = StripEcho(command, received);

                        // For example, sending "W\r" and receiving only "W\r" strips to an empty
                        // string, so the loop keeps reading while the device streams its actual
                        // answer.
                        if (strippedString.Length == 0 && received.Length > 0)
                        {
                            // All of the data received was the command echo,
                            // so loop around and wait for the streaming response.
                            streamingEchoDetected = true;
                        }

                        strippedResponse = strippedString;
                    }
                    else
                    {
                        strippedResponse = received;
                        // Without echo removal, the first successful receive ends the loop.
                        break;
                    }
                }

                if (strippedResponse.Length == 0)
                {
                    // Loops again only after an echo-only reply and only while the last pass added
                    // new bytes; otherwise, on Success, the break below returns whatever stripped
                    // text was last set, which may be empty.
                    if (streamingEchoDetected && receiveProcessor.ReceiveProcessStatus == ReceiveProcessStatus.Success && receiveBuffer.Length > previousLength)
                        continue;
                }

                // Invalid means keep receiving; any other status ends the exchange.
                if (receiveProcessor.ReceiveProcessStatus != ReceiveProcessStatus.Invalid)
                    break;
            }

            return strippedResponse;
        }

        protected override string SendDataImpl(string data, int characterDelay)
        {
            // With a positive delay, each character is written and followed by a pause, so "AB"
            // with a delay of 10 takes about 20 ms; otherwise the string is written in one call.
            // The input is returned unchanged.
            if (characterDelay > 0)
            {
                char[] cmd = data.ToCharArray();

                foreach (char c in cmd)
                {
                    m_commPort.Write(c.ToString());
                    Delay(characterDelay);
                }
            }
            else
            {
                m_commPort.Write(data);
            }

            return data;
        }

        /// <summary>
        /// Relays the processor's progress events to subscribers of this object.
        /// </summary>
        private void receiveProcessor_Receiving(object sender, ReceivingEventArgs e)
        {
            OnReceiving(e);
        }

        public static string[] GetPortNames()
        {
            return SerialPort.GetPortNames();
        }

        public void Open()
        {
            if (!IsOpen)
            {
                // A new SerialPort is created on each Open so the current property values take
                // effect; reads time out after 5000 ms.
                m_commPort = new SerialPort(m_portName, m_baudRate, m_parity, m_dataBits, m_stopBits);
                m_commPort.ReadTimeout = 5000;
                m_commPort.Handshake = m_handshake;
                m_commPort.Open();
            }
        }

        public void Close()
        {
            // Does nothing when not open, so it is safe to call from Dispose.
            if (IsOpen)
            {
                m_commPort.Close();
                m_commPort.Dispose();
                m_commPort = null;
            }
        }

        public string GetNonTerminatedData(string command)
        {
            // Uses a 400 ms wait, no character delay, and echo removal.
            TimeSpan waitForFinalByteDelay = TimeSpan.FromMilliseconds(400);

            return GetNonTerminatedData(command, 0, true, waitForFinalByteDelay);
        }

        public string GetNonTerminatedData(string command, int characterDelay, bool removeEcho, TimeSpan waitDelay)
        {
            if (!IsOpen)
                throw new InvalidOperationException("Can not send while the connection is closed.");

            string response = "";
            // The processor is bound to the current port instance, which is why the open check
            // must come first.
            WaitDelayReceiveProcessor receiveProcessor = new WaitDelayReceiveProcessor(waitDelay, m_commPort);

            try
            {
                receiveProcessor.Receiving += new ReceivingEventHandler(receiveProcessor_Receiving);
                response = WriteCommandToDevice(command, characterDelay, removeEcho, receiveProcessor);
            }
            finally
            {
                // Removing a newly created delegate works because delegates compare equal by
                // target and method; this keeps the handler attached only for the duration of this
                // call.
                receiveProcessor.Receiving -= new ReceivingEventHandler(receiveProcessor_Receiving);
            }

            return response;
        }

        public string GetTerminatedData(string command)
        {
            // Uses a 10 second timeout, CR LF or a lone CR as terminators, and no character delay;
            // echo removal is always on for terminated reads.
            TimeSpan responseTimeout = TimeSpan.FromMilliseconds(10000);
            List<string> terminators = new List<string>();
            terminators.Add("\r\n");
            terminators.Add("\r");

            return GetTerminatedData(command, 0, responseTimeout, terminators);
        }

        public string GetTerminatedData(string command, int characterDelay, TimeSpan responseTimeout, List<string> terminators)
        {
            if (!IsOpen)
                throw new InvalidOperationException("Can not send while the connection is closed.");

            ResponseTimeoutReceiveProcessor receiveProcessor = new ResponseTimeoutReceiveProcessor(responseTimeout, terminators, m_commPort);
            receiveProcessor.Receiving += new ReceivingEventHandler(receiveProcessor_Receiving);

            try
            {
                string response = WriteCommandToDevice(command, characterDelay, true, receiveProcessor);
                return response;
            }
            finally
            {
                receiveProcessor.Receiving -= new ReceivingEventHandler(receiveProcessor_Receiving);
            }
        }

        public bool SendImmediateCommand(string command)
        {
            TimeSpan responseTimeout = TimeSpan.FromMilliseconds(10000);

            return SendImmediateCommand(command, 0, responseTimeout, 5);
        }

        public bool SendImmediateCommand(string command, int characterDelay, TimeSpan responseTimeout, int maxRetryCount)
        {
            if (!IsOpen)
                throw new InvalidOperationException("Can not send while the connection is closed.");

            // The do-while sends up to maxRetryCount + 1 times; with the default of 5 that is six
            // attempts.
            int attempt = 0;
            string response = "";

            List<string> terminators = new List<string>();
            terminators.Add("\r\n");
            terminators.Add("\r");

            ResponseTimeoutReceiveProcessor receiveProcessor = new ResponseTimeoutReceiveProcessor(responseTimeout, terminators, m_commPort);
            receiveProcessor.Receiving += new ReceivingEventHandler(receiveProcessor_Receiving);

            try
            {
                do
                {
                    response = WriteCommandToDevice(command, characterDelay, true, receiveProcessor);

                    // OK is checked first, so a reply containing both OK and an error marker
                    // counts as success. An error marker returns false without retrying; any other
                    // reply, including an empty one, is retried.
                    if (response.Contains("OK\r"))
                        return true;
                    if (response.Contains("??\r")
                        || response.Contains("? Unknown Command\r")
                        || response.Contains("? Bad Parameter\r"))
                        return false;

                    attempt++;

                } while (attempt <= maxRetryCount);

                return false;
            }
            finally
            {
                receiveProcessor.Receiving -= new ReceivingEventHandler(receiveProcessor_Receiving);
            }
        }

        #region Properties

        /// <summary>
        /// Like the other setting properties, this only stores the value for the next Open.
        /// </summary>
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
            get
            {
                return (m_commPort != null && m_commPort.IsOpen);
            }
        }

        /// <summary>
        /// Reading this discards pending input, waits 100 ms, and reports whether any bytes arrived
        /// unprompted in that window, so any data already buffered is lost. It checks the port for
        /// null, not IsOpen.
        /// </summary>
        public bool IsStreaming
        {
            get
            {
                if (m_commPort != null)
                {
                    m_commPort.DiscardInBuffer();
                    Delay(100);
                    return m_commPort.BytesToRead > 0;
                }

                return false;
            }
        }

        public override bool IsInSetupMode
        {
            get
            {
                // Each read sends the prepared "KNIX" command with the default retries, so it can
                // take many seconds. It is true only when an OK reply comes back.
                return IsOpen && SendImmediateCommand(PrepareOutgoingCommand("KNIX"));
            }
        }

        #endregion
    }
}
