/*
 * NUnit tests that drive the IDE's main form through an IdeDriver, starting each test from a new
 * project and reading the results back from Registry.Project and the active chart. Charts are
 * opened by double-clicking tree nodes, and blocks are added by raising the toolbox's and chart's
 * protected On* handlers with IdeDriver.Raise, followed by a Pump so the form handles the
 * resulting messages. Chart items are found by scanning points with GetItemAt, and Shape turns a
 * method's command tree into text such as "A(B,C)" for comparison. Dialogs an action opens are
 * answered by Action<Form> callbacks that IdeDriver.Run or Fill applies. Tests that need the real
 * mouse or keyboard run xdotool, and they are ignored when it is not installed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using UITypeEditor = System.Drawing.Design.UITypeEditor;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GarriVan.Commands;
using GarriVan.Commands.SystemSupport;
using GarriVan.UI;
using GarriVan.UI.Toolbox;
using GarriVan.UI.UINodes;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTree;
using Lassalle.Flow;
using NUnit.Framework;

namespace GarriVan.Tests
{
	/// <summary>
	/// A method's chart in the IDE: opening it, adding and removing methods, adding blocks from
	/// the toolbox, editing the chart, the property grid and the comments pane. Each test starts
	/// with a new project.
	/// </summary>
	[TestFixture, Apartment(ApartmentState.STA)]
	public class ChartTests
	{
		/// <summary>
		/// Each test gets its own driver, created in SetUp and disposed in TearDown.
		/// </summary>
		private IdeDriver m_ide;

		[SetUp]
		public void SetUp()
		{
			m_ide = new IdeDriver();
			// The tests rely on the state NewProject leaves: Startup is the only procedure, and
			// events such as Soft1KeyPressed are listed in the event browser.
			m_ide.Click("NewProject");
		}

		[TearDown]
		public void TearDown()
		{
			// Under Mono, reading a clipboard whose owner window is gone waits each time; the
			// charts of later tests read it at every idle.
			Clipboard.Clear();
			// The clipboard is cleared first, while the IDE's windows that own it still exist.
			m_ide.Dispose();
		}

		#region Opening charts, adding and removing methods

		[Test]
		public void DoubleClickOnAnEventOrAMethodOpensItsChart()
		{
			// The chart is opened from the event browser, as a user does.
			DoubleClick(Tree<EventBrowser>(), "Soft1KeyPressed");
			ChildForm chart = Active();
			Assert.AreEqual("Soft1KeyPressed", chart.MethodName);
			// A newly opened chart always begins with its start node.
			Assert.IsInstanceOf<StartUINode>(Chart().Nodes[0]);

			chart.Close();
			// Pump lets the close finish, so the next double-click does not just reactivate the
			// old chart.
			m_ide.Pump();
			// Reopening from the project explorer works because opening the event's chart put it
			// in that tree.
			DoubleClick(Tree<ProjectExplorer>(), "Soft1KeyPressed");
			Assert.AreEqual("Soft1KeyPressed", Active().MethodName);
		}

		[Test]
		public void ProjectExplorerAddsBuiltInAndUserProcedures()
		{
			// The Add Procedure dialog is answered by selecting Soft2KeyPressed in its tree and
			// clicking Add.
			ExplorerMenu("Add Procedure", IdeDriver.Fill(dialog => Select(dialog, "Soft2KeyPressed"), "Add"));
			Assert.AreEqual("Soft2KeyPressed", Active().MethodName);

			AddUserProcedure("Weigh");
			Assert.AreEqual("Weigh", Active().MethodName);
			Assert.IsNotNull(Tree<ProjectExplorer>().GetNodeByKey("Weigh"));
			// A built-in item the project has is offered no more.
			ExplorerMenu("Add Procedure", IdeDriver.Fill(dialog => Assert.IsFalse(Items(dialog).Contains("Soft2KeyPressed")), "Cancel"));
		}

		/// <summary>
		/// With the IDE filling the screen, the X server's mouse (xdotool) rests on the right end of
		/// an event with no commands, near the screen's right edge; xdotool then finds the shown
		/// tooltip window by its text and gives its place, which must lie on the screen.
		/// </summary>
		[Test]
		public void ProjectExplorerTipsAnEventWithNoCommands()
		{
			// With the form filling the working area, the node's right end sits near the screen's
			// right edge, where a balloon could overflow.
			m_ide.Form.Bounds = Screen.PrimaryScreen.WorkingArea;
			Open("Soft1KeyPressed");
			UltraTreeNode node = Tree<ProjectExplorer>().GetNodeByKey("Soft1KeyPressed");
			// The point lies 5 pixels inside the node's right and top edges, in screen coordinates
			// for xdotool.
			Point at = Tree<ProjectExplorer>().PointToScreen(new Point(node.Bounds.Right - 5, node.Bounds.Y + 5));
			// The script waits a second for the tooltip, finds the visible window titled with the
			// resource text, and prints its geometry as shell assignments.
			string script = string.Format("mousemove {0} {1} sleep 1 search --onlyvisible --name \"{2}\" getwindowgeometry --shell", at.X, at.Y, GarriVan.Properties.Resources.ProjectExplorerEventNoCommands);
			// Each "KEY=number" line becomes an entry, so "WIDTH=240" gives tip["WIDTH"] == 240.
			var tip = Xdotool(script).Split('\n').Where(line => line.Contains("=")).ToDictionary(line => line.Split('=')[0], line => int.Parse(line.Split('=')[1]));
			Assert.IsTrue(tip.ContainsKey("X"), "No tooltip window shows the text.");
			// For example, X 1700 with WIDTH 240 gives a right edge of 1940, which fails on a
			// screen whose working area ends at 1920.
			Assert.LessOrEqual(tip["X"] + tip["WIDTH"], Screen.FromPoint(at).WorkingArea.Right, "The balloon runs past the screen's right edge.");
		}

		[Test]
		public void RemoveClosesTheChartButKeepsAProcedureAnEventCalls()
		{
			AddUserProcedure("Weigh");
			// Weigh is called from an event's chart, so the removal below must keep it.
			Open("Soft1KeyPressed");
			Select(item => item is ConnectionPoint);
			DoubleClickToolbox("Call User Procedure");
			Select(item => item is ProcessUINode);
			((CallUserProcedureCommandNode)Selected()).ProcedureName = "Weigh";

			DoubleClick(Tree<ProjectExplorer>(), "Weigh");
			// The confirmation is answered OK, yet Weigh stays because Soft1KeyPressed calls it.
			ExplorerMenu("Remove", IdeDriver.Answer(DialogResult.OK));
			Assert.IsTrue(Registry.Project.ContainsMethod("Weigh"));

			DoubleClick(Tree<ProjectExplorer>(), "Soft1KeyPressed");
			// Removing the event is given no dialog answers.
			ExplorerMenu("Remove");
			Assert.IsFalse(Registry.Project.ContainsMethod("Soft1KeyPressed"));
			// Removing the event also closes any open chart of it.
			Assert.IsFalse(m_ide.Form.MdiChildren.OfType<ChildForm>().Any(c => c.MethodName == "Soft1KeyPressed"));
		}

		#endregion

		#region Adding blocks

		[Test]
		public void DoubleClickOnAToolboxItemAddsItsBlockAtTheSelectedConnectionPoint()
		{
			Open("Startup");
			DoubleClickToolbox("Get Value");
			// A new Startup chart has two nodes; with nothing selected, the double-click adds
			// none.
			Assert.AreEqual(2, Chart().Nodes.Count, "Nothing is added with no connection point selected.");

			Select(item => item is ConnectionPoint);
			DoubleClickToolbox("Get Value");

			// The new command becomes the method's root, and the chart shows it as a decision
			// node.
			Assert.IsInstanceOf<GarriVan.Commands.Scale.GetScaleValueCommandNode>(Method("Startup").Root);
			Assert.AreEqual("Get Value", Chart().Nodes.OfType<DecisionUINode>().Single().Text);
		}

		[Test]
		public void EveryToolboxItemAddsItsCommandAndTheChartShowsIt()
		{
			Open("Startup");
			// Print goes first so that its true connection point gives each item a place to drop.
			Drop(ToolboxItem("Print"), i => i is ConnectionPoint, 0);
			foreach (UltraExplorerBarGroup group in Toolbox().Groups)
				foreach (ToolboxItem item in group.Items)
				{
					// A drop on a connection point reports Copy.
					Assert.AreEqual(DragDropEffects.Copy, Drop(item, i => i is TrueConnectionPoint, 0), item.Text);
					Assert.IsInstanceOf(item.CommandNodeType, Method("Startup").Root.TrueNode, item.Text);
					// Skip(2) passes the start node and Print, leaving exactly one UINode, the
					// dropped item's.
					Assert.AreEqual(item.Text, Chart().Nodes.OfType<UINode>().Skip(2).Single().Text);
					// Undo removes the dropped block, so every iteration starts again from Print
					// alone.
					Active().Undo();
				}
		}

		[Test]
		public void DropOnANodeReplacesItWithCtrlInsertsAndOnALinkInserts()
		{
			Open("Startup");
			Drop(ToolboxItem("Increment"), i => i is ConnectionPoint, 0);

			// Key state 0 on a node gives Move, and the new block replaces Increment.
			Assert.AreEqual(DragDropEffects.Move, Drop(ToolboxItem("Add Integer"), Named("Increment"), 0));
			Assert.AreEqual("Add Integer", Shape(Method("Startup").Root));

			// Key state 8 (Ctrl) gives Copy, and Decrement is inserted above Add Integer.
			Assert.AreEqual(DragDropEffects.Copy, Drop(ToolboxItem("Decrement"), Named("Add Integer"), 8));
			Assert.AreEqual("Decrement(Add Integer)", Shape(Method("Startup").Root));

			// A drop on the link into Add Integer inserts Print between Decrement and Add Integer.
			Assert.AreEqual(DragDropEffects.Copy, Drop(ToolboxItem("Print"), i => i is Link && ((Link)i).Dst.Text == "Add Integer", 0));
			Assert.AreEqual("Decrement(Print(Add Integer))", Shape(Method("Startup").Root));
			Assert.AreEqual(5, Chart().Nodes.Count);
		}

		[Test]
		public void DragWithTheMouseOntoABlockReplacesItAndWithCtrlInserts()
		{
			Open("Startup");
			Drop(ToolboxItem("Increment"), i => i is ConnectionPoint, 0);

			// An empty keyDown drags with no key held, which replaces the block.
			Drag("Add Integer", Named("Increment"), "");
			Assert.AreEqual("Add Integer", Shape(Method("Startup").Root));
			// Holding Ctrl through the drag inserts Decrement above the block instead.
			Drag("Decrement", Named("Add Integer"), "keydown ctrl");
			Assert.AreEqual("Decrement(Add Integer)", Shape(Method("Startup").Root));
		}

		#endregion

		#region Property grid and comments

		[Test]
		public void PropertyGridEditsTheSelectedBlockWithTheProcedureNameDropDown()
		{
			AddUserProcedure("Weigh");
			Open("Startup");
			Select(item => item is ConnectionPoint);
			DoubleClickToolbox("Call User Procedure");
			Select(item => item is ProcessUINode);

			// The descriptor's editor is invoked as the property grid would, with a null context
			// and the test's service, which picks Weigh.
			var command = (CallUserProcedureCommandNode)Selected();
			PropertyDescriptor name = TypeDescriptor.GetProperties(command)["ProcedureName"];
			var editor = (UITypeEditor)name.GetEditor(typeof(UITypeEditor));
			var dropDown = new DropDownService("Weigh");
			name.SetValue(command, editor.EditValue(null, dropDown, command.ProcedureName));

			// Only procedures are offered, not events such as Soft1KeyPressed.
			CollectionAssert.AreEquivalent(new[] { "Startup", "Weigh" }, dropDown.Offered);
			Assert.AreEqual("Weigh", command.ProcedureName);
			// The edit changes the command in place; the root is still the same object.
			Assert.AreSame(Method("Startup").Root, command);
		}

		[Test]
		public void CommentsPaneEditsTheSelectedBlocksComments()
		{
			Open("Startup");
			Drop(ToolboxItem("Zero Scale"), i => i is ConnectionPoint, 0);
			Drop(ToolboxItem("Print"), i => i is TrueConnectionPoint, 0);
			// The comments pane is found by its control name on the main form.
			TextBox comments = IdeDriver.Find<TextBox>(m_ide.Form, "nodeComments");

			Select(item => item is DecisionUINode);
			comments.Text = "tare first";
			// Save As is answered with a random file under IdeDriver.Home, so runs never collide
			// over a file.
			m_ide.Click("SaveAs", IdeDriver.AnswerFile(System.IO.Path.Combine(IdeDriver.Home, System.IO.Path.GetRandomFileName() + ".prj")));
			Select(item => item is ProcessUINode);
			// Selecting the process block shows its own empty comments.
			Assert.AreEqual("", comments.Text);
			Select(item => item is DecisionUINode);

			// The project is not dirty, so moving the selection after the save changed nothing.
			Assert.IsFalse(Registry.Project.IsDirty);
			Assert.AreEqual("tare first", comments.Text);
			// The text reached the command node itself, not only the text box.
			Assert.AreEqual("tare first", ((CommandNode)Method("Startup").Root).Comments);
		}

		#endregion

		#region Editing

		/// <summary>
		/// Paste and Undo go by their keys after a click on the chart, with the notes open behind it.
		/// </summary>
		[Test]
		public void EditToolsAndTheirKeysCutCopyPasteDeleteUndoAndRedoTheChart()
		{
			m_ide.Click("Project Notes");
			RichTextBox notes = IdeDriver.Find<RichTextBox>(m_ide.Child<ProjectNotesForm>(), "notes");
			// "word" typed into the notes shows below that keys sent to the chart do not reach the
			// notes.
			ClickAndPress(notes, new Point(20, 20), "type word");
			Open("Startup");
			Drop(ToolboxItem("Zero Scale"), i => i is ConnectionPoint, 0);
			Drop(ToolboxItem("Print"), i => i is TrueConnectionPoint, 0);

			Select(Named("Print"));
			m_ide.Click(Active(), "Cut");
			// Ctrl+V on the false connection point pastes the cut Print there; "-" marks the empty
			// true path.
			ClickAndPress(Chart(), At(item => item is FalseConnectionPoint), "key ctrl+v");
			Assert.AreEqual("Zero Scale(-,Print)", Shape(Method("Startup").Root));

			// Ctrl+Z undoes only the paste, leaving Zero Scale with no branches.
			ClickAndPress(Chart(), At(Named("Zero Scale")), "key ctrl+z");
			Assert.AreEqual("Zero Scale", Shape(Method("Startup").Root));
			Assert.AreEqual("word", notes.Text);
			Assert.AreEqual(0, Chart().Nodes.OfType<ProcessUINode>().Count());
			// Redo brings back the pasted Print.
			m_ide.Click(Active(), "Redo");
			Assert.AreEqual("Print", Chart().Nodes.OfType<ProcessUINode>().Single().Text);

			Select(Named("Print"));
			m_ide.Click(Active(), "Copy");
			Select(item => item is TrueConnectionPoint);
			m_ide.Click(Active(), "Paste");
			// The copy goes to the true path while the original stays on the false path.
			Assert.AreEqual("Zero Scale(Print,Print)", Shape(Method("Startup").Root));
			Select(Named("Print"));
			m_ide.Click(Active(), "Delete");
			// Delete removes one of the two Print blocks.
			Assert.AreEqual(1, Chart().Nodes.OfType<ProcessUINode>().Count());
		}

		[Test]
		public void SelectWithChildrenCutsAndPastesTheWholeBranch()
		{
			Open("Startup");
			Drop(ToolboxItem("Zero Scale"), i => i is ConnectionPoint, 0);
			Drop(ToolboxItem("Print"), i => i is TrueConnectionPoint, 0);
			Drop(ToolboxItem("Get Value"), i => i is FalseConnectionPoint, 0);

			Select(Named("Get Value"));
			// This selection includes Get Value's branch, so Cut removes the whole branch.
			m_ide.Click(Active(), "Select Node with Children");
			m_ide.Click(Active(), "Cut");
			Assert.AreEqual("Zero Scale(Print)", Shape(Method("Startup").Root));

			Select(item => item is ProcessUINode);
			// A process block is not a place to paste a branch.
			Assert.IsFalse(Active().CanPaste, "A branch pastes only at a connection point.");
			Select(item => item is FalseConnectionPoint);
			m_ide.Click(Active(), "Paste");
			Assert.AreEqual("Zero Scale(Print,Get Value)", Shape(Method("Startup").Root));
			Assert.AreEqual(7, Chart().Nodes.Count);
		}

		[Test]
		public void ZoomScalesTheChartAndRefreshRedrawsIt()
		{
			Open("Startup");
			Drop(ToolboxItem("Zero Scale"), i => i is ConnectionPoint, 0);
			AddFlow chart = Chart();
			// The scroll size at the starting zoom, kept for comparison.
			Size full = chart.AutoScrollMinSize;
			ToolStripComboBox zoom = (ToolStripComboBox)IdeDriver.Item(Active(), "Zoom");

			// The first entry of the Zoom list is 50%, as the next assertion checks.
			zoom.SelectedIndex = 0;
			m_ide.Pump();
			Assert.AreEqual(0.5f, chart.Zoom.X);
			// The height halves to within one pixel for rounding; for example, 401 becomes 200 or
			// 201.
			Assert.AreEqual(full.Height / 2, chart.AutoScrollMinSize.Height, 1);
			Select(item => item is DecisionUINode);
			// At converts through PointToAddFlow, so the scan finds the decision at half size.
			Assert.IsInstanceOf<DecisionUINode>(chart.SelectedItem, "Hit testing follows the zoom.");

			Node before = chart.Nodes[1];
			m_ide.Click(Active(), "Refresh");
			// Refresh rebuilds the chart's nodes, so the node at index 1 is a new object.
			Assert.AreNotSame(before, chart.Nodes[1]);
			Assert.AreEqual("Zero Scale", chart.Nodes.OfType<DecisionUINode>().Single().Text);

			// Saved, so that a Compile taking F5 would not wait at its prompt to save a new project.
			m_ide.Click("SaveAs", IdeDriver.AnswerFile(System.IO.Path.Combine(IdeDriver.Home, System.IO.Path.GetRandomFileName() + ".prj")));
			before = chart.Nodes[1];
			// F5 on the chart refreshes it instead of compiling, so the output list stays empty.
			ClickAndPress(chart, At(Named("Zero Scale")), "key F5");
			Assert.AreNotSame(before, chart.Nodes[1], "F5 on the chart refreshes it.");
			Assert.IsEmpty(IdeDriver.Find<ListView>(m_ide.Form, "outputListView").Items, "F5 on the chart compiled.");
		}

		#endregion

		#region Faults the jobs rest on

		[TestCase("The True Path", "Add Integer(Print)")]
		[TestCase("The False Path", "Add Integer(Get Value)")]
		public void DropOnADecisionWithTwoBranchesKeepsTheChosenBranch(string button, string shape)
		{
			Open("Startup");
			Drop(ToolboxItem("Zero Scale"), i => i is ConnectionPoint, 0);
			Drop(ToolboxItem("Print"), i => i is TrueConnectionPoint, 0);
			Drop(ToolboxItem("Get Value"), i => i is FalseConnectionPoint, 0);

			// The dialog asking which branch to keep is answered by clicking the button named in
			// the test case, changing nothing else.
			Drop(ToolboxItem("Add Integer"), Named("Zero Scale"), 0, IdeDriver.Fill(dialog => { }, button));

			Assert.AreEqual(shape, Shape(Method("Startup").Root));
			// One Print block remains only when its true path is kept.
			Assert.AreEqual(shape.Contains("Print") ? 1 : 0, Chart().Nodes.OfType<ProcessUINode>().Count(n => n.Text == "Print"));
		}

		[TestCase("The True Path", "Print")]
		[TestCase("The False Path", "Get Value")]
		[TestCase("Neither Path", null)]
		public void DeleteOfADecisionWithTwoBranchesKeepsTheChosenBranch(string button, string shape)
		{
			Open("Startup");
			Drop(ToolboxItem("Zero Scale"), i => i is ConnectionPoint, 0);
			Drop(ToolboxItem("Print"), i => i is TrueConnectionPoint, 0);
			Drop(ToolboxItem("Get Value"), i => i is FalseConnectionPoint, 0);

			Select(Named("Zero Scale"));
			m_ide.Click(Active(), "Delete", IdeDriver.Fill(dialog => { }, button));

			// With Neither Path the method's root becomes null, so the expected shape is null.
			Assert.AreEqual(shape, Method("Startup").Root == null ? null : Shape(Method("Startup").Root));
			// Expected counts are 2 for an empty chart, 3 when Print is kept and 4 when Get Value
			// is kept.
			Assert.AreEqual(shape == null ? 2 : shape == "Print" ? 3 : 4, Chart().Nodes.Count);
		}

		[Test]
		public void CallUserProcedureAndLoopAreOfferedOnlyInStartupAndEvents()
		{
			AddUserProcedure("Weigh");
			// After AddUserProcedure, Weigh's chart is active, so this connection point is in
			// Weigh.
			Select(item => item is ConnectionPoint);
			DoubleClickToolbox("Loop");
			// Loop is not offered in a user procedure, so Weigh stays empty.
			Assert.IsNull(Method("Weigh").Root);

			Open("Startup");
			Select(item => item is ConnectionPoint);
			DoubleClickToolbox("Loop");
			Assert.IsInstanceOf<LoopCommandNode>(Method("Startup").Root);
		}

		[Test]
		public void PasteOnABlockReplacesItKeepingItsTruePath()
		{
			Open("Startup");
			Drop(ToolboxItem("Print"), i => i is ConnectionPoint, 0);
			// The first connection point found is the start's, so Increment goes above Print:
			// Increment(Print).
			Drop(ToolboxItem("Increment"), i => i is ConnectionPoint, 0);
			Select(Named("Increment"));
			m_ide.Click(Active(), "Copy");

			Select(Named("Print"));
			m_ide.Click(Active(), "Paste");

			// The pasted Increment replaces Print and keeps the original Increment on its true
			// path.
			Assert.AreEqual("Increment(Increment)", Shape(Method("Startup").Root));
		}

		#endregion

		#region Helpers

		private static IRiteMethod Method(string name)
		{
			// Lookups are always made as IRiteProcedure, which covers events as well as Startup
			// and user procedures.
			return Registry.Project.GetMethod(name, IRiteMethod.MethodType.IRiteProcedure);
		}

		/// <summary>
		/// "A(B,C)" for block A with B on its true path and C on its false path.
		/// </summary>
		private static string Shape(DataStructures.TreeNode node)
		{
			// Every node is taken to be a CommandNode; a leaf gives just its name.
			string name = ((CommandNode)node).CommandName;
			if (!node.HasChildren)
				return name;
			// A node with only a false path gives "-" for the true path, as in "Zero
			// Scale(-,Print)".
			string inner = node.TrueNode == null ? "-" : Shape(node.TrueNode);
			// With no false node the comma part is left out, as in "Decrement(Add Integer)".
			return name + "(" + inner + (node.FalseNode == null ? "" : "," + Shape(node.FalseNode)) + ")";
		}

		private UltraTree Tree<T>() where T : Control
		{
			// Single throws unless exactly one pane of type T exists, and that pane must hold
			// exactly one tree.
			T pane = IdeDriver.Controls(m_ide.Form).OfType<T>().Single();
			return IdeDriver.Controls(pane).OfType<UltraTree>().Single();
		}

		private void Open(string method)
		{
			DoubleClick(Tree<EventBrowser>(), method);
		}

		private void AddUserProcedure(string name)
		{
			// The dialog's only TextBox receives the name before Add is clicked.
			ExplorerMenu("Add New User Procedure", IdeDriver.Fill(dialog => IdeDriver.Controls(dialog).OfType<TextBox>().Single().Text = name, "Add"));
		}

		/// <summary>
		/// Clicks an item of the project explorer's context menu.
		/// </summary>
		private void ExplorerMenu(string key, params Action<Form>[] answers)
		{
			ContextMenuStrip menu = Tree<ProjectExplorer>().ContextMenuStrip;
			// The menu is shown so that its items can be clicked, and it is closed again once the
			// click is done.
			menu.Show(Tree<ProjectExplorer>(), Point.Empty);
			// Items are matched by the Key of the ToolBase in their Tag, not by their text.
			ToolStripItem item = menu.Items.Cast<ToolStripItem>().Single(i => i.Tag is ToolBase && ((ToolBase)i.Tag).Key == key);
			// Run clicks the item and answers, in order, the dialogs the click opens.
			IdeDriver.Run(item.PerformClick, answers);
			menu.Close();
			m_ide.Pump();
		}

		/// <summary>
		/// Selects the node with the text in a tree and double-clicks it, as a user does.
		/// </summary>
		private void DoubleClick(UltraTree tree, string key)
		{
			// An unknown key gives null, and EnsureVisible then throws.
			UltraTreeNode node = tree.GetNodeByKey(key);
			node.EnsureVisible();
			tree.SelectedNode = node;
			// The double-click is raised with no position, so the node is selected first.
			IdeDriver.Raise(tree, "OnDoubleClick", EventArgs.Empty);
			m_ide.Pump();
		}

		private static void Select(Form dialog, string text)
		{
			TreeView tree = IdeDriver.Controls(dialog).OfType<TreeView>().Single();
			// Every level of the dialog's tree is searched, and exactly one node must carry the
			// text.
			tree.SelectedNode = Nodes(tree.Nodes).Single(n => n.Text == text);
		}

		private static string[] Items(Form dialog)
		{
			return Nodes(IdeDriver.Controls(dialog).OfType<TreeView>().Single().Nodes).Select(n => n.Text).ToArray();
		}

		private static System.Collections.Generic.IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes)
		{
			// The tree is flattened depth-first, each node followed by its descendants.
			return nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(Nodes(n.Nodes)));
		}

		private ChildForm Active()
		{
			return (ChildForm)m_ide.Form.ActiveMdiChild;
		}

		private AddFlow Chart()
		{
			return IdeDriver.Controls(Active()).OfType<AddFlow>().Single();
		}

		private CommandNode Selected()
		{
			return (CommandNode)IdeDriver.Controls(m_ide.Form).OfType<PropertyGrid>().Single().SelectedObject;
		}

		private static Func<Item, bool> Named(string text)
		{
			// Only nodes match, never links.
			return item => item is Node && ((Node)item).Text == text;
		}

		/// <summary>
		/// A point of the chart (client coordinates) over the first item that matches.
		/// </summary>
		private Point At(Func<Item, bool> match)
		{
			AddFlow chart = Chart();
			// Only the part shown is scanned: a client area of 800x600 over a 400x900 chart gives
			// 400x600.
			Size size = new Size(Math.Min(chart.ClientSize.Width, chart.AutoScrollMinSize.Width), Math.Min(chart.ClientSize.Height, chart.AutoScrollMinSize.Height));
			// A grid of 5 finds every link too: a link takes clicks up to 4 away.
			for (int y = 0; y < size.Height; y += 5)
				for (int x = 0; x < size.Width; x += 5)
				{
					// PointToAddFlow turns the client point into chart coordinates, taking zoom
					// and scrolling into account.
					Item item = chart.GetItemAt(chart.PointToAddFlow(new Point(x, y)));
					if (item != null && match(item))
						return new Point(x, y);
				}
			Assert.Fail("No such item on the chart.");
			// Assert.Fail throws, so this return is never reached.
			return Point.Empty;
		}

		/// <summary>
		/// Clicks the chart over the item, as a user does.
		/// </summary>
		private void Select(Func<Item, bool> match)
		{
			Point p = At(match);
			// Down, click and up are raised in the order a real click produces.
			IdeDriver.Raise(Chart(), "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
			IdeDriver.Raise(Chart(), "OnClick", EventArgs.Empty);
			IdeDriver.Raise(Chart(), "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
			m_ide.Pump();
		}

		/// <summary>
		/// Drags the toolbox item over the chart item and drops it there with the key state
		/// (8 for Ctrl); returns the effect the chart showed while dragging over it.
		/// </summary>
		private DragDropEffects Drop(ToolboxItem toolboxItem, Func<Item, bool> target, int keyState, params Action<Form>[] answers)
		{
			AddFlow chart = Chart();
			Point p = chart.PointToScreen(At(target));
			DataObject data = new DataObject(toolboxItem);
			// The left-button bit 1 is added while dragging over; the drop below passes keyState
			// alone, as the button has been released.
			DragEventArgs over = new DragEventArgs(data, keyState | 1, p.X, p.Y, DragDropEffects.All, DragDropEffects.None);
			IdeDriver.Raise(chart, "OnDragOver", over);
			// The drop is raised only when the chart accepted the drag, using the effect it chose
			// and answering any dialog with the given answers.
			if (over.Effect != DragDropEffects.None)
				IdeDriver.Run(() => IdeDriver.Raise(chart, "OnDragDrop", new DragEventArgs(data, keyState, p.X, p.Y, DragDropEffects.All, over.Effect)), answers);
			return over.Effect;
		}

		private UltraExplorerBar Toolbox()
		{
			return IdeDriver.Controls(m_ide.Form).OfType<UltraExplorerBar>().Single();
		}

		private ToolboxItem ToolboxItem(string key)
		{
			return (ToolboxItem)Toolbox().GetItemByKey(key);
		}

		/// <summary>
		/// Scrolls the toolbox to the item; returns a point of its row.
		/// </summary>
		private Point ToolboxRow(string key)
		{
			UltraExplorerBar toolbox = Toolbox();
			UltraExplorerBarItem wanted = toolbox.GetItemByKey(key);
			// The stand-in's own hit test tells which item a point of the bar shows.
			MethodInfo hitTest = typeof(UltraExplorerBar).GetMethod("HitTest", BindingFlags.NonPublic | BindingFlags.Instance);
			// Scrolling in steps of half the visible height puts every item in view at some step;
			// each step tests every fourth row at x = 40.
			for (int top = 0; top < toolbox.AutoScrollMinSize.Height; top += toolbox.ClientSize.Height / 2)
			{
				toolbox.AutoScrollPosition = new Point(0, top);
				for (int y = 0; y < toolbox.ClientSize.Height; y += 4)
				{
					object[] args = { new Point(40, y), null, null };
					hitTest.Invoke(toolbox, args);
					// The third argument comes back holding the item at the point.
					if (args[2] == wanted)
						return new Point(40, y);
				}
			}
			Assert.Fail("No toolbox item " + key);
			return Point.Empty;
		}

		private void DoubleClickToolbox(string key)
		{
			Point p = ToolboxRow(key);
			IdeDriver.Raise(Toolbox(), "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, p.X, p.Y, 0));
			m_ide.Pump();
		}

		/// <summary>
		/// Drags the toolbox item onto the chart item with the X server's mouse (xdotool), holding
		/// a key when asked, so that Mono's own drag and drop runs.
		/// </summary>
		private void Drag(string key, Func<Item, bool> target, string keyDown)
		{
			Point from = Toolbox().PointToScreen(ToolboxRow(key));
			Point to = Chart().PointToScreen(At(target));
			// The mouse moves 20,10 from the row to start the drag, holds the key, reaches the
			// target, then moves one more pixel so a drag-over fires there again; Replace turns
			// the key press into its release.
			Xdotool(string.Format("mousemove {0} {1} mousedown 1 sleep 0.2 mousemove {2} {3} {4} sleep 0.2 mousemove {5} {6} sleep 0.3 mousemove {7} {6} sleep 0.3 mouseup 1 sleep 0.3 {8}",
				from.X, from.Y, from.X + 20, from.Y + 10, keyDown, to.X, to.Y, to.X + 1, keyDown.Replace("keydown", "keyup")));
		}

		/// <summary>
		/// Clicks the control at the point with the X server's mouse, then types or presses keys
		/// ("type word", "key ctrl+z") with xdotool.
		/// </summary>
		private void ClickAndPress(Control control, Point point, string keys)
		{
			Point p = control.PointToScreen(point);
			KeyLoop loop = new KeyLoop();
			// The filter is installed only while xdotool runs and is removed right after.
			Application.AddMessageFilter(loop);
			Xdotool(string.Format("mousemove {0} {1} click 1 sleep 0.3 {2}", p.X, p.Y, keys));
			Application.RemoveMessageFilter(loop);
		}

		/// <summary>
		/// Runs the xdotool commands while the IDE handles its messages; gives what xdotool printed.
		/// </summary>
		private string Xdotool(string script)
		{
			if (!System.IO.File.Exists("/usr/bin/xdotool"))
				Assert.Ignore("xdotool is not installed.");
			using (System.Diagnostics.Process xdotool = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("xdotool", script) { UseShellExecute = false, RedirectStandardOutput = true }))
			{
				// Pumping while xdotool runs lets the IDE handle the events xdotool produces.
				while (!xdotool.HasExited)
					m_ide.Pump();
				// The extra pump handles messages that arrive after xdotool exits.
				m_ide.Pump(300);
				return xdotool.StandardOutput.ReadToEnd();
			}
		}

		/// <summary>
		/// Gives a key first to the shortcuts of the control that gets it, as the program's message
		/// loop does; the driver's DoEvents does not.
		/// </summary>
		private class KeyLoop : IMessageFilter
		{
			public bool PreFilterMessage(ref Message m)
			{
				Control control = Control.FromHandle(m.HWnd);
				// Only WM_KEYDOWN messages are offered, and a key is consumed when the control's
				// shortcut handling reports it processed.
				return m.Msg == 0x100 && control != null && control.PreProcessControlMessage(ref m) == PreProcessControlState.MessageProcessed;
			}
		}

		/// <summary>
		/// The property grid's drop-down service: picks the item with the text from the list the
		/// editor drops down.
		/// </summary>
		private class DropDownService : IServiceProvider, IWindowsFormsEditorService
		{
			private readonly string m_pick;
			public string[] Offered;

			public DropDownService(string pick) { m_pick = pick; }

			public object GetService(Type serviceType)
			{
				// It provides itself as the editor service and nothing else.
				return serviceType == typeof(IWindowsFormsEditorService) ? this : null;
			}

			public void DropDownControl(Control control)
			{
				ListBox list = (ListBox)control;
				// The items are taken to be strings and recorded so the test can check what was
				// offered.
				Offered = list.Items.Cast<string>().ToArray();
				// The pick is left selected; since CloseDropDown does nothing, it is what the
				// editor returns.
				list.SelectedItem = m_pick;
			}

			public void CloseDropDown() { }

			public DialogResult ShowDialog(Form dialog) { return DialogResult.None; }
		}

		#endregion
	}
}
