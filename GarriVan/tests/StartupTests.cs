using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using EVTADOR.Windows.Forms;
using GarriVan.Properties;
using GarriVan.UI;
using NUnit.Framework;

namespace GarriVan.Tests
{
	/// <summary>
	/// The splash and the start page.
	/// </summary>
	[TestFixture, Apartment(ApartmentState.STA)]
	public class StartupTests
	{
		/// <summary>
		/// App.Run runs in a domain of its own: it shows the splash once per process and ends with
		/// Application.Exit. The settings it saves at start keep their defaults.
		/// </summary>
		[Test]
		public void SplashClosesWhenTheMainFormHasLoaded()
		{
			Assert.IsNotNull(IdeDriver.Home);
			AppDomain domain = AppDomain.CreateDomain("App", null, AppDomain.CurrentDomain.SetupInformation);
			try
			{
				domain.DoCallBack(RunApp);
				Assert.AreEqual(false, domain.GetData("splash shown"));
				Assert.AreEqual("127.0.0.1", domain.GetData("remote ip"));
			}
			finally
			{
				AppDomain.Unload(domain);
			}
		}

		/// <summary>
		/// The start page lists a saved project and opens it from its link.
		/// </summary>
		[Test]
		public void StartPageOpensARecentProject()
		{
			using (IdeDriver ide = new IdeDriver())
			{
				string file = Path.Combine(IdeDriver.Home, Path.GetRandomFileName() + ".prj");
				ide.Click("NewProject");
				ide.Click("SaveAs", IdeDriver.AnswerFile(file));
				ide.Click("NewProject");
				LinkLabel link = null;
				foreach (Control control in IdeDriver.Controls(ide.Child<StartPageForm>()))
				{
					if (control.Text == file) link = (LinkLabel)control;
				}
				IdeDriver.Raise(link, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(link.Links[0]));

				Assert.AreEqual(file, Registry.Project.Filename);
			}
		}

		/// <summary>
		/// With Reopen the last project set, the IDE starts with the project last saved from the
		/// file dialog, which names it with the filter's extension.
		/// </summary>
		[Test]
		public void StartReopensTheLastProject()
		{
			string file = Path.Combine(IdeDriver.Home, Path.GetFileNameWithoutExtension(Path.GetRandomFileName()));
			Settings.Default.ReopenLastProject = true;
			try
			{
				using (IdeDriver ide = new IdeDriver())
				{
					ide.Click("NewProject");
					ide.Click("SaveAs", IdeDriver.AnswerFile(file));
				}
				using (IdeDriver ide = new IdeDriver())
				{
					Assert.AreEqual(file + ".prj", Registry.Project.Filename);
				}
			}
			finally
			{
				Settings.Default.ReopenLastProject = false;
			}
		}

		private static void RunApp()
		{
			Thread main = Thread.CurrentThread;
			Application.Idle += delegate
			{
				MainForm form = Thread.CurrentThread == main ? FirstOpen<MainForm>() : null;
				if (form == null || !form.Visible || AppDomain.CurrentDomain.GetData("splash shown") != null) return;
				AppDomain.CurrentDomain.SetData("splash shown", FirstOpen<SplashForm>() != null);
				form.Close();
			};
			App.GetInstance().Run();
			AppDomain.CurrentDomain.SetData("remote ip", new Settings().RemoteIP);
		}

		private static T FirstOpen<T>() where T : Form
		{
			foreach (Form form in Application.OpenForms)
			{
				if (form is T && form.Visible) return (T)form;
			}
			return null;
		}
	}
}
