/*
 * Manages the single project held by Registry and the main window's UI around it. CreateProject
 * registers a new project and subscribes to its method-removal event. DestroyProject undoes both,
 * so the two calls must come in pairs. Child editor windows open for a named method of that
 * project. The title shows the project and the active child, and the Recent Projects menu is
 * rebuilt from the recent-file list.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTabbedMdi;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win;
using Lassalle.Flow;
using Lassalle.Flow.Layout.Tree;
using Lassalle.PrnFlow;

namespace GarriVan.UI
{
	public partial class MainForm : System.Windows.Forms.Form
	{
		protected override void Dispose( bool disposing )
		{
			// The print component, log stream and the two design-time state objects are released
			// only on explicit disposal; the finalizer path goes straight to the base class.
			if( disposing )
			{
				if ( m_prnFlow != null)
					m_prnFlow.Dispose();

				if (m_commLogStream != null)
					m_commLogStream.Dispose();
				if (m_designTimeToolbarState != null)
					m_designTimeToolbarState.Close();
				if (m_designTimeDockState != null)
					m_designTimeDockState.Close();
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void CreateProject()
		{
			Registry.RegisterProject(new Project());
			Registry.Project.RemovedMethod += new RemovedMethodEventHandler(Project_RemovedMethod);
        }

		private void DestroyProject()
		{
			// Unsubscribes while Registry.Project still refers to the project being torn down; a
			// new delegate for the same handler matches the one added in CreateProject.
			Registry.Project.RemovedMethod -= new RemovedMethodEventHandler(Project_RemovedMethod);
			Registry.UnregisterProject();
		}

		private ChildForm CreateMDIChild(string methodName, IRiteMethod.MethodType methodType)
		{
			// The child edits the method looked up by name and type in the current project, and
			// receives this form's properties.Properties and nodeComments objects.
			ChildForm child = new ChildForm(Registry.Project.GetMethod(methodName, methodType), properties.Properties, nodeComments);
			child.MdiParent = this;
			child.Show();
			child.MousePositionChanged += new ChildForm.MousePositionChangedEventHandler(ChildForm_MousePositionChanged);
			child.Closing += new System.ComponentModel.CancelEventHandler(this.ChildForm_Closing);
			return child;
		}

        private void UpdateFormTitle()
        {
            string title = "";

            if (Registry.Project != null)
            {
                if (Registry.Project.IsNew)
                    title = Properties.Resources.NewProjectCaption + " - " + Application.ProductName;
                else
                    title = Path.GetFileNameWithoutExtension(Registry.Project.Filename) + " - " + Application.ProductName;

                // For example, an opened file named Demo.gv with an active child captioned Main
                // gives "Demo - ProductName - Main".
                if (ActiveMdiChild != null) title += " - " + ActiveMdiChild.Text;
            }
            else
            {
                title = Application.ProductName;
            }

            Text = title;
        }

		private void UpdateTaskListSelectedItem()
		{
			taskListView.BeginUpdate();
			try
			{
				foreach(ListViewItem li in taskListView.Items)
				{
					// Only the first selected item gets image 1; every other item, or every item
					// when nothing is selected, gets image 0.
					if( (taskListView.SelectedItems.Count > 0) && (li == taskListView.SelectedItems[0]) )
					{
						li.ImageIndex = 1;
					}
					else
					{
						li.ImageIndex = 0;
					}
				}
			}
			finally
			{
				taskListView.EndUpdate();
			}
		}

		private void LoadRecentFiles()
		{
            StringCollection recentFileList = RecentFileList.GetInstance().GetFileList();
			// An empty list leaves the menu untouched, so earlier entries stay.
			if (recentFileList.Count > 0)
			{
                PopupMenuTool recentFilesMenu = ultraToolbarsManager1.Tools["Recent Projects"] as PopupMenuTool;
                recentFilesMenu.Tools.Clear();
				for(int i=0;i<recentFileList.Count;i++) 
				{
					// Missing files are skipped but keep their index, so numbering can have gaps:
					// if entry 1 is gone, the menu shows &1 and &3.
					if (File.Exists(recentFileList[i]) == true)
					{
						string mruItemKey = "recent"+ i.ToString();
						ButtonTool recentItem = new ButtonTool(mruItemKey);
						recentItem.SharedProps.Caption = string.Format("&{0} {1}", i + 1, recentFileList[i]);
						recentItem.SharedProps.ShowInCustomizer = false;
                        
						// A tool with this key may be left in the manager by an earlier load, and
						// it is removed before the new one is added.
						int index = ultraToolbarsManager1.Tools.IndexOf(mruItemKey);
						if (index != -1) 
						{
							ultraToolbarsManager1.Tools.RemoveAt(index);
						}
						ultraToolbarsManager1.Tools.Add(recentItem);
						recentFilesMenu.Tools.AddTool(mruItemKey);
					}
				}
			}
		}

		private void RemoveAllRecentFilesFromMenu()
		{
            PopupMenuTool recentFilesMenu = ultraToolbarsManager1.Tools["Recent Projects"] as PopupMenuTool;
            recentFilesMenu.Tools.Clear();
			// Checks the keys recent0 up to MaxNumberOfFiles minus one; keys that are absent
			// return -1 and are skipped.
			for(int i=0; i<RecentFileList.MaxNumberOfFiles; i ++) 
			{
				string mruItemKey = "recent"+ i;
				int index = ultraToolbarsManager1.Tools.IndexOf(mruItemKey);
				if (index != -1) 
				{
					ultraToolbarsManager1.Tools.RemoveAt(index);
				}
			}
		}
	}
}
