using System.IO;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;

namespace GarriVan.Tests
{
	/// <summary>
	/// New, open, save, save as, close and exit, and the recent projects, clicked in the IDE.
	/// </summary>
	[TestFixture, Apartment(ApartmentState.STA)]
	public class ProjectFileTests
	{
		private IdeDriver m_ide;

		[SetUp]
		public void SetUp()
		{
			m_ide = new IdeDriver();
		}

		[TearDown]
		public void TearDown()
		{
			m_ide.Dispose();
		}

		/// <summary>
		/// A new project saved under a name in a fresh folder.
		/// </summary>
		private string SavedProject(string name)
		{
			string file = Path.Combine(Path.Combine(IdeDriver.Home, Path.GetRandomFileName()), name + ".prj");
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			m_ide.Click("NewProject");
			Registry.Project.ProjectName = name;
			m_ide.Click("SaveAs", IdeDriver.AnswerFile(file));
			return file;
		}

		private static string SavedName(string file)
		{
			Project project = new Project();
			project.Open(file);
			return project.ProjectName;
		}

		/// <summary>
		/// A new project takes the place of the open one, its tasks included.
		/// </summary>
		[Test]
		public void NewProjectReplacesTheOpenProject()
		{
			string file = SavedProject("Scale");
			Registry.Project.Tasks.Add(new Task { Description = "Calibrate" });
			m_ide.Click("Save");
			m_ide.Click("OpenProject", IdeDriver.AnswerFile(file));
			ListView tasks = IdeDriver.Find<ListView>(m_ide.Form, "taskListView");
			Assert.AreEqual(1, tasks.Items.Count);

			m_ide.Click("NewProject");
			Assert.IsTrue(Registry.Project.IsNew);
			StringAssert.StartsWith("New Project - ", m_ide.Form.Text);
			Assert.AreEqual(0, tasks.Items.Count);
		}

		[Test]
		public void SaveAsWritesTheProjectUnderTheChosenName()
		{
			string file = SavedProject("Scale");

			Assert.AreEqual("Scale", SavedName(file));
			StringAssert.StartsWith("Scale - ", m_ide.Form.Text);
		}

		[Test]
		public void OpenProjectLoadsTheChosenFile()
		{
			string file = SavedProject("Scale");
			m_ide.Click("NewProject");
			m_ide.Click("OpenProject", IdeDriver.AnswerFile(file));

			Assert.AreEqual(file, Registry.Project.Filename);
			Assert.AreEqual("Scale", Registry.Project.ProjectName);
		}

		[Test]
		public void SaveWritesTheChanges()
		{
			string file = SavedProject("Scale");
			Registry.Project.ProjectName = "Truck";
			m_ide.Click("Save");

			Assert.AreEqual("Truck", SavedName(file));
			Assert.IsFalse(Registry.Project.IsDirty);
		}

		/// <summary>
		/// Saving a new project asks for its file; cancelling leaves it new, with no error.
		/// </summary>
		[Test]
		public void SaveOfANewProjectAsksForItsFile()
		{
			string file = Path.Combine(IdeDriver.Home, Path.GetRandomFileName() + ".prj");
			m_ide.Click("NewProject");
			m_ide.Click("Save", IdeDriver.Answer(DialogResult.Cancel));
			Assert.IsTrue(Registry.Project.IsNew);

			m_ide.Click("Save", IdeDriver.AnswerFile(file));
			Assert.AreEqual(file, Registry.Project.Filename);
			Assert.IsTrue(File.Exists(file));
		}

		[Test]
		public void CloseProjectLeavesNoProject()
		{
			m_ide.Click("NewProject");
			m_ide.Click("Close Project");

			Assert.IsNull(Registry.Project);
			Assert.IsFalse(m_ide.Item("Save").Enabled);
		}

		/// <summary>
		/// Exit asks once about unsaved changes: Yes saves and exits, No exits, Cancel stays.
		/// </summary>
		[TestCase(DialogResult.Yes, "Truck", false)]
		[TestCase(DialogResult.No, "Scale", false)]
		[TestCase(DialogResult.Cancel, "Scale", true)]
		public void ExitAsksAboutUnsavedChanges(DialogResult answer, string saved, bool staysOpen)
		{
			string file = SavedProject("Scale");
			Registry.Project.ProjectName = "Truck";
			m_ide.Click("Exit", IdeDriver.Answer(answer));

			Assert.AreEqual(saved, SavedName(file));
			Assert.AreEqual(staysOpen, m_ide.Form.Visible);
		}

		/// <summary>
		/// Yes to saving a new project, then Cancel in its Save As dialog, keeps the IDE open.
		/// </summary>
		[Test]
		public void ExitStaysWhenTheSaveIsCancelled()
		{
			m_ide.Click("NewProject");
			Registry.Project.ProjectName = "Truck";
			m_ide.Click("Exit", IdeDriver.Answer(DialogResult.Yes), IdeDriver.Answer(DialogResult.Cancel));

			Assert.IsTrue(m_ide.Form.Visible);
		}

		[Test]
		public void RecentProjectsMenuReopensAProject()
		{
			string first = SavedProject("Scale");
			SavedProject("Truck");
			m_ide.Click("recent1");

			Assert.AreEqual(first, Registry.Project.Filename);
		}

		/// <summary>
		/// The menu lists the four newest projects, newest first, and each of them opens.
		/// </summary>
		[Test]
		public void RecentProjectsAreTheFourNewest()
		{
			string[] files = new string[5];
			for (int i = 0; i < files.Length; i++) files[i] = SavedProject("Scale" + i);

			Assert.IsNull(m_ide.Item("recent4"));
			for (int i = 0; i < 4; i++)
			{
				StringAssert.EndsWith(" " + files[4 - i], m_ide.Item("recent" + i).Text);
			}
			m_ide.Click("recent3");
			Assert.AreEqual(files[1], Registry.Project.Filename);
		}
	}
}
