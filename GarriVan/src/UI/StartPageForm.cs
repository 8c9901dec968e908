/*
 * Shows a start page whose links call MainForm to create a project, open one through its own
 * prompt, or open a recent file by path. The recent list shows only files that exist on disk, and
 * it is rebuilt whenever the shared recent-file list raises ListChanged. That subscription is made
 * in the constructor and removed in FormClosed.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;

using GarriVan.Properties;

namespace GarriVan.UI
{
	/// <summary>
	/// The start page: starts a new project, opens one, or reopens a recent one.
	/// </summary>
	public class StartPageForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Receives every project action; the page itself opens nothing.
		/// </summary>
		private MainForm m_mainForm;

		private System.Windows.Forms.PictureBox logo;
		private System.Windows.Forms.Label productName;
		private System.Windows.Forms.Label subTitle;
		private System.Windows.Forms.LinkLabel newProjectLink;
		private System.Windows.Forms.LinkLabel openProjectLink;
		private System.Windows.Forms.Label recentProjectsLabel;
		private System.Windows.Forms.FlowLayoutPanel recentProjects;

		#region Windows Designer generated code

		public StartPageForm(MainForm mainForm)
		{
			InitializeComponent();

			m_mainForm = mainForm;
			this.Icon = Resources.flow_chart;
			this.logo.Image = Resources.flow_chart_48;
			this.productName.Text = Application.ProductName;
			this.subTitle.Text = Resources.AppProductNameSubTitle;
			this.newProjectLink.Image = Resources.new_project_16;
			this.openProjectLink.Image = Resources.open_project_16;

			LoadRecentProjects();
			// Removed again when the page closes, since the list outlives it.
			RecentFileList.GetInstance().ListChanged += new EventHandler(RecentFileList_ListChanged);
		}

		private void InitializeComponent()
		{
			this.logo = new System.Windows.Forms.PictureBox();
			this.productName = new System.Windows.Forms.Label();
			this.subTitle = new System.Windows.Forms.Label();
			this.newProjectLink = new System.Windows.Forms.LinkLabel();
			this.openProjectLink = new System.Windows.Forms.LinkLabel();
			this.recentProjectsLabel = new System.Windows.Forms.Label();
			this.recentProjects = new System.Windows.Forms.FlowLayoutPanel();
			((System.ComponentModel.ISupportInitialize)(this.logo)).BeginInit();
			this.SuspendLayout();
			// 
			// logo
			// 
			this.logo.Location = new System.Drawing.Point(24, 24);
			this.logo.Name = "logo";
			this.logo.Size = new System.Drawing.Size(48, 48);
			this.logo.TabIndex = 0;
			this.logo.TabStop = false;
			// 
			// productName
			// 
			this.productName.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.productName.Location = new System.Drawing.Point(88, 20);
			this.productName.Name = "productName";
			this.productName.Size = new System.Drawing.Size(400, 32);
			this.productName.TabIndex = 1;
			// 
			// subTitle
			// 
			this.subTitle.Location = new System.Drawing.Point(88, 56);
			this.subTitle.Name = "subTitle";
			this.subTitle.Size = new System.Drawing.Size(400, 16);
			this.subTitle.TabIndex = 2;
			// 
			// newProjectLink
			// 
			this.newProjectLink.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.newProjectLink.Location = new System.Drawing.Point(24, 96);
			this.newProjectLink.Name = "newProjectLink";
			this.newProjectLink.Size = new System.Drawing.Size(200, 20);
			this.newProjectLink.TabIndex = 3;
			this.newProjectLink.TabStop = true;
			this.newProjectLink.Text = "     " + Resources.NewProjectCaption;
			this.newProjectLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.newProjectLink_LinkClicked);
			// 
			// openProjectLink
			// 
			this.openProjectLink.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.openProjectLink.Location = new System.Drawing.Point(24, 120);
			this.openProjectLink.Name = "openProjectLink";
			this.openProjectLink.Size = new System.Drawing.Size(200, 20);
			this.openProjectLink.TabIndex = 4;
			this.openProjectLink.TabStop = true;
			this.openProjectLink.Text = "     Open Project";
			this.openProjectLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.openProjectLink_LinkClicked);
			// 
			// recentProjectsLabel
			// 
			this.recentProjectsLabel.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.recentProjectsLabel.Location = new System.Drawing.Point(24, 160);
			this.recentProjectsLabel.Name = "recentProjectsLabel";
			this.recentProjectsLabel.Size = new System.Drawing.Size(200, 20);
			this.recentProjectsLabel.TabIndex = 5;
			this.recentProjectsLabel.Text = "Recent Projects";
			// 
			// recentProjects
			// 
			this.recentProjects.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.recentProjects.AutoScroll = true;
			this.recentProjects.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
			this.recentProjects.Location = new System.Drawing.Point(24, 184);
			this.recentProjects.Name = "recentProjects";
			this.recentProjects.Size = new System.Drawing.Size(560, 200);
			this.recentProjects.TabIndex = 6;
			this.recentProjects.WrapContents = false;
			// 
			// StartPageForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.BackColor = System.Drawing.SystemColors.Window;
			this.ClientSize = new System.Drawing.Size(608, 408);
			this.Controls.Add(this.recentProjects);
			this.Controls.Add(this.recentProjectsLabel);
			this.Controls.Add(this.openProjectLink);
			this.Controls.Add(this.newProjectLink);
			this.Controls.Add(this.subTitle);
			this.Controls.Add(this.productName);
			this.Controls.Add(this.logo);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "StartPageForm";
			this.Text = "Start Page";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.StartPageForm_FormClosed);
			((System.ComponentModel.ISupportInitialize)(this.logo)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion Windows Designer generated code

		/// <summary>
		/// One link per recent project that still exists, newest first.
		/// </summary>
		private void LoadRecentProjects()
		{
			recentProjects.SuspendLayout();
			// Clearing first lets ListChanged rebuild the list without duplicating links.
			recentProjects.Controls.Clear();
			StringCollection files = RecentFileList.GetInstance().GetFileList();
			foreach (string filename in files)
			{
				// Entries whose file has been deleted or moved are skipped, though they stay in
				// the recent-file list.
				if (System.IO.File.Exists(filename))
				{
					LinkLabel link = new LinkLabel();
					link.AutoSize = true;
					// The full path is both the caption and the argument that
					// recentProjectLink_LinkClicked passes to OpenProject.
					link.Text = filename;
					link.LinkClicked += new LinkLabelLinkClickedEventHandler(recentProjectLink_LinkClicked);
					recentProjects.Controls.Add(link);
				}
			}
			recentProjects.ResumeLayout();
		}

		private void RecentFileList_ListChanged(object sender, EventArgs e)
		{
			LoadRecentProjects();
		}

		private void StartPageForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			// A new delegate for the same target and method compares equal, so this removes the
			// handler that the constructor added.
			RecentFileList.GetInstance().ListChanged -= new EventHandler(RecentFileList_ListChanged);
		}

		private void newProjectLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			m_mainForm.NewProject();
		}

		private void openProjectLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			m_mainForm.OpenProject();
		}

		private void recentProjectLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// The sender is the clicked link, and its text is the project path.
			m_mainForm.OpenProject(((LinkLabel)sender).Text);
		}
	}
}
