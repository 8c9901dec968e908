using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using GarriVan.Commands.UI;
using GarriVan.Communications;
using NUnit.Framework;

namespace GarriVan.Tests
{
    /// <summary>
    /// A saved project compiled as the Compile command does it (CompileAsync, its progress
    /// messages, CompileComplete) with the compiler stand-in, and its .cod sent as Send To
    /// Indicator does it to the indicator stand-in, over TCP and over a socat pty pair.
    /// CompilerHelper looks for compilers/ in Application.StartupPath, which under the test runner
    /// is the runner's agent folder: test.sh runs a copy of the runner in bin/ with compilers/
    /// linked beside its agent. Mono's SerialPort opens a pty only with
    /// LD_PRELOAD=bin/libptymodem.so in the test process, which test.sh sets.
    /// </summary>
    [TestFixture]
    public class CompileAndSendTests
    {
        private static readonly string m_bin = Path.GetDirectoryName(typeof(CompilerHelper).Assembly.Location);
        private readonly List<Process> m_processes = new List<Process>();
        private string m_folder;
        private Project m_project;

        [SetUp]
        public void SetUp()
        {
            m_folder = Path.Combine(Path.GetTempPath(), "GarriVan compile " + Path.GetRandomFileName());
            Directory.CreateDirectory(m_folder);
            m_project = new Project { ProjectName = "Scale Demo" };
            Registry.RegisterProject(m_project);
        }

        [TearDown]
        public void TearDown()
        {
            foreach (Process process in m_processes)
            {
                try
                {
                    process.Kill();
                }
                catch (SystemException)
                {
                    // It has ended: socat and the stand-in end when the other lets go of the line.
                }
            }
            m_processes.Clear();
            Registry.UnregisterProject();
            Directory.Delete(m_folder, true);
        }

        private Process Start(string program, string arguments)
        {
            Process process = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true });
            m_processes.Add(process);
            return process;
        }

        /// <summary>
        /// Saves the project with Startup showing message, compiles it and gives the progress messages.
        /// </summary>
        private List<string> Compile(string message, out CompilerHelper compiler)
        {
            m_project.GetProcedure("Startup").AddCommandNode(new DisplayMessageCommandNode(null) { Message = message });
            m_project.SaveAs(Path.Combine(m_folder, "Scale Demo.prj"));
            List<string> messages = new List<string>();
            ManualResetEvent complete = new ManualResetEvent(false);
            compiler = new CompilerHelper();
            compiler.CompileProgressChanged += (sender, e) => messages.Add(e.Message);
            compiler.CompileComplete += (sender, e) => complete.Set();
            compiler.CompileAsync();
            Assert.IsTrue(complete.WaitOne(60000));
            return messages;
        }

        [Test]
        public void CompileWritesTheCodBesideTheProject()
        {
            CompilerHelper compiler;
            List<string> messages = Compile("Ready", out compiler);

            Assert.AreEqual("Compile completed successfully.", messages[3]);
            Assert.AreEqual(Path.Combine(m_folder, "ScaleDemo.cod"), compiler.CompiledOutputFilename);
        }

        [Test]
        public void CompileReportsTheCompilersErrors()
        {
            CompilerHelper compiler;
            List<string> messages = Compile("5\" scale", out compiler);

            Assert.AreEqual("Compile completed with errors.", messages[3]);
            StringAssert.StartsWith("Line ", messages[4]);
            Assert.AreEqual(File.ReadAllText(Path.Combine(m_folder, "errors.txt")), messages[4]);
            Assert.AreEqual("", compiler.CompiledOutputFilename);
        }

        [TestCase(CommunicationMethods.TCPIP)]
        [TestCase(CommunicationMethods.RS232)]
        [TestCase(CommunicationMethods.RS485)]
        public void SendDownloadsTheProgram(CommunicationMethods method)
        {
            CompilerHelper compiler;
            Compile("Ready", out compiler);
            string received = Path.Combine(m_folder, "received.src");
            string line = Path.Combine(m_folder, "pc"), indicatorLine = Path.Combine(m_folder, "indicator");
            string arguments = string.Format("\"{0}\" --port 0 --output \"{1}\"", Path.Combine(m_bin, "IndicatorStandIn.exe"), received);
            if (method != CommunicationMethods.TCPIP)
            {
                Start("socat", string.Format("pty,raw,echo=0,link=\"{0}\" pty,raw,echo=0,link=\"{1}\"", line, indicatorLine));
                for (int i = 0; i < 100 && !(File.Exists(line) && File.Exists(indicatorLine)); i++)
                    Thread.Sleep(50);
                arguments += string.Format(" --serial \"{0}\"{1}", indicatorLine, method == CommunicationMethods.RS485 ? " --address 7" : "");
            }
            Process indicator = Start("mono", arguments);
            string listening = indicator.StandardOutput.ReadLine();
            if (method != CommunicationMethods.TCPIP)
                indicator.StandardOutput.ReadLine();

            using (IIndicatorCommunications driver =
                method == CommunicationMethods.TCPIP ? new IndicatorCommunicationsTCP("127.0.0.1", int.Parse(listening.Substring(listening.LastIndexOf(':') + 1)), null)
                : method == CommunicationMethods.RS232 ? new IndicatorCommunications232(line, 9600, Parity.None, 8, StopBits.Two, null)
                : (IIndicatorCommunications)new IndicatorCommunications485(7, line, 9600, Parity.None, 8, StopBits.Two, null))
            {
                driver.Open();
                Assert.IsTrue(driver.IsInSetupMode);
                driver.Encoding = Encoding.UTF8;
                foreach (string command in File.ReadAllLines(compiler.CompiledOutputFilename, Encoding.Default))
                    Assert.IsTrue(driver.SendImmediateCommand(IndicatorCommunications.PrepareOutgoingCommand(command), 0, TimeSpan.FromSeconds(30), 5), command);
                driver.Close();
            }

            Assert.AreEqual(new Generator().Generate().Replace("\r\n", "\n") + "\n", File.ReadAllText(received));
        }
    }
}
