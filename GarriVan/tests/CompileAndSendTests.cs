using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using GarriVan.Commands.UI;
using GarriVan.Communications;
using GarriVan.Properties;
using NUnit.Framework;

namespace GarriVan.Tests
{
    /// <summary>
    /// A new project compiled with the IDE's Compile command against the compiler stand-in, and
    /// downloaded with its Send To Indicator command to the indicator stand-in over TCP and over a
    /// socat pty pair, the communication settings set in the test. CompilerHelper looks for
    /// compilers/ in Application.StartupPath, which under the test runner is the runner's agent
    /// folder: test.sh runs a copy of the runner in bin/ with compilers/ linked beside its agent.
    /// Mono's SerialPort opens a pty only with LD_PRELOAD=bin/libptymodem.so in the test process,
    /// which test.sh sets.
    /// </summary>
    [TestFixture, Apartment(ApartmentState.STA)]
    public class CompileAndSendTests
    {
        private static readonly string m_bin = Path.GetDirectoryName(typeof(CompilerHelper).Assembly.Location);
        private readonly List<Process> m_processes = new List<Process>();
        private string m_folder;

        [SetUp]
        public void SetUp()
        {
            m_folder = Path.Combine(Path.GetTempPath(), "GarriVan compile " + Path.GetRandomFileName());
            Directory.CreateDirectory(m_folder);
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
            // The communication settings set by a test are not saved; the next IDE would save them.
            Settings.Default.Reload();
            Directory.Delete(m_folder, true);
        }

        private Process Start(string program, string arguments)
        {
            Process process = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true });
            m_processes.Add(process);
            return process;
        }

        private static List<string> Output(IdeDriver ide)
        {
            return IdeDriver.Find<ListView>(ide.Form, "outputListView").Items.Cast<ListViewItem>().Select(item => item.Text).ToList();
        }

        /// <summary>
        /// Clicks the tool (Compile, or Send To Indicator, which first asks to compile) in a new
        /// project whose Startup shows the message, saves it as Scale Demo.prj when asked, and gives
        /// the Output rows once the compile has ended.
        /// </summary>
        private List<string> Compile(IdeDriver ide, string message, string tool, params Action<Form>[] answers)
        {
            ide.Click("NewProject");
            Registry.Project.GetProcedure("Startup").AddCommandNode(new DisplayMessageCommandNode(null) { Message = message });
            ide.Click(tool, answers.Concat(new[] { IdeDriver.Answer(DialogResult.Yes), IdeDriver.AnswerFile(Path.Combine(m_folder, "Scale Demo.prj")) }).ToArray());
            for (int i = 0; i < 300 && !Output(ide).Contains(Resources.CompilePerformingCleanup); i++)
                ide.Pump();
            return Output(ide);
        }

        [Test]
        public void CompileWritesTheCodBesideTheProject()
        {
            using (IdeDriver ide = new IdeDriver())
            {
                CollectionAssert.Contains(Compile(ide, "Ready", "Compile"), Resources.CompileSuccessful);
            }
            Assert.IsTrue(File.Exists(Path.Combine(m_folder, "NewProject.cod")));
        }

        [Test]
        public void CompileReportsTheCompilersErrors()
        {
            using (IdeDriver ide = new IdeDriver())
            {
                List<string> output = Compile(ide, "5\" scale", "Compile");

                Assert.AreEqual(Resources.CompileErrorsEncountered, output[3]);
                StringAssert.StartsWith("Line ", output[4]);
                Assert.AreEqual(File.ReadAllLines(Path.Combine(m_folder, "errors.txt")), output.GetRange(4, output.Count - 5));
            }
            Assert.IsFalse(File.Exists(Path.Combine(m_folder, "NewProject.cod")));
        }

        [Test]
        public void AFailedGenerateIsReportedAndEndsTheCompile()
        {
            // With no project, Generate fails on its first step.
            if (Registry.Project != null) Registry.UnregisterProject();
            List<string> messages = new List<string>();
            bool complete = false;
            Exception unhandled = null;
            ThreadExceptionEventHandler handler = (sender, e) => unhandled = e.Exception;
            Application.ThreadException += handler;
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            try
            {
                CompilerHelper compiler = new CompilerHelper();
                compiler.CompileProgressChanged += (sender, e) => messages.Add(e.Message);
                compiler.CompileComplete += (sender, e) => complete = true;
                compiler.CompileAsync();
                for (int i = 0; i < 300 && !complete && unhandled == null; i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
            }
            finally
            {
                Application.ThreadException -= handler;
            }

            Assert.IsNull(unhandled);
            Assert.IsTrue(complete);
            Assert.AreEqual(Resources.CompileGeneratingCode, messages[0]);
            Assert.AreEqual(2, messages.Count);
        }

        /// <summary>
        /// Starts the indicator stand-in (on serial at RS-485 address 7), sets the IDE's
        /// communication settings for the method and the address, and sends a new project with
        /// Send To Indicator once it has compiled it; gives the Output rows of the send.
        /// </summary>
        private List<string> Send(CommunicationMethods method, byte address)
        {
            string line = Path.Combine(m_folder, "pc"), indicatorLine = Path.Combine(m_folder, "indicator");
            string arguments = string.Format("\"{0}\" --port 0 --output \"{1}\"", Path.Combine(m_bin, "IndicatorStandIn.exe"), Path.Combine(m_folder, "received.src"));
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

            using (IdeDriver ide = new IdeDriver())
            {
                Settings.Default.CommunicationsMode = method;
                Settings.Default.RemoteIP = "127.0.0.1";
                Settings.Default.RemotePort = int.Parse(listening.Substring(listening.LastIndexOf(':') + 1));
                Settings.Default.PromptForIPAddressOnDownload = false;
                Settings.Default.CommPort = line;
                Settings.Default.Baud = 9600;
                Settings.Default.Parity = Parity.None;
                Settings.Default.DataBits = 8;
                Settings.Default.StopBits = StopBits.Two;
                Settings.Default.RS485Address = address;
                Settings.Default.PromptFor485AddressOnDownload = false;
                Compile(ide, "Ready", "Send To Indicator", IdeDriver.Answer(DialogResult.Yes));
                ide.Click("Send To Indicator");
                return Output(ide);
            }
        }

        [TestCase(CommunicationMethods.TCPIP)]
        [TestCase(CommunicationMethods.RS232)]
        [TestCase(CommunicationMethods.RS485)]
        public void SendDownloadsTheProgram(CommunicationMethods method)
        {
            Send(method, 7);

            Assert.AreEqual(File.ReadAllText(Path.Combine(m_folder, "NewProject.src")).Replace("\r\n", "\n"), File.ReadAllText(Path.Combine(m_folder, "received.src")));
        }

        /// <summary>
        /// A serial indicator that doesn't answer, here at another RS-485 address, gets the code's
        /// retries of KNIX, then the user is asked to place it in setup mode.
        /// </summary>
        [Test]
        public void SendToASilentIndicatorAsksForSetupMode()
        {
            Assert.AreEqual(new[] { Resources.PlaceIndicatorInSetupMessage }, Send(CommunicationMethods.RS485, 5));
        }
    }
}
