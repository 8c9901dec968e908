/*
 * A docked panel that shows the registered project as a tree: a root node for the project with two
 * group nodes listing its event handlers and its procedures, plus a toolbar and a context menu for
 * properties, notes, expand/collapse, adding and removing methods. It follows the Registry: after
 * a project is registered it subscribes to that project's list and name change events and builds
 * the tree, and before the project is unregistered it clears the tree and unsubscribes. On every
 * application idle it recomputes which tools are enabled and tints methods the project reports as
 * empty. Opening methods, properties and notes is handed to the MainForm assigned through the
 * MainForm property.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;
using Infragistics.Win.UltraWinToolbars;

using GarriVan.Exceptions;
using Infragistics.Win;

namespace GarriVan.UI
{
   public class ProjectExplorer : System.Windows.Forms.UserControl
   {
      private Infragistics.Win.UltraWinToolbars.UltraToolbarsManager ultraToolbarsManager1;
      private System.Windows.Forms.Panel ProjectExplorer_Fill_Panel;
      private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _ProjectExplorer_Toolbars_Dock_Area_Left;
      private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _ProjectExplorer_Toolbars_Dock_Area_Right;
      private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _ProjectExplorer_Toolbars_Dock_Area_Top;
      private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _ProjectExplorer_Toolbars_Dock_Area_Bottom;
      private Infragistics.Win.UltraWinTree.UltraTree ultraTree;
      private ImageList treeImageList;
      /// <summary>
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components;

      /// <summary>
      /// Host form set through the MainForm property; the properties, notes and double-click paths
      /// check it for null and then do nothing.
      /// </summary>
      private MainForm m_parentForm;
      /// <summary>
      /// Root of the current tree, replaced on each rebuild and kept so a project rename can
      /// relabel it without rebuilding.
      /// </summary>
      private UltraTreeNode m_projectParentNode;

      public ProjectExplorer()
      {
         InitializeComponent();

         // These handlers are wired to static events, so they stay attached until removed; Dispose
         // removes the Idle handler.
         Application.Idle += new EventHandler(Application_Idle);
         Registry.AfterProjectRegistered += new EventHandler(Registry_ProjectRegistered);
         Registry.BeforeProjectUnregistered += new EventHandler(Registry_BeforeProjectUnregistered);
      }

      /// <summary>
      /// Rebuilds the whole tree from scratch from the project's event and procedure lists, and
      /// leaves the tree untouched when no project is registered. Image indices refer to
      /// treeImageList: 4 is the project icon, 2 the event icon, 3 the method icon, and 0 the
      /// collapsed-group image.
      /// </summary>
      private void LoadMethods()
      {
         if (Registry.Project == null)
         {
            return;
         }

         // EndUpdate sits in finally, so tree painting resumes even if reading the project lists
         // throws.
         ultraTree.BeginUpdate();
         try
         {
            ultraTree.Nodes.Clear();

            // Add project node
            m_projectParentNode = new UltraTreeNode("m_projectParentNode", Registry.Project.ProjectName);
            m_projectParentNode.Override.NodeAppearance.Image = 4;
            m_projectParentNode.Tag = "project";
            ultraTree.Nodes.Add(m_projectParentNode);

            // Add event node
            UltraTreeNode eventParentNode = new UltraTreeNode(Properties.Resources.ProjectExplorerEventHandlers, Properties.Resources.ProjectExplorerEventHandlers);
            eventParentNode.Override.NodeAppearance.Image = 0;
            // The methodType tag is what the expand and collapse handlers check before swapping
            // the group image.
            eventParentNode.Tag = "methodType";
            foreach (string methodName in Registry.Project.GetEventList())
            {
               // Key and text are both the method name; SetCurrentMethod finds nodes by this key
               // and double-click and remove use the text as the method name.
               MethodTreeNode node = new MethodTreeNode(methodName, methodName);
               node.Override.NodeAppearance.Image = 2;
               node.MethodType = IRiteMethod.MethodType.IRiteEvent;

               eventParentNode.Nodes.Add(node);
            }
            m_projectParentNode.Nodes.Add(eventParentNode);

            // Add procedure node
            UltraTreeNode procedureParentNode = new UltraTreeNode(Properties.Resources.ProjectExplorerProcedures, Properties.Resources.ProjectExplorerProcedures);
            procedureParentNode.Override.NodeAppearance.Image = 0;
            procedureParentNode.Tag = "methodType";
            foreach (string methodName in Registry.Project.GetProcedureList())
            {
               MethodTreeNode node = new MethodTreeNode(methodName, methodName);
               node.Override.NodeAppearance.Image = 3;
               node.MethodType = IRiteMethod.MethodType.IRiteProcedure;

               procedureParentNode.Nodes.Add(node);
            }
            m_projectParentNode.Nodes.Add(procedureParentNode);

            // Only the root is expanded, so the two group nodes show but stay collapsed with image
            // 0.
            m_projectParentNode.Expanded = true;
         }
         finally
         {
            ultraTree.EndUpdate();
         }
      }

      private void ShowProjectProperties()
      {
         if (m_parentForm != null)
         {
            m_parentForm.ShowProjectProperties();
         }
      }

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }

         // Detaches from the current project so its events no longer call back into a disposed
         // control.
         if (Registry.Project != null)
         {
            Registry.Project.EventListChanged -= Project_EventListChanged;
            Registry.Project.ProcedureListChanged -= Project_ProcedureListChanged;
            Registry.Project.ProjectNameChanged -= Project_ProjectNameChanged;
         }

         Application.Idle -= Application_Idle;

         base.Dispose(disposing);
      }

      #region Component Designer generated code
      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container();
         Infragistics.Win.UltraWinToolbars.OptionSet optionSet1 = new Infragistics.Win.UltraWinToolbars.OptionSet("treeState");
         Infragistics.Win.UltraWinToolbars.UltraToolbar ultraToolbar1 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("UltraToolbar");
         Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Properties");
         Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool2 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Project Notes");
         Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool3 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Collapse All");
         Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool4 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Expand All");
         Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool5 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Collapse All");
         Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
         Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool6 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Expand All");
         Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
         Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool7 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Properties");
         Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
         Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool1 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("UltraTreeContextMenu");
         Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool8 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Add Procedure");
         Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool9 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Add New User Procedure");
         Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool10 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Remove");
         Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool11 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Properties");
         Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool12 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Add Procedure");
         Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
         Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool13 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Remove");
         Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
         Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool14 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Add New User Procedure");
         Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
         Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool15 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Project Notes");
         Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
         Infragistics.Win.UltraWinTree.UltraTreeColumnSet ultraTreeColumnSet1 = new Infragistics.Win.UltraWinTree.UltraTreeColumnSet();
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProjectExplorer));
         this.ultraToolbarsManager1 = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
         this.ultraTree = new Infragistics.Win.UltraWinTree.UltraTree();
         this.treeImageList = new System.Windows.Forms.ImageList(this.components);
         this.ProjectExplorer_Fill_Panel = new System.Windows.Forms.Panel();
         this._ProjectExplorer_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
         this._ProjectExplorer_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
         this._ProjectExplorer_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
         this._ProjectExplorer_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
         ((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager1)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.ultraTree)).BeginInit();
         this.ProjectExplorer_Fill_Panel.SuspendLayout();
         this.SuspendLayout();
         // 
         // ultraToolbarsManager1
         // 
         this.ultraToolbarsManager1.DesignerFlags = 1;
         this.ultraToolbarsManager1.DockWithinContainer = this;
         optionSet1.AllowAllUp = false;
         this.ultraToolbarsManager1.OptionSets.Add(optionSet1);
         this.ultraToolbarsManager1.ShowFullMenusDelay = 500;
         this.ultraToolbarsManager1.Style = Infragistics.Win.UltraWinToolbars.ToolbarStyle.WindowsXP;
         ultraToolbar1.DockedColumn = 0;
         ultraToolbar1.DockedRow = 0;
         ultraToolbar1.Settings.AllowCustomize = Infragistics.Win.DefaultableBoolean.False;
         ultraToolbar1.Settings.AllowDockBottom = Infragistics.Win.DefaultableBoolean.False;
         ultraToolbar1.Settings.AllowDockLeft = Infragistics.Win.DefaultableBoolean.False;
         ultraToolbar1.Settings.AllowDockRight = Infragistics.Win.DefaultableBoolean.False;
         ultraToolbar1.Settings.AllowDockTop = Infragistics.Win.DefaultableBoolean.True;
         ultraToolbar1.Settings.AllowFloating = Infragistics.Win.DefaultableBoolean.False;
         ultraToolbar1.Settings.AllowHiding = Infragistics.Win.DefaultableBoolean.False;
         ultraToolbar1.Settings.FillEntireRow = Infragistics.Win.DefaultableBoolean.True;
         ultraToolbar1.Settings.GrabHandleStyle = Infragistics.Win.UltraWinToolbars.GrabHandleStyle.NotPresent;
         ultraToolbar1.Text = "UltraToolbar";
         buttonTool3.InstanceProps.IsFirstInGroup = true;
         ultraToolbar1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool1,
            buttonTool2,
            buttonTool3,
            buttonTool4});
         this.ultraToolbarsManager1.Toolbars.AddRange(new Infragistics.Win.UltraWinToolbars.UltraToolbar[] {
            ultraToolbar1});
         appearance1.Image = ((object)(resources.GetObject("appearance1.Image")));
         buttonTool5.SharedProps.AppearancesSmall.Appearance = appearance1;
         buttonTool5.SharedProps.Caption = "Collapse All";
         buttonTool5.SharedProps.Category = "Toolbar";
         appearance2.Image = ((object)(resources.GetObject("appearance2.Image")));
         buttonTool6.SharedProps.AppearancesSmall.Appearance = appearance2;
         buttonTool6.SharedProps.Caption = "Expand All";
         buttonTool6.SharedProps.Category = "Toolbar";
         buttonTool6.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.TextOnlyInMenus;
         appearance3.Image = ((object)(resources.GetObject("appearance3.Image")));
         buttonTool7.SharedProps.AppearancesSmall.Appearance = appearance3;
         buttonTool7.SharedProps.Caption = "Project Properties";
         buttonTool7.SharedProps.Category = "Project";
         popupMenuTool1.SharedProps.Caption = "UltraTreeContextMenu";
         popupMenuTool1.SharedProps.Category = "ContextMenu";
         buttonTool10.InstanceProps.IsFirstInGroup = true;
         buttonTool11.InstanceProps.IsFirstInGroup = true;
         popupMenuTool1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool8,
            buttonTool9,
            buttonTool10,
            buttonTool11});
         appearance4.Image = ((object)(resources.GetObject("appearance4.Image")));
         buttonTool12.SharedProps.AppearancesSmall.Appearance = appearance4;
         buttonTool12.SharedProps.Caption = "Add New Built-In Item";
         buttonTool12.SharedProps.Category = "ContextMenu";
         appearance5.Image = ((object)(resources.GetObject("appearance5.Image")));
         buttonTool13.SharedProps.AppearancesSmall.Appearance = appearance5;
         buttonTool13.SharedProps.Caption = "Remove";
         buttonTool13.SharedProps.Category = "ContextMenu";
         appearance6.Image = ((object)(resources.GetObject("appearance6.Image")));
         buttonTool14.SharedProps.AppearancesSmall.Appearance = appearance6;
         buttonTool14.SharedProps.Caption = "Add New User Procedure";
         buttonTool14.SharedProps.Category = "ContextMenu";
         appearance7.Image = ((object)(resources.GetObject("appearance7.Image")));
         buttonTool15.SharedProps.AppearancesSmall.Appearance = appearance7;
         buttonTool15.SharedProps.Caption = "Project Notes";
         buttonTool15.SharedProps.Category = "Project";
         buttonTool15.SharedProps.ToolTipText = "Project Notes";
         this.ultraToolbarsManager1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool5,
            buttonTool6,
            buttonTool7,
            popupMenuTool1,
            buttonTool12,
            buttonTool13,
            buttonTool14,
            buttonTool15});
         this.ultraToolbarsManager1.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this.ultraToolbarsManager1_ToolClick);
         // 
         // ultraTree
         // 
         this.ultraTree.ColumnSettings.RootColumnSet = ultraTreeColumnSet1;
         this.ultraToolbarsManager1.SetContextMenuUltra(this.ultraTree, "UltraTreeContextMenu");
         this.ultraTree.Dock = System.Windows.Forms.DockStyle.Fill;
         this.ultraTree.HideSelection = false;
         this.ultraTree.ImageList = this.treeImageList;
         this.ultraTree.Location = new System.Drawing.Point(0, 0);
         this.ultraTree.Name = "ultraTree";
         this.ultraTree.Size = new System.Drawing.Size(312, 136);
         this.ultraTree.TabIndex = 0;
         this.ultraTree.AfterCollapse += new Infragistics.Win.UltraWinTree.AfterNodeChangedEventHandler(this.ultraTree_AfterCollapse);
         this.ultraTree.AfterExpand += new Infragistics.Win.UltraWinTree.AfterNodeChangedEventHandler(this.ultraTree_AfterExpand);
         this.ultraTree.DoubleClick += new System.EventHandler(this.ultraTree_DoubleClick);
         // 
         // treeImageList
         // 
         this.treeImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("treeImageList.ImageStream")));
         this.treeImageList.TransparentColor = System.Drawing.Color.Magenta;
         this.treeImageList.Images.SetKeyName(0, "");
         this.treeImageList.Images.SetKeyName(1, "");
         this.treeImageList.Images.SetKeyName(2, "VSObject_Event.bmp");
         this.treeImageList.Images.SetKeyName(3, "VSObject_Method.bmp");
         this.treeImageList.Images.SetKeyName(4, "project_16.png");
         // 
         // ProjectExplorer_Fill_Panel
         // 
         this.ProjectExplorer_Fill_Panel.Controls.Add(this.ultraTree);
         this.ProjectExplorer_Fill_Panel.Cursor = System.Windows.Forms.Cursors.Default;
         this.ProjectExplorer_Fill_Panel.Dock = System.Windows.Forms.DockStyle.Fill;
         this.ProjectExplorer_Fill_Panel.Location = new System.Drawing.Point(0, 52);
         this.ProjectExplorer_Fill_Panel.Name = "ProjectExplorer_Fill_Panel";
         this.ProjectExplorer_Fill_Panel.Size = new System.Drawing.Size(312, 136);
         this.ProjectExplorer_Fill_Panel.TabIndex = 0;
         // 
         // _ProjectExplorer_Toolbars_Dock_Area_Left
         // 
         this._ProjectExplorer_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
         this._ProjectExplorer_Toolbars_Dock_Area_Left.BackColor = System.Drawing.SystemColors.Control;
         this._ProjectExplorer_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
         this._ProjectExplorer_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
         this._ProjectExplorer_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 52);
         this._ProjectExplorer_Toolbars_Dock_Area_Left.Name = "_ProjectExplorer_Toolbars_Dock_Area_Left";
         this._ProjectExplorer_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(0, 136);
         this._ProjectExplorer_Toolbars_Dock_Area_Left.ToolbarsManager = this.ultraToolbarsManager1;
         // 
         // _ProjectExplorer_Toolbars_Dock_Area_Right
         // 
         this._ProjectExplorer_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
         this._ProjectExplorer_Toolbars_Dock_Area_Right.BackColor = System.Drawing.SystemColors.Control;
         this._ProjectExplorer_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
         this._ProjectExplorer_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
         this._ProjectExplorer_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(312, 52);
         this._ProjectExplorer_Toolbars_Dock_Area_Right.Name = "_ProjectExplorer_Toolbars_Dock_Area_Right";
         this._ProjectExplorer_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(0, 136);
         this._ProjectExplorer_Toolbars_Dock_Area_Right.ToolbarsManager = this.ultraToolbarsManager1;
         // 
         // _ProjectExplorer_Toolbars_Dock_Area_Top
         // 
         this._ProjectExplorer_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
         this._ProjectExplorer_Toolbars_Dock_Area_Top.BackColor = System.Drawing.SystemColors.Control;
         this._ProjectExplorer_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
         this._ProjectExplorer_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
         this._ProjectExplorer_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
         this._ProjectExplorer_Toolbars_Dock_Area_Top.Name = "_ProjectExplorer_Toolbars_Dock_Area_Top";
         this._ProjectExplorer_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(312, 52);
         this._ProjectExplorer_Toolbars_Dock_Area_Top.ToolbarsManager = this.ultraToolbarsManager1;
         // 
         // _ProjectExplorer_Toolbars_Dock_Area_Bottom
         // 
         this._ProjectExplorer_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
         this._ProjectExplorer_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.SystemColors.Control;
         this._ProjectExplorer_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
         this._ProjectExplorer_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
         this._ProjectExplorer_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 188);
         this._ProjectExplorer_Toolbars_Dock_Area_Bottom.Name = "_ProjectExplorer_Toolbars_Dock_Area_Bottom";
         this._ProjectExplorer_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(312, 0);
         this._ProjectExplorer_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.ultraToolbarsManager1;
         // 
         // ProjectExplorer
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this.ProjectExplorer_Fill_Panel);
         this.Controls.Add(this._ProjectExplorer_Toolbars_Dock_Area_Left);
         this.Controls.Add(this._ProjectExplorer_Toolbars_Dock_Area_Right);
         this.Controls.Add(this._ProjectExplorer_Toolbars_Dock_Area_Top);
         this.Controls.Add(this._ProjectExplorer_Toolbars_Dock_Area_Bottom);
         this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.Name = "ProjectExplorer";
         this.Size = new System.Drawing.Size(312, 188);
         this.Load += new System.EventHandler(this.ProjectExplorer_Load);
         ((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager1)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.ultraTree)).EndInit();
         this.ProjectExplorer_Fill_Panel.ResumeLayout(false);
         this.ResumeLayout(false);

      }
      #endregion

      /// <summary>
      /// Empties the tree inside a Begin/EndUpdate pair so it repaints once.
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

      /// <summary>
      /// Tools are looked up by key, and a key covers every instance of that tool, both on the
      /// toolbar and in the context menu. Remove is enabled only when the first selected node is a
      /// method node, so the project and group nodes can never be removed.
      /// </summary>
      private void UpdateToolbarState()
      {
         ultraToolbarsManager1.Tools["Add Procedure"].SharedProps.Enabled = Registry.Project != null;
         ultraToolbarsManager1.Tools["Properties"].SharedProps.Enabled = Registry.Project != null;
         ultraToolbarsManager1.Tools["Project Notes"].SharedProps.Enabled = Registry.Project != null;
         ultraToolbarsManager1.Tools["Remove"].SharedProps.Enabled = (Registry.Project != null) && (ultraTree.SelectedNodes.Count > 0) && (ultraTree.SelectedNodes[0] as MethodTreeNode != null);
      }

      /// <summary>
      /// Shows the built-in item dialog modally over the host form; on OK the name and type chosen
      /// in the dialog are opened in the main form.
      /// </summary>
      private void AddBuiltInItem(IRiteMethod.MethodType methodType)
      {
         using (AddNewBuiltInItem frm = new AddNewBuiltInItem())
         {
            if (DialogResult.OK == frm.ShowDialog(m_parentForm))
            {
               m_parentForm.OpenMethod(frm.MethodName, frm.MethodType);
            }
         }
      }

      /// <summary>
      /// On OK the entered procedure name is opened in the main form as a procedure.
      /// </summary>
      private void AddUserProcedure()
      {
         using (AddNewUserDefinedProcedureForm frm = new AddNewUserDefinedProcedureForm())
         {
            if (DialogResult.OK == frm.ShowDialog(m_parentForm))
            {
               m_parentForm.OpenMethod(frm.ProcedureName, IRiteMethod.MethodType.IRiteProcedure);
            }
         }
      }

      /// <summary>
      /// Acts only on the first selected node and only when it is a method node.
      /// </summary>
      private void RemoveCurrentMethodFromProject()
      {
         if ((Registry.Project != null) && (ultraTree.SelectedNodes.Count > 0))
         {
            MethodTreeNode methodNode = ultraTree.SelectedNodes[0] as MethodTreeNode;
            if (methodNode != null)
            {
               try
               {
                  Registry.Project.RemoveMethod(methodNode.Text);
               }
               catch (CodeGenException)
               {
                  MessageBox.Show(m_parentForm, Properties.Resources.Exception_CanNotRemoveProcedureFromProjectAsItIsLinked, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
               }
            }
         }
      }

      /// <summary>
      /// Runs on every idle: flattens the tree starting from the root and paints methods the
      /// project reports as empty with the Info background, others with the Window background.
      /// </summary>
      private void UpdateNodeState()
      {
         if (Registry.Project != null)
         {
            List<UltraTreeNode> list = new List<UltraTreeNode>();
            Traverse(ultraTree.Nodes[0], list);

            foreach (UltraTreeNode item in list)
            {
               MethodTreeNode methodNode = item as MethodTreeNode;
               if (methodNode != null)
               {
                  if (Registry.Project.IsMethodEmpty(methodNode.Text))
                  {
                     methodNode.Override.NodeAppearance.BackColor = SystemColors.Info;
                  }
                  else
                  {
                     methodNode.Override.NodeAppearance.BackColor = SystemColors.Window;
                  }
               }
            }
         }
      }

      /// <summary>
      /// Pre-order depth-first walk: a node is added before its children, giving for example
      /// project, event group, its events, procedure group, its procedures.
      /// </summary>
      private void Traverse(UltraTreeNode current, List<UltraTreeNode> list)
      {
         if (current != null)
         {
            list.Add(current);
            foreach (UltraTreeNode item in current.Nodes)
            {
               Traverse(item, list);
            }
         }
      }

      private void ShowProjectNotes()
      {
         if (m_parentForm != null)
         {
            m_parentForm.ShowProjectNotes();
         }
      }

      /// <summary>
      /// The tree is cleared and handlers removed while Registry.Project still refers to the
      /// outgoing project, which is why this hooks the before-unregister event.
      /// </summary>
      private void Registry_BeforeProjectUnregistered(object sender, EventArgs e)
      {
         ClearMethods();

         if (Registry.Project != null)
         {
            Registry.Project.EventListChanged -= Project_EventListChanged;
            Registry.Project.ProcedureListChanged -= Project_ProcedureListChanged;
            Registry.Project.ProjectNameChanged -= Project_ProjectNameChanged;
         }
      }

      /// <summary>
      /// Subscribes before building, so list or name changes made after registration trigger a
      /// rebuild or relabel.
      /// </summary>
      private void Registry_ProjectRegistered(object sender, EventArgs e)
      {
         if (Registry.Project != null)
         {
            Registry.Project.EventListChanged += Project_EventListChanged;
            Registry.Project.ProcedureListChanged += Project_ProcedureListChanged;
            Registry.Project.ProjectNameChanged += Project_ProjectNameChanged;

            LoadMethods();
         }
      }

      /// <summary>
      /// Idle polling keeps tool enabling and empty-method tinting current without tracking every
      /// selection or edit event.
      /// </summary>
      private void Application_Idle(object sender, EventArgs e)
      {
         UpdateToolbarState();
         UpdateNodeState();
      }

      #region Events handlers
      private void ProjectExplorer_Load(object sender, System.EventArgs e)
      {
         // The creation filter is installed once the control loads.
         ultraTree.CreationFilter = new ToolTipItemCreationFilter();
      }

      private void Project_ProcedureListChanged(object sender, EventArgs e)
      {
         LoadMethods();
      }

      private void Project_EventListChanged(object sender, EventArgs e)
      {
         LoadMethods();
      }

      /// <summary>
      /// Only the root text changes; child nodes and expansion state are kept.
      /// </summary>
      private void Project_ProjectNameChanged(object sender, EventArgs e)
      {
         if ((Registry.Project != null) && (m_projectParentNode != null))
         {
            m_projectParentNode.Text = Registry.Project.ProjectName;
         }
      }

      /// <summary>
      /// Group nodes switch to image 1 when expanded; the comparison ignores case, and the project
      /// node's tag and method nodes' missing tag leave them unchanged.
      /// </summary>
      private void ultraTree_AfterExpand(object sender, NodeEventArgs e)
      {
         string tagValue = e.TreeNode.Tag as string;
         if ((tagValue != null) && (string.Compare(tagValue, "methodType", true) == 0))
         {
            e.TreeNode.Override.NodeAppearance.Image = 1;
         }
      }

      /// <summary>
      /// Restores the collapsed-group image 0 that LoadMethods gives group nodes.
      /// </summary>
      private void ultraTree_AfterCollapse(object sender, NodeEventArgs e)
      {
         string tagValue = e.TreeNode.Tag as string;
         if ((tagValue != null) && (string.Compare(tagValue, "methodType", true) == 0))
         {
            e.TreeNode.Override.NodeAppearance.Image = 0;
         }
      }

      /// <summary>
      /// Dispatches on tool key, so toolbar and context-menu instances of a tool share a case; the
      /// Add Procedure key is captioned Add New Built-In Item.
      /// </summary>
      private void ultraToolbarsManager1_ToolClick(object sender, ToolClickEventArgs e)
      {
         switch (e.Tool.Key)
         {
            case "Collapse All":
               ultraTree.CollapseAll();
               break;

            case "Expand All":
               ultraTree.ExpandAll();
               break;

            case "Properties":
               ShowProjectProperties();
               break;

            case "Remove":
               RemoveCurrentMethodFromProject();
               break;

            case "Add Procedure":
               AddBuiltInItem(IRiteMethod.MethodType.IRiteProcedure);
               break;

            case "Add New User Procedure":
               AddUserProcedure();
               break;

            case "Project Notes":
               ShowProjectNotes();
               break;
         }
      }

      private void ultraTree_DoubleClick(object sender, EventArgs e)
      {
         // Only a method node opens anything; double-clicking the project or a group node does
         // nothing here.
         if (ultraTree.SelectedNodes.Count > 0)
         {
            MethodTreeNode methodNode = ultraTree.SelectedNodes[0] as MethodTreeNode;
            if ((methodNode != null) && (m_parentForm != null))
            {
               m_parentForm.OpenMethod(methodNode.Text, methodNode.MethodType);
            }
         }
      }
      #endregion

      /// <summary>
      /// A null name clears the selection; a name with no matching method node leaves the current
      /// selection as it is. The cast skips non-method nodes whose key happens to match.
      /// </summary>
      public void SetCurrentMethod(string methodName)
      {
         if (methodName != null)
         {
            MethodTreeNode node = ultraTree.GetNodeByKey(methodName) as MethodTreeNode;
            if (node != null)
            {
               node.Selected = true;
            }
         }
         else
         {
            ultraTree.SelectedNodes.Clear();
         }
      }

      /// <summary>
      /// Must be assigned for the properties, notes and open-method actions to reach the host form.
      /// </summary>
      public MainForm MainForm
      {
         get { return m_parentForm; }
         set { m_parentForm = value; }
      }
   }
}
