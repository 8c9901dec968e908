/*
 * Shows a tree of built-in events and procedures, grouped as listed in events.xml beside the
 * executable, and bolds each entry whose text the registered project reports through
 * ContainsMethod. Registering a project attaches its list-change handlers and rebuilds the tree.
 * Unregistering clears the tree and detaches those handlers. The list-change handlers only rewalk
 * the tree to reset bold. A double-click on an entry goes to MainForm.OpenMethod, and the toolbar
 * expands or collapses every group.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTree;

using GarriVan.Properties;

namespace GarriVan.UI
{
	/// <summary>
	/// Tree of built-in events and procedures read from events.xml; names the current project
	/// defines are shown bold.
	/// </summary>
	public class EventBrowser : UserControl
	{
		/// <summary>
		/// Set only through the MainForm property; while it is null, double-clicks are ignored.
		/// </summary>
		private MainForm m_parentForm;

		#region Controls

		private IContainer components;
		private UltraToolbarsManager ultraToolbarsManager1;
		private System.Windows.Forms.Panel MethodTreeView_Fill_Panel;
		private UltraToolbarsDockArea _MethodTreeView_Toolbars_Dock_Area_Left;
		private UltraToolbarsDockArea _MethodTreeView_Toolbars_Dock_Area_Right;
		private UltraToolbarsDockArea _MethodTreeView_Toolbars_Dock_Area_Top;
		private UltraToolbarsDockArea _MethodTreeView_Toolbars_Dock_Area_Bottom;
		private UltraTree ultraTree;
		private ImageList treeImageList;

		#endregion

		/// <summary>
		/// The tree is filled only from Registry_ProjectRegistered, so a project registered before
		/// this control is constructed leaves it empty until the next registration.
		/// </summary>
		public EventBrowser()
		{
			InitializeComponent();

            // Subscribe to important events from the shared registry:
            Registry.AfterProjectRegistered += Registry_ProjectRegistered;
            Registry.BeforeProjectUnregistered += Registry_BeforeProjectUnregistered;
		}

		#region Decoration

		/// <summary>
		/// Rebuilds the whole tree: each eventgroup element becomes a root node, and each child
		/// element with attributes becomes a MethodTreeNode under it. Reading stops at the first
		/// exception, and the nodes added up to then stay.
		/// </summary>
		private void LoadBuiltInEventsAndProcedures()
		{
            string eventListPath = System.IO.Path.Combine(
                System.Windows.Forms.Application.StartupPath, "events.xml");

            if (File.Exists(eventListPath))
			{
				// BeginUpdate is paired with EndUpdate in the finally block, so repainting resumes
				// even when parsing throws.
				ultraTree.BeginUpdate();
				// The old tree is cleared here, so a failed load never mixes with entries from an
				// earlier project.
				ultraTree.Nodes.Clear();

				try
				{
					XmlDocument eventList = new XmlDocument();

					// Malformed XML throws here, before any group is added, which leaves the tree
					// empty.
					eventList.Load(eventListPath);

					// Matches eventgroup elements that are direct children of an eventgroups
					// element at any depth, in document order.
					foreach (XmlNode groupNode in eventList.SelectNodes(
                        "//eventgroups/eventgroup"))
					{
						// Elements without attributes are skipped. A missing title or type
						// attribute, or a type name MethodType lacks, throws and is reported
						// below, leaving the groups read so far in the tree.
						if (groupNode.Attributes.Count > 0)
						{
							XmlAttribute titleAttrib = groupNode.Attributes["title"];
							UltraTreeNode newEventTreeNode = new UltraTreeNode(titleAttrib.Value, titleAttrib.Value);
							ultraTree.Nodes.Add(newEventTreeNode);

							// Groups start collapsed with image 0. The expand and collapse
							// handlers switch between 0 and 1, so the image list must keep that
							// order.
							newEventTreeNode.Override.NodeAppearance.Image = 0;

							foreach (XmlNode eventNode in groupNode.ChildNodes)
							{
								if (eventNode.Attributes.Count > 0)
								{
									titleAttrib = eventNode.Attributes["title"];
									XmlAttribute typeAttrib = eventNode.Attributes["type"];

									// The title is both text and key. SetCurrentMethod finds nodes
									// by that key and ContainsMethod matches on the text.
									MethodTreeNode methodNode = new MethodTreeNode(titleAttrib.Value, titleAttrib.Value);
									// Enum.Parse is case-sensitive here: type="IRiteEvent" yields
									// MethodType.IRiteEvent and image 2, while "iriteevent" throws
									// ArgumentException and ends the load.
									methodNode.MethodType = (IRiteMethod.MethodType)Enum.Parse(
                                        typeof(IRiteMethod.MethodType), typeAttrib.Value);

									// Bold is decided before the node joins the tree. With no
									// project registered the font is left unchanged.
									HighlightActiveTreeNode(methodNode);

									newEventTreeNode.Nodes.Add(methodNode);

									// Images 2 and 3 are the event and method bitmaps in
									// treeImageList; any other method type gets no image.
									if (methodNode.MethodType == IRiteMethod.MethodType.IRiteEvent)
									{
										methodNode.Override.NodeAppearance.Image = 2;
									} 
									else if (methodNode.MethodType == IRiteMethod.MethodType.IRiteProcedure)
									{
										methodNode.Override.NodeAppearance.Image = 3;
									}
								}
							}
						}
					}
				}
				catch (Exception ex)
				{
					// Logged as Critical with event id 1, then the user sees the same message as
					// for a missing file.
					App.TraceSource.TraceEvent(TraceEventType.Critical, 1, ex.ToString());
					MessageBox.Show(this, Resources.EventListMissingErrorText, Resources.ApplicationErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				finally
				{
					ultraTree.EndUpdate();
				}
            }
            else
            {
                // A missing file leaves the tree unchanged.
                MessageBox.Show(this, Resources.EventListMissingErrorText, Resources.ApplicationErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
		}

		/// <summary>
		/// Applies to group and entry nodes alike, since only node.Text is compared. Setting False
		/// explicitly, rather than leaving the default, lets a node whose method is gone lose its
		/// bold on the next rewalk.
		/// </summary>
		private void HighlightActiveTreeNode(UltraTreeNode node)
		{
			if (Registry.Project != null)
			{
				if (Registry.Project.ContainsMethod(node.Text))
				{
					node.Override.NodeAppearance.FontData.Bold = Infragistics.Win.DefaultableBoolean.True;
				}
				else
				{
					node.Override.NodeAppearance.FontData.Bold = Infragistics.Win.DefaultableBoolean.False;
				}
			}
		}

		/// <summary>
		/// Pre-order recursion: each node is restyled before its children, over the two levels the
		/// loader builds.
		/// </summary>
		private void UpdateNodeHighlights(UltraTreeNode node)
		{
			HighlightActiveTreeNode(node);

			if (node.HasNodes)
			{
				foreach (UltraTreeNode childNode in node.Nodes)
				{
					UpdateNodeHighlights(childNode);
				}
			}
		}

		#endregion

		/// <summary>
		/// Empties the tree inside BeginUpdate and EndUpdate, so it repaints once.
		/// </summary>
		private void ClearMethods()
		{
			ultraTree.BeginUpdate();

			try
			{
				ultraTree.Nodes.Clear();
			}
			finally
			{
				ultraTree.EndUpdate();
			}
		}

        #region Project Callbacks

        /// <summary>
        /// Registry.Project must still be set when this fires, because the handlers are detached
        /// from it.
        /// </summary>
        void Registry_BeforeProjectUnregistered(object sender, System.EventArgs e)
        {
            // The tree is cleared first; the next registration reloads it from the file.
            this.ClearMethods();

            Registry.Project.EventListChanged -= Project_EventListChanged;
            Registry.Project.ProcedureListChanged -= Project_ProcedureListChanged;
        }

		/// <summary>
		/// Handlers are attached before loading, so the tree is reloaded and rebolded for each
		/// newly registered project.
		/// </summary>
		void Registry_ProjectRegistered(object sender, System.EventArgs e)
		{
			// A registration that leaves Project null attaches nothing and keeps the current tree.
			if (Registry.Project != null)
			{
				Registry.Project.EventListChanged += Project_EventListChanged;
				Registry.Project.ProcedureListChanged += Project_ProcedureListChanged;

				LoadBuiltInEventsAndProcedures();
            }
		}

		/// <summary>
		/// The tree's structure never changes here; only bold is recomputed by walking every root
		/// and its descendants.
		/// </summary>
		void Project_ProcedureListChanged(object sender, System.EventArgs e)
		{
			// Update the highlighted nodes in the tree:
			foreach (UltraTreeNode node in ultraTree.Nodes)
			{
				UpdateNodeHighlights(node);
			}
		}

        /// <summary>
        /// Identical to Project_ProcedureListChanged, because bold depends only on ContainsMethod
        /// and not on which list changed.
        /// </summary>
        void Project_EventListChanged(object sender, System.EventArgs e)
		{
			// Update the highlighted nodes in the tree:
			foreach (UltraTreeNode node in ultraTree.Nodes)
			{
				UpdateNodeHighlights(node);
			}
		}

		#endregion

		/// <summary>
		/// Only nodes with children swap images, so entries keep image 2 or 3, and groups show
		/// image 1 while open.
		/// </summary>
		private void eventTree_AfterExpand(object sender, NodeEventArgs e)
		{
			if (e.TreeNode.HasNodes)
			{
				e.TreeNode.Override.NodeAppearance.Image = 1;
			}
		}

		private void eventTree_AfterCollapse(object sender, NodeEventArgs e)
		{
			if (e.TreeNode.HasNodes)
			{
				e.TreeNode.Override.NodeAppearance.Image = 0;
			}
		}

		/// <summary>
		/// The tree allows single selection only, so the first selected node is the only one.
		/// </summary>
		private void eventTree_DoubleClick(object sender, System.EventArgs e)
		{
			if (ultraTree.SelectedNodes.Count > 0)
			{
				MethodTreeNode methodNode = ultraTree.SelectedNodes[0] as MethodTreeNode;

				// Double-clicks do nothing until MainForm is assigned or when a group node is
				// selected.
				if (methodNode != null && this.m_parentForm != null)
				{
					// The text passed is also the node's key: the title read from events.xml.
					m_parentForm.OpenMethod(methodNode.Text, methodNode.MethodType);
				}
			}
		}

		/// <summary>
		/// Any other tool key falls through and does nothing.
		/// </summary>
		private void ultraToolbarsManager1_ToolClick(
            object sender, Infragistics.Win.UltraWinToolbars.ToolClickEventArgs e)
		{
			switch (e.Tool.Key)
			{
				// These keys must match the ButtonTool keys created in InitializeComponent.
				case "Expand All":
					ultraTree.ExpandAll();
				break;

				case "Collapse All":
					ultraTree.CollapseAll();
				break;
			}
		}

		#region Public Methods

		/// <summary>
		/// A null name clears the selection; an unknown name leaves it unchanged.
		/// </summary>
		public void SetCurrentMethod(string methodName)
        {
            // Group nodes use the same title-as-key scheme, but the as-cast turns a group match
            // into null, so only entries get selected.
            if (methodName != null)
            {
                MethodTreeNode methodNode =
                    ultraTree.GetNodeByKey(methodName) as MethodTreeNode;

                if (methodNode != null)
                {
                    methodNode.Selected = true;
                }
            }
            else
            {
                ultraTree.SelectedNodes.Clear();
            }
        }

		#endregion

		#region Properties

		/// <summary>
		/// Plain field access with no side effects; the owner sets it after construction, since the
		/// constructor leaves it null.
		/// </summary>
		public MainForm MainForm
		{
			get => this.m_parentForm;
			set => this.m_parentForm = value;
		}

		#endregion

		#region Dispose

		/// <summary>
		/// Detaches the project handlers only if a project is still registered at disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

            if (Registry.Project != null)
            {
                Registry.Project.EventListChanged -= Project_EventListChanged;
                Registry.Project.ProcedureListChanged -= Project_ProcedureListChanged;
            }

			base.Dispose(disposing);
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// The toolbar tools are keyed "Collapse All" and "Expand All", which
		/// ultraToolbarsManager1_ToolClick switches on. treeImageList holds images 0 and 1, then
		/// the event and method bitmaps at 2 and 3, which is the order the load and expand handlers
		/// index by.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			UltraToolbar ultraToolbar1 = new UltraToolbar("UltraToolbar");
			ButtonTool buttonTool1 = new ButtonTool("Collapse All");
			ButtonTool buttonTool2 = new ButtonTool("Expand All");
			ButtonTool buttonTool3 = new ButtonTool("Expand All");
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			ButtonTool buttonTool4 = new ButtonTool("Collapse All");
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			UltraTreeColumnSet ultraTreeColumnSet1 = new UltraTreeColumnSet();
			Infragistics.Win.UltraWinTree.Override override1 = new Infragistics.Win.UltraWinTree.Override();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EventBrowser));
			this.ultraToolbarsManager1 = new UltraToolbarsManager(this.components);
			this.MethodTreeView_Fill_Panel = new System.Windows.Forms.Panel();
			this.ultraTree = new UltraTree();
			this.treeImageList = new ImageList(this.components);
			this._MethodTreeView_Toolbars_Dock_Area_Left = new UltraToolbarsDockArea();
			this._MethodTreeView_Toolbars_Dock_Area_Right = new UltraToolbarsDockArea();
			this._MethodTreeView_Toolbars_Dock_Area_Top = new UltraToolbarsDockArea();
			this._MethodTreeView_Toolbars_Dock_Area_Bottom = new UltraToolbarsDockArea();
			((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager1)).BeginInit();
			this.MethodTreeView_Fill_Panel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ultraTree)).BeginInit();
			this.SuspendLayout();
			// 
			// ultraToolbarsManager1
			// 
			this.ultraToolbarsManager1.DesignerFlags = 0;
			this.ultraToolbarsManager1.DockWithinContainer = this;
			this.ultraToolbarsManager1.ShowFullMenusDelay = 500;
			this.ultraToolbarsManager1.Style = ToolbarStyle.Office2003;
			ultraToolbar1.DockedColumn = 0;
			ultraToolbar1.DockedRow = 0;
			ultraToolbar1.FloatingLocation = new System.Drawing.Point(365, 284);
			ultraToolbar1.FloatingSize = new System.Drawing.Size(106, 44);
			ultraToolbar1.Settings.AllowCustomize = Infragistics.Win.DefaultableBoolean.False;
			ultraToolbar1.Settings.AllowDockBottom = Infragistics.Win.DefaultableBoolean.False;
			ultraToolbar1.Settings.AllowDockLeft = Infragistics.Win.DefaultableBoolean.False;
			ultraToolbar1.Settings.AllowDockRight = Infragistics.Win.DefaultableBoolean.False;
			ultraToolbar1.Settings.AllowDockTop = Infragistics.Win.DefaultableBoolean.True;
			ultraToolbar1.Settings.AllowFloating = Infragistics.Win.DefaultableBoolean.False;
			ultraToolbar1.Settings.AllowHiding = Infragistics.Win.DefaultableBoolean.False;
			ultraToolbar1.Settings.FillEntireRow = Infragistics.Win.DefaultableBoolean.True;
			ultraToolbar1.Settings.GrabHandleStyle = GrabHandleStyle.None;
			ultraToolbar1.Text = "UltraToolbar";
			ultraToolbar1.Tools.AddRange(new ToolBase[] {
				buttonTool1,
				buttonTool2});
			this.ultraToolbarsManager1.Toolbars.AddRange(new UltraToolbar[] {
				ultraToolbar1});
			appearance1.Image = resources.GetObject("appearance1.Image");
			buttonTool3.SharedProps.AppearancesSmall.Appearance = appearance1;
			buttonTool3.SharedProps.Caption = "Expand All";
			buttonTool3.SharedProps.DisplayStyle = ToolDisplayStyle.ImageAndText;
			appearance2.Image = resources.GetObject("appearance2.Image");
			buttonTool4.SharedProps.AppearancesSmall.Appearance = appearance2;
			buttonTool4.SharedProps.Caption = "Collapse All";
			this.ultraToolbarsManager1.Tools.AddRange(new ToolBase[] {
				buttonTool3,
				buttonTool4});
			this.ultraToolbarsManager1.ToolClick += new ToolClickEventHandler(this.ultraToolbarsManager1_ToolClick);
			// 
			// MethodTreeView_Fill_Panel
			// 
			this.MethodTreeView_Fill_Panel.Controls.Add(this.ultraTree);
			this.MethodTreeView_Fill_Panel.Cursor = System.Windows.Forms.Cursors.Default;
			this.MethodTreeView_Fill_Panel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.MethodTreeView_Fill_Panel.Location = new System.Drawing.Point(0, 27);
			this.MethodTreeView_Fill_Panel.Name = "MethodTreeView_Fill_Panel";
			this.MethodTreeView_Fill_Panel.Size = new System.Drawing.Size(188, 193);
			this.MethodTreeView_Fill_Panel.TabIndex = 0;
			// 
			// ultraTree
			// 
			this.ultraTree.ColumnSettings.RootColumnSet = ultraTreeColumnSet1;
			this.ultraTree.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ultraTree.HideSelection = false;
			this.ultraTree.ImageList = this.treeImageList;
			this.ultraTree.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.ultraTree.Location = new System.Drawing.Point(0, 0);
			this.ultraTree.Name = "ultraTree";
			override1.SelectionType = SelectType.Single;
			this.ultraTree.Override = override1;
			this.ultraTree.Size = new System.Drawing.Size(188, 193);
			this.ultraTree.TabIndex = 20;
			this.ultraTree.AfterCollapse += new AfterNodeChangedEventHandler(this.eventTree_AfterCollapse);
			this.ultraTree.AfterExpand += new AfterNodeChangedEventHandler(this.eventTree_AfterExpand);
			this.ultraTree.DoubleClick += new System.EventHandler(this.eventTree_DoubleClick);
			// 
			// treeImageList
			// 
			this.treeImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("treeImageList.ImageStream")));
			this.treeImageList.TransparentColor = System.Drawing.Color.Magenta;
			this.treeImageList.Images.SetKeyName(0, "");
			this.treeImageList.Images.SetKeyName(1, "");
			this.treeImageList.Images.SetKeyName(2, "VSObject_Event.bmp");
			this.treeImageList.Images.SetKeyName(3, "VSObject_Method.bmp");
			// 
			// _MethodTreeView_Toolbars_Dock_Area_Left
			// 
			this._MethodTreeView_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._MethodTreeView_Toolbars_Dock_Area_Left.BackColor = System.Drawing.Color.FromArgb(229, 229, 215);
			this._MethodTreeView_Toolbars_Dock_Area_Left.DockedPosition = DockedPosition.Left;
			this._MethodTreeView_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
			this._MethodTreeView_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 27);
			this._MethodTreeView_Toolbars_Dock_Area_Left.Name = "_MethodTreeView_Toolbars_Dock_Area_Left";
			this._MethodTreeView_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(0, 193);
			this._MethodTreeView_Toolbars_Dock_Area_Left.ToolbarsManager = this.ultraToolbarsManager1;
			// 
			// _MethodTreeView_Toolbars_Dock_Area_Right
			// 
			this._MethodTreeView_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._MethodTreeView_Toolbars_Dock_Area_Right.BackColor = System.Drawing.Color.FromArgb(229, 229, 215);
			this._MethodTreeView_Toolbars_Dock_Area_Right.DockedPosition = DockedPosition.Right;
			this._MethodTreeView_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
			this._MethodTreeView_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(188, 27);
			this._MethodTreeView_Toolbars_Dock_Area_Right.Name = "_MethodTreeView_Toolbars_Dock_Area_Right";
			this._MethodTreeView_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(0, 193);
			this._MethodTreeView_Toolbars_Dock_Area_Right.ToolbarsManager = this.ultraToolbarsManager1;
			// 
			// _MethodTreeView_Toolbars_Dock_Area_Top
			// 
			this._MethodTreeView_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._MethodTreeView_Toolbars_Dock_Area_Top.BackColor = System.Drawing.Color.FromArgb(229, 229, 215);
			this._MethodTreeView_Toolbars_Dock_Area_Top.DockedPosition = DockedPosition.Top;
			this._MethodTreeView_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
			this._MethodTreeView_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
			this._MethodTreeView_Toolbars_Dock_Area_Top.Name = "_MethodTreeView_Toolbars_Dock_Area_Top";
			this._MethodTreeView_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(188, 27);
			this._MethodTreeView_Toolbars_Dock_Area_Top.ToolbarsManager = this.ultraToolbarsManager1;
			// 
			// _MethodTreeView_Toolbars_Dock_Area_Bottom
			// 
			this._MethodTreeView_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._MethodTreeView_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.Color.FromArgb(229, 229, 215);
			this._MethodTreeView_Toolbars_Dock_Area_Bottom.DockedPosition = DockedPosition.Bottom;
			this._MethodTreeView_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
			this._MethodTreeView_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 220);
			this._MethodTreeView_Toolbars_Dock_Area_Bottom.Name = "_MethodTreeView_Toolbars_Dock_Area_Bottom";
			this._MethodTreeView_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(188, 0);
			this._MethodTreeView_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.ultraToolbarsManager1;
			// 
			// EventBrowser
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.MethodTreeView_Fill_Panel);
			this.Controls.Add(this._MethodTreeView_Toolbars_Dock_Area_Left);
			this.Controls.Add(this._MethodTreeView_Toolbars_Dock_Area_Right);
			this.Controls.Add(this._MethodTreeView_Toolbars_Dock_Area_Top);
			this.Controls.Add(this._MethodTreeView_Toolbars_Dock_Area_Bottom);
			this.Name = "EventBrowser";
			this.Size = new System.Drawing.Size(188, 220);
			((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager1)).EndInit();
			this.MethodTreeView_Fill_Panel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.ultraTree)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

    }
}
