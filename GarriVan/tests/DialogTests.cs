/*
 * Drives the About, Options and Project Properties dialogs through IdeDriver, answering each
 * dialog inside the callback given to Click and then checking the IDE state that follows. Every
 * test gets a fresh IdeDriver in SetUp, and TearDown disposes it.
 */
using System.Threading;
using System.Windows.Forms;
using GarriVan.Properties;
using GarriVan.UI;
using NUnit.Framework;

namespace GarriVan.Tests
{
	/// <summary>
	/// About, Options and Project Properties.
	/// </summary>
	[TestFixture, Apartment(ApartmentState.STA)]
	public class DialogTests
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

		[Test]
		public void AboutShowsTheNameAndVersion()
		{
			AboutForm about = null;
			m_ide.Click("About", IdeDriver.Fill(f => about = (AboutForm)f, "OK"));

			Assert.AreEqual("About (GarriVan) 1.0.0", about.Title);
			Assert.AreEqual("1.0.0", about.ApplicationVersion);
		}

		/// <summary>
		/// Show grid, changed in Options, is saved and an open chart follows it.
		/// </summary>
		[Test]
		public void OptionsAreSavedAndTakeEffect()
		{
			bool grid = Settings.Default.ShowGrid;
			m_ide.Click("NewProject");
			m_ide.Form.OpenMethod("Startup", IRiteMethod.MethodType.IRiteProcedure);
			try
			{
				m_ide.Click("Options", IdeDriver.Fill(f =>
				{
					foreach (Control control in IdeDriver.Controls(f))
					{
						if (control.Text == "Show grid") ((CheckBox)control).Checked = !grid;
					}
				}, "Save"));

				// A new Settings instance reads from the saved store, not from the in-memory
				// Default, so this checks that Save wrote the value.
				Assert.AreEqual(!grid, new Settings().ShowGrid);
				Assert.AreEqual(!grid, m_ide.Child<ChildForm>().flowChart.Grid.Draw);
			}
			finally
			{
				// Restores the user's own grid setting, even when an assertion fails.
				Settings.Default.ShowGrid = grid;
				Settings.Default.Save();
			}
		}

		[Test]
		public void ProjectPropertiesRenameTheProject()
		{
			m_ide.Click("NewProject");
			m_ide.Click("Project Properties", IdeDriver.Fill(f =>
			{
				PropertyGrid grid = IdeDriver.Find<CustomProperties>(f, "properties").Properties;
				GridItem root = grid.SelectedGridItem;
				while (root.Parent != null) root = root.Parent;
				foreach (GridItem category in root.GridItems)
				{
					foreach (GridItem item in category.GridItems)
					{
						// Setting the value through the descriptor on the grid's selected object
						// goes through the property's own setter, as an edit in the grid would.
						if (item.Label == "ProjectName") item.PropertyDescriptor.SetValue(grid.SelectedObject, "Scale");
					}
				}
			}, "Close"));

			Assert.AreEqual("Scale", Registry.Project.ProjectName);
			Assert.AreEqual("Scale", IdeDriver.Find<TreeView>(IdeDriver.Find<ProjectExplorer>(m_ide.Form, "projectExplorer"), "ultraTree").Nodes[0].Text);
		}
	}
}
