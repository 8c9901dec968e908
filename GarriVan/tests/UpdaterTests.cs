using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;

namespace GarriVan.Tests
{
	/// <summary>
	/// Search for Updates and the updater program.
	/// </summary>
	[TestFixture, Apartment(ApartmentState.STA)]
	public class UpdaterTests
	{
		/// <summary>
		/// The command starts the updater beside the running program, here the test runner; the
		/// updater's own windows wait in its own process, which the test ends.
		/// </summary>
		[Test]
		public void SearchForUpdatesStartsTheUpdaterBesideTheIde()
		{
			foreach (string file in new string[] { "GarriVanUpdaterElevated.exe", "EVTADORAppUpdater.dll" })
			{
				File.Copy(Path.Combine(TestContext.CurrentContext.TestDirectory, file), Path.Combine(Application.StartupPath, file), true);
			}
			string updater = Path.Combine(Application.StartupPath, "GarriVanUpdaterElevated.exe");
			using (IdeDriver ide = new IdeDriver()) ide.Click("Search for Updates");

			// Mono names a program's process mono-sgen; its command line (gone once it ends) names it.
			Process started = null;
			foreach (Process process in Process.GetProcesses())
			{
				try { if (File.ReadAllText("/proc/" + process.Id + "/cmdline").Contains(updater)) started = process; }
				catch (IOException) { }
			}
			Assert.IsNotNull(started, "The updater was not started.");
			started.Kill();
		}

		/// <summary>
		/// The updater's App, run as its Main runs it, checks a file URL source that publishes a
		/// file, asks, and installs it only on Yes.
		/// </summary>
		[TestCase(DialogResult.Yes, 1)]
		[TestCase(DialogResult.No, 0)]
		public void UpdaterExitsWithOneOnlyAfterAnInstalledUpdate(DialogResult answer, int exitCode)
		{
			string source = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			string installed = Path.Combine(TestContext.CurrentContext.TestDirectory, "UpdaterTests.txt");
			Directory.CreateDirectory(source);
			File.WriteAllText(Path.Combine(source, "UpdaterTests.txt"), "update");
			using (SHA256 sha = SHA256.Create())
			{
				string hash = BitConverter.ToString(sha.ComputeHash(Encoding.ASCII.GetBytes("update"))).Replace("-", "");
				File.WriteAllText(Path.Combine(source, "manifest.txt"), hash + "  UpdaterTests.txt\n");
			}
			Updater.Elevated.Properties.Settings.Default["UpdateURL"] = new Uri(Path.Combine(source, "manifest.txt")).AbsoluteUri;
			try
			{
				IdeDriver.Run(Updater.Elevated.App.GetInstance().Run, IdeDriver.Answer(answer));

				Assert.AreEqual(exitCode, Environment.ExitCode);
				Assert.AreEqual(exitCode == 1, File.Exists(installed));
			}
			finally
			{
				Environment.ExitCode = 0;
				Directory.Delete(source, true);
				File.Delete(installed);
			}
		}
	}
}
