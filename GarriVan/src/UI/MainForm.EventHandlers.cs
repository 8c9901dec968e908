/*
 * Handles the main window's commands and events: toolbar and menu clicks, printing, help, dock
 * panes, toolbox drag and drop, and opening or creating projects. Tool clicks are routed by tool
 * key in ultraToolbarsManager1_ToolClick to the methods below. Each path that replaces the project
 * first passes IsProjectOkToClose, then runs CloseAll, CreateProject and Registry.Project.Open,
 * and then refreshes the title, recent files and task list. MainForm_Load creates the shared
 * m_prnFlow that Print and ShowPageSetup use, and it saves the designer layouts before the user's
 * saved layouts are restored. The Application.Idle handler keeps the toolbar, comments pane and
 * title current until MainForm_Closing unhooks it.
 */
#region

using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using GarriVan.Properties;
using GarriVan.UI.Toolbox;
using Infragistics.Win;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinTabbedMdi;
using Infragistics.Win.UltraWinToolbars;
using Lassalle.PrnFlow;
using Control=System.Windows.Forms.Control;
using DialogResult=System.Windows.Forms.DialogResult;
using Keys=System.Windows.Forms.Keys;
using Label=System.Windows.Forms.Label;
using OpenFileDialog=System.Windows.Forms.OpenFileDialog;
using Point=System.Drawing.Point;

#endregion

namespace GarriVan.UI
{
  /// <summary>
  /// The main form on which the user can draw flow diagrams.
  /// </summary>
  public partial class MainForm : Form
  {
    #region Printing and print previewing

    /// <summary>
    /// Prints the project.
    /// </summary>
    private void Print()
    {
      // The kind of active child decides how it prints: a ChildForm prints its flow chart through
      // m_prnFlow, and project notes print through the print dialog. Any other child, or no child,
      // prints nothing.
      var f = ActiveMdiChild as ChildForm;
      if (f != null)
      {
        // The previous cursor is restored in finally, so a failed print does not leave the wait
        // cursor showing.
        var cursor = Cursor.Current;
        Cursor.Current = Cursors.WaitCursor;

        try
        {
          // Both names are written to the shared m_prnFlow before every print, so each printout
          // carries the active method's name rather than one left from an earlier print.
          m_prnFlow.EventHandlerName = f.MethodName;
          m_prnFlow.ProjectName = Registry.Project.ProjectName;

          m_prnFlow.Print(f.flowChart);
        }
        finally
        {
          Cursor.Current = cursor;
        }
      }
      else if (ActiveMdiChild is ProjectNotesForm)
      {
        var cursor = Cursor.Current;
        Cursor.Current = Cursors.WaitCursor;

        try
        {
          // The cast relies on ProjectNotesForm implementing ISupportPrint; the form supplies its
          // own PrintDocument.
          printDialog.Document = ((ISupportPrint) ActiveMdiChild).PrintDocument;
          // The document prints only when the user confirms with OK; Cancel closes the dialog
          // without printing.
          if (printDialog.ShowDialog(this) == DialogResult.OK)
          {
            printDialog.Document.Print();
          }
        }
        finally
        {
          Cursor.Current = cursor;
        }
      }
    }

    /// <summary>
    /// Displays the Page Setup dialog.
    /// </summary>
    private void ShowPageSetup()
    {
      var cursor = Cursor.Current;
      Cursor.Current = Cursors.WaitCursor;

      try
      {
        // This is the same m_prnFlow instance that Print uses, so it must already have been
        // created in MainForm_Load.
        m_prnFlow.PageSetup();
      }
      finally
      {
        Cursor.Current = cursor;
      }
    }

    /// <summary>
    /// Shows the help contents.
    /// </summary>
    private void ShowHelpContents()
    {
      // HelpFilePath chooses a help file for the current UI language, or the English one if that
      // file is missing.
      Help.ShowHelp(this, HelpFilePath, HelpNavigator.TableOfContents);
    }

    /// <summary>
    /// Shows the help index
    /// </summary>
    private void ShowHelpIndex()
    {
      Help.ShowHelp(this, HelpFilePath, HelpNavigator.Index);
    }

    /// <summary>
    /// Shows the help search page.
    /// </summary>
    private void ShowHelpSearch()
    {
      // HelpNavigator.Find with an empty parameter opens the search page without a preset search
      // term.
      Help.ShowHelp(this, HelpFilePath, HelpNavigator.Find, string.Empty);
    }

    #endregion

    #region Private Event Handlers

    /// <summary>
    /// Runs each time the message loop goes idle, so toolbar, comment pane and title track any
    /// change without each command updating them itself.
    /// </summary>
    private void Application_Idle(object sender, EventArgs e)
    {
      UpdateNodeCommentsEnabledState();
      UpdateToolbarState();
      UpdateFormTitle();
    }

    /// <summary>
    /// Closes the editor window of a removed method. The name match ignores case under the current
    /// culture, and the early return closes at most one window.
    /// </summary>
    private void Project_RemovedMethod(object sender, RemovedMethodEventArgs e)
    {
      foreach (Form form in MdiChildren)
      {
        var child = form as ChildForm;
        if (child != null)
        {
          if (string.Compare(child.MethodName, e.MethodName, true) == 0)
          {
            child.Close();
            return;
          }
        }
      }
    }

    /// <summary>
    /// The steps run in this order. Panels get their owner first, the printing component is
    /// created, layouts are restored, and the recent files and toolbox are loaded. Only after the
    /// start page is shown may a project be opened.
    /// </summary>
    private void MainForm_Load(object sender, EventArgs e)
    {
      projectExplorer.MainForm = this;
      eventBrowser.MainForm = this;

      m_prnFlow = new PrnFlow();

      // The designer layouts are captured before the user's saved layouts replace them. "Reset
      // Toolbars" and "Reset Window Locations" depend on this. If the calls were swapped, those
      // commands would return to the restored layout.
      SaveDesignTimeToolbarLayout();
      SaveDesignTimeDockLayout();
      RestoreDockLayout();
      RestoreToolbarLayout();
      LoadRecentFiles();
      LoadToolbox();

      UpdateToolboxState();
      UpdateFormTitle();
      ShowStartPage();

      // Command-line parameters take precedence. The last project is reopened only when none were
      // handled and the setting is on. The first recent entry is opened only if it exists on disk
      // and has DEFAULT_FILE_EXTENSION in any case; otherwise startup goes on silently.
      if (!HandleCommandLineParameters() && Settings.Default.ReopenLastProject)
      {
        StringCollection files = RecentFileList.GetInstance().GetFileList();
        if (files.Count > 0)
        {
          if ((files[0] != null) && (File.Exists(files[0])) && (string.Compare(Path.GetExtension(files[0]),
                                                                               DEFAULT_FILE_EXTENSION, true) == 0))
          {
            OpenProject(files[0]);
          }
        }
      }
    }

    /// <summary>
    /// A Cancel answer to the unsaved-changes prompt keeps the window open. Otherwise the idle
    /// handler is removed so no refresh runs during shutdown, and the dock and toolbar layouts are
    /// stored.
    /// </summary>
    private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      if (!IsProjectOkToClose)
      {
        e.Cancel = true;
      }
      else
      {
        // A new delegate built from the same method on the same instance compares equal, so this
        // removes the handler that was added earlier.
        Application.Idle -= new EventHandler(Application_Idle);

        StoreDockLayout();
        RemoveAllRecentFilesFromMenu();
        StoreToolbarLayout();

        Hide();
      }
    }

    /// <summary>
    /// Keys are compared exactly, including case and spaces, so they must match the keys given to
    /// tools in the toolbar manager. Menu containers such as FileMenu and Help, and any unknown
    /// key, fall through without action.
    /// </summary>
    private void ultraToolbarsManager1_ToolClick(object sender, ToolClickEventArgs e)
    {
      string key = e.Tool.Key;

      switch (key)
      {
        case "NewProject":
          NewProject();
          break;

        case "OpenProject":
          OpenProject();
          break;

        case "Close Project":
          CloseProject();
          break;

        case "Save":
          Save();
          break;

        case "SaveAs":
          SaveAs();
          break;

        case "Page Setup":
          ShowPageSetup();
          break;

        case "Print Preview":
          PrintPreview();
          break;

        case "Print":
          Print();
          break;

        case "Recent Projects":
          break;

        case "Exit":
          // MainForm_Closing asks about unsaved changes.
          Close();
          break;

        case "ViewMenu":
          break;

        case "ToolsMenu":
          break;

        case "Compile":
          Compile();
          break;

        case "Send To Indicator":
          SendCodeToIndicator();
          break;

        case "Project":
          break;

        case "Project Properties":
          // Project Properties UI.
          ShowProjectProperties();
          break;

        case "Project Notes":
          // Project Notes UI.
          ShowProjectNotes();
          break;

        case "Options":
          // Options UI.
          ShowOptions();
          break;

        case "Reset Toolbars":
          RestoreDesignTimeToolbarLayout();
          break;

        case "Reset Window Locations":
          RestoreDesignTimeDockLayout();
          break;

        case "Start Page":
          ShowStartPage();
          break;

        case "Toolbox":
          // PaneFromControl finds the dock pane that hosts the control; Show brings back a pane
          // the user closed, and Activate gives it focus.
          ultraDockManager1.PaneFromControl(toolbox).Show();
          ultraDockManager1.PaneFromControl(toolbox).Activate();
          break;

        case "Task List":
          ultraDockManager1.PaneFromControl(taskListView).Show();
          ultraDockManager1.PaneFromControl(taskListView).Activate();
          break;

        case "Output":
          ultraDockManager1.PaneFromControl(outputListView).Show();
          ultraDockManager1.PaneFromControl(outputListView).Activate();
          break;

        case "Project Explorer":
          ultraDockManager1.PaneFromControl(projectExplorer).Show();
          ultraDockManager1.PaneFromControl(projectExplorer).Activate();
          break;

        case "Event Explorer":
          ultraDockManager1.PaneFromControl(eventBrowser).Show();
          ultraDockManager1.PaneFromControl(eventBrowser).Activate();
          break;

        case "Properties":
          ultraDockManager1.PaneFromControl(properties).Show();
          ultraDockManager1.PaneFromControl(properties).Activate();
          break;

        case "Comments":
          ultraDockManager1.PaneFromControl(nodeComments).Show();
          ultraDockManager1.PaneFromControl(nodeComments).Activate();
          break;

        case "FileMenu":
          break;

        case "New Horizontal Tab Group":
          // Orientation is a setting on the manager itself, so it must be set before the move to
          // lay out the new group in the chosen direction.
          MdiTab tab = ultraTabbedMdiManager1.ActiveTab;
          ultraTabbedMdiManager1.Orientation = Orientation.Horizontal;
          tab.MoveToNewGroup(MdiTabGroupPosition.Last);
          break;

        case "New Vertical Tab Group":
          MdiTab tab2 = ultraTabbedMdiManager1.ActiveTab;
          ultraTabbedMdiManager1.Orientation = Orientation.Vertical;
          tab2.MoveToNewGroup(MdiTabGroupPosition.Last);
          break;

        case "Move to Previous Tab Group":
          // Moving a tab raises TabMoved, which refreshes the enabled state of these move
          // commands.
          ultraTabbedMdiManager1.ActiveTab.MoveToGroup(MdiTabGroupPosition.Previous);
          break;

        case "Move to Next Tab Group":
          ultraTabbedMdiManager1.ActiveTab.MoveToGroup(MdiTabGroupPosition.Next);
          break;

        case "recent0":
        case "recent1":
        case "recent2":
        case "recent3":
          // The caption holds a prefix, then a space, then the path. Only the first space splits
          // it, so a path that contains spaces stays whole.
          string text = e.Tool.SharedProps.Caption.Trim();
          // For a caption "1 C:\My Projects\a.gvp", IndexOf returns 1 and Substring(2) gives
          // "C:\My Projects\a.gvp". A caption without a space gives IndexOf -1, so the whole text
          // is used.
          string filename = text.Substring(text.IndexOf(" ", 0) + 1);
          OpenProject(filename);
          break;

        case "Help":
          break;

        case "Contents":
          ShowHelpContents();
          break;

        case "Search":
          ShowHelpSearch();
          break;

        case "Index":
          ShowHelpIndex();
          break;

        case "Search for Updates":
          // The updater program, built beside this one, checks for an update and installs it.
          try
          {
            // The path is built from the startup folder, so it does not depend on the current
            // working directory. A failed start, such as a missing executable, is logged as
            // critical and reported as a warning.
            Process.Start(Path.Combine(Application.StartupPath, "GarriVanUpdaterElevated.exe"));
          }
          catch (Exception ex)
          {
            App.TraceSource.TraceEvent(TraceEventType.Critical, 1, ex.ToString());
            MessageBox.Show(this, Resources.UpdateErrorMessage, Resources.UpdateErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
          }
          break;

        case "About":
          ShowAbout();
          break;

        case "Add Task":
          AddTask();
          break;

        case "Remove Task":
          RemoveTask();
          break;

        case "Edit Task":
          EditTask();
          break;
      }
    }

    /// <summary>
    /// Activating a different MDI child changes which commands, toolbox items, title and method
    /// panels apply, so all of them are refreshed.
    /// </summary>
    private void MainForm_MdiChildActivate(object sender, EventArgs e)
    {
      UpdateMoveButtonState();
      UpdateToolboxState();
      UpdateFormTitle();
      UpdateMethodExplorers();
    }

    private void ultraTabbedMdiManager1_TabDisplayed(object sender, MdiTabEventArgs e)
    {
      UpdateMoveButtonState();
      UpdateToolboxState();
    }

    private void ultraTabbedMdiManager1_TabMoved(object sender, MdiTabEventArgs e)
    {
      UpdateMoveButtonState();
    }

    /// <summary>
    /// The toolbox's own item drag is always cancelled. A Windows Forms drag carrying the
    /// ToolboxItem starts in its place, but only when some MDI child exists to receive the drop.
    /// </summary>
    private void toolbox_ItemDragging(object sender, CancelableItemEventArgs e)
    {
      e.Cancel = true;

      if (MdiChildren.Length != 0)
      {
        DoDragDrop((ToolboxItem) e.Item, DragDropEffects.All);
      }
    }

    private void toolbox_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
    {
      // Cancels the drag once the mouse leaves the toolbox's parent form. MousePosition is in
      // screen coordinates and DesktopBounds is relative to the working area, so m_screenOffset is
      // subtracted first. With the working area at (0,40) and the form's Top at 0, a mouse at
      // screen Y 30 gives 30-40 = -10, which is below 0, so the drag is cancelled.
      var toolbox = sender as UltraExplorerBar;
      if (toolbox != null)
      {
        Form parentForm = toolbox.FindForm();

        if (
          ((Control.MousePosition.X - m_screenOffset.X < parentForm.DesktopBounds.Left)
           || (Control.MousePosition.X - m_screenOffset.X > parentForm.DesktopBounds.Right)
           || (Control.MousePosition.Y - m_screenOffset.Y < parentForm.DesktopBounds.Top)
           || (Control.MousePosition.Y - m_screenOffset.Y > parentForm.DesktopBounds.Bottom)))
        {
          e.Action = DragAction.Cancel;
        }
      }
    }

    private void toolbox_MouseMove(object sender, MouseEventArgs e)
    {
      // The offset is refreshed on each mouse move over the toolbox, so it is current when a drag
      // starts there.
      m_screenOffset = SystemInformation.WorkingArea.Location;
    }

    private void ultraTabbedMdiManager1_TabClosed(object sender, MdiTabEventArgs e)
    {
      UpdateToolboxState();
    }

    private void ChildForm_MousePositionChanged(object sender, ChildForm.MousePositionChangedEventArgs args)
    {
      // Shows the chart coordinates reported by the child, for example "(120,45)".
      SetStatusbarMessage(String.Format("({0},{1})", args.X, args.Y));
    }

    /// <summary>
    /// Removes the main form's handlers from the closing child so it raises no more events here.
    /// The properties grid is cleared for any child, so it no longer shows an object from the
    /// closing window.
    /// </summary>
    private void ChildForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      var childForm = sender as ChildForm;
      if (childForm != null)
      {
        childForm.MousePositionChanged -= new ChildForm.MousePositionChangedEventHandler(ChildForm_MousePositionChanged);
        childForm.Closing -= new System.ComponentModel.CancelEventHandler(ChildForm_Closing);
      }

      properties.Properties.SelectedObject = null;
    }

    /// <summary>
    /// A double-click adds the item as a command node to the active flow chart. When the active
    /// child is not a ChildForm, such as the notes window, nothing happens.
    /// </summary>
    private void toolbox_ItemDoubleClick(object sender, ItemEventArgs e)
    {
      if (ActiveMdiChild != null)
      {
        var childForm = ActiveMdiChild as ChildForm;
        if (childForm != null)
        {
          childForm.AddNewCommandNode((ToolboxItem) e.Item);
        }
      }
    }

    /// <summary>
    /// Selection changes, losing focus and pane deactivation below all refresh the selected task.
    /// </summary>
    private void taskListView_SelectedIndexChanged(object sender, EventArgs e)
    {
      UpdateTaskListSelectedItem();
    }

    private void taskListView_Leave(object sender, EventArgs e)
    {
      UpdateTaskListSelectedItem();
    }

    private void ultraDockManager1_PaneDeactivate(object sender, ControlPaneEventArgs e)
    {
      if (e.Pane.Control == taskListView)
      {
        UpdateTaskListSelectedItem();
      }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Creates an empty project in the UI.
    /// </summary>
    public void NewProject()
    {
      // CloseAll runs before CreateProject, so no open window still refers to the old project when
      // the new one replaces it.
      if (IsProjectOkToClose)
      {
        CloseAll();
        CreateProject();
        UpdateFormTitle();
        LoadTaskList();
      }
    }

    /// <summary>
    /// Opens a project.
    /// </summary>
    public void OpenProject()
    {
      // The save prompt comes before the file dialog, so cancelling the dialog afterwards keeps
      // the current project, saved if the user chose Yes.
      if (IsProjectOkToClose)
      {
        using (var ofd = new OpenFileDialog())
        {
          string filename = GetFilenameFromUser(ofd);
          // An empty name from GetFilenameFromUser means no file was chosen, and nothing changes.
          if (filename != string.Empty)
          {
            CloseAll();

            // The old windows close before the try block. If opening fails, the error is logged
            // and shown, and the recent list and task list are not updated.
            try
            {
              CreateProject();
              Registry.Project.Open(filename);

              UpdateFormTitle();

              // The file enters the recent list only after Open succeeds, and LoadRecentFiles then
              // rebuilds the recent-file menu entries.
              RecentFileList.GetInstance().AddFilename(filename);
              LoadRecentFiles();
              LoadTaskList();
            }
            catch (Exception ex)
            {
              App.TraceSource.TraceEvent(TraceEventType.Critical, 1, ex.ToString());

              MessageBox.Show(string.Format(Resources.OpenFileErrorMessage, ex.Message));
            }
          }
        }
      }
    }

    /// <summary>
    /// Loads a project file.
    /// </summary>
    /// <param name="filename">The path to the project to open.</param>
    public void OpenProject(string filename)
    {
      // Opens a given path, used by recent-file entries and by reopening at startup; it follows
      // the same sequence as the dialog overload.
      if ((IsProjectOkToClose) && (filename != string.Empty))
      {
        CloseAll();

        try
        {
          CreateProject();
          Registry.Project.Open(filename);

          UpdateFormTitle();

          RecentFileList.GetInstance().AddFilename(filename);
          LoadRecentFiles();
          LoadTaskList();
        }
        catch (Exception ex)
        {
          App.TraceSource.TraceEvent(TraceEventType.Critical, 1, ex.ToString());

          MessageBox.Show(string.Format(Resources.OpenFileErrorMessage, ex.Message));
        }
      }
    }

    /// <summary>
    /// Shows the project properties dialog.
    /// </summary>
    public void ShowProjectProperties()
    {
      // The dialog is modal and is disposed when it closes.
      using (var form = new ProjectPropertiesForm(Registry.Project))
      {
        form.ShowDialog(this);
      }
    }

    /// <summary>
    /// Show the project notes UI.
    /// </summary>
    internal void ShowProjectNotes()
    {
      // First check to see if one is open
      foreach (Form form in MdiChildren)
      {
        // Only one notes window is kept: an open one is activated instead of opening a second.
        var projectNotes = form as ProjectNotesForm;
        if (projectNotes != null)
        {
          projectNotes.Activate();
          return;
        }
      }

      var pnform = new ProjectNotesForm(Registry.Project);
      pnform.MdiParent = this;
      pnform.Show();
    }

    /// <summary>
    /// Reuses an open editor whose method name matches, ignoring case under the invariant culture;
    /// otherwise opens a new child. methodType is used only when a new child is created.
    /// </summary>
    public void OpenMethod(string methodName, IRiteMethod.MethodType methodType)
    {
      foreach (Form childForm in MdiChildren)
      {
        var child = childForm as ChildForm;
        if (child != null)
        {
          if (string.Compare(child.MethodName, methodName, true, CultureInfo.InvariantCulture) == 0)
          {
            child.Activate();
            return;
          }
        }
      }

      CreateMDIChild(methodName, methodType);
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// The full path to the persisted dock layout file.
    /// </summary>
    private string DockFilePath
    {
      get
      {
        // Yields a path such as
        // LocalApplicationData\CompanyName\ProductName\ProductVersion\layout.dat, so each product
        // version keeps its own layout file.
        return
          Path.Combine(
            Path.Combine(
              Path.Combine(
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                             Application.CompanyName), Application.ProductName), Application.ProductVersion),
            "layout.dat");
      }
    }

    /// <summary>
    /// The full path to the persisted toolbar layout file.
    /// </summary>
    private string ToolbarFilePath
    {
      get
      {
        // Same folder as DockFilePath, with a separate file for the toolbar layout.
        return
          Path.Combine(
            Path.Combine(
              Path.Combine(
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                             Application.CompanyName), Application.ProductName), Application.ProductVersion),
            "toolbar.dat");
      }
    }

    /// <summary>
    /// The current user folder.
    /// </summary>
    private string CurrentUserFolder
    {
      get
      {
        // An empty stored folder stands for the user's Personal folder; setting string.Empty
        // switches back to that default.
        if (m_currentUserFolder == string.Empty)
        {
          return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        }

        return m_currentUserFolder;
      }
      set { m_currentUserFolder = value; }
    }

    private bool IsProjectOkToClose
    {
      // Reading this property can show a dialog and save the project, so evaluate it only when the
      // user is actually leaving the project. Yes saves first and allows closing once the project
      // is saved; No allows closing; Cancel does not.
      get
      {
        // With no project, or a project without changes, closing is allowed without asking.
        if ((Registry.Project != null) && (Registry.Project.IsDirty))
        {
          switch (MessageBox.Show(this, Resources.DirtyProjectMessage,
                                  Resources.DirtyProjectCaption,
                                  MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
          {
            case DialogResult.Yes:
              Save();
              // Save may be cancelled or may fail and leave the project dirty; in that case
              // closing is refused.
              return !Registry.Project.IsDirty;

            case DialogResult.No:
              return true;

            case DialogResult.Cancel:
              return false;
          }
        }
        // The project had no changes or its changes were discarded.
        return true;
      }
    }

    private string HelpFilePath
    {
      get
      {
        var ci = Application.CurrentCulture;
        // For culture de-DE this checks StartupPath\de\HELP_FILE_NAME. If that file is missing,
        // the path in the en folder is returned without checking that it exists.
        var completePath = Path.Combine(Path.Combine(Application.StartupPath, ci.TwoLetterISOLanguageName), HELP_FILE_NAME);
        if (File.Exists(completePath))
        {
          return completePath;
        }
        else
        {
          return Path.Combine(Path.Combine(Application.StartupPath, "en"), HELP_FILE_NAME);
        }
      }
    }

    #endregion
  }
}
