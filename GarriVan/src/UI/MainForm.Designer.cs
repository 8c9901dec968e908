using Infragistics.Win.UltraWinToolbars;

namespace GarriVan.UI
{
    public partial class MainForm
    {
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.UltraWinToolbars.PopupMenuTool fileMenu = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("FileMenu");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool viewMenu = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("ViewMenu");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool projectMenu = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Project");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool toolsMenu = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("ToolsMenu");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool helpMenu = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Help");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool recentProjectsMenu = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Recent Projects");
            Infragistics.Win.UltraWinToolbars.UltraToolbar mainMenuBar = new Infragistics.Win.UltraWinToolbars.UltraToolbar("MainMenu");
            Infragistics.Win.UltraWinToolbars.UltraToolbar standardToolbar = new Infragistics.Win.UltraWinToolbars.UltraToolbar("Standard");
            Infragistics.Win.UltraWinStatusBar.UltraStatusPanel ultraStatusPanel1 = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
            Infragistics.Win.UltraWinStatusBar.UltraStatusPanel ultraStatusPanel2 = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.ultraTabbedMdiManager1 = new Infragistics.Win.UltraWinTabbedMdi.UltraTabbedMdiManager(this.components);
            this.ultraToolbarsManager1 = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
            this._MainForm_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._MainForm_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._MainForm_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._MainForm_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this.ultraDockManager1 = new Infragistics.Win.UltraWinDock.UltraDockManager(this.components);
            this._MainFormUnpinnedTabAreaLeft = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._MainFormUnpinnedTabAreaRight = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._MainFormUnpinnedTabAreaTop = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._MainFormUnpinnedTabAreaBottom = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._MainFormAutoHideControl = new Infragistics.Win.UltraWinDock.AutoHideControl();
            this.windowDockingArea1 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
            this.windowDockingArea2 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
            this.windowDockingArea3 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
            this.windowDockingArea5 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
            this.windowDockingArea6 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
            this.windowDockingArea7 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
            this.windowDockingArea8 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
            this.dockableWindow1 = new Infragistics.Win.UltraWinDock.DockableWindow();
            this.dockableWindow2 = new Infragistics.Win.UltraWinDock.DockableWindow();
            this.dockableWindow3 = new Infragistics.Win.UltraWinDock.DockableWindow();
            this.dockableWindow4 = new Infragistics.Win.UltraWinDock.DockableWindow();
            this.dockableWindow5 = new Infragistics.Win.UltraWinDock.DockableWindow();
            this.dockableWindow6 = new Infragistics.Win.UltraWinDock.DockableWindow();
            this.dockableWindow7 = new Infragistics.Win.UltraWinDock.DockableWindow();
            this.toolbox = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBar();
            this.toolboxImageList = new System.Windows.Forms.ImageList(this.components);
            this.projectExplorer = new GarriVan.UI.ProjectExplorer();
            this.eventBrowser = new GarriVan.UI.EventBrowser();
            this.properties = new GarriVan.UI.CustomProperties();
            this.nodeComments = new System.Windows.Forms.TextBox();
            this.taskListView = new System.Windows.Forms.ListView();
            this.descriptionHeader = new System.Windows.Forms.ColumnHeader();
            this.dueDateHeader = new System.Windows.Forms.ColumnHeader();
            this.completedHeader = new System.Windows.Forms.ColumnHeader();
            this.taskListImageList = new System.Windows.Forms.ImageList(this.components);
            this.outputListView = new System.Windows.Forms.ListView();
            this.outputLineHeader = new System.Windows.Forms.ColumnHeader();
            this.dockImageList = new System.Windows.Forms.ImageList(this.components);
            this.ultraStatusBar1 = new Infragistics.Win.UltraWinStatusBar.UltraStatusBar();
            this.printDialog = new System.Windows.Forms.PrintDialog();
            ((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager1)).BeginInit();
            this.SuspendLayout();
            // 
            // MainForm (an MDI container before the tabbed MDI manager takes its MDI area)
            // 
            this.IsMdiContainer = true;
            // 
            // ultraTabbedMdiManager1
            // 
            this.ultraTabbedMdiManager1.MdiParent = this;
            this.ultraTabbedMdiManager1.TabDisplayed += new Infragistics.Win.UltraWinTabbedMdi.MdiTabEventHandler(this.ultraTabbedMdiManager1_TabDisplayed);
            this.ultraTabbedMdiManager1.TabMoved += new Infragistics.Win.UltraWinTabbedMdi.MdiTabEventHandler(this.ultraTabbedMdiManager1_TabMoved);
            this.ultraTabbedMdiManager1.TabClosed += new Infragistics.Win.UltraWinTabbedMdi.MdiTabEventHandler(this.ultraTabbedMdiManager1_TabClosed);
            // 
            // ultraToolbarsManager1: the menus and the tool bar show instances of the tools below,
            // which hold the captions; the keys are the ones ToolClick and UpdateToolbarState use.
            // 
            this.ultraToolbarsManager1.DesignerFlags = 1;
            this.ultraToolbarsManager1.DockWithinContainer = this;
            this.ultraToolbarsManager1.ShowFullMenusDelay = 500;
            this.ultraToolbarsManager1.Style = Infragistics.Win.UltraWinToolbars.ToolbarStyle.Office2003;
            fileMenu.SharedProps.Caption = "&File";
            fileMenu.Tools.AddRange(new ToolBase[] {
                new ButtonTool("NewProject"),
                new ButtonTool("OpenProject"),
                new ButtonTool("Close Project"),
                new ButtonTool("Save") { InstanceProps = { IsFirstInGroup = true } },
                new ButtonTool("SaveAs"),
                new ButtonTool("Page Setup") { InstanceProps = { IsFirstInGroup = true } },
                new ButtonTool("Print Preview"),
                new ButtonTool("Print"),
                new PopupMenuTool("Recent Projects") { InstanceProps = { IsFirstInGroup = true } },
                new ButtonTool("Exit") { InstanceProps = { IsFirstInGroup = true } }});
            viewMenu.SharedProps.Caption = "&View";
            viewMenu.Tools.AddRange(new ToolBase[] {
                new ButtonTool("Start Page"),
                new ButtonTool("Toolbox") { InstanceProps = { IsFirstInGroup = true } },
                new ButtonTool("Project Explorer"),
                new ButtonTool("Event Explorer"),
                new ButtonTool("Properties"),
                new ButtonTool("Comments"),
                new ButtonTool("Task List"),
                new ButtonTool("Output"),
                new ButtonTool("New Horizontal Tab Group") { InstanceProps = { IsFirstInGroup = true } },
                new ButtonTool("New Vertical Tab Group"),
                new ButtonTool("Move to Previous Tab Group"),
                new ButtonTool("Move to Next Tab Group")});
            projectMenu.SharedProps.Caption = "&Project";
            projectMenu.Tools.AddRange(new ToolBase[] {
                new ButtonTool("Project Properties"),
                new ButtonTool("Project Notes"),
                new ButtonTool("Compile") { InstanceProps = { IsFirstInGroup = true } },
                new ButtonTool("Send To Indicator"),
                new ButtonTool("Add Task") { InstanceProps = { IsFirstInGroup = true } },
                new ButtonTool("Edit Task"),
                new ButtonTool("Remove Task")});
            toolsMenu.SharedProps.Caption = "&Tools";
            toolsMenu.Tools.AddRange(new ToolBase[] {
                new ButtonTool("Options"),
                new ButtonTool("Reset Toolbars") { InstanceProps = { IsFirstInGroup = true } },
                new ButtonTool("Reset Window Locations")});
            helpMenu.SharedProps.Caption = "&Help";
            helpMenu.Tools.AddRange(new ToolBase[] {
                new ButtonTool("Contents"),
                new ButtonTool("Search"),
                new ButtonTool("Index"),
                new ButtonTool("Search for Updates") { InstanceProps = { IsFirstInGroup = true } },
                new ButtonTool("About") { InstanceProps = { IsFirstInGroup = true } }});
            recentProjectsMenu.SharedProps.Caption = "Recent &Projects";
            this.ultraToolbarsManager1.Tools.AddRange(new ToolBase[] {
                fileMenu, viewMenu, projectMenu, toolsMenu, helpMenu, recentProjectsMenu,
                new ButtonTool("NewProject") { SharedProps = { Caption = "&New Project", Shortcut = System.Windows.Forms.Shortcut.CtrlN } },
                new ButtonTool("OpenProject") { SharedProps = { Caption = "&Open Project...", Shortcut = System.Windows.Forms.Shortcut.CtrlO } },
                new ButtonTool("Close Project") { SharedProps = { Caption = "&Close Project" } },
                new ButtonTool("Save") { SharedProps = { Caption = "&Save", Shortcut = System.Windows.Forms.Shortcut.CtrlS } },
                new ButtonTool("SaveAs") { SharedProps = { Caption = "Save &As..." } },
                new ButtonTool("Page Setup") { SharedProps = { Caption = "Page Set&up..." } },
                new ButtonTool("Print Preview") { SharedProps = { Caption = "Print Pre&view" } },
                new ButtonTool("Print") { SharedProps = { Caption = "&Print...", Shortcut = System.Windows.Forms.Shortcut.CtrlP } },
                new ButtonTool("Exit") { SharedProps = { Caption = "E&xit" } },
                new ButtonTool("Start Page") { SharedProps = { Caption = "&Start Page" } },
                new ButtonTool("Toolbox") { SharedProps = { Caption = "Toolbo&x" } },
                new ButtonTool("Project Explorer") { SharedProps = { Caption = "&Project Explorer" } },
                new ButtonTool("Event Explorer") { SharedProps = { Caption = "&Event Explorer" } },
                new ButtonTool("Properties") { SharedProps = { Caption = "P&roperties" } },
                new ButtonTool("Comments") { SharedProps = { Caption = "&Comments" } },
                new ButtonTool("Task List") { SharedProps = { Caption = "&Task List" } },
                new ButtonTool("Output") { SharedProps = { Caption = "&Output" } },
                new ButtonTool("New Horizontal Tab Group") { SharedProps = { Caption = "New Hori&zontal Tab Group" } },
                new ButtonTool("New Vertical Tab Group") { SharedProps = { Caption = "New &Vertical Tab Group" } },
                new ButtonTool("Move to Previous Tab Group") { SharedProps = { Caption = "Move to P&revious Tab Group" } },
                new ButtonTool("Move to Next Tab Group") { SharedProps = { Caption = "Move to Ne&xt Tab Group" } },
                new ButtonTool("Project Properties") { SharedProps = { Caption = "Project &Properties..." } },
                new ButtonTool("Project Notes") { SharedProps = { Caption = "Project &Notes" } },
                new ButtonTool("Compile") { SharedProps = { Caption = "&Compile" } },
                new ButtonTool("Send To Indicator") { SharedProps = { Caption = "Send To &Indicator" } },
                new ButtonTool("Add Task") { SharedProps = { Caption = "&Add Task..." } },
                new ButtonTool("Edit Task") { SharedProps = { Caption = "&Edit Task..." } },
                new ButtonTool("Remove Task") { SharedProps = { Caption = "&Remove Task" } },
                new ButtonTool("Options") { SharedProps = { Caption = "&Options..." } },
                new ButtonTool("Reset Toolbars") { SharedProps = { Caption = "Reset &Toolbars" } },
                new ButtonTool("Reset Window Locations") { SharedProps = { Caption = "Reset &Window Locations" } },
                new ButtonTool("Contents") { SharedProps = { Caption = "&Contents", Shortcut = System.Windows.Forms.Shortcut.F1 } },
                new ButtonTool("Search") { SharedProps = { Caption = "&Search" } },
                new ButtonTool("Index") { SharedProps = { Caption = "&Index" } },
                new ButtonTool("Search for Updates") { SharedProps = { Caption = "Search for &Updates" } },
                new ButtonTool("About") { SharedProps = { Caption = "&About..." } }});
            mainMenuBar.DockedRow = 0;
            mainMenuBar.IsMainMenuBar = true;
            mainMenuBar.Text = "Menu Bar";
            mainMenuBar.Tools.AddRange(new ToolBase[] {
                new PopupMenuTool("FileMenu"),
                new PopupMenuTool("ViewMenu"),
                new PopupMenuTool("Project"),
                new PopupMenuTool("ToolsMenu"),
                new PopupMenuTool("Help")});
            standardToolbar.DockedRow = 1;
            standardToolbar.Text = "Standard";
            standardToolbar.Tools.AddRange(new ToolBase[] {
                new ButtonTool("NewProject"),
                new ButtonTool("OpenProject"),
                new ButtonTool("Save"),
                new ButtonTool("Print") { InstanceProps = { IsFirstInGroup = true } },
                new ButtonTool("Print Preview"),
                new ButtonTool("Compile") { InstanceProps = { IsFirstInGroup = true } },
                new ButtonTool("Send To Indicator")});
            this.ultraToolbarsManager1.Toolbars.AddRange(new UltraToolbar[] { mainMenuBar, standardToolbar });
            this.ultraToolbarsManager1.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this.ultraToolbarsManager1_ToolClick);
            // 
            // _MainForm_Toolbars_Dock_Area_Left, _Right, _Top, _Bottom
            // 
            this._MainForm_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
            this._MainForm_Toolbars_Dock_Area_Left.Name = "_MainForm_Toolbars_Dock_Area_Left";
            this._MainForm_Toolbars_Dock_Area_Left.ToolbarsManager = this.ultraToolbarsManager1;
            this._MainForm_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
            this._MainForm_Toolbars_Dock_Area_Right.Name = "_MainForm_Toolbars_Dock_Area_Right";
            this._MainForm_Toolbars_Dock_Area_Right.ToolbarsManager = this.ultraToolbarsManager1;
            this._MainForm_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
            this._MainForm_Toolbars_Dock_Area_Top.Name = "_MainForm_Toolbars_Dock_Area_Top";
            this._MainForm_Toolbars_Dock_Area_Top.ToolbarsManager = this.ultraToolbarsManager1;
            this._MainForm_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
            this._MainForm_Toolbars_Dock_Area_Bottom.Name = "_MainForm_Toolbars_Dock_Area_Bottom";
            this._MainForm_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.ultraToolbarsManager1;
            // 
            // ultraDockManager1: the left area holds the toolbox; the right area the project
            // explorer, event explorer and properties; the bottom area the task list, the output
            // and the comments. The other areas hold no pane.
            // 
            this.ultraDockManager1.HostControl = this;
            this.ultraDockManager1.PaneDeactivate += new Infragistics.Win.UltraWinDock.ControlPaneEventHandler(this.ultraDockManager1_PaneDeactivate);
            this._MainFormUnpinnedTabAreaLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this._MainFormUnpinnedTabAreaRight.Dock = System.Windows.Forms.DockStyle.Right;
            this._MainFormUnpinnedTabAreaTop.Dock = System.Windows.Forms.DockStyle.Top;
            this._MainFormUnpinnedTabAreaBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.windowDockingArea1.Controls.Add(this.dockableWindow1);
            this.windowDockingArea1.Dock = System.Windows.Forms.DockStyle.Left;
            this.windowDockingArea1.Name = "windowDockingArea1";
            this.windowDockingArea1.Size = new System.Drawing.Size(200, 600);
            this.windowDockingArea2.Controls.Add(this.dockableWindow2);
            this.windowDockingArea2.Controls.Add(this.dockableWindow3);
            this.windowDockingArea2.Controls.Add(this.dockableWindow4);
            this.windowDockingArea2.Dock = System.Windows.Forms.DockStyle.Right;
            this.windowDockingArea2.Name = "windowDockingArea2";
            this.windowDockingArea2.Size = new System.Drawing.Size(250, 600);
            this.windowDockingArea3.Controls.Add(this.dockableWindow6);
            this.windowDockingArea3.Controls.Add(this.dockableWindow7);
            this.windowDockingArea3.Controls.Add(this.dockableWindow5);
            this.windowDockingArea3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.windowDockingArea3.Name = "windowDockingArea3";
            this.windowDockingArea3.Size = new System.Drawing.Size(800, 150);
            this.dockableWindow1.Controls.Add(this.toolbox);
            this.dockableWindow1.Text = "Toolbox";
            this.dockableWindow2.Controls.Add(this.projectExplorer);
            this.dockableWindow2.Text = "Project Explorer";
            this.dockableWindow3.Controls.Add(this.eventBrowser);
            this.dockableWindow3.Text = "Event Explorer";
            this.dockableWindow4.Controls.Add(this.properties);
            this.dockableWindow4.Text = "Properties";
            this.dockableWindow5.Controls.Add(this.nodeComments);
            this.dockableWindow5.Text = "Comments";
            this.dockableWindow6.Controls.Add(this.taskListView);
            this.dockableWindow6.Text = "Task List";
            this.dockableWindow7.Controls.Add(this.outputListView);
            this.dockableWindow7.Text = "Output";
            // 
            // toolbox
            // 
            this.toolbox.ImageListSmall = this.toolboxImageList;
            this.toolbox.Name = "toolbox";
            this.toolbox.ItemDoubleClick += new Infragistics.Win.UltraWinExplorerBar.ItemEventHandler(this.toolbox_ItemDoubleClick);
            this.toolbox.ItemDragging += new Infragistics.Win.UltraWinExplorerBar.CancelableItemEventHandler(this.toolbox_ItemDragging);
            this.toolbox.QueryContinueDrag += new System.Windows.Forms.QueryContinueDragEventHandler(this.toolbox_QueryContinueDrag);
            this.toolbox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.toolbox_MouseMove);
            // 
            // toolboxImageList: the Decision, Process and DataOutput items use images 7, 8 and 9
            // 
            this.toolboxImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("toolboxImageList.ImageStream")));
            this.toolboxImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // projectExplorer, eventBrowser, properties, nodeComments
            // 
            this.projectExplorer.Name = "projectExplorer";
            this.eventBrowser.Name = "eventBrowser";
            this.properties.Name = "properties";
            this.nodeComments.AcceptsReturn = true;
            this.nodeComments.Multiline = true;
            this.nodeComments.Name = "nodeComments";
            this.nodeComments.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            // 
            // taskListView: image 0 marks a task, image 1 the selected one
            // 
            this.descriptionHeader.Text = "Description";
            this.descriptionHeader.Width = 200;
            this.dueDateHeader.Text = "Due Date";
            this.dueDateHeader.Width = 80;
            this.completedHeader.Text = "Completed";
            this.completedHeader.Width = 70;
            this.taskListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                this.descriptionHeader,
                this.dueDateHeader,
                this.completedHeader});
            this.taskListView.FullRowSelect = true;
            this.taskListView.HideSelection = false;
            this.taskListView.MultiSelect = false;
            this.taskListView.Name = "taskListView";
            this.taskListView.SmallImageList = this.taskListImageList;
            this.taskListView.View = System.Windows.Forms.View.Details;
            this.taskListView.SelectedIndexChanged += new System.EventHandler(this.taskListView_SelectedIndexChanged);
            this.taskListView.Leave += new System.EventHandler(this.taskListView_Leave);
            this.taskListImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("taskListImageList.ImageStream")));
            this.taskListImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // outputListView
            // 
            this.outputLineHeader.Text = "Output";
            this.outputLineHeader.Width = 1000;
            this.outputListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                this.outputLineHeader});
            this.outputListView.FullRowSelect = true;
            this.outputListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.outputListView.Name = "outputListView";
            this.outputListView.View = System.Windows.Forms.View.Details;
            // 
            // ultraStatusBar1: panel 0 shows messages, panel 1 the progress (hidden at width 0)
            // 
            ultraStatusPanel1.SizingMode = Infragistics.Win.UltraWinStatusBar.PanelSizingMode.Spring;
            ultraStatusPanel2.Style = Infragistics.Win.UltraWinStatusBar.PanelStyle.Progress;
            ultraStatusPanel2.Width = 0;
            this.ultraStatusBar1.Name = "ultraStatusBar1";
            this.ultraStatusBar1.Panels.Add(ultraStatusPanel1);
            this.ultraStatusBar1.Panels.Add(ultraStatusPanel2);
            // 
            // printDialog
            // 
            this.printDialog.UseEXDialog = true;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1024, 740);
            this.Controls.Add(this.windowDockingArea1);
            this.Controls.Add(this.windowDockingArea2);
            this.Controls.Add(this.windowDockingArea3);
            this.Controls.Add(this._MainFormAutoHideControl);
            this.Controls.Add(this._MainFormUnpinnedTabAreaLeft);
            this.Controls.Add(this._MainFormUnpinnedTabAreaRight);
            this.Controls.Add(this._MainFormUnpinnedTabAreaTop);
            this.Controls.Add(this._MainFormUnpinnedTabAreaBottom);
            this.Controls.Add(this.ultraStatusBar1);
            this.Controls.Add(this._MainForm_Toolbars_Dock_Area_Left);
            this.Controls.Add(this._MainForm_Toolbars_Dock_Area_Right);
            this.Controls.Add(this._MainForm_Toolbars_Dock_Area_Bottom);
            this.Controls.Add(this._MainForm_Toolbars_Dock_Area_Top);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "GarriVan";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.MdiChildActivate += new System.EventHandler(this.MainForm_MdiChildActivate);
            ((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager1)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
