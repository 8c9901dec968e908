/*
 * Edits one method's command tree as a flowchart in an AddFlow chart control, where the command
 * tree held by m_iRiteMethod is the only record of structure. Every edit goes into that object
 * first: toolbox drops, paste, delete, replace, insert, undo and redo. The chart is then either
 * patched locally for a simple add or discarded and rebuilt by DrawTree, which adds the start
 * node, walks the tree in preorder and lays it out with TFlow. Empty branches appear as true or
 * false connection points, which serve as drop and paste targets. The current drag operation, the
 * selected UINode and the subtree-selection flag decide the node colours, the floating note drawn
 * in Paint, and whether Cut, Copy and Delete act on one node or a whole branch. Commands travel
 * through the clipboard as copies under two custom formats, and Application.Idle polls the title's
 * dirty marker and which toolbar tools are enabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using Lassalle.Flow;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using Lassalle.Flow.Layout.Tree;
using GarriVan.Commands;
using GarriVan.UI.Toolbox;
using GarriVan.UI.UINodes;
using GarriVan.DataStructures;
using Infragistics.Win.UltraWinToolbars;
using TreeNode = GarriVan.DataStructures.TreeNode;
using Orientation = Lassalle.Flow.Layout.Tree.Orientation;

namespace GarriVan.UI
{
	/// <summary>
	/// The property grid and comment box come from the owner rather than belonging to this form, so
	/// the form rebinds them on each selection change and clears them on delete and on close.
	/// </summary>
	public class ChildForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Clipboard format for one command cloned by Copy. Paste reads this format first and uses
		/// the tree format only when this one is absent.
		/// </summary>
		private const string CLIPBOARD_FORMAT_COMMAND_NODE = "CommandNode";
		/// <summary>
		/// Clipboard format for a deep-copied branch whose root has no parent, written by
		/// CopyWithChildren. CanPaste allows it only at a connection point.
		/// </summary>
		private const string CLIPBOARD_FORMAT_COMMAND_NODE_TREE = "CommandNodeTree";

		private System.Windows.Forms.PropertyGrid m_propertyGrid;
		private System.Windows.Forms.TextBox m_nodeComments;
		/// <summary>
		/// The command tree being edited. Every structural change goes through it, and its undo,
		/// redo and dirty state drive the toolbar and the window title.
		/// </summary>
		private IRiteMethod m_iRiteMethod;
		/// <summary>
		/// Root of the chart, created again by AddStartNode on every redraw. It has no command, so
		/// it is kept out of the lookup cache, deletion, copying and the property grid.
		/// </summary>
		private StartUINode m_startNode;
		/// <summary>
		/// UINode whose command is shown in the property grid, set by DisplayNodeProperties. It is
		/// null when the selection is the start node, a connection point, a link or nothing, and
		/// Paint draws its description when it is set.
		/// </summary>
		private UINode m_selectedUINode;
		/// <summary>
		/// Set by SelectNodeAndChildren and cleared when a different item is clicked. While it is
		/// true, Cut, Copy and Delete act on the whole branch, and mouse moves leave the branch
		/// colouring in place.
		/// </summary>
		private bool m_multiSelectedNodes = false;
		/// <summary>
		/// Cache from command key to drawn UINode, used by FindUINode. BuildUITree replaces it with
		/// an empty dictionary on each redraw.
		/// </summary>
		private Dictionary<string, UINode> m_quickUINodeLookup;

		internal Lassalle.Flow.AddFlow flowChart;
		private Lassalle.Flow.Layout.Tree.TFlow tFlow1;
		private System.Windows.Forms.ToolTip toolTip;
		/// <summary>
		/// What the current hover would do on drop. DragOver sets it and DragDrop resets it.
		/// SetNodeColorsBasedOnDragOperation and Paint read it for the highlight colour and the
		/// floating message.
		/// </summary>
		private ChildForm.DragDropOperationType m_currentDragDropOperation = DragDropOperationType.None;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsManager ultraToolbarsManager1;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _ChildForm_Toolbars_Dock_Area_Left;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _ChildForm_Toolbars_Dock_Area_Right;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _ChildForm_Toolbars_Dock_Area_Top;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _ChildForm_Toolbars_Dock_Area_Bottom;
        private System.ComponentModel.IContainer components;
        #region Events
        /// <summary>
        /// Handler type for MousePositionChanged. The arguments carry the pointer position within
        /// the chart control.
        /// </summary>
        public delegate void MousePositionChangedEventHandler(object sender, MousePositionChangedEventArgs args);
        public event MousePositionChangedEventHandler MousePositionChanged;
        #endregion

        /// <summary>
        /// The constructor already builds the chart with DrawTree, but the chart settings from
        /// InitializeFlowChart, such as grid, antialiasing and the lock on direct editing, only
        /// apply once Load has run.
        /// </summary>
        public ChildForm(IRiteMethod iRiteMethod, PropertyGrid propertyGrid, TextBox nodeComments)
		{
			InitializeComponent();
			m_propertyGrid = propertyGrid;
			m_iRiteMethod = iRiteMethod;
			m_nodeComments = nodeComments;
			this.Text = m_iRiteMethod.MethodName;

            Application.Idle += new EventHandler(Application_Idle);
            Properties.Settings.Default.PropertyChanged += new PropertyChangedEventHandler(Default_PropertyChanged);

            DrawTree();
		}
        /// <summary>
        /// Builds the chart and the toolbar manager. Each tool is defined once in
        /// ultraToolbarsManager1.Tools and referred to by key from the menu bar, the two toolbars
        /// and the two popups, so the click and value handlers switch on keys such as "Cut" and
        /// "Zoom". The chart's drag, paint, mouse and click events are wired here, while its scroll
        /// events are wired later in InitializeFlowChart.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.UltraWinToolbars.UltraToolbar ultraToolbar1 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("ImportedMainMenuBar");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool1 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("EditMenu");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool2 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("ViewMenu");
            Infragistics.Win.UltraWinToolbars.UltraToolbar ultraToolbar2 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("Edit Toolbar");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Cut");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool2 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Copy");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool3 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Paste");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool4 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Undo");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool5 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Redo");
            Infragistics.Win.UltraWinToolbars.UltraToolbar ultraToolbar3 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("View Toolbar");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool6 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Refresh");
            Infragistics.Win.UltraWinToolbars.ComboBoxTool comboBoxTool1 = new Infragistics.Win.UltraWinToolbars.ComboBoxTool("Zoom");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool3 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("EditMenu");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool7 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Undo");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool8 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Redo");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool9 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Cut");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool10 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Copy");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool11 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Paste");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool12 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Delete");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool13 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Select Node with Children");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool14 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Undo");
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool15 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Redo");
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool16 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Cut");
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool17 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Copy");
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool18 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Paste");
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool19 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Delete");
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool20 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Refresh");
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool21 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Select Node with Children");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool4 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("ViewMenu");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool22 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Refresh");
            Infragistics.Win.UltraWinToolbars.ComboBoxTool comboBoxTool2 = new Infragistics.Win.UltraWinToolbars.ComboBoxTool("Zoom");
            Infragistics.Win.UltraWinToolbars.ComboBoxTool comboBoxTool3 = new Infragistics.Win.UltraWinToolbars.ComboBoxTool("Zoom");
            Infragistics.Win.ValueList valueList1 = new Infragistics.Win.ValueList(0);
            Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem4 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem5 = new Infragistics.Win.ValueListItem();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChildForm));
            this.flowChart = new Lassalle.Flow.AddFlow();
            this.tFlow1 = new Lassalle.Flow.Layout.Tree.TFlow();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.ultraToolbarsManager1 = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
            this._ChildForm_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._ChildForm_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._ChildForm_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._ChildForm_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            ((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager1)).BeginInit();
            this.SuspendLayout();
            //
            // flowChart
            //
            this.flowChart.AntiAliasing = false;
            this.flowChart.BackColor = System.Drawing.SystemColors.Window;
            this.flowChart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowChart.Location = new System.Drawing.Point(0, 50);
            this.flowChart.Name = "flowChart";
            this.flowChart.Size = new System.Drawing.Size(706, 478);
            this.flowChart.TabIndex = 0;
            this.flowChart.DragDrop += new System.Windows.Forms.DragEventHandler(this.flowChart_DragDrop);
            this.flowChart.Paint += new System.Windows.Forms.PaintEventHandler(this.flowChart_Paint);
            this.flowChart.DragOver += new System.Windows.Forms.DragEventHandler(this.flowChart_DragOver);
            this.flowChart.DragLeave += new System.EventHandler(this.flowChart_DragLeave);
            this.flowChart.MouseMove += new System.Windows.Forms.MouseEventHandler(this.flowChart_MouseMove);
            this.flowChart.Click += new System.EventHandler(this.flowChart_Click);
            //
            // tFlow1
            //
            this.tFlow1.MarginSize = new System.Drawing.SizeF(40F, 40F);
            //
            // ultraToolbarsManager1
            //
            this.ultraToolbarsManager1.AlwaysShowMenusExpanded = Infragistics.Win.DefaultableBoolean.True;
            this.ultraToolbarsManager1.DesignerFlags = 1;
            this.ultraToolbarsManager1.DockWithinContainer = this;
            this.ultraToolbarsManager1.ShowFullMenusDelay = 500;
            this.ultraToolbarsManager1.Style = Infragistics.Win.UltraWinToolbars.ToolbarStyle.Office2003;
            ultraToolbar1.DockedColumn = 0;
            ultraToolbar1.DockedRow = 0;
            ultraToolbar1.IsMainMenuBar = true;
            ultraToolbar1.Text = "Standard Menu";
            ultraToolbar1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            popupMenuTool1,
            popupMenuTool2});
            ultraToolbar2.DockedColumn = 0;
            ultraToolbar2.DockedRow = 1;
            ultraToolbar2.Text = "Edit Toolbar";
            buttonTool4.InstanceProps.IsFirstInGroup = true;
            ultraToolbar2.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool1,
            buttonTool2,
            buttonTool3,
            buttonTool4,
            buttonTool5});
            ultraToolbar3.DockedColumn = 1;
            ultraToolbar3.DockedRow = 1;
            ultraToolbar3.Text = "View Toolbar";
            comboBoxTool1.InstanceProps.IsFirstInGroup = true;
            ultraToolbar3.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool6,
            comboBoxTool1});
            this.ultraToolbarsManager1.Toolbars.AddRange(new Infragistics.Win.UltraWinToolbars.UltraToolbar[] {
            ultraToolbar1,
            ultraToolbar2,
            ultraToolbar3});
            popupMenuTool3.SharedProps.Caption = "&Edit";
            popupMenuTool3.SharedProps.Category = "Standard Menu";
            popupMenuTool3.SharedProps.MergeOrder = 1;
            buttonTool9.InstanceProps.IsFirstInGroup = true;
            buttonTool13.InstanceProps.IsFirstInGroup = true;
            popupMenuTool3.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool7,
            buttonTool8,
            buttonTool9,
            buttonTool10,
            buttonTool11,
            buttonTool12,
            buttonTool13});
            appearance1.Image = ((object)(resources.GetObject("appearance1.Image")));
            buttonTool14.SharedProps.AppearancesLarge.Appearance = appearance1;
            appearance2.Image = ((object)(resources.GetObject("appearance2.Image")));
            buttonTool14.SharedProps.AppearancesSmall.Appearance = appearance2;
            buttonTool14.SharedProps.Caption = "&Undo";
            buttonTool14.SharedProps.Category = "Edit";
            buttonTool14.SharedProps.Shortcut = System.Windows.Forms.Shortcut.CtrlZ;
            appearance3.Image = ((object)(resources.GetObject("appearance3.Image")));
            buttonTool15.SharedProps.AppearancesLarge.Appearance = appearance3;
            appearance4.Image = ((object)(resources.GetObject("appearance4.Image")));
            buttonTool15.SharedProps.AppearancesSmall.Appearance = appearance4;
            buttonTool15.SharedProps.Caption = "&Redo";
            buttonTool15.SharedProps.Category = "Edit";
            buttonTool15.SharedProps.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftZ;
            appearance5.Image = ((object)(resources.GetObject("appearance5.Image")));
            buttonTool16.SharedProps.AppearancesLarge.Appearance = appearance5;
            appearance6.Image = ((object)(resources.GetObject("appearance6.Image")));
            buttonTool16.SharedProps.AppearancesSmall.Appearance = appearance6;
            buttonTool16.SharedProps.Caption = "Cu&t";
            buttonTool16.SharedProps.Category = "Edit";
            buttonTool16.SharedProps.Shortcut = System.Windows.Forms.Shortcut.CtrlX;
            appearance7.Image = ((object)(resources.GetObject("appearance7.Image")));
            buttonTool17.SharedProps.AppearancesLarge.Appearance = appearance7;
            appearance8.Image = ((object)(resources.GetObject("appearance8.Image")));
            buttonTool17.SharedProps.AppearancesSmall.Appearance = appearance8;
            buttonTool17.SharedProps.Caption = "&Copy";
            buttonTool17.SharedProps.Category = "Edit";
            buttonTool17.SharedProps.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
            appearance9.Image = ((object)(resources.GetObject("appearance9.Image")));
            buttonTool18.SharedProps.AppearancesLarge.Appearance = appearance9;
            appearance10.Image = ((object)(resources.GetObject("appearance10.Image")));
            buttonTool18.SharedProps.AppearancesSmall.Appearance = appearance10;
            buttonTool18.SharedProps.Caption = "&Paste";
            buttonTool18.SharedProps.Category = "Edit";
            buttonTool18.SharedProps.Shortcut = System.Windows.Forms.Shortcut.CtrlV;
            appearance11.Image = ((object)(resources.GetObject("appearance11.Image")));
            buttonTool19.SharedProps.AppearancesLarge.Appearance = appearance11;
            appearance12.Image = ((object)(resources.GetObject("appearance12.Image")));
            buttonTool19.SharedProps.AppearancesSmall.Appearance = appearance12;
            buttonTool19.SharedProps.Caption = "&Delete";
            buttonTool19.SharedProps.Category = "Edit";
            appearance13.Image = ((object)(resources.GetObject("appearance13.Image")));
            buttonTool20.SharedProps.AppearancesLarge.Appearance = appearance13;
            appearance14.Image = ((object)(resources.GetObject("appearance14.Image")));
            buttonTool20.SharedProps.AppearancesSmall.Appearance = appearance14;
            buttonTool20.SharedProps.Caption = "&Refresh";
            buttonTool20.SharedProps.Category = "View";
            buttonTool20.SharedProps.MergeOrder = 90;
            buttonTool20.SharedProps.Shortcut = System.Windows.Forms.Shortcut.F5;
            buttonTool21.SharedProps.Caption = "Select Node with Children";
            buttonTool21.SharedProps.Category = "Edit";
            popupMenuTool4.SharedProps.Caption = "&View";
            popupMenuTool4.SharedProps.Category = "View";
            popupMenuTool4.SharedProps.MergeOrder = 2;
            buttonTool22.InstanceProps.IsFirstInGroup = true;
            comboBoxTool2.InstanceProps.IsFirstInGroup = true;
            popupMenuTool4.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool22,
            comboBoxTool2});
            comboBoxTool3.SharedProps.Caption = "Zoom";
            comboBoxTool3.SharedProps.Category = "View";
            comboBoxTool3.SharedProps.MergeOrder = 91;
            comboBoxTool3.SharedProps.ShowInCustomizer = false;
            comboBoxTool3.Text = "Zoom";
            valueListItem1.DataValue = 0;
            valueListItem1.DisplayText = "50%";
            valueListItem2.DataValue = 1;
            valueListItem2.DisplayText = "75%";
            valueListItem3.DataValue = 2;
            valueListItem3.DisplayText = "100%";
            valueListItem4.DataValue = 3;
            valueListItem4.DisplayText = "150%";
            valueListItem5.DataValue = 4;
            valueListItem5.DisplayText = "200%";
            valueList1.ValueListItems.Add(valueListItem1);
            valueList1.ValueListItems.Add(valueListItem2);
            valueList1.ValueListItems.Add(valueListItem3);
            valueList1.ValueListItems.Add(valueListItem4);
            valueList1.ValueListItems.Add(valueListItem5);
            comboBoxTool3.ValueList = valueList1;
            comboBoxTool3.VerticalDisplayStyle = Infragistics.Win.UltraWinToolbars.VerticalDisplayStyle.ImageOnly;
            this.ultraToolbarsManager1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            popupMenuTool3,
            buttonTool14,
            buttonTool15,
            buttonTool16,
            buttonTool17,
            buttonTool18,
            buttonTool19,
            buttonTool20,
            buttonTool21,
            popupMenuTool4,
            comboBoxTool3});
            this.ultraToolbarsManager1.ToolValueChanged += new Infragistics.Win.UltraWinToolbars.ToolEventHandler(this.ultraToolbarsManager1_ToolValueChanged);
            this.ultraToolbarsManager1.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this.ultraToolbarsManager1_ToolClick);
            //
            // _ChildForm_Toolbars_Dock_Area_Left
            //
            this._ChildForm_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._ChildForm_Toolbars_Dock_Area_Left.BackColor = System.Drawing.SystemColors.Control;
            this._ChildForm_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
            this._ChildForm_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
            this._ChildForm_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 50);
            this._ChildForm_Toolbars_Dock_Area_Left.Name = "_ChildForm_Toolbars_Dock_Area_Left";
            this._ChildForm_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(0, 478);
            this._ChildForm_Toolbars_Dock_Area_Left.ToolbarsManager = this.ultraToolbarsManager1;
            //
            // _ChildForm_Toolbars_Dock_Area_Right
            //
            this._ChildForm_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._ChildForm_Toolbars_Dock_Area_Right.BackColor = System.Drawing.SystemColors.Control;
            this._ChildForm_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
            this._ChildForm_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
            this._ChildForm_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(706, 50);
            this._ChildForm_Toolbars_Dock_Area_Right.Name = "_ChildForm_Toolbars_Dock_Area_Right";
            this._ChildForm_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(0, 478);
            this._ChildForm_Toolbars_Dock_Area_Right.ToolbarsManager = this.ultraToolbarsManager1;
            //
            // _ChildForm_Toolbars_Dock_Area_Top
            //
            this._ChildForm_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._ChildForm_Toolbars_Dock_Area_Top.BackColor = System.Drawing.SystemColors.Control;
            this._ChildForm_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
            this._ChildForm_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
            this._ChildForm_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
            this._ChildForm_Toolbars_Dock_Area_Top.Name = "_ChildForm_Toolbars_Dock_Area_Top";
            this._ChildForm_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(706, 50);
            this._ChildForm_Toolbars_Dock_Area_Top.ToolbarsManager = this.ultraToolbarsManager1;
            //
            // _ChildForm_Toolbars_Dock_Area_Bottom
            //
            this._ChildForm_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._ChildForm_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.SystemColors.Control;
            this._ChildForm_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
            this._ChildForm_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
            this._ChildForm_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 528);
            this._ChildForm_Toolbars_Dock_Area_Bottom.Name = "_ChildForm_Toolbars_Dock_Area_Bottom";
            this._ChildForm_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(706, 0);
            this._ChildForm_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.ultraToolbarsManager1;
            //
            // ChildForm
            //
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.ClientSize = new System.Drawing.Size(706, 528);
            this.Controls.Add(this.flowChart);
            this.Controls.Add(this._ChildForm_Toolbars_Dock_Area_Left);
            this.Controls.Add(this._ChildForm_Toolbars_Dock_Area_Right);
            this.Controls.Add(this._ChildForm_Toolbars_Dock_Area_Top);
            this.Controls.Add(this._ChildForm_Toolbars_Dock_Area_Bottom);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ChildForm";
            this.Text = "ChildForm";
            this.Activated += new System.EventHandler(this.ChildForm_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.ChildForm_Closing);
            this.Load += new System.EventHandler(this.ChildForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager1)).EndInit();
            this.ResumeLayout(false);
        }
		#region Dispose
		/// <summary>
		/// A handler can be removed with a new delegate instance because delegates compare equal
		/// when they share target and method. The Idle handler is removed earlier, in
		/// ChildForm_Closing.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// The scroll handlers are added in InitializeFlowChart, not by the designer, so
				// they are removed explicitly.
				this.flowChart.ScrollingVertically -= new System.EventHandler(flowChart_VerticalScroll);
				this.flowChart.ScrollingHorizontally -= new System.EventHandler(flowChart_HorizontalScroll);
				this.flowChart.DoneScrolling -= new System.EventHandler(flowChart_DoneScrolling);
				Properties.Settings.Default.PropertyChanged -= new PropertyChangedEventHandler(Default_PropertyChanged);
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Toolbars
		/// <summary>
		/// Runs on every idle. Each tool's enabled flag follows the matching Can property, which
		/// reads the current selection, the clipboard or the undo history, so Delete, Cut and Copy
		/// are always enabled together.
		/// </summary>
		private void UpdateToolbarState()
		{
			this.ultraToolbarsManager1.Tools["Delete"].SharedProps.Enabled = CanDelete;
			this.ultraToolbarsManager1.Tools["Cut"].SharedProps.Enabled = CanCut;
			this.ultraToolbarsManager1.Tools["Copy"].SharedProps.Enabled = CanCopy;
			this.ultraToolbarsManager1.Tools["Paste"].SharedProps.Enabled = CanPaste;
			this.ultraToolbarsManager1.Tools["Undo"].SharedProps.Enabled = CanUndo;
			this.ultraToolbarsManager1.Tools["Redo"].SharedProps.Enabled = CanRedo;
			// The start node cannot be the root of a subtree selection.
			this.ultraToolbarsManager1.Tools["Select Node with Children"].SharedProps.Enabled = (flowChart.SelectedItem is UINode) && !(flowChart.SelectedItem is StartUINode);
		}
		#endregion

		#region Initialize Graphics
		#region InitializeFlowChart
		/// <summary>
		/// Locks the chart against direct editing: nodes and links cannot be drawn, moved, resized,
		/// relabelled or stretched, so the structure changes only through the command tree. Only
		/// one item can be selected, which is why a branch selection is shown by colour instead.
		/// Antialiasing and the grid follow the saved settings, and Default_PropertyChanged keeps
		/// them in step afterwards.
		/// </summary>
		private void InitializeFlowChart() 
		{
			flowChart.AntiAliasing = !Properties.Settings.Default.FastGraphics;
			flowChart.MultiSel = false;
			flowChart.AllowDrop = true;
			flowChart.AutoScroll = true;
			flowChart.BackColor = System.Drawing.SystemColors.Window;
			flowChart.CanLabelEdit = false;
			flowChart.CanSizeNode = false;
			flowChart.CanStretchLink = false;
			flowChart.CanDrawLink = false;
			flowChart.CanDrawNode = false;
			flowChart.CanReflexLink = false;
			flowChart.CanMultiLink = false;
			flowChart.CanMoveNode = false;
			flowChart.CycleMode = CycleMode.Horizontal;
			flowChart.Grid.Draw = Properties.Settings.Default.ShowGrid;
			flowChart.Grid.Snap = true;
			flowChart.Grid.Style = GridStyle.Cross;
			flowChart.Grid.Color = SystemColors.ActiveBorder;

			// Defaults for links not created by LinkFactory. They use the same filled arrow cap, 3
			// wide and 6 high, with the built-in destination arrow turned off.
			flowChart.DefLinkProp.Rigid = true;
			flowChart.DefLinkProp.ArrowDst.Style = ArrowStyle.NoneAnchor;
			flowChart.DefLinkProp.EndCap = LineCap.Custom;
			flowChart.DefLinkProp.CustomEndCap = new AdjustableArrowCap(3, 6, true);
			flowChart.DefLinkProp.Jump = Jump.None;

			flowChart.ScrollingVertically += new EventHandler(flowChart_VerticalScroll);
			flowChart.ScrollingHorizontally += new EventHandler(flowChart_HorizontalScroll);
			flowChart.DoneScrolling += new EventHandler(flowChart_DoneScrolling);
		}
		#endregion
		#region LinkFactory
		/// <summary>
		/// True branches get a solid green link with the tooltip "True". Every other FlowPath gets
		/// a dashed red link with "False", including RootNode.
		/// </summary>
		private Link LinkFactory(FlowPath flowPath) 
		{
			Link link = new Link();
			link.Line = new Line(LineStyle.Polyline, false, false);
			link.DashStyle = flowPath == FlowPath.TruePath ? DashStyle.Solid : DashStyle.Dash;
			link.Selectable = true;
			link.Rigid = true;
            link.DrawColor = flowPath == FlowPath.TruePath ? Color.Green : Color.Red;
			link.Tooltip = flowPath == FlowPath.TruePath ? "True" : "False";
			link.ArrowDst.Style = ArrowStyle.NoneAnchor;
			link.EndCap = LineCap.Custom;
			link.CustomEndCap = new AdjustableArrowCap(3, 6, true);
			return link;
		}
		#endregion
		#region AddStartNode
		/// <summary>
		/// Adds the start node with one true connection point. An empty method shows only this
		/// point as the place for the first command, and ProcessNode expects it to be the start
		/// node's first link when it attaches the root command.
		/// </summary>
		private void AddStartNode() 
		{
			m_startNode = new StartUINode();
			flowChart.Nodes.Add(m_startNode);

			TrueConnectionPoint trueNode = new TrueConnectionPoint();
			flowChart.Nodes.Add(trueNode);
			flowChart.AddLink(LinkFactory(FlowPath.TruePath), m_startNode, trueNode);
		}
		#endregion
		#region FormatTree
		/// <summary>
		/// Positions every chart node top to bottom, with 30 units between neighbouring nodes and
		/// 30 between levels, plus the 40 by 40 margin set in InitializeComponent. Node positions
		/// come only from this layout, since nodes cannot be moved by hand.
		/// </summary>
		private void FormatTree()
		{
			//use the TFlow (Tree Layout) component for formatting the tree
			tFlow1.Orientation = Orientation.TopBottom;
			tFlow1.VertexDistance = 30;
			tFlow1.LayerDistance = 30;
			tFlow1.Layout(flowChart);
		}
		#endregion
		#region SetColorForDragDrop
		/// <summary>
		/// Passing null clears all highlights; DragOver, DragLeave, MouseMove and Click call it
		/// that way. The target's colour depends on m_currentDragDropOperation, so that field must
		/// be set before the call.
		/// </summary>
		private void SetNodeColorsBasedOnDragOperation(Node targetNode) 
		{
			foreach (Node node in flowChart.Nodes) 
			{
				// Only the hovered node gets the insert or replace colours. Every other connection
				// point and step is reset, so the previous hover target loses its highlight.
				if (node == targetNode) 
				{
					switch (m_currentDragDropOperation) 
					{
						case DragDropOperationType.None:
							continue;
						case DragDropOperationType.Insert:
							// A UINode switches to its own insert scheme, while a connection point
							// only gets a new fill colour.
							if (targetNode is UINode) 
								((UINode)targetNode).SetInsertColorScheme();
							else 
								targetNode.FillColor = UINode.NODE_INSERT_COLOR;
							continue;
						case DragDropOperationType.Replace:
							if (targetNode is UINode) 
								((UINode)targetNode).SetReplaceColorScheme();
							else 
								targetNode.FillColor = UINode.NODE_REPLACE_COLOR;
							continue;
					}
				} 
				else 
				{
					// Nodes of any other type, such as the start node, keep their current colours.
					if (node is ConnectionPoint) 
						node.FillColor = System.Drawing.SystemColors.Window;
					else if (node is ProcessUINode || node is DataOutputUINode || node is DecisionUINode)
						((UINode)node).SetNormalColorScheme();
				}
			}
		}
		#endregion
		#region AddDropTargets
		/// <summary>
		/// Adds a placeholder point for each outgoing branch the command does not yet use. A
		/// decision may get both a false and a true point, while process and output nodes only get
		/// a true point. Any other node type is rejected.
		/// </summary>
		private void AddDropTargets(UINode newUINode, CommandNode newCommand) 
		{
			// Each branch is checked on the command itself. A branch that already has a child gets
			// no point, because ProcessNode draws that child with a direct link.
			if (newUINode is DecisionUINode) 
			{
				if (newCommand.FalseNode == null) 
				{
					FalseConnectionPoint falseNode = new FalseConnectionPoint();
					flowChart.Nodes.Add(falseNode);
					flowChart.AddLink(LinkFactory(FlowPath.FalsePath), newUINode, falseNode);
				}

				if (newCommand.TrueNode == null) 
				{
					TrueConnectionPoint trueNode = new TrueConnectionPoint();
					flowChart.Nodes.Add(trueNode);
					flowChart.AddLink(LinkFactory(FlowPath.TruePath), newUINode, trueNode);
				}
			}
			else if (newUINode is ProcessUINode) 
			{
				if (newCommand.TrueNode == null) 
				{
					TrueConnectionPoint trueNode = new TrueConnectionPoint();
					flowChart.Nodes.Add(trueNode);
					flowChart.AddLink(LinkFactory(FlowPath.TruePath), newUINode, trueNode);
				}
			}
			else if (newUINode is DataOutputUINode) 
			{
				if (newCommand.TrueNode == null) 
				{
					TrueConnectionPoint trueNode = new TrueConnectionPoint();
					flowChart.Nodes.Add(trueNode);
					flowChart.AddLink(LinkFactory(FlowPath.TruePath), newUINode, trueNode);
				}
			}
			else 
				throw new Exceptions.CodeGenException("Can't add drop target nodes to this UINode type.");
		}
		#endregion
		#region CreateAndAddCommandNode
		/// <summary>
		/// Records a new command of the given type in the tree, under the parent's key and on the
		/// given branch. It returns the command for the caller to draw and does not touch the
		/// chart.
		/// </summary>
		private CommandNode CreateAndAddCommandNode(Type commandNodeType, UINode parentUINode, FlowPath flowPath) 
		{
			CommandNode parent = null;
			// The start node has no command behind it, so adding under it passes a null parent.
			// The method still receives its key, which identifies the root slot.
			if (IsValidUINode(parentUINode))
				parent = m_iRiteMethod.Search(parentUINode.CommandNodeKey);

			// The factory receives the parent command, and AddCommandNode then places the new
			// command under the same parent's key.
			CommandNode commandNode = CommandNode.CreateCommandNode(commandNodeType, parent);
			m_iRiteMethod.AddCommandNode(commandNode, parentUINode.CommandNodeKey, flowPath);
			return commandNode;
		}
		#endregion
		#region CreateAndReplaceCommandNode
		/// <summary>
		/// The replacement is created with the target's own command passed as the parent.
		/// ReplaceCommandNode then puts it at the target's key, using the branch rule from the
		/// dialog or the fixed true-path rule.
		/// </summary>
		private void CreateAndReplaceCommandNode(Type commandNodeType, UINode targetUINode) 
		{
			CommandNode parent = null;
			if (IsValidUINode(targetUINode))
				parent = m_iRiteMethod.Search(targetUINode.CommandNodeKey);

			CommandNode commandNode = CommandNode.CreateCommandNode(commandNodeType, parent);

			if (targetUINode is DecisionUINode && commandNode is DecisionCommandNode) 
			{
				// For a decision replaced by a decision, the dialog asks how the branches map. If
				// it is cancelled, nothing is replaced, but the tree is still redrawn.
				using (ReplaceKeepPathDialog replacePathDialog = new ReplaceKeepPathDialog(true)) 
				{
					if (replacePathDialog.ShowDialog(this) == DialogResult.OK) 
						m_iRiteMethod.ReplaceCommandNode(commandNode, targetUINode.CommandNodeKey, replacePathDialog.ReplaceNodeMethod);
				}
			}
			else 
			{
				// This dialog gets false where the decision-for-decision case passes true.
				// Whatever ReplaceNodeMethod the user picks is passed on unchanged.
				if (targetUINode is DecisionUINode && (commandNode is ProcessCommandNode || commandNode is DataOutputCommandNode)) 
				{
					using (ReplaceKeepPathDialog replacePathDialog = new ReplaceKeepPathDialog(false)) 
					{
						if (replacePathDialog.ShowDialog(this) == DialogResult.OK) 
							m_iRiteMethod.ReplaceCommandNode(commandNode, targetUINode.CommandNodeKey, replacePathDialog.ReplaceNodeMethod);
					}
				}
				else 
				{
					// Only a decision can have a false branch, so replacing any other node kept
					// the true path without asking.
					m_iRiteMethod.ReplaceCommandNode(commandNode, targetUINode.CommandNodeKey, ReplaceNodeMethod.KeepTrueFlowPath);
				}
			}
			RefreshTree();
		}
		#endregion
		#region CreateAndInsertCommandNode
		/// <summary>
		/// Inserts a new command at the target's key without asking anything. The factory gets a
		/// null parent, and the placement is left to InsertCommandNode. It is used for a Ctrl+drop
		/// on a node and for a drop on a link that ends at a node.
		/// </summary>
		private void CreateAndInsertCommandNode(Type commandNodeType, UINode targetUINode) 
		{
			CommandNode commandNode = CommandNode.CreateCommandNode(commandNodeType, null);
			m_iRiteMethod.InsertCommandNode(commandNode, targetUINode.CommandNodeKey);
			RefreshTree();
		}
		#endregion
		#region AddCommandToFlowChart
		/// <summary>
		/// Draws a command in place of a connection point. The new UINode is linked from the parent
		/// with the point's true or false styling and gets its own empty points. Only the chart
		/// changes, so the command must already be in the tree.
		/// </summary>
		private void AddCommandToAddFlow(CommandNode newCommand, UINode parentUINode, 
			ConnectionPoint connectionPoint, bool suspendFormat) 
		{
			// While the whole tree is rebuilt, suspendFormat is true, so layout runs once in
			// DrawTree instead of after every node.
			if (!suspendFormat)
				flowChart.BeginUpdate();

			// CreateUINode chooses the UI type for the command. AddDropTargets throws for any type
			// other than process, output or decision.
			UINode newUINode = newCommand.CreateUINode();
			flowChart.Nodes.Add(newUINode);
			Link newLink = LinkFactory(connectionPoint is TrueConnectionPoint ? FlowPath.TruePath : FlowPath.FalsePath);
			flowChart.AddLink(newLink, parentUINode, newUINode);
			AddDropTargets(newUINode, newCommand);

			// The placeholder point that was filled is removed after the new node is linked. The
			// new node's own empty branches were re-created by AddDropTargets.
			connectionPoint.Remove();
			if (!suspendFormat) 
			{
				FormatTree();
				flowChart.EndUpdate();
			}
		}

		/// <summary>
		/// Used while the chart is rebuilt. A parent gets no point for a branch that already has a
		/// child, so the new node is linked straight from the parent on the given branch.
		/// </summary>
		private void AddCommandToAddFlow(CommandNode newCommand, UINode parentUINode, FlowPath flowPath, bool suspendFormat) 
		{
			if (!suspendFormat)
				flowChart.BeginUpdate();

			UINode newUINode = newCommand.CreateUINode();
			flowChart.Nodes.Add(newUINode);
			flowChart.AddLink(LinkFactory(flowPath), parentUINode, newUINode);
			AddDropTargets(newUINode, newCommand);
			if (!suspendFormat) 
			{
				FormatTree();
				flowChart.EndUpdate();
			}
		}
		#endregion
		#region AddCommandAtConnectionPoint
		/// <summary>
		/// A true point maps to TruePath and any other point to FalsePath. The command is added to
		/// the tree first and then drawn with an immediate layout.
		/// </summary>
		private void AddCommandAtConnectionPoint(Type commandNodeType, ConnectionPoint connectionPoint) 
		{
			// A connection point always has exactly one incoming link, from the node that owns it.
			// Links[0] gives that parent. For the start node's point, the parent is the
			// StartUINode.
			UINode parentUINode = connectionPoint.GetLinkedNode(connectionPoint.Links[0]) as UINode;
			CommandNode newCommand = CreateAndAddCommandNode(commandNodeType, parentUINode, connectionPoint is TrueConnectionPoint ? FlowPath.TruePath : FlowPath.FalsePath);
			AddCommandToAddFlow(newCommand, parentUINode, connectionPoint, false);
		}
		#endregion

		#region Message boxes
		#region DrawFloatingMessage
		/// <summary>
		/// Draws a yellow note with a shadow, a centred green title, a rule under the title and
		/// wrapped dark grey text. The note exists only in this Paint pass, so showing, moving or
		/// removing it needs an Invalidate. A null Graphics draws nothing.
		/// </summary>
		private void DrawFloatingMessage(string title, string message, Graphics g) 
		{
			if (g == null)
				return;

            // Alpha 255 makes the note, its border and its text fully opaque. Only the shadow
            // below is translucent, at 64.
            int alpha = 255;
			SmoothingMode oldSmoothingMode = g.SmoothingMode;
			if (!Properties.Settings.Default.FastGraphics) 
			{
				g.SmoothingMode = SmoothingMode.AntiAlias;
				g.TextRenderingHint = TextRenderingHint.AntiAlias;
			}
            using (Font tooltipContentFont = new Font("Times New Roman", 10))
            {
                // Create StringFormat with the required settings
                StringFormat strFormat = new StringFormat();
                strFormat.FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoClip;
                strFormat.Alignment = StringAlignment.Near;
                strFormat.LineAlignment = StringAlignment.Near;
                strFormat.Trimming = StringTrimming.None;
                // The text is wrapped at a width of 180. The measured width becomes the note's
                // width, so a short message gives a narrow note.
                SizeF stringSize = g.MeasureString(message, tooltipContentFont, 180, strFormat);

                // The box is pinned 270 pixels from the form's right edge and 30 down, and
                // converted to chart coordinates so it stays in view at any scroll or zoom. With a
                // width of 706 it starts at x 436. A form narrower than 270 clamps to 0.
                Point location = flowChart.PointToAddFlow(new Point(Math.Max(this.Width - 270, 0), 30));
                int titleHeight = 16;
                int bottomPadding = 5;
                int bottomLine = 2;
                int bottomLineContent = 11;
                int minHeight = 75;
                // The height is the measured text plus 16 for the title, 5 for padding, 2 for the
                // line and 11 for the bottom area, but never less than 75. The text is wrapped at
                // 180 wide.
                Size size = new Size((int)(stringSize.Width), (int)Math.Max(stringSize.Height + titleHeight + bottomPadding + bottomLine + bottomLineContent, minHeight));
                // For a message measured at 150 by 30, the height is 30 + 34 = 64, which is raised
                // to 75, giving a 150 by 75 note.
                Rectangle rect = new Rectangle(location, size);

                using (SolidBrush bgBrush = new SolidBrush(Color.FromArgb(alpha, Color.LightYellow)))
                using (Pen rectPen = new Pen(Color.FromArgb(alpha, Color.LightGray), 1))
                {
                    //Draw shadow
                    using (SolidBrush shadow = new SolidBrush(Color.FromArgb(64, Color.LightGray)))
                    {
                        // The shadow is drawn first and offset 5 right and 5 down, so the note
                        // covers it except along its right and bottom edges.
                        Rectangle shadowRect = new Rectangle(rect.X + 5, rect.Y + 5, rect.Width, rect.Height);
                        g.FillRectangle(shadow, shadowRect);
                    }

                    g.FillRectangle(bgBrush, rect);
                    g.DrawRectangle(rectPen, rect);

                    Point topHorizLineLeft = location;
                    Point topHorizLineRight = location;
                    // The rule under the title sits 16 below the note's top and is inset 2 from
                    // each side.
                    topHorizLineLeft.Offset(2, titleHeight);
                    topHorizLineRight.Offset(size.Width - 2, titleHeight);
                    g.DrawLine(rectPen, topHorizLineLeft, topHorizLineRight);

                    using (Font titleFont = new Font("Tahoma", 11, FontStyle.Regular))
                    using (SolidBrush titleBrush = new SolidBrush(Color.FromArgb(alpha, Color.DarkGreen)))
                    {
                        // For a 150-wide note, the title band starts as 150 by 16, shrinks to 146
                        // by 12 and ends up 2 right and 3 down from the note's corner.
                        Rectangle titleRect = new Rectangle(location, new Size(size.Width, titleHeight));
                        titleRect.Inflate(-2, -2);
                        titleRect.Offset(0, 1);
                        StringFormat titleStrFormat = new StringFormat();
                        titleStrFormat.Alignment = StringAlignment.Center;
                        titleStrFormat.LineAlignment = StringAlignment.Center;
                        g.DrawString(title, titleFont, titleBrush, titleRect, titleStrFormat);
                    }

                    Point contentOffset = location;
                    contentOffset.Offset(0, titleHeight + bottomPadding);
                    // 23 is 16 for the title, 5 for padding and 2 for the line above the content,
                    // taken off the total height.
                    Rectangle contentRect = new Rectangle(contentOffset, new Size(size.Width, size.Height - 23));
                    // The content starts 21 below the top, under the title and the padding, and is
                    // inset 2 on the left and right.
                    contentRect.Inflate(-2, 0);
                    using (SolidBrush contentBrush = new SolidBrush(Color.FromArgb(alpha, 40, 40, 40)))
                    {
                        g.DrawString(message, tooltipContentFont, contentBrush, contentRect, strFormat);
                    }
                }
            }
			// Only the smoothing mode is saved and restored. The text hint set above stays on the
			// Graphics.
			g.SmoothingMode = oldSmoothingMode;
		}
		#endregion
		#region DrawDropMessage
			/// <summary>
			/// Picks the caption and the text from the resources for the current drag operation.
			/// None draws nothing.
			/// </summary>
			private void DrawDropMessage(Graphics g) 
			{
				switch (m_currentDragDropOperation) 
				{
					case DragDropOperationType.None:
						break;
					case DragDropOperationType.Insert:
                        DrawFloatingMessage(Properties.Resources.DropMessageInsertCaption, Properties.Resources.DropMessageInsertMessage, g);
						break;
					case DragDropOperationType.Replace:
                        DrawFloatingMessage(Properties.Resources.DropMessageReplaceCaption, Properties.Resources.DropMessageReplaceMessage, g);
						break;
				}
			}
		#endregion
		#region DrawExtendedNodeDescription
			/// <summary>
			/// Shows the selected command's name and extended description. If the key is no longer
			/// found in the tree, nothing is drawn.
			/// </summary>
			private void DrawExtendedNodeDescription(Graphics g) 
			{
				if (m_selectedUINode != null) 
				{
					CommandNode commandNode = m_iRiteMethod.Search(m_selectedUINode.CommandNodeKey);
					if (commandNode != null) 
						DrawFloatingMessage(commandNode.CommandName, commandNode.ExtendedDescription, g);
				}
			}
		#endregion
		#endregion
		#endregion

		#region Drawing the flowChart
		#region DrawTree
		/// <summary>
		/// Every structural edit ends here. The whole chart is discarded and regenerated from the
		/// command tree, so the UI never keeps its own copy of the structure.
		/// </summary>
		private void DrawTree() 
		{
			// The whole rebuild runs inside one BeginUpdate and EndUpdate pair. The
			// AddCommandToAddFlow calls inside it pass suspendFormat, so they do not open their
			// own pair or lay out the chart.
			flowChart.BeginUpdate();
			flowChart.Nodes.Clear();
			// The start node must exist before BuildUITree runs, since the root command takes the
			// place of its connection point.
			AddStartNode();
			BuildUITree();
			// Layout runs once, after every node and link is in place.
			FormatTree();
			flowChart.EndUpdate();
		}
		#endregion
		#region BuildUITree
		private void BuildUITree() 
		{
			// The cache is rebuilt with every redraw, because all UINodes are new objects after
			// Nodes.Clear.
			m_quickUINodeLookup = new Dictionary<string, UINode>();
			// ProcessNode is called for each tree node in preorder, together with the branch the
			// node hangs from.
			m_iRiteMethod.TraverseTree(new PreorderTraversalStrategy(), new ProcessNodeInvoker(ProcessNode));
		}
		#endregion
		#region ProcessNode
		/// <summary>
		/// Tree nodes that are not commands are skipped.
		/// </summary>
		private void ProcessNode(TreeNode node, FlowPath flowPath) 
		{
			CommandNode commandNode = node as CommandNode;
			if (commandNode != null) 
			{
				if (flowPath == FlowPath.RootNode) 
				{	//it'll only match the root
					// The root command replaces the single true point that AddStartNode created.
					// This relies on that point being the start node's first link.
					ConnectionPoint connectionPoint = m_startNode.GetLinkedNode(m_startNode.Links[0]) as ConnectionPoint;
					AddCommandToAddFlow(commandNode, m_startNode, connectionPoint, true);
				}
				else 
				{
					// A preorder traversal guarantees a parent was drawn before its children, so
					// the lookup always finds it.
					UINode parentUINode = FindUINode(commandNode.ParentNode.Key);
					AddCommandToAddFlow(commandNode, parentUINode, flowPath, true);
				}
			}
		}
		#endregion
		#region FindUINode
		/// <summary>
		/// Returns the UINode drawn for a command key, or null when no drawn node matches. On a
		/// cache miss it scans the chart nodes in order and caches each UINode it passes until the
		/// match, so later lookups of those nodes hit the cache. BuildUITree creates the dictionary
		/// before the first lookup.
		/// </summary>
		private UINode FindUINode(string key) 
		{
			// The cache is filled lazily while scanning. The start node is kept out of it, because
			// its key is not a command key.
			if (m_quickUINodeLookup != null && m_quickUINodeLookup.ContainsKey(key))
				return m_quickUINodeLookup[key];

			foreach (Node node in flowChart.Nodes) 
			{
				UINode uiNode = node as UINode;
				if (uiNode != null) 
				{
					if (uiNode != m_startNode && !m_quickUINodeLookup.ContainsKey(uiNode.CommandNodeKey))
						m_quickUINodeLookup.Add(uiNode.CommandNodeKey, uiNode);
					// The comparison ignores case, while the cache uses the dictionary's default
					// case-sensitive lookup. A case-only mismatch therefore falls through to the
					// scan.
					if (String.Compare(key, uiNode.CommandNodeKey, true) == 0)
						return uiNode;
				}
			}
			return null;
		}
		#endregion
		#endregion

		#region Event Handlers
		#region Control Events
		#region Idle
		/// <summary>
		/// Idle refreshes the title's "*" dirty marker and enables tools, since the clipboard and
		/// undo state change without any event from this form.
		/// </summary>
		private void Application_Idle(object sender, EventArgs e)
		{
			UpdateDirtyState();
			UpdateToolbarState();
		}
		#endregion
		#region Properties.Settings Changed
		/// <summary>
		/// Any settings change re-reads both the FastGraphics and ShowGrid values and applies them
		/// to the chart straight away.
		/// </summary>
		private void Default_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			flowChart.AntiAliasing = !Properties.Settings.Default.FastGraphics;
			flowChart.Grid.Draw = Properties.Settings.Default.ShowGrid;
		}
		#endregion
		#region ToolClick
		/// <summary>
		/// Routes menu and toolbar clicks by tool key to the public edit commands. The two menu
		/// keys only open their popups and do nothing here. A tool's key must match its case label
		/// or the click is ignored.
		/// </summary>
		private void ultraToolbarsManager1_ToolClick(object sender, Infragistics.Win.UltraWinToolbars.ToolClickEventArgs e)
		{
			switch (e.Tool.Key)
			{
				case "EditMenu":
					break;
				case "Undo":
					Undo();
					break;
				case "Redo":
					Redo();
					break;
				case "Cut":
					Cut();
					break;
				case "Copy":
					Copy();
					break;
				case "Paste":
					Paste();
					break;
				case "Delete":
					Delete();
					break;
				case "Select Node with Children":
					SelectNodeAndChildren();
					break;
				case "ViewMenu":
					break;
				case "Refresh":
					RefreshTree();
					break;
			}
		}
		#endregion
		#region ToolValueChanged
		/// <summary>
		/// Only the Zoom combo is handled. Its value is read from the tool in the manager's
		/// collection, and any value outside 0 to 4 leaves the zoom unchanged.
		/// </summary>
		private void ultraToolbarsManager1_ToolValueChanged(object sender, Infragistics.Win.UltraWinToolbars.ToolEventArgs e)
		{
			switch (e.Tool.Key)
			{
				case "Zoom":
					// The combo's values 0 to 4 map to the listed 50%, 75%, 100%, 150% and 200%.
					// Load sets the value to 2, which is 100%.
					switch ((int)((ComboBoxTool)ultraToolbarsManager1.Tools["Zoom"]).Value)
					{
						case 0:
							flowChart.Zoom = new Zoom(.50f, .50f);
							break;
						case 1:
							flowChart.Zoom = new Zoom(.75f, .75f);
							break;
						case 2:
							flowChart.Zoom = new Zoom(1f, 1f);
							break;
						case 3:
							flowChart.Zoom = new Zoom(1.5f, 1.5f);
							break;
						case 4:
							flowChart.Zoom = new Zoom(2f, 2f);
							break;
					}
					break;
			}
		}
		#endregion
		#endregion
		#region Form Events
		#region Form Loaded
		/// <summary>
		/// SetContextMenuUltra makes the EditMenu popup the chart's right-click menu, so it offers
		/// the same commands as the Edit menu.
		/// </summary>
		private void ChildForm_Load(object sender, System.EventArgs e)
		{
			ultraToolbarsManager1.SetContextMenuUltra(flowChart, "EditMenu");
			InitializeFlowChart();
			((ComboBoxTool)ultraToolbarsManager1.Tools["Zoom"]).Value = 2;
		}
		#endregion
		#region Form Closing
		/// <summary>
		/// Clears the comment box that this form shares with its owner, so the box does not stay
		/// bound to this form's command once the window is gone.
		/// </summary>
		private void ChildForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			UnbindNodeComments();
			m_nodeComments.Text = "";
            // The form unsubscribes from the static Idle event so the closed form is not kept
            // alive or updated. The settings subscription from the constructor is removed in
            // Dispose.
            Application.Idle -= new EventHandler(Application_Idle);
		}
		#endregion
		#region Form Activated
		/// <summary>
		/// Shows this form's current selection in the grid and comment box again each time the
		/// window is activated.
		/// </summary>
		private void ChildForm_Activated(object sender, System.EventArgs e)
		{
			DisplayNodeProperties();
		}
		#endregion
		#endregion
		#region Flowchart events
		/// <summary>
		/// The preview state is reset and the chart repainted first, so the floating message
		/// disappears whatever the drop does. Only the three toolbox item types are accepted,
		/// checked in the order process, output, decision.
		/// </summary>
		private void flowChart_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			m_currentDragDropOperation = DragDropOperationType.None;
			flowChart.Invalidate();

			ToolboxItem toolboxItem = null;

			if (e.Data.GetDataPresent(typeof(ProcessToolboxItem))) 
				toolboxItem = (ProcessToolboxItem)e.Data.GetData(typeof(ProcessToolboxItem));
			else if (e.Data.GetDataPresent(typeof(DataOutputToolboxItem))) 
				toolboxItem = (DataOutputToolboxItem)e.Data.GetData(typeof(DataOutputToolboxItem));
			else if (e.Data.GetDataPresent(typeof(DecisionToolboxItem))) 
				toolboxItem = (DecisionToolboxItem)e.Data.GetData(typeof(DecisionToolboxItem));

			if (toolboxItem != null) 
				DragDropFromToolbox(toolboxItem, e);
		}
		#region DragDropFromToolbox
		/// <summary>
		/// Hit-tests the drop point. A connection point is filled, and a process, decision or
		/// output node is replaced or inserted at depending on the keys. A link adds at its end
		/// point or inserts at its end node. A drop on empty space or on the start node does
		/// nothing.
		/// </summary>
		private void DragDropFromToolbox(ToolboxItem tbItem, System.Windows.Forms.DragEventArgs e) 
		{
			if (tbItem != null) 
			{
				// The drag reports screen coordinates. They are converted to the control's client
				// area and then to chart coordinates for GetItemAt.
				Point point = flowChart.PointToAddFlow(flowChart.PointToClient(new Point(e.X, e.Y)));
				Item item = flowChart.GetItemAt(point);

				if (item is ConnectionPoint) 
				{
					AddCommandAtConnectionPoint(tbItem.CommandNodeType, (ConnectionPoint)item);
				}
				else if (item is ProcessUINode || item is DecisionUINode || item is DataOutputUINode) 
				{
					UINode targetUINode = item as UINode;
					// KeyState 0 means no mouse button or modifier is held at drop time, so a
					// plain drop replaces the node; 8 is the Ctrl bit, so Ctrl+drop inserts
					// instead. Any other combination does nothing.
					if (DragKeyState(e) == 0) 
						CreateAndReplaceCommandNode(tbItem.CommandNodeType, targetUINode);
					else if (DragKeyState(e) == 8) 
						CreateAndInsertCommandNode(tbItem.CommandNodeType, targetUINode);
				}
				else if (item is Link) 
				{
					// A link's destination is its child side, so that end decides whether the drop
					// fills a point or inserts at a node.
					Node dstNode = ((Link)item).Dst;
					if (dstNode is ConnectionPoint) 
						AddCommandAtConnectionPoint(tbItem.CommandNodeType, (ConnectionPoint)dstNode);
					else if (dstNode is UINode) 
						CreateAndInsertCommandNode(tbItem.CommandNodeType, (UINode)dstNode);
				}
			}
		}
		#endregion
		#region DragKeyState
		/// <summary>
		/// The drag's KeyState: 1 for the left button, 8 for Ctrl. Mono's X11 drag always reports 0,
		/// so there the mouse buttons and modifier keys are read instead.
		/// </summary>
		private static int DragKeyState(System.Windows.Forms.DragEventArgs e)
		{
			if (e.KeyState != 0)
				return e.KeyState;
			// With the left button and Ctrl both held, this gives 1 | 8 = 9, which DragOver treats
			// as an insert preview.
			return ((Control.MouseButtons & MouseButtons.Left) != 0 ? 1 : 0) | ((Control.ModifierKeys & System.Windows.Forms.Keys.Control) != 0 ? 8 : 0);
		}
		#endregion
		#region DragOver
		/// <summary>
		/// Runs repeatedly while a drag moves over the chart. It sets the cursor effect, records
		/// the operation for DragDrop and Paint, and highlights the target. Other data, empty
		/// space, the start node, or a node hovered with a key state other than 1 or 9 all end in
		/// None.
		/// </summary>
		private void flowChart_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if (e.Data.GetDataPresent(typeof(ProcessToolboxItem)) || 
				e.Data.GetDataPresent(typeof(DataOutputToolboxItem)) || 
				e.Data.GetDataPresent(typeof(DecisionToolboxItem))) 
			{
				Point point = flowChart.PointToAddFlow(flowChart.PointToClient(new Point(e.X, e.Y)));
				Item item = flowChart.GetItemAt(point);
				// The chart is repainted on every move so the floating message follows the current
				// operation or disappears.
				flowChart.Invalidate();

				// A connection point always means insert, whatever keys are held.
				if (item is ConnectionPoint) 
				{
					e.Effect = DragDropEffects.Copy;
					m_currentDragDropOperation = DragDropOperationType.Insert;
					SetNodeColorsBasedOnDragOperation((Node)item);
					return;
				}
				else if (item is ProcessUINode || item is DecisionUINode || item is DataOutputUINode) 
				{
					// KeyState 1 is the left mouse button alone, which shows a Replace preview. 1
					// + 8 adds the Ctrl bit and shows an Insert preview. These values must match
					// the 0 and 8 checked on drop, where the button is already released.
					if (DragKeyState(e) == 1) 
					{
						e.Effect = DragDropEffects.Move;
						m_currentDragDropOperation = DragDropOperationType.Replace;
						SetNodeColorsBasedOnDragOperation((Node)item);
						return;
					}
					else if (DragKeyState(e) == 1 + 8) 
					{
						e.Effect = DragDropEffects.Copy;
						m_currentDragDropOperation = DragDropOperationType.Insert;
						SetNodeColorsBasedOnDragOperation((Node)item);
						return;
					}
				}
				else if (item is Link) 
				{
					e.Effect = DragDropEffects.Copy;
					m_currentDragDropOperation = DragDropOperationType.Insert;
					// Hovering a link highlights no node, because the target of the insert is the
					// link's destination and is resolved only on drop.
					SetNodeColorsBasedOnDragOperation(null);
					return;
				}
			}
			e.Effect = DragDropEffects.None;
			m_currentDragDropOperation = DragDropOperationType.None;
			SetNodeColorsBasedOnDragOperation(null);
		}
		#endregion
		#region Paint
		/// <summary>
		/// The drop message takes priority over the selected node's description, so only one note
		/// is drawn at a time.
		/// </summary>
		private void flowChart_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Overlays are skipped while scrolling. The floating box is positioned in view
			// coordinates and would smear. DoneScrolling repaints it.
			if (!flowChart.IsScrolling) 
			{
				if (m_currentDragDropOperation != DragDropOperationType.None)
					DrawDropMessage(e.Graphics);
				else if (m_selectedUINode != null)
					DrawExtendedNodeDescription(e.Graphics);
			}
		}
		#endregion
		/// <summary>
		/// Clears the highlight colours when the drag leaves the chart.
		/// </summary>
		private void flowChart_DragLeave(object sender, System.EventArgs e)
		{
			SetNodeColorsBasedOnDragOperation(null);
		}
		#region Mouse Events
		/// <summary>
		/// Raises MousePositionChanged with the position inside the chart control, before any
		/// colour reset.
		/// </summary>
		private void flowChart_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			OnMousePositionChanged(new MousePositionChangedEventArgs(e.X, e.Y));
			// Moving the mouse clears highlight colours, except when a subtree selection is shown.
			// Otherwise the subtree colouring would vanish as soon as the mouse moves.
			if (!m_multiSelectedNodes)
				SetNodeColorsBasedOnDragOperation(null);
		}
		private void flowChart_Click(object sender, System.EventArgs e)
		{
			// Only clear color if selecting a *new* node
			// Note that this happens even if you select a link!
			if (m_selectedUINode != flowChart.SelectedItem)
			{
				SetNodeColorsBasedOnDragOperation(null);
				m_multiSelectedNodes = false;
			}

            // The grid, the comment binding and the floating description are refreshed on every
            // click, even when the same item is clicked again.
            DisplayNodeProperties();
		} 
		#endregion
		#region ScrollEvents
		#region Done Scrolling
		private void flowChart_DoneScrolling(object sender, EventArgs e)
		{
			// When called off the UI thread, the handler re-posts itself, but it still falls
			// through and invalidates from the calling thread as well.
			if (flowChart.InvokeRequired) 
			{
				EventHandler d = new EventHandler(flowChart_DoneScrolling);
				flowChart.BeginInvoke(d, new object[] {sender, e});
			}

			flowChart.Invalidate();
		}
		#endregion

		#region Horizontal Scroll
		/// <summary>
		/// Repaints on each horizontal scroll step.
		/// </summary>
		private void flowChart_HorizontalScroll(object sender, EventArgs e)
		{
			flowChart.Invalidate();
		}
		#endregion

		#region Vertical Scroll
		/// <summary>
		/// Repaints on each vertical scroll step.
		/// </summary>
		private void flowChart_VerticalScroll(object sender, EventArgs e)
		{
			flowChart.Invalidate();
		}
		#endregion
		#endregion
		#endregion
		#endregion

		#region Public Methods
		#region RefreshTree
		/// <summary>
		/// Public entry point for a full rebuild. Edits that change more than one spot use it, and
		/// so does the Refresh tool.
		/// </summary>
		public void RefreshTree() 
		{
			DrawTree();
		}
		#endregion
		#region AddNewCommandNode
		/// <summary>
		/// Adds a toolbox command at the selected connection point, just as a drop on it would. Any
		/// other selection does nothing.
		/// </summary>
		public void AddNewCommandNode(ToolboxItem toolboxItem) 
		{
			if (flowChart.SelectedItem is ConnectionPoint) 
			{
				ConnectionPoint connectionPoint = flowChart.SelectedItem as ConnectionPoint;
				UINode parentUINode = connectionPoint.GetLinkedNode(connectionPoint.Links[0]) as UINode;
				CommandNode newCommand = CreateAndAddCommandNode(toolboxItem.CommandNodeType, parentUINode, connectionPoint is TrueConnectionPoint ? FlowPath.TruePath : FlowPath.FalsePath);
				AddCommandToAddFlow(newCommand, parentUINode, connectionPoint, false);
			}
		}
		#endregion

		#region Delete
		/// <summary>
		/// A branch selection removes the whole branch through DeleteNodeAndChildren. Otherwise a
		/// decision needs a rule for its branches, and other node types use the plain overload. A
		/// cancelled branch dialog deletes nothing but still redraws and clears the grid.
		/// </summary>
		public void Delete() 
		{
			// The start node is excluded because it has no command and must always remain as the
			// root anchor.
			if (!(flowChart.SelectedItem is StartUINode) && flowChart.SelectedItem is UINode) 
			{
				if (!m_multiSelectedNodes) 
				{
					UINode selectedUINode = flowChart.SelectedItem as UINode;
					if (selectedUINode is DecisionUINode) 
					{
						CommandNode selectedNode = m_iRiteMethod.Search(selectedUINode.CommandNodeKey);
						// A selected UINode whose key is missing from the tree throws a
						// CodeGenException before anything is redrawn.
						if (selectedNode != null) 
						{
							if (selectedNode.HasChildren) 
							{
								// With both branches present, the user chooses which branch
								// survives. With a single branch, that branch is kept without
								// asking. With none, a plain delete is used.
								if (selectedNode.TrueNode != null && selectedNode.FalseNode != null) 
								{
									using (KeepPathDialog keepDialog = new KeepPathDialog()) 
									{
										if (keepDialog.ShowDialog(this) == DialogResult.OK) 
										{
											DeleteNodeMethod deleteMethod = keepDialog.DeleteNodeMethod;
											m_iRiteMethod.DeleteCommandNode(selectedUINode.CommandNodeKey, deleteMethod);
										}
									}
								}
								else if (selectedNode.TrueNode != null && selectedNode.FalseNode == null) 
									m_iRiteMethod.DeleteCommandNode(selectedUINode.CommandNodeKey, DeleteNodeMethod.KeepTrueFlowPath);
								else if (selectedNode.TrueNode == null && selectedNode.FalseNode != null) 
									m_iRiteMethod.DeleteCommandNode(selectedUINode.CommandNodeKey, DeleteNodeMethod.KeepFalseFlowPath);
							}
							else 
							{
								m_iRiteMethod.DeleteCommandNode(selectedUINode.CommandNodeKey);
							}
						}
						else 
							throw new Exceptions.CodeGenException("The tree is corrupt, The selected node was not found in the tree.");
					}
					else 
						m_iRiteMethod.DeleteCommandNode(selectedUINode.CommandNodeKey);

					// The property grid and comment box are unbound after the delete, because they
					// still point at the removed command.
					RefreshTree();

					m_propertyGrid.SelectedObject = null;
					UnbindNodeComments();
					m_nodeComments.Text = "";
				}
				else 
				{
					DeleteNodeAndChildren();
				}
			}
		}

		/// <summary>
		/// Delete the flowchart selected UINode and all of its children
		/// </summary>
		public void DeleteNodeAndChildren() 
		{
			// Only acts after "Select Node with Children". A plain selection goes through Delete,
			// which keeps one branch.
			if (m_multiSelectedNodes) 
			{
				// DeleteBothPaths removes the node together with both of its branches. Here the
				// grid and comment box are cleared before the redraw, the reverse of the order in
				// Delete.
				UINode selectedUINode = flowChart.SelectedItem as UINode;
				m_iRiteMethod.DeleteCommandNode(selectedUINode.CommandNodeKey, DeleteNodeMethod.DeleteBothPaths);

				m_propertyGrid.SelectedObject = null;
				UnbindNodeComments();
				m_nodeComments.Text = "";

				RefreshTree();
			}
		}
		#endregion

		#region Cut
		/// <summary>
		/// Cut is allowed for any UINode except the start node. Whether one node or the whole
		/// branch is taken follows m_multiSelectedNodes, as it does in Copy and Delete.
		/// </summary>
		public void Cut() 
		{
			if (CanCut) 
			{
				// Copying goes first, while the selection still refers to a live node. The delete
				// clears it.
				Copy();
				if (!m_multiSelectedNodes)
					Delete();
				else
					DeleteNodeAndChildren();
			}
		}
		#endregion
		#region Copy
		/// <summary>
		/// Puts a clone of the selected command on the clipboard under the single-node format.
		/// Setting a new data object replaces whatever the clipboard held, including a copied
		/// branch.
		/// </summary>
		public void Copy() 
		{
			if (CanCopy) 
			{
				if (!m_multiSelectedNodes) 
				{
					DataObject dataObj = new DataObject();
					// The command is found by key, so the clipboard gets a copy of the tree's
					// command rather than anything from the UI node.
					object node = m_iRiteMethod.Search(((UINode)flowChart.SelectedItem).CommandNodeKey).Clone();
					dataObj.SetData(CLIPBOARD_FORMAT_COMMAND_NODE, node);
					// Passing false means the data is not kept on the clipboard after the
					// application exits.
					Clipboard.SetDataObject(dataObj, false);
				}
				else
					CopyWithChildren();
			}
		}

		/// <summary>
		/// Copies the selected command and its descendants with DeepCopy. Setting the copy's parent
		/// to null detaches it from the source tree before it goes on the clipboard.
		/// </summary>
		public void CopyWithChildren() 
		{
			if (CanCopy && m_multiSelectedNodes) 
			{
				DataObject dataObj = new DataObject();
				object tree = CommandNode.DeepCopy(m_iRiteMethod.Search(((UINode)flowChart.SelectedItem).CommandNodeKey));
				((CommandNode)tree).SetParent(null);
				dataObj.SetData(CLIPBOARD_FORMAT_COMMAND_NODE_TREE, tree);
				Clipboard.SetDataObject(dataObj, false);
			}
		}
		#endregion
		#region Paste
		/// <summary>
		/// A single node on the clipboard is added at a selected connection point or replaces the
		/// selected node. Other selections do nothing, and the tree format is used only when no
		/// single node is present.
		/// </summary>
		public void Paste() 
		{
			if (CanPaste) 
			{
				IDataObject dataObj = Clipboard.GetDataObject();
				object obj = dataObj.GetData(CLIPBOARD_FORMAT_COMMAND_NODE);
				if (obj != null) 
				{
					CommandNode commandNode = obj as CommandNode;
					if (flowChart.SelectedItem is ConnectionPoint) 
					{
						// The copy keeps the key of the node it was cloned from. A new key is
						// needed before adding it, or the tree would hold two nodes with one key.
						// Replacing a UINode below keeps the old key as it stands.
						commandNode.Key = TreeNode.GenerateKey();
						ConnectionPoint selectedConnectionPoint = flowChart.SelectedItem as ConnectionPoint;
						// An empty method has no parent command to search for, so the pasted node
						// becomes the root and hangs off the start node.
						if (m_iRiteMethod.Root == null)
						{
							m_iRiteMethod.AddCommandNode(commandNode);
							AddCommandToAddFlow(commandNode, m_startNode, selectedConnectionPoint, false);
						}
						else 
						{
							// The point's parent node gives the command that the pasted node is
							// attached to, in the tree and on the chart.
							UINode parentUINode = selectedConnectionPoint.GetLinkedNode(selectedConnectionPoint.Links[0]) as UINode;
							CommandNode parentCommand = m_iRiteMethod.Search(parentUINode.CommandNodeKey);
							commandNode.SetParent(parentCommand);
							m_iRiteMethod.AddCommandNode(commandNode, parentUINode.CommandNodeKey, selectedConnectionPoint is TrueConnectionPoint ? FlowPath.TruePath : FlowPath.FalsePath);
							AddCommandToAddFlow(commandNode, parentUINode, selectedConnectionPoint, false);
						}
					}
					else if (flowChart.SelectedItem is UINode) 
					{
						UINode targetUINode = flowChart.SelectedItem as UINode;
						// The same three replace cases as in CreateAndReplaceCommandNode, here
						// applied to the pasted command instead of a new one.
						if (targetUINode is DecisionUINode && commandNode is DecisionCommandNode) 
						{
							using (ReplaceKeepPathDialog replacePathDialog = new ReplaceKeepPathDialog(true)) 
							{
								if (replacePathDialog.ShowDialog(this) == DialogResult.OK) 
									m_iRiteMethod.ReplaceCommandNode(commandNode, targetUINode.CommandNodeKey, replacePathDialog.ReplaceNodeMethod);
							}
						}
						else 
						{
							if (targetUINode is DecisionUINode && (commandNode is ProcessCommandNode || commandNode is DataOutputCommandNode)) 
							{
								using (ReplaceKeepPathDialog replacePathDialog = new ReplaceKeepPathDialog(false)) 
								{
									if (replacePathDialog.ShowDialog(this) == DialogResult.OK) 
										m_iRiteMethod.ReplaceCommandNode(commandNode, targetUINode.CommandNodeKey, replacePathDialog.ReplaceNodeMethod);
								}
							}
							else 
							{
								m_iRiteMethod.ReplaceCommandNode(commandNode, targetUINode.CommandNodeKey, ReplaceNodeMethod.KeepTrueFlowPath);
							}
						}
						RefreshTree();
					}
				}
				else 
					PasteNodeWithChildren();
			}
		}

		/// <summary>
		/// Attaches a copied branch under the parent of the selected connection point and then
		/// rebuilds the whole chart, because the branch may hold many nodes. Any other selection
		/// does nothing.
		/// </summary>
		public void PasteNodeWithChildren() 
		{
			if (CanPaste) 
			{
				IDataObject dataObj = Clipboard.GetDataObject();
				object obj = dataObj.GetData(CLIPBOARD_FORMAT_COMMAND_NODE_TREE);
				if (obj != null) 
				{
					CommandNode tree = obj as CommandNode;
					//We need to create new keys for every node in the tree, otherwise the node cache won't be able to
					//find the copied nodes.
					foreach (TreeNode node in Tree.TraverseTree(tree, new PreorderTraversalStrategy())) 
						((CommandNode)node).Key = TreeNode.GenerateKey();


					// Only a connection point can take a branch, matching the check in CanPaste.
					if (flowChart.SelectedItem is ConnectionPoint) 
					{
						ConnectionPoint selectedConnectionPoint = flowChart.SelectedItem as ConnectionPoint;
						UINode parentUINode = selectedConnectionPoint.GetLinkedNode(selectedConnectionPoint.Links[0]) as UINode;
						CommandNode parentCommand = m_iRiteMethod.Search(parentUINode.CommandNodeKey);
						tree.SetParent(parentCommand);
						m_iRiteMethod.AddCommandNode(tree, parentUINode.CommandNodeKey, selectedConnectionPoint is TrueConnectionPoint ? FlowPath.TruePath : FlowPath.FalsePath);

						RefreshTree();
					}
				}
			}
		}
		#endregion
		#region Undo and Redo

		/// <summary>
		/// The method object keeps the history. The chart is rebuilt afterwards because any part of
		/// the tree may have changed.
		/// </summary>
		public void Undo() 
		{
			m_iRiteMethod.Undo();
			RefreshTree();
		}

		/// <summary>
		/// Like Undo, the step is applied in the method object and the whole chart is rebuilt.
		/// </summary>
		public void Redo() 
		{
			m_iRiteMethod.Redo();
			RefreshTree();
		}
		#endregion
		#endregion

		#region Public properties
		/// <summary>
		/// Delete, Cut and Copy share one rule: any selected UINode except the start node.
		/// </summary>
		public bool CanDelete
		{
			get { return CanCut; }
		}
		public bool CanCut 
		{
			get 
			{ 
				return !(flowChart.SelectedItem is StartUINode) 
					&& flowChart.SelectedItem is UINode; 
			}
		}
		public bool CanCopy 
		{
			get { return CanCut; }
		}
		public bool CanPaste 
		{
			// The single-node format is checked first. A branch on the clipboard is considered
			// only when no single node is there.
			get 
			{
				bool canPaste = false;
				// Any clipboard failure leaves canPaste false rather than throwing from a property
				// that is polled on every idle.
				try 
				{	//Accessing the clipboard might fail in terminal services.
					IDataObject dataObj = Clipboard.GetDataObject();
					if (dataObj.GetDataPresent(CLIPBOARD_FORMAT_COMMAND_NODE)) 
					{
						// A single node can either fill a connection point or replace or insert at
						// any node except the start node.
						canPaste = flowChart.SelectedItem != null 
							&& !(flowChart.SelectedItem is StartUINode) 
							&& (flowChart.SelectedItem is UINode || flowChart.SelectedItem is ConnectionPoint);
					}
					else if (dataObj.GetDataPresent(CLIPBOARD_FORMAT_COMMAND_NODE_TREE)) 
					{
						// A whole branch can only be attached at an open connection point. It
						// cannot replace or be inserted at a node, matching PasteNodeWithChildren.
						canPaste = flowChart.SelectedItem != null 
							&& flowChart.SelectedItem is ConnectionPoint;
					}
				}
				catch {}
				return canPaste;
			}
		}
		public bool CanUndo 
		{
			get { return m_iRiteMethod.CanUndo; }
		}
		public bool CanRedo 
		{
			get { return m_iRiteMethod.CanRedo; }
		}
		public string MethodName 
		{
			get { return m_iRiteMethod.MethodName; }
		}	
		public IRiteMethod.MethodType MethodType 
		{
			get 
			{
				// Any method that is not a procedure is reported as an event.
				if (m_iRiteMethod is IRiteProcedure)
					return IRiteMethod.MethodType.IRiteProcedure;

				return IRiteMethod.MethodType.IRiteEvent;
			}
		}
		#endregion

		/// <summary>
		/// Carries the pointer position within the chart control, taken from its MouseMove event.
		/// </summary>
		public class MousePositionChangedEventArgs : EventArgs 
		{
			public readonly int X;
			public readonly int Y;

			public MousePositionChangedEventArgs(int Xint, int Yint) 
			{
				X = Xint;
				Y = Yint;
			}
		}

		/// <summary>
		/// Insert is shown for connection points, links and Ctrl-drags onto a node. Replace is
		/// shown for a plain left-button drag onto a node.
		/// </summary>
		private enum DragDropOperationType
		{
			None = 0,
			Insert = 1,
			Replace = 2
		}

		/// <summary>
		/// Raises the event only when a handler is attached.
		/// </summary>
		protected virtual void OnMousePositionChanged(MousePositionChangedEventArgs e)
		{
			if(null != MousePositionChanged)
				MousePositionChanged(this, e);
		}

		#region SetSelectedNodeWithChildren
		/// <summary>
		/// Marks the selected node's branch by colour only. The chart still has a single selected
		/// item, which Cut, Copy and Delete use as the root of the branch.
		/// </summary>
		private void SelectNodeAndChildren() 
		{
			UINode selectedNode = flowChart.SelectedItem as UINode;
			if (selectedNode != null) 
			{
				// This flag switches Cut, Copy and Delete to subtree mode until a different node
				// is clicked.
				m_multiSelectedNodes = true;
				ColorNodeTree(selectedNode);
			}
		}

		/// <summary>
		/// Colours the node and recursively every UINode below it. Connection points are skipped
		/// because they are not UINodes.
		/// </summary>
		private void ColorNodeTree(UINode startNode) 
		{
			startNode.SetSelectedColorScheme();
			// Follows only out-links, so the recursion goes as deep as the branch does.
			foreach(Link link in startNode.OutLinks) 
			{
				if(link.Dst is UINode) 
					ColorNodeTree((UINode)link.Dst);
			}
		}
		#endregion
		#region IsValidUINode
		private bool IsValidUINode(Node node) 
		{
			// Nodes with an empty key have no command behind them and are treated like the start
			// node.
			return node != null && node is UINode && !(node is StartUINode) && ((UINode)node).CommandNodeKey != String.Empty;
		}
		#endregion
		#region UpdateDirtyState
		/// <summary>
		/// The title is rebuilt from the method name each time, so the star is never added twice.
		/// </summary>
		private void UpdateDirtyState() 
		{
			this.Text = m_iRiteMethod.MethodName;
			if (m_iRiteMethod.IsDirty)
				this.Text += "*";
		}
		#endregion
		#region UnbindNodeComments
		/// <summary>
		/// Unbinds the comment box from its command. Mono keeps a removed binding listening to the
		/// box, so it is first told never to write back.
		/// </summary>
		private void UnbindNodeComments()
		{
			foreach (System.Windows.Forms.Binding binding in m_nodeComments.DataBindings)
				binding.DataSourceUpdateMode = DataSourceUpdateMode.Never;
			m_nodeComments.DataBindings.Clear();
		}
		#endregion
		#region DisplayNodeProtperties
		/// <summary>
		/// For a valid UINode, the grid shows its command and the comment box is rebound to it. For
		/// anything else, both are cleared and the floating description stops. The closing
		/// Invalidate makes the overlay follow the new selection.
		/// </summary>
		private void DisplayNodeProperties()
		{
			if (IsValidUINode(flowChart.SelectedItem as Node)) 
			{
				m_selectedUINode = flowChart.SelectedItem as UINode;
				if (m_selectedUINode != null) 
				{
					CommandNode selectedCommand = m_iRiteMethod.Search(m_selectedUINode.CommandNodeKey);
					m_propertyGrid.SelectedObject = selectedCommand;
					UnbindNodeComments();
					// The comment box is two-way bound to the command's Comments, so edits go
					// straight into the tree, at each keystroke: under Mono the box is not
					// validated before a click on the chart rebinds it. The binding must be
					// cleared before the command is dropped or the form closes.
					// Mono's binding writes the text it puts in the box back into the command (TextChanged during its push).
					m_nodeComments.DataBindings.Add("Text", selectedCommand, "Comments", false, DataSourceUpdateMode.Never).DataSourceUpdateMode = DataSourceUpdateMode.OnPropertyChanged;
				}
			}
			else 
			{
				m_selectedUINode = null;
				m_propertyGrid.SelectedObject = null;
				UnbindNodeComments();
				m_nodeComments.Text = "";
			}
			flowChart.Invalidate();
		}
		#endregion
	}
}
