/*
 * Sends a MailMessage by speaking SMTP itself over a TCP socket to port 25 of SmtpServer. Send
 * walks the dialogue in a fixed order: it reads the greeting, then sends HELO, MAIL FROM, RCPT TO
 * for each To and CC address, DATA, the body and QUIT. After each command it reads the reply and
 * compares its three-digit code with the codes that step accepts. On a mismatch it writes to the
 * error console and returns false, without sending QUIT. SmtpServer must be set before Send is
 * called.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace EVTADOR.Net.Mail
{
	public sealed class SmtpSender
	{
		private enum SmtpResponse
		{
			NoResponse     = -1,
			ConnectSuccess = 220,
			QuitSuccess    = 221,
			GenericSuccess = 250,
			ForwardSuccess = 251,
			DataSuccess    = 354,
			UserNotLocalFail = 551
		}

		/// <summary>
		/// A line holding only a dot ends the DATA section; the leading CRLF closes the body's last
		/// line first.
		/// </summary>
		private const string END_OF_MESSAGE = "\r\n.\r\n";
		private string m_smtpServer  = "";

		public SmtpSender()
		{
		}
		
		/// <summary>
		/// Polls every 100 ms, up to 30 times (about 3 seconds), until at least 4 bytes are
		/// waiting: three digits and a separator. It returns null when time runs out, otherwise
		/// only the bytes available at that moment.
		/// </summary>
		private byte[] ReceiveResponse(Socket socket)
		{
			int socketTryCount = 0;
			while (socket.Available < 4 && socketTryCount < 30)
			{
				System.Threading.Thread.Sleep(100);
				socketTryCount++;
			}
			if (socketTryCount >= 30)
				return null;
			
			byte[] response = new byte[socket.Available];
			socket.Receive(response, 0, response.Length, SocketFlags.None);
			return response;
		}

		private bool CheckSmtpReplyCode(Socket socket, params SmtpResponse[] expected)
		{
			// A null or non-numeric reply gives -1, which no caller lists as expected, so the
			// check fails.
			int replyCode = ExtractSmtpReplyCode(ReceiveResponse(socket));
			Console.WriteLine("replyCode: " + replyCode);
			foreach(SmtpResponse sr in expected)
			{
				if (replyCode == (int) sr)
					return true;
			}
			return false;
		}

		private int ExtractSmtpReplyCode(byte[] bytes)
		{
			int replyCode = -1;
			if (bytes != null)
			{
				string response = Encoding.ASCII.GetString(bytes);
				try
				{
					// The first three characters are the code, so "250 OK" gives 250.
					replyCode = int.Parse(response.Substring(0, 3));
				}
				catch (FormatException)
				{
					// Just continue on.  -1 is default.
				}
			}

			return replyCode;
		}

		private void SendData(Socket socket, string message)
		{
			byte[] bytes = Encoding.ASCII.GetBytes(message);
			socket.Send(bytes, 0, bytes.Length, SocketFlags.None);
		}

		/// <summary>
		/// Checks every value that goes into a command line, because a CR or LF inside an address
		/// would end the command early and start a new one.
		/// </summary>
		private static bool HasLineBreak(object value)
		{
			string s = Convert.ToString(value);
			return s != null && (s.IndexOf('\r') >= 0 || s.IndexOf('\n') >= 0);
		}

		private bool HandleRedirect(Socket socket, byte[] initialResponse)
		{
			string response = Encoding.ASCII.GetString(initialResponse);
			Regex r = new Regex("<.+>");
			MatchCollection M = r.Matches(response);
			if (M.Count > 0)
			{
				Match m = M[0];
				string to = m.Value.Replace("<", "").Replace(">", "").Trim();
				if (HasLineBreak(to))
					return false;
				string command = string.Format("RCPT TO: {0}\r\n", to);
				Console.WriteLine(command);
				SendData(socket, command);
				if (CheckSmtpReplyCode(socket, SmtpResponse.GenericSuccess, SmtpResponse.ForwardSuccess))
					return true;
			}
			return false;
		}

		public bool Send(MailMessage message)
		{
			// m_smtpServer starts empty, so Send throws until SmtpServer is set.
			if ( m_smtpServer.Trim().Length == 0 )
			{
				throw new ApplicationException("Smtp Server can not be blank.");
			}

			IPHostEntry hostEntry = Dns.GetHostEntry(m_smtpServer);

			// Only the first resolved address is tried.
			IPEndPoint endPoint = new IPEndPoint(hostEntry.AddressList[0], 25);

			// TCP/Stream
			Socket serverSocket = new Socket(endPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);

			serverSocket.Connect(endPoint);

			try
			{
				if (!CheckSmtpReplyCode(serverSocket, SmtpResponse.ConnectSuccess))
				{
					Console.Error.WriteLine("Connect Failed.");
					return false;
				}

				SendData(serverSocket, string.Format("HELO {0}\r\n", Dns.GetHostName()));
				if (!CheckSmtpReplyCode(serverSocket, SmtpResponse.GenericSuccess))
				{
					Console.Error.WriteLine("HELO Failed.");
					return false;
				}

				if (HasLineBreak(message.From))
				{
					Console.Error.WriteLine("Mail From Failed.");
					return false;
				}

				SendData(serverSocket, string.Format("MAIL FROM: {0}\r\n", message.From));
				if (!CheckSmtpReplyCode(serverSocket, SmtpResponse.GenericSuccess))
				{
					Console.Error.WriteLine("Mail From Failed.");
					return false;
				}

				// A recipient counts as accepted on 250 or 251. A 551 goes through HandleRedirect,
				// and any other code stops the whole send.
				foreach (string to in message.To)
				{
					if (HasLineBreak(to))
					{
						Console.Error.WriteLine("RCPT To Failed.");
						return false;
					}
					string command = string.Format("RCPT TO: {0}\r\n", to);
					Console.Error.WriteLine(command);
					SendData(serverSocket, command);
					byte[] response = ReceiveResponse(serverSocket);
					int replyCode = ExtractSmtpReplyCode(response);
					if (replyCode != 250 && replyCode != 251)
					{
						if (replyCode == 551)
						{
							if (!HandleRedirect(serverSocket, response))
							{
								Console.Error.WriteLine("RCPT To (redirect) Failed.");
								return false;
							}
						}
						else
						{
							Console.Error.WriteLine("RCPT To Failed.");
							return false;
						}
					}
				}

				// CC addresses get the same RCPT TO handling as To addresses.
				foreach (string to in message.CC)
				{
					if (HasLineBreak(to))
					{
						Console.Error.WriteLine("RCPT To (cc) Failed.");
						return false;
					}
					string command = string.Format("RCPT TO: {0}\r\n", to);
					SendData(serverSocket, command);
					byte[] response = ReceiveResponse(serverSocket);
					int replyCode = ExtractSmtpReplyCode(response);
					if (replyCode != 250 && replyCode != 251)
					{
						if (replyCode == 551)
						{
							if (!HandleRedirect(serverSocket, response))
							{
								Console.Error.WriteLine("RCPT To (cc redirect) Failed.");
								return false;
							}
						}
						else
						{
							Console.Error.WriteLine("RCPT To (cc) Failed.");
							return false;
						}
					}
				}

				SendData(serverSocket, "DATA\r\n");
				if (!CheckSmtpReplyCode(serverSocket, SmtpResponse.DataSuccess))
				{
					Console.Error.WriteLine("DATA Failed.");
					return false;
				}

				// A line that starts with a dot gets a second one, which the server removes again.
				string body = message.ToString().Replace("\r\n.", "\r\n..") + END_OF_MESSAGE;
				Console.WriteLine(body);
				SendData(serverSocket, body);
				if (!CheckSmtpReplyCode(serverSocket, SmtpResponse.GenericSuccess))
				{
					Console.Error.WriteLine("Message Body Failed.");
					return false;
				}

				SendData(serverSocket, "QUIT\r\n");
				// The QUIT reply is read but not checked; the message was already accepted by the
				// 250 after the body.
				CheckSmtpReplyCode(serverSocket, SmtpResponse.QuitSuccess);
				return true;
			}
			finally
			{
				// This runs on every return and on exceptions. Errors from Shutdown or Close are
				// swallowed so they cannot replace the result or the original exception.
				try
				{
					serverSocket.Shutdown(SocketShutdown.Both);
					serverSocket.Close();
				}
				catch
				{}
			}
		}

		/// <summary>
		/// Gets/sets the value of the Smtp Server address.
		/// </summary>
		public string SmtpServer
		{
			get { return m_smtpServer; }
			set { m_smtpServer = value; }
		}
	}
}
