using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using GarriVan.UI;
using NUnit.Framework;

namespace GarriVan.Tests
{
	/// <summary>
	/// The View menu's panes, the layout resets and the tab groups.
	/// </summary>
	[TestFixture, Apartment(ApartmentState.STA)]
	public class ViewTests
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
		/// Closes the pane of the control with the close box on its caption.
		/// </summary>
		private Control ClosePane(string name)
		{
			Control control = IdeDriver.Find<Control>(m_ide.Form, name);
			Control pane = control.Parent;
			IdeDriver.Raise(pane, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, pane.Width - 10, 8, 0));
			m_ide.Pump();
			Assert.IsFalse(control.Visible, name);
			return control;
		}

		[Test]
		public void ViewMenuShowsAndActivatesThePane()
		{
			Control control = ClosePane("taskListView");
			m_ide.Click("Task List");

			Assert.IsTrue(control.Visible, "shown");
			Assert.IsTrue(control.ContainsFocus, "active");
		}

		[Test]
		public void ResetWindowLocationsReopensClosedPanes()
		{
			Control control = ClosePane("taskListView");
			m_ide.Click("Reset Window Locations");

			Assert.IsTrue(control.Visible);
		}

		[Test]
		public void ResetToolbarsShowsAHiddenToolBar()
		{
			ToolStrip standard = m_ide.Item("NewProject").Owner;
			standard.ContextMenuStrip.Show(standard, Point.Empty);
			foreach (ToolStripItem item in standard.ContextMenuStrip.Items)
			{
				if (item.Text == "Standard") item.PerformClick();
			}
			m_ide.Pump();
			Assert.IsInstanceOf<ToolStripMenuItem>(m_ide.Item("NewProject"));

			m_ide.Click("Reset Toolbars");
			Assert.IsInstanceOf<ToolStripButton>(m_ide.Item("NewProject"));
		}

		/// <summary>
		/// The chart goes to a new group below, back to the start page's group, then to a new group
		/// beside it.
		/// </summary>
		[Test]
		public void TabGroupsSplitTheWindows()
		{
			m_ide.Click("NewProject");
			m_ide.Form.OpenMethod("Startup", IRiteMethod.MethodType.IRiteProcedure);
			m_ide.Pump();
			Form start = m_ide.Child<StartPageForm>(), chart = m_ide.Child<ChildForm>();

			m_ide.Click("New Horizontal Tab Group");
			Assert.AreEqual(new Point(start.Left, start.Bottom), chart.Location);
			m_ide.Click("Move to Previous Tab Group");
			Assert.AreEqual(start.Bounds, chart.Bounds);
			m_ide.Click("New Vertical Tab Group");
			Assert.AreEqual(new Point(start.Right, start.Top), chart.Location);
		}
	}
}
