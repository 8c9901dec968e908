/*
 * Private helpers of the main window that keep its toolbars, toolbox, tab-group commands and
 * status bar in step with the open project and the active MDI child, and that carry out project,
 * task, compile, download and layout actions. Most actions read the current project from
 * Registry.Project and then refresh the window through UpdateFormTitle, LoadTaskList or
 * LoadRecentFiles. Compile starts an asynchronous CompilerHelper whose progress messages fill the
 * output list. SendCodeToIndicator reads the compiled .cod file and sends it one line at a time
 * over a driver that CreateIndicatorCommunications builds from the saved settings. Docking and
 * toolbar layouts are saved to and restored from files, or from in-memory streams held by the
 * form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;
using Lassalle.Flow;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win;
using System.Security;
using System.Security.Principal;
using System.Security.Permissions;
using GarriVan.UI.Toolbox;
using Infragistics.Win.UltraWinTabbedMdi;
using Infragistics.Win.UltraWinStatusBar;
using GarriVan.Communications;
using System.Diagnostics;
using System.Threading;
using GarriVan.Properties;
using Infragistics.Shared;
using Lassalle.Flow.Layout.Tree;
using Infragistics.Win.Printing;

namespace GarriVan.UI
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Builds the item through ToolboxItemFactory and adds it to the group before returning it,
        /// so the caller gets back the same item the group already holds and can go on configuring
        /// it.
        /// </summary>
        private UltraExplorerBarItem CreateToolboxItem(string text, UltraExplorerBarGroup group, ToolboxItemType itemType, Type commandNodeType)
        {
            ToolboxItem item = ToolboxItemFactory.Create(itemType, text, commandNodeType);
            group.Items.Add(item);

            return item;
        }

        #region Private Methods

        /// <summary>
        /// Recomputes each command's enabled state from three inputs: whether a project is open,
        /// the type of the active MDI child and whether a task row is selected. It has to be called
        /// again whenever any of these changes. Remove Task and Edit Task also need a selection
        /// because both act on the first selected row.
        /// </summary>
        private void UpdateToolbarState()
        {
            this.ultraToolbarsManager1.Tools["Save"].SharedProps.Enabled = Registry.Project != null;
            this.ultraToolbarsManager1.Tools["SaveAs"].SharedProps.Enabled = Registry.Project != null;
            this.ultraToolbarsManager1.Tools["Close Project"].SharedProps.Enabled = Registry.Project != null;
            // Printing is offered only for chart editors (ChildForm) and project notes, the two
            // child types that PrintPreview handles.
            this.ultraToolbarsManager1.Tools["Print Preview"].SharedProps.Enabled = this.ActiveMdiChild != null && (this.ActiveMdiChild is ChildForm || this.ActiveMdiChild is ProjectNotesForm);
            this.ultraToolbarsManager1.Tools["Print"].SharedProps.Enabled = this.ActiveMdiChild != null && (this.ActiveMdiChild is ChildForm || this.ActiveMdiChild is ProjectNotesForm);
            this.ultraToolbarsManager1.Tools["Add Task"].SharedProps.Enabled = Registry.Project != null;
            this.ultraToolbarsManager1.Tools["Remove Task"].SharedProps.Enabled = Registry.Project != null && this.taskListView.SelectedItems.Count > 0;
            this.ultraToolbarsManager1.Tools["Edit Task"].SharedProps.Enabled = Registry.Project != null && this.taskListView.SelectedItems.Count > 0;
            this.ultraToolbarsManager1.Tools["Project"].SharedProps.Enabled = Registry.Project != null;
            this.ultraToolbarsManager1.Tools["Project Properties"].SharedProps.Enabled = Registry.Project != null;
            this.ultraToolbarsManager1.Tools["Compile"].SharedProps.Enabled = Registry.Project != null;
            this.ultraToolbarsManager1.Tools["Send To Indicator"].SharedProps.Enabled = Registry.Project != null;
            // Search for Updates is always enabled on the Windows NT family from major version 6
            // up. On major version 5 it is enabled only for a member of the Administrators role.
            // On any other platform it is enabled.
            if (System.Environment.OSVersion.Platform == PlatformID.Win32NT && System.Environment.OSVersion.Version.Major >= 5)
            {
                if (System.Environment.OSVersion.Version.Major >= 6)
                {
                    this.ultraToolbarsManager1.Tools["Search for Updates"].SharedProps.Enabled = true;
                }
                else
                {
                    this.ultraToolbarsManager1.Tools["Search for Updates"].SharedProps.AppearancesSmall.Appearance.Image = null;

                    // The ControlPrincipal demand comes before SetPrincipalPolicy. If the demand
                    // throws a SecurityException, the catch disables the command and logs the
                    // exception instead of letting it escape.
                    SecurityPermission permission = new SecurityPermission(SecurityPermissionFlag.ControlPrincipal);
                    try
                    {
                        permission.Demand();
                        AppDomain.CurrentDomain.SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);
                        // The cast depends on the WindowsPrincipal policy set on the line above,
                        // which makes the thread's principal a WindowsPrincipal so its role can be
                        // queried.
                        WindowsPrincipal principal = (WindowsPrincipal)System.Threading.Thread.CurrentPrincipal;
                        this.ultraToolbarsManager1.Tools["Search for Updates"].SharedProps.Enabled = principal.IsInRole(WindowsBuiltInRole.Administrator);
                    }
                    catch (SecurityException ex)
                    {
                        this.ultraToolbarsManager1.Tools["Search for Updates"].SharedProps.Enabled = false;
                        App.TraceSource.TraceEvent(TraceEventType.Critical, 1, ex.ToString());
                    }
                }
            }
            else
            {
                this.ultraToolbarsManager1.Tools["Search for Updates"].SharedProps.Enabled = true;
            }
        }

        /// <summary>
        /// Points the project explorer and event browser at the method shown in the active chart
        /// editor. With no active child both are cleared with null. With an active child of another
        /// type, such as the start page or notes, neither is changed and both keep the previous
        /// method.
        /// </summary>
        private void UpdateMethodExplorers()
        {
            if (this.ActiveMdiChild != null)
            {
                ChildForm child = this.ActiveMdiChild as ChildForm;
                if (child != null)
                {
                    this.projectExplorer.SetCurrentMethod(child.MethodName);
                    this.eventBrowser.SetCurrentMethod(child.MethodName);
                }
            }
            else
            {
                this.projectExplorer.SetCurrentMethod(null);
                this.eventBrowser.SetCurrentMethod(null);
            }
        }

        /// <summary>
        /// New tab groups are offered only while the tabbed MDI manager is enabled, can create a
        /// group and holds at most one group, so the window never goes past two groups. Each of the
        /// four commands is hidden as well as disabled when it is not available.
        /// </summary>
        private void UpdateMoveButtonState()
        {
            bool enabled = this.ultraTabbedMdiManager1.Enabled;
            bool allowCreation = enabled && this.ultraTabbedMdiManager1.CanCreateNewGroup;
            if (this.ultraTabbedMdiManager1.TabGroups.Count > 1)
            {
                allowCreation = false;
            }

            this.ultraToolbarsManager1.Tools["New Horizontal Tab Group"].SharedProps.Enabled = allowCreation;
            this.ultraToolbarsManager1.Tools["New Vertical Tab Group"].SharedProps.Enabled = allowCreation;


            MdiTab tab = this.ultraTabbedMdiManager1.ActiveTab;
            bool enableMoveNext = enabled;
            bool enableMovePrevious = enabled;
            // The move commands follow the active tab's group index. For example, with two groups
            // and the active tab in group 0, Next is enabled (0 < 1) and Previous is not (0 > 0 is
            // false).
            if (tab != null && tab.TabGroup != null)
            {
                enableMoveNext = tab.TabGroup.Index < this.ultraTabbedMdiManager1.TabGroups.Count - 1;
                enableMovePrevious = tab.TabGroup.Index > 0;
            }
            else
            {
                // With no active tab, or a tab not in a group, neither move command applies.
                enableMoveNext = enableMovePrevious = false;
            }
            this.ultraToolbarsManager1.Tools["Move to Previous Tab Group"].SharedProps.Enabled = enableMovePrevious;
            this.ultraToolbarsManager1.Tools["Move to Next Tab Group"].SharedProps.Enabled = enableMoveNext;

            this.ultraToolbarsManager1.Tools["New Horizontal Tab Group"].SharedProps.Visible = allowCreation;
            this.ultraToolbarsManager1.Tools["New Vertical Tab Group"].SharedProps.Visible = allowCreation;
            this.ultraToolbarsManager1.Tools["Move to Previous Tab Group"].SharedProps.Visible = enableMovePrevious;
            this.ultraToolbarsManager1.Tools["Move to Next Tab Group"].SharedProps.Visible = enableMoveNext;
        }

        /// <summary>
        /// Enables or disables two toolbox items, the user-procedure call and the loop, according
        /// to the method in the active chart editor. Both are enabled in any event, and in a
        /// procedure only when its name is "Startup" compared without case. Any other method type
        /// disables them. When the active child is not a ChildForm, both items keep their current
        /// state. The finally block makes sure the exit trace is written even if something throws.
        /// </summary>
        private void UpdateToolboxState()
        {
            App.TraceSource.TraceEvent(TraceEventType.Verbose, 1, "Entering MainForm.UpdateToolboxState");
            try
            {
                if (ActiveMdiChild == null)
                {
                    App.TraceSource.TraceEvent(TraceEventType.Verbose, 1, "MainForm.UpdateToolboxState:ActiveMdiChild was equal to null");
                }
                else
                {
                    App.TraceSource.TraceEvent(TraceEventType.Verbose, 1, "MainForm.UpdateToolboxState:" + this.ActiveMdiChild.GetType().Name);
                }

                ChildForm child = this.ActiveMdiChild as ChildForm;
                if (child != null)
                {
                    // An item that is not in the toolbox is skipped rather than treated as an
                    // error.
                    UltraExplorerBarItem item = this.toolbox.GetItemByKey(Resources.SystemSupportCallUserProcedure);
                    if (item != null)
                    {
                        switch (child.MethodType)
                        {
                            case IRiteMethod.MethodType.IRiteProcedure:
                                // The third argument makes the comparison ignore case, so
                                // "startup" and "STARTUP" also enable the item.
                                if (string.Compare(child.MethodName, "Startup", true) == 0)
                                {
                                    item.Settings.Enabled = DefaultableBoolean.True;
                                }
                                else
                                {
                                    item.Settings.Enabled = DefaultableBoolean.False;
                                }
                                break;
                            case IRiteMethod.MethodType.IRiteEvent:
                                item.Settings.Enabled = DefaultableBoolean.True;
                                break;
                            default:
                                item.Settings.Enabled = DefaultableBoolean.False;
                                break;
                        }
                    }

                    // The loop item follows exactly the same rule as the user-procedure item
                    // above.
                    item = this.toolbox.GetItemByKey(Resources.SystemSupportLoop);
                    if (item != null)
                    {
                        switch (child.MethodType)
                        {
                            case IRiteMethod.MethodType.IRiteProcedure:
                                if (string.Compare(child.MethodName, "Startup", true) == 0)
                                {
                                    item.Settings.Enabled = DefaultableBoolean.True;
                                }
                                else
                                {
                                    item.Settings.Enabled = DefaultableBoolean.False;
                                }
                                break;
                            case IRiteMethod.MethodType.IRiteEvent:
                                item.Settings.Enabled = DefaultableBoolean.True;
                                break;
                            default:
                                item.Settings.Enabled = DefaultableBoolean.False;
                                break;
                        }
                    }
                }
                else
                {
                    App.TraceSource.TraceEvent(TraceEventType.Verbose, 1, "MainForm.UpdateToolboxState:childForm was equal to null");
                }
            }
            finally
            {
                App.TraceSource.TraceEvent(TraceEventType.Verbose, 1, "Exiting MainForm.UpdateToolboxState");
            }
        }

        /// <summary>
        /// The comments box is enabled only while it has at least one data binding, so with no
        /// bound node it cannot be edited.
        /// </summary>
        private void UpdateNodeCommentsEnabledState()
        {
            this.nodeComments.Enabled = this.nodeComments.DataBindings.Count > 0;
        }

        /// <summary>
        /// Keeps at most one start page open. An existing one is brought to the front, and a new
        /// one is created only when none is found. The match is on the exact type, so a form
        /// derived from StartPageForm would not count as a start page.
        /// </summary>
        private void ShowStartPage()
        {
            bool found = false;
            foreach (Form child in this.MdiChildren)
            {
                if (child.GetType() == typeof(StartPageForm))
                {
                    found = true;
                    child.Activate();
                    break;
                }
            }
            if (!found)
            {
                StartPageForm child = new StartPageForm(this);
                child.MdiParent = this;
                child.Show();
            }
        }

        /// <summary>
        /// Requires an open project, since Registry.Project is dereferenced without a check. Write
        /// failures are logged and shown to the user, not rethrown. The method returns nothing, so
        /// callers such as Compile carry on either way.
        /// </summary>
        private void Save()
        {
            // A new project has no file yet, so Save As asks for one and writes it.
            if (Registry.Project.IsNew)
            {
                this.SaveAs();
                return;
            }

            try
            {
                Registry.Project.Save();
            }
            catch (Exception ex)
            {
                App.TraceSource.TraceEvent(TraceEventType.Critical, 1, ex.ToString());
                MessageBox.Show(string.Format(Resources.SaveFileErrorMessage, ex.Message));
            }
        }

        /// <summary>
        /// An empty name from GetFilenameFromUser means the dialog was cancelled, and in that case
        /// nothing is written or changed.
        /// </summary>
        private void SaveAs()
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                string filename = GetFilenameFromUser(dialog);

                if (filename != string.Empty)
                {
                    try
                    {
                        Registry.Project.SaveAs(filename);
                        // The title and recent-file list are updated only after SaveAs returns,
                        // because an exception jumps straight to the catch and skips them.
                        UpdateFormTitle();
                        RecentFileList.GetInstance().AddFilename(filename);
                        LoadRecentFiles();
                    }
                    catch (Exception ex)
                    {
                        App.TraceSource.TraceEvent(TraceEventType.Critical, 1, ex.ToString());
                        MessageBox.Show(string.Format(Resources.SaveFileErrorMessage, ex.Message));
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing unless IsProjectOkToClose allows it. CloseAll closes only chart editors, so
        /// other MDI children such as the start page stay open while the project is destroyed.
        /// </summary>
        private void CloseProject()
        {
            if (this.IsProjectOkToClose)
            {
                CloseAll();
                DestroyProject();
                UpdateFormTitle();
            }
        }

        /// <summary>
        /// Rebuilds the task list from Registry.Project.Tasks in collection order, so a row's index
        /// equals its task's index. EditTask and RemoveTask rely on this. With no project the list
        /// is left as it is, not cleared. EndUpdate sits in finally so that drawing resumes even if
        /// a row fails to build.
        /// </summary>
        private void LoadTaskList()
        {
            if (Registry.Project != null)
            {
                taskListView.BeginUpdate();
                taskListView.Items.Clear();
                try
                {
                    foreach (Task task in Registry.Project.Tasks)
                    {
                        ListViewItem item = new ListViewItem(task.Description);

                        // DateTime.MinValue stands for "no due date" and is shown with the
                        // EmptyTaskDueDate text rather than as a date.
                        if (task.DueDate == DateTime.MinValue)
                        {
                            item.SubItems.Add(Resources.EmptyTaskDueDate);
                        }
                        else
                        {
                            item.SubItems.Add(task.DueDate.ToShortDateString());
                        }

                        // The completion column shows the number followed by a percent sign; for
                        // example, Completed = 40 gives "40%".
                        item.SubItems.Add(string.Format("{0}%", task.Completed));

                        item.ImageIndex = 0;

                        taskListView.Items.Add(item);
                    }
                }
                finally
                {
                    taskListView.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Closes only the chart-editor children and leaves every other MDI child open. MdiChildren
        /// returns an array, so closing forms inside the loop does not disturb the iteration.
        /// </summary>
        private void CloseAll()
        {
            ChildForm child;

            foreach (Form childform in this.MdiChildren)
            {
                child = childform as ChildForm;

                if (child != null)
                {
                    child.Close();
                }
            }
        }

        /// <summary>
        /// Takes a FileDialog so that both opening and saving can share the same project-file
        /// setup. It starts in CurrentUserFolder, and on OK it remembers that file's folder for the
        /// next dialog. It returns the chosen path, or string.Empty when the dialog is not
        /// confirmed with OK, which SaveAs treats as a cancel.
        /// </summary>
        private string GetFilenameFromUser(FileDialog dialog)
        {
            dialog.Title = string.Format(Resources.CommonDialogTitleProjectFile, Application.ProductName);
            dialog.AddExtension = true;
            dialog.DefaultExt = DEFAULT_FILE_EXTENSION;
            dialog.Filter = string.Format(Resources.CommonDialogFileFilterProjectFile, Application.ProductName);
            dialog.FilterIndex = 0;
            dialog.InitialDirectory = this.CurrentUserFolder;
            dialog.RestoreDirectory = true;

            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                this.CurrentUserFolder = Path.GetDirectoryName(dialog.FileName);
                return dialog.FileName;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Snapshots the current dock layout into the form's in-memory stream for
        /// RestoreDesignTimeDockLayout to load later.
        /// </summary>
        private void SaveDesignTimeDockLayout()
        {
            this.ultraDockManager1.SaveAsBinary(this.m_designTimeDockState);
        }

        private void RestoreDesignTimeDockLayout()
        {
            // Saving leaves the stream positioned at its end, so it must be rewound before loading
            // or the load would find nothing to read.
            this.m_designTimeDockState.Position = 0;
            this.ultraDockManager1.LoadFromBinary(this.m_designTimeDockState);
        }

        private void SaveDesignTimeToolbarLayout()
        {
            // Snapshots the toolbar layout into memory. StoreToolbarLayout passes true as the
            // second argument where this passes false.
            this.ultraToolbarsManager1.SaveAsBinary(this.m_designTimeToolbarState, false);
        }

        private void RestoreDesignTimeToolbarLayout()
        {
            // Rewound for the same reason as the dock stream: saving left the position at the end
            // of the data.
            this.m_designTimeToolbarState.Position = 0;
            this.ultraToolbarsManager1.LoadFromBinary(this.m_designTimeToolbarState);
        }

        /// <summary>
        /// When no saved layout file exists, the current layout is kept. A file that fails to load
        /// is logged and ignored, so a bad file never stops the window from opening.
        /// </summary>
        private void RestoreDockLayout()
        {
            if (File.Exists(this.DockFilePath))
            {
                try
                {
                    this.ultraDockManager1.LoadFromBinary(this.DockFilePath);
                }
                catch (Exception ex)
                {
                    App.TraceSource.TraceEvent(TraceEventType.Critical, 1, ex.ToString());
                }
            }
        }

        private void StoreDockLayout()
        {
            // Creates the layout folder first so that saving to a new folder works. This step is
            // outside the try, so a failure here is not caught by this method.
            if (!Directory.Exists(Path.GetDirectoryName(this.DockFilePath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(this.DockFilePath));
            }

            try
            {
                this.ultraDockManager1.SaveAsBinary(DockFilePath);
            }
            catch (Exception ex)
            {
                App.TraceSource.TraceEvent(TraceEventType.Critical, 1, ex.ToString());
            }
        }

        private void StoreToolbarLayout()
        {
            // The folder is created before saving for the same reason as in StoreDockLayout, and
            // again outside the try.
            if (!Directory.Exists(Path.GetDirectoryName(this.ToolbarFilePath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(this.ToolbarFilePath));
            }

            try
            {
                this.ultraToolbarsManager1.SaveAsBinary(ToolbarFilePath, true);
            }
            catch (Exception ex)
            {
                App.TraceSource.TraceEvent(TraceEventType.Critical, 1, ex.ToString());
            }
        }

        private void RestoreToolbarLayout()
        {
            // Mirrors RestoreDockLayout: a missing file keeps the current toolbars and a load
            // error is only logged.
            if (File.Exists(this.ToolbarFilePath))
            {
                try
                {
                    this.ultraToolbarsManager1.LoadFromBinary(ToolbarFilePath);
                }
                catch (Exception ex)
                {
                    App.TraceSource.TraceEvent(TraceEventType.Critical, 1, ex.ToString());
                }
            }
        }

        private void ShowStatusBarProgress()
        {
            // Status-bar panel 1 holds the progress bar. It is shown by giving it a width of 100
            // and hidden by setting its width to 0.
            this.ultraStatusBar1.Panels[1].Width = 100;
        }

        private void HideStatusBarProgress()
        {
            this.ultraStatusBar1.Panels[1].Width = 0;
        }

        /// <summary>
        /// Clamps the value into the range 0 to 100 before setting the bar; for example, 130
        /// becomes 100 and -5 becomes 0.
        /// </summary>
        private void SetStatusbarProgress(int percentComplete)
        {
            if (percentComplete < 0)
            {
                percentComplete = 0;
            }

            if (percentComplete > 100)
            {
                percentComplete = 100;
            }

            this.ultraStatusBar1.Panels[1].ProgressBarInfo.Value = percentComplete;
        }

        private void SetStatusbarMessage(string message)
        {
            // Panel 0 is the text panel of the status bar, next to the progress panel at index 1.
            this.ultraStatusBar1.Panels[0].Text = message;
        }

        /// <summary>
        /// Fills the about box from the application's product name and version and shows it
        /// modally, owned by this window.
        /// </summary>
        private void ShowAbout()
        {
            using (AboutForm frm = new AboutForm())
            {
                frm.Title = string.Format(Resources.AboutDialogTitle, Application.ProductName, Application.ProductVersion);
                frm.ApplicationName = Application.ProductName;
                frm.ApplicationVersion = Application.ProductVersion;
                frm.SecondaryInfo = "";
                frm.Logo = Resources.flow_chart_48;
                frm.ShowDialog(this);
                frm.Refresh();
            }
        }

        /// <summary>
        /// Shows the settings dialog modally. Nothing is read back from it here.
        /// </summary>
        private void ShowOptions()
        {
            using (SettingsForm form = new SettingsForm())
            {
                form.ShowDialog(this);
            }
        }

        /// <summary>
        /// Acts only on the first selected row. It maps the row to a task by position, which holds
        /// because LoadTaskList adds rows in task order.
        /// </summary>
        private void EditTask()
        {
            if (taskListView.SelectedItems.Count > 0)
            {
                ListViewItem item = taskListView.SelectedItems[0];
                int index = taskListView.Items.IndexOf(item);

                // The editor starts from the existing task. Only on OK does its Task replace that
                // entry, after which the list is rebuilt; on Cancel the project is left unchanged.
                using (TaskEditorForm dialog = new TaskEditorForm(Registry.Project.Tasks[index]))
                {
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        Registry.Project.Tasks[index] = dialog.Task;
                        LoadTaskList();
                    }
                }
            }
        }

        /// <summary>
        /// Removes the first selected task without asking for confirmation, then rebuilds the list
        /// so that row indexes again match task indexes.
        /// </summary>
        private void RemoveTask()
        {
            if (taskListView.SelectedItems.Count > 0)
            {
                ListViewItem item = taskListView.SelectedItems[0];
                int index = taskListView.Items.IndexOf(item);

                Registry.Project.Tasks.RemoveAt(index);
                LoadTaskList();
            }
        }

        /// <summary>
        /// A confirmed new task is appended at the end of the collection, so it appears as the last
        /// row after the rebuild.
        /// </summary>
        private void AddTask()
        {
            using (TaskEditorForm dialog = new TaskEditorForm())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    Registry.Project.Tasks.Add(dialog.Task);
                    LoadTaskList();
                }
            }
        }

        /// <summary>
        /// A new project must be saved before it can be compiled. If the user answers No, nothing
        /// happens. If the user answers Yes, SaveAs runs and Compile calls itself to check the
        /// project again. A dirty project is saved before the build. The output list is cleared and
        /// the compiler is started asynchronously, so this method returns before compiling
        /// finishes.
        /// </summary>
        private void Compile()
        {
            if (Registry.Project != null)
            {
                if (Registry.Project.IsNew)
                {
                    if (MessageBox.Show(this, Resources.SaveProjectBeforeCompileMessage, Resources.SaveProjectCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
                    {
                        return;
                    }

                    this.SaveAs();
                    // The repeated call sees whether SaveAs gave the project a file. If it did,
                    // the project is no longer new and compiling proceeds.
                    this.Compile();
                    return;
                }

                if (Registry.Project.IsDirty)
                {
                    this.Save();
                }

                if (Settings.Default.ShowOutputWindowOnCompile)
                {
                    this.ultraDockManager1.PaneFromControl(this.outputListView).Show();
                    this.ultraDockManager1.PaneFromControl(this.outputListView).Activate();
                }
                this.outputListView.Items.Clear();

                CompilerHelper compiler = new CompilerHelper();
                // Both handlers are attached before CompileAsync starts, so no progress or
                // completion event can be raised before anyone listens.
                compiler.CompileProgressChanged += new CompileProgressChangedEventHandler(compiler_CompileProgressChanged);
                compiler.CompileComplete += new EventHandler(compiler_CompileComplete);
                compiler.CompileAsync();
            }
        }

        /// <summary>
        /// Detaches both handlers from the finished compiler so that the form stops receiving its
        /// events. Each call to Compile attaches them to a fresh CompilerHelper.
        /// </summary>
        private void compiler_CompileComplete(object sender, EventArgs e)
        {
            ((CompilerHelper)sender).CompileProgressChanged -= new CompileProgressChangedEventHandler(compiler_CompileProgressChanged);
            ((CompilerHelper)sender).CompileComplete -= new EventHandler(compiler_CompileComplete);
        }

        private void compiler_CompileProgressChanged(object sender, CompileProgressChangedEventArgs e)
        {
            // The compiler's errors come as one message, one error a line; each line gets a row.
            foreach (string line in e.Message.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                this.outputListView.Items.Add(line);
            }
        }

        /// <summary>
        /// Sends the compiled program to the indicator. The m_sendingFile flag makes a second call
        /// return at once while a send is under way, and the finally block always clears the flag
        /// again, including after an early return.
        /// </summary>
        private void SendCodeToIndicator()
        {
            if (m_sendingFile)
            {
                return;
            }

            if (Registry.Project != null)
            {
                // The compiled download file is expected beside the project file, named after the
                // cleaned project name with a .cod extension. If the long path is not found, the
                // short (8.3) form of the same path is tried. A new project has no file and so no
                // download file yet.
                string binaryFilename = Registry.Project.IsNew ? "" : Path.Combine(Path.GetDirectoryName(Registry.Project.Filename), Registry.Project.CleanedProjectName + ".cod");
                // When the long path is not found, the short 8.3 form of the same path is tried
                // before giving up on the file.
                if (!File.Exists(binaryFilename))
                {
                    binaryFilename = FileHelper.ToShortPathName(binaryFilename);
                }
                // With still no compiled file, the user is offered a compile. Because Compile runs
                // asynchronously, this method then returns without sending, and the send has to be
                // started again afterwards.
                if (!File.Exists(binaryFilename))
                {
                    if (MessageBox.Show(this, Resources.CompileProjectBeforeSend, Resources.CompileProjectCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
                    {
                        return;
                    }

                    this.Compile();
                    return;
                }

                try
                {
                    m_sendingFile = true;
                    // The Send command stays disabled while the download runs, in addition to the
                    // m_sendingFile guard.
                    this.ultraToolbarsManager1.Tools["Send To Indicator"].SharedProps.Enabled = false;
                    if (File.Exists(binaryFilename))
                    {
                        // The using block disposes the driver on every exit path, including the
                        // early return after a failed Open. A null driver means the settings
                        // lacked an address, and then nothing is sent.
                        using (IIndicatorCommunications commDriver = CreateIndicatorCommunications())
                        {
                            if (commDriver != null)
                            {
                                try
                                {
                                    // A failed Open is logged and reported as a connection
                                    // warning. The method then returns, and the finally block
                                    // above still clears m_sendingFile.
                                    commDriver.Open();
                                }
                                catch (Exception ex)
                                {
                                    App.TraceSource.TraceEvent(TraceEventType.Critical, 1, ex.ToString());
                                    MessageBox.Show(this, Resources.CommConnectionErrorMessage, Resources.CommConnectionErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    return;
                                }

                                if (commDriver.IsOpen)
                                {
                                    this.outputListView.Items.Clear();

                                    // The download only runs while the indicator reports setup
                                    // mode. Otherwise the output list asks the user to put it into
                                    // setup mode.
                                    if (commDriver.IsInSetupMode)
                                    {
                                        // Each line of the .cod file is one command. The file is
                                        // read in the system's default encoding, while the driver
                                        // is switched to UTF-8 for sending.
                                        string[] commands = System.IO.File.ReadAllLines(binaryFilename, Encoding.Default);
                                        this.outputListView.Items.Add(Resources.DownloadStartStatusMessage);
                                        ListViewItem listViewItem;
                                        // A single status row is updated in place for each
                                        // command, showing its 1-based number against the total,
                                        // instead of adding one row per command.
                                        listViewItem = new ListViewItem();
                                        this.outputListView.Items.Add(listViewItem);
                                        commDriver.Encoding = Encoding.UTF8;
                                        for (Int32 commandNumber = 0; commandNumber < commands.Length; commandNumber++)
                                        {
                                            listViewItem.Text = string.Format(Resources.DownloadStatusMessage, commandNumber + 1, commands.Length);

                                            // Each command is prepared by PrepareOutgoingCommand
                                            // and sent with a 30-second timeout. A false result
                                            // adds a row naming the 1-based number of the failed
                                            // command and ends the loop.
                                            if (!commDriver.SendImmediateCommand(IndicatorCommunications.PrepareOutgoingCommand(commands[commandNumber]), 0, TimeSpan.FromSeconds(30), 5))
                                            {
                                                ListViewItem item = new ListViewItem(string.Format(Resources.DownloadErrorStatusMessage, commandNumber + 1));
                                                outputListView.Items.Add(item);
                                                break;
                                            }
                                        }
                                        this.outputListView.Items.Add(Resources.DownloadCompleteStatusMessage);
                                    }
                                    else
                                    {
                                        outputListView.Items.Add(Resources.PlaceIndicatorInSetupMessage);
                                    }

                                    commDriver.Close();
                                }
                            }
                        }
                    }
                }
                finally
                {
                    m_sendingFile = false;
                }
            }
        }

        /// <summary>
        /// Builds the driver chosen by CommunicationsMode from the saved settings. When logging is
        /// on, it first opens the log file in append mode and writes a header with the current
        /// date. If the log cannot be opened, the failure is shown in the status bar and logged,
        /// and the driver still gets whatever m_commLogStream holds.
        /// </summary>
        private IIndicatorCommunications CreateIndicatorCommunications()
        {
            if (Settings.Default.LogCommunications)
            {
                try
                {
                    m_commLogStream = new StreamWriter(string.Format(@"c:\{0}.commlog.txt", Application.ProductName), true, Encoding.Default);
                    m_commLogStream.WriteLine(DateTime.Now.ToLongDateString());
                    m_commLogStream.WriteLine("------------------------------------------------------");
                }
                catch (Exception ex)
                {
                    SetStatusbarMessage(Resources.CommLoggingStartErrorMessage);
                    App.TraceSource.TraceEvent(TraceEventType.Critical, 1, ex.ToString());
                }
            }

            // RS485 and TCP/IP may ask the user for an address first. Any other mode falls through
            // to the RS-232 driver.
            switch (Settings.Default.CommunicationsMode)
            {
                case CommunicationMethods.RS485:
                    // A confirmed address is saved to the settings immediately. On cancel, the
                    // previously saved address is used.
                    if (Settings.Default.PromptFor485AddressOnDownload)
                    {
                        using (Query485AddressDialog frm = new Query485AddressDialog())
                        {
                            if (frm.ShowDialog(this) == DialogResult.OK)
                            {
                                Settings.Default.RS485Address = frm.Address;
                                Settings.Default.Save();
                            }
                        }
                    }
                    // Only addresses from 1 to 255 are accepted. For example, 0 or 300 shows a
                    // warning and the method returns null, so no send takes place.
                    if (Settings.Default.RS485Address > 0 && Settings.Default.RS485Address <= 255)
                    {
                        return new IndicatorCommunications485(
                                Settings.Default.RS485Address,
                                Settings.Default.CommPort,
                                Settings.Default.Baud,
                                Settings.Default.Parity,
                                Settings.Default.DataBits,
                                Settings.Default.StopBits,
                                m_commLogStream);
                    }
                    else
                    {
                        MessageBox.Show(this, Resources.SpecifyRS485AddressMessage, Resources.SpecifyRS485AddressCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return null;
                    }
                case CommunicationMethods.TCPIP:
                    // As with RS485, confirmed IP and port values are saved to the settings before
                    // they are used.
                    if (Settings.Default.PromptForIPAddressOnDownload)
                    {
                        using (QueryTCPIPAddressDialog frm = new QueryTCPIPAddressDialog())
                        {
                            if (frm.ShowDialog(this) == DialogResult.OK)
                            {
                                Settings.Default.RemoteIP = frm.RemoteIP;
                                Settings.Default.RemotePort = frm.RemotePort;
                                Settings.Default.Save();
                            }
                        }
                    }
                    // Only an empty IP string is rejected here; the port is passed through without
                    // checks.
                    if (Settings.Default.RemoteIP.Length > 0)
                    {
                        return new IndicatorCommunicationsTCP(Settings.Default.RemoteIP, Settings.Default.RemotePort, m_commLogStream);
                    }
                    else
                    {
                        MessageBox.Show(this, Resources.SpecifyIPAdressMessage, Resources.SpecifyIPAddressCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return null;
                    }
                default:
                    // The serial driver needs no address, so it is created without a prompt or
                    // validation.
                    return new IndicatorCommunications232(
                            Settings.Default.CommPort,
                            Settings.Default.Baud,
                            Settings.Default.Parity,
                            Settings.Default.DataBits,
                            Settings.Default.StopBits,
                            m_commLogStream);
            }
        }

        /// <summary>
        /// GetCommandLineArgs puts the program itself at index 0, so index 1 is the first user
        /// argument. That argument is opened only if the file exists and its extension matches the
        /// project extension, ignoring case. Returns true only when OpenProject was called.
        /// </summary>
        private bool HandleCommandLineParameters()
        {
            string[] arguments = Environment.GetCommandLineArgs();

            if (arguments.Length > 1 && File.Exists(arguments[1]) && string.Compare(Path.GetExtension(arguments[1]), DEFAULT_FILE_EXTENSION, true) == 0)
            {
                OpenProject(arguments[1]);
                return true;
            }

            return false;
        }

        /// <summary>
        /// A chart editor is previewed through m_prnFlow, labelled with the method and project
        /// names. Project notes go to ShowNotesPrintPreview, and any other child is ignored. Each
        /// path restores the previous cursor in a finally block, even if the preview throws.
        /// </summary>
        private void PrintPreview()
        {
            ChildForm child = this.ActiveMdiChild as ChildForm;

            if (child != null)
            {
                Cursor prior = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;
                try
                {
                    this.m_prnFlow.EventHandlerName = child.MethodName;
                    this.m_prnFlow.ProjectName = Registry.Project.ProjectName;
                    this.m_prnFlow.Preview(child.flowChart);
                }
                finally
                {
                    Cursor.Current = prior;
                }
            }
            else if (this.ActiveMdiChild is ProjectNotesForm)
            {
                Cursor prior = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;
                try
                {
                    this.ShowNotesPrintPreview();
                }
                finally
                {
                    Cursor.Current = prior;
                }
            }
        }

        /// <summary>
        /// The dialog opens at the position and size saved in the settings, and the bounds it had
        /// when closed are saved back, so the next preview opens where the last one was left. The
        /// active child is cast to ISupportPrint, which PrintPreview only reaches for a
        /// ProjectNotesForm.
        /// </summary>
        private void ShowNotesPrintPreview()
        {
            using (UltraPrintPreviewDialog dialog = new UltraPrintPreviewDialog())
            {
                dialog.SetDesktopBounds(Settings.Default.PrintPreviewDialogX, Settings.Default.PrintPreviewDialogY, Settings.Default.PrintPreviewDialogWidth, Settings.Default.PrintPreviewDialogHeight);
                dialog.ShowIcon = false;

                dialog.Document = ((ISupportPrint)this.ActiveMdiChild).PrintDocument;

                dialog.ShowDialog(this);

                Settings.Default.PrintPreviewDialogX = dialog.DesktopBounds.X;
                Settings.Default.PrintPreviewDialogY = dialog.DesktopBounds.Y;
                Settings.Default.PrintPreviewDialogWidth = dialog.DesktopBounds.Width;
                Settings.Default.PrintPreviewDialogHeight = dialog.DesktopBounds.Height;

                Settings.Default.Save();
            }
        }

        #endregion Private Methods 
    }
}
