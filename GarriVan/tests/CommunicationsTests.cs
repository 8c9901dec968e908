using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using GarriVan.Communications;
using NUnit.Framework;

namespace GarriVan.Tests
{
    /// <summary>
    /// The indicator protocol over TCP against a peer on 127.0.0.1 that answers OK, refuses BAD
    /// with ??, lets the first SLOW go unanswered and only echoes MUTE. The sends pump messages
    /// (DoEvents), so they run on the UI thread, as in the IDE: under Mono the first thread to
    /// pump owns the window that Application.Exit posts its quit to.
    /// </summary>
    [TestFixture, Apartment(ApartmentState.STA)]
    public class CommunicationsTests
    {
        private readonly List<string> m_received = new List<string>();

        private void Answer(TcpListener listener)
        {
            using (TcpClient client = listener.AcceptTcpClient())
            {
                NetworkStream stream = client.GetStream();
                StringBuilder line = new StringBuilder();
                int b;
                while ((b = stream.ReadByte()) != -1)
                {
                    if (b != '\r')
                    {
                        line.Append((char)b);
                        continue;
                    }
                    string command = line.ToString();
                    line.Length = 0;
                    m_received.Add(command);
                    if (command == "SLOW" && m_received.IndexOf("SLOW") == m_received.Count - 1)
                        continue;
                    byte[] reply = Encoding.ASCII.GetBytes(command == "BAD" ? "??\r\n" : command == "MUTE" ? "MUTE\r" : "OK\r\n");
                    stream.Write(reply, 0, reply.Length);
                }
            }
        }

        [Test]
        public void CommandsAreAcceptedRefusedAndRetried()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Thread peer = new Thread(() => Answer(listener));
            peer.Start();

            using (IndicatorCommunicationsTCP indicator = new IndicatorCommunicationsTCP("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, null))
            {
                indicator.Open();
                Assert.IsTrue(indicator.IsInSetupMode);
                Assert.IsTrue(indicator.SendImmediateCommand("GOOD\r"));
                Assert.IsFalse(indicator.SendImmediateCommand("BAD\r"));
                Assert.IsTrue(indicator.SendImmediateCommand("SLOW\r", 0, TimeSpan.FromMilliseconds(300), 2));
                Assert.IsFalse(indicator.SendImmediateCommand("MUTE\r", 0, TimeSpan.FromMilliseconds(300), 1));
                indicator.Close();
            }
            peer.Join(5000);
            listener.Stop();

            Assert.AreEqual(new[] { "KNIX", "GOOD", "BAD", "SLOW", "SLOW", "MUTE", "MUTE" }, m_received);
        }

        /// <summary>
        /// A device that echoes the command and sends nothing more gives an empty reply: over TCP
        /// it then closes, over RS-232 (socat's pty with cat behind it) it stays silent.
        /// </summary>
        [Test, Timeout(30000)]
        public void EchoWithoutAReplyGivesAnEmptyReply()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Thread peer = new Thread(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    byte[] command = new byte[5];
                    client.GetStream().Write(command, 0, client.GetStream().Read(command, 0, 5));
                }
            });
            peer.Start();
            using (IndicatorCommunicationsTCP indicator = new IndicatorCommunicationsTCP("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, null))
            {
                indicator.Open();
                Assert.AreEqual("", indicator.GetNonTerminatedData("KITS\r"));
            }
            peer.Join(5000);
            listener.Stop();

            string line = Path.Combine(Path.GetTempPath(), "GarriVan echo " + Path.GetRandomFileName());
            Process echo = Process.Start(new ProcessStartInfo("socat", string.Format("pty,raw,echo=0,link=\"{0}\" EXEC:cat", line)) { UseShellExecute = false });
            try
            {
                for (int i = 0; i < 100 && !File.Exists(line); i++)
                    Thread.Sleep(50);
                using (IndicatorCommunications232 indicator = new IndicatorCommunications232(line, 9600, Parity.None, 8, StopBits.One, null))
                {
                    indicator.Open();
                    Assert.AreEqual("", indicator.GetNonTerminatedData("KITS\r"));
                }
            }
            finally
            {
                echo.Kill();
            }
        }
    }
}
