using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GarriVan.Stubs
{
	/// <summary>
	/// Stand-in for the weighing indicator that GarriVan downloads programs to. It listens on
	/// TCP (127.0.0.1:10001 unless told otherwise) and, given a serial device, on that line too:
	/// plain commands ending with CR over RS-232, or over RS-485 frames addressed to it (STX,
	/// address, command, CR in; STX, address, reply, ETX, CR out). In setup mode it answers the
	/// setup-mode query KNIX and each program command (<see cref="CodLine"/>) with OK and refuses
	/// any other line with ??; out of setup mode it refuses every line. A complete program is
	/// written to the output file, one source line a line.
	/// <code>
	/// mono IndicatorStandIn.exe [--ip 127.0.0.1] [--port 10001] [--serial /dev/pts/N]
	///     [--address N] [--no-setup-mode] [--output program.src]
	/// </code>
	/// --port 0 takes any free port. The serial device is used as it is set up (socat's
	/// "pty,raw,echo=0", or stty for a real line). Once listening it prints "listening on ADDRESS:PORT" (and
	/// "serial on DEVICE") and runs until it is stopped.
	/// </summary>
	public static class Program
	{
		private static bool m_setupMode = true;
		private static string m_output;
		private static List<string> m_program;
		private static object m_lock = new object();

		public static int Main(string[] args)
		{
			Dictionary<string, string> options = new Dictionary<string, string>();
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--no-setup-mode")
					m_setupMode = false;
				else if (args[i].StartsWith("--") && i + 1 < args.Length)
					options[args[i]] = args[++i];
				else
				{
					Console.Error.WriteLine("usage: IndicatorStandIn.exe [--ip 127.0.0.1] [--port 10001] [--serial DEVICE] [--address N] [--no-setup-mode] [--output FILE]");
					return 1;
				}
			}
			options.TryGetValue("--output", out m_output);

			TcpListener listener = new TcpListener(IPAddress.Parse(Option(options, "--ip", "127.0.0.1")), int.Parse(Option(options, "--port", "10001"), CultureInfo.InvariantCulture));
			listener.Start();
			Console.WriteLine("listening on {0}", listener.LocalEndpoint);

			string device;
			if (options.TryGetValue("--serial", out device))
			{
				// Two streams, since a FileStream can't turn from reading to writing on a device.
				Stream input = new FileStream(device, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
				Stream output = new FileStream(device, FileMode.Open, FileAccess.Write, FileShare.ReadWrite);
				string address = Option(options, "--address", null);
				new Thread(() => Serve(() => ServeSerial(input, output, address == null ? -1 : int.Parse(address, CultureInfo.InvariantCulture)))) { IsBackground = true }.Start();
				Console.WriteLine("serial on {0}", device);
			}

			while (true)
			{
				TcpClient client = listener.AcceptTcpClient();
				new Thread(() => Serve(() => ServeLines(client.GetStream(), client.GetStream(), client))) { IsBackground = true }.Start();
			}
		}

		/// <summary>
		/// Serves one line or connection until the other end lets go of it.
		/// </summary>
		private static void Serve(Action serve)
		{
			try
			{
				serve();
			}
			catch (IOException)
			{
				// The pty's other end closed (socat ended) or the connection was reset.
			}
		}

		private static string Option(Dictionary<string, string> options, string name, string fallback)
		{
			string value;
			return options.TryGetValue(name, out value) ? value : fallback;
		}

		/// <summary>
		/// Plain commands ending with CR (line feeds dropped), each answered with its reply and CR.
		/// </summary>
		private static void ServeLines(Stream input, Stream output, IDisposable owner)
		{
			using (owner)
			{
				List<byte> command = new List<byte>();
				int b;
				while ((b = input.ReadByte()) >= 0)
				{
					if (b == '\r')
					{
						byte[] reply = Encoding.ASCII.GetBytes(Answer(Encoding.UTF8.GetString(command.ToArray())) + "\r");
						output.Write(reply, 0, reply.Length);
						output.Flush();
						command.Clear();
					}
					else if (b != '\n')
					{
						command.Add((byte)b);
					}
				}
			}
		}

		/// <summary>
		/// RS-485 frames (STX, address, command, CR). A frame for this address is answered with
		/// STX, address, reply, ETX, CR; other frames and bytes outside a frame get no answer.
		/// With no address the line carries plain commands instead.
		/// </summary>
		private static void ServeSerial(Stream input, Stream output, int address)
		{
			if (address < 0)
			{
				ServeLines(input, output, input);
				return;
			}

			List<byte> frame = null;
			int b;
			while ((b = input.ReadByte()) >= 0)
			{
				if (b == 0x02)
				{
					frame = new List<byte>();
				}
				else if (frame != null && b == '\r')
				{
					if (frame.Count > 0 && frame[0] == address)
					{
						List<byte> reply = new List<byte> { 0x02, (byte)address };
						reply.AddRange(Encoding.ASCII.GetBytes(Answer(Encoding.UTF8.GetString(frame.ToArray(), 1, frame.Count - 1))));
						reply.Add(0x03);
						reply.Add((byte)'\r');
						output.Write(reply.ToArray(), 0, reply.Count);
						output.Flush();
					}
					frame = null;
				}
				else if (frame != null)
				{
					frame.Add((byte)b);
				}
			}
		}

		/// <summary>
		/// The reply to one command: OK when it is taken, ?? when not.
		/// </summary>
		private static string Answer(string command)
		{
			int space = command.IndexOf(' ');
			string verb = space < 0 ? command : command.Substring(0, space);
			string argument = space < 0 ? "" : command.Substring(space + 1);
			bool taken = false;

			lock (m_lock)
			{
				if (!m_setupMode)
				{
				}
				else if (verb == "KNIX" && argument == "")
				{
					taken = true;
				}
				else if (verb == CodLine.Start)
				{
					m_program = new List<string>();
					taken = true;
				}
				else if (verb == CodLine.Line && m_program != null)
				{
					string line = CodLine.Unescape(argument);
					if (line != null)
						m_program.Add(line);
					taken = line != null;
				}
				else if (verb == CodLine.End && m_program != null && argument == m_program.Count.ToString(CultureInfo.InvariantCulture))
				{
					if (m_output != null)
						File.WriteAllLines(m_output, m_program.ToArray());
					m_program = null;
					taken = true;
				}
			}
			return taken ? "OK" : "??";
		}
	}
}
