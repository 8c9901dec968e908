/*
 * Dialog that edits which roles a named user holds by moving role names between an available list
 * and an assigned list. The constructor fills both lists from the user's current roles and the
 * role set passed in. The add and remove buttons, or a double-click on either list, move the
 * selected name across. Save closes with DialogResult.OK and Cancel with DialogResult.Cancel,
 * after which the caller reads AssignedRoles for the final selection.
 */
using System;
using System.Drawing;
using System.Security.Principal;
using System.Windows.Forms;
using System.Resources;

using EVTADOR.Security;

namespace EVTADOR.Windows.Forms.Security
{
	/// <summary>
	/// Form for editing existing users roles.
	/// </summary>
	public class XMLEditUserForm : DialogBase
	{
		private string m_userName;
		private string[] m_userRoles;

		private EVTADOR.Security.Roles m_availableRoles;
		private ThemedButton saveButton;
		private System.Windows.Forms.PictureBox pictureBox1;
		private ThemedLabel themedLabel2;
		private ThemedLabel themedLabel3;
		private System.Windows.Forms.ImageList imageList16;
		private ThemedButton addRoleButton;
		private ThemedButton removeRoleButton;
		private System.Windows.Forms.ToolTip toolTip1;
		private ThemedLabel headerLabel;
		private System.Windows.Forms.ListBox availableRolesList;
		private System.Windows.Forms.ListBox assignedRolesList;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Constructor
		/// </summary>
		public XMLEditUserForm(string userName, string[] userRoles, EVTADOR.Security.Roles availableRoles)
		{
			// The designer controls must exist before the loaders below fill the list boxes.
			InitializeComponent();
			m_availableRoles = availableRoles;
			m_userName = userName;
			m_userRoles = userRoles;
			this.headerLabel.Text = "Select the role(s) for " + m_userName + ".";
			LoadAssignedRoles();
			LoadAvailableRoles();
		}

		private void LoadAssignedRoles()
		{
			assignedRolesList.BeginUpdate();
			assignedRolesList.Items.Clear();
			// Only roles known to the available set are shown. For example, user roles
			// {"Admin","Old"} with only "Admin" available list just "Admin", so "Old" is also
			// absent from AssignedRoles.
			for(int i = 0; i < m_userRoles.Length; i++)
			{
				if(m_availableRoles.IsRolePresent(m_userRoles[i]))
				{
					assignedRolesList.Items.Add(m_userRoles[i]);
				}
			}
			assignedRolesList.EndUpdate();
		}

		private void LoadAvailableRoles()
		{
			availableRolesList.BeginUpdate();
			availableRolesList.Items.Clear();
			string[] availableRolesArray = m_availableRoles.GetRoles();
			for (int i = 0; i < availableRolesArray.Length; i++)
			{
				// Stays true only when no assigned role matches this available role.
				bool inList = true;
				for(int j = 0; j < m_userRoles.Length; j++)
				{
					// Case-insensitive, culture-invariant match, so an assigned "admin" keeps
					// "Admin" out of the available list.
					if(string.Compare(availableRolesArray[i], m_userRoles[j], true, System.Globalization.CultureInfo.InvariantCulture) == 0)
					{
						inList = false;
						break;
					}
				}
				if(inList == true)
				{
					availableRolesList.Items.Add(availableRolesArray[i]);
				}
			}
			availableRolesList.EndUpdate();
		}
		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(XMLEditUserForm));
			this.saveButton = new ThemedButton();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.headerLabel = new ThemedLabel();
			this.availableRolesList = new System.Windows.Forms.ListBox();
			this.assignedRolesList = new System.Windows.Forms.ListBox();
			this.addRoleButton = new ThemedButton();
			this.imageList16 = new System.Windows.Forms.ImageList(this.components);
			this.removeRoleButton = new ThemedButton();
			this.themedLabel2 = new ThemedLabel();
			this.themedLabel3 = new ThemedLabel();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// closeButton
			// 
			this.closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.closeButton.BackColor = System.Drawing.Color.Transparent;
			this.closeButton.Location = new System.Drawing.Point(256, 48);
			this.closeButton.Name = "closeButton";
			this.closeButton.Size = new System.Drawing.Size(88, 34);
			this.closeButton.Text = "Cancel";
			// 
			// saveButton
			// 
			this.saveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.saveButton.BackColor = System.Drawing.Color.Transparent;
			this.saveButton.Location = new System.Drawing.Point(256, 8);
			this.saveButton.Name = "saveButton";
			this.saveButton.Size = new System.Drawing.Size(88, 34);
			this.saveButton.TabIndex = 1;
			this.saveButton.Text = "Save";
			this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(16, 16);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(24, 24);
			this.pictureBox1.TabIndex = 2;
			this.pictureBox1.TabStop = false;
			// 
			// headerLabel
			// 
			this.headerLabel.BackColor = System.Drawing.Color.Transparent;
			this.headerLabel.Location = new System.Drawing.Point(56, 16);
			this.headerLabel.Name = "headerLabel";
			this.headerLabel.Size = new System.Drawing.Size(168, 48);
			this.headerLabel.TabIndex = 3;
			// 
			// availableRolesList
			// 
			this.availableRolesList.Location = new System.Drawing.Point(8, 120);
			this.availableRolesList.Name = "availableRolesList";
			this.availableRolesList.Size = new System.Drawing.Size(144, 82);
			this.availableRolesList.TabIndex = 4;
			this.availableRolesList.DoubleClick += new System.EventHandler(this.availableRolesList_DoubleClick);
			// 
			// assignedRolesList
			// 
			this.assignedRolesList.Location = new System.Drawing.Point(200, 120);
			this.assignedRolesList.Name = "assignedRolesList";
			this.assignedRolesList.Size = new System.Drawing.Size(144, 82);
			this.assignedRolesList.TabIndex = 5;
			this.assignedRolesList.DoubleClick += new System.EventHandler(this.assignedRolesList_DoubleClick);
			// 
			// addRoleButton
			// 
			this.addRoleButton.BackColor = System.Drawing.Color.Transparent;
			this.addRoleButton.ImageIndex = 1;
			this.addRoleButton.ImageList = this.imageList16;
			this.addRoleButton.Location = new System.Drawing.Point(160, 120);
			this.addRoleButton.Name = "addRoleButton";
			this.addRoleButton.Size = new System.Drawing.Size(32, 24);
			this.addRoleButton.TabIndex = 6;
			this.toolTip1.SetToolTip(this.addRoleButton, "Add Role");
			this.addRoleButton.Click += new System.EventHandler(this.addRoleButton_Click);
			// 
			// imageList16
			// 
			this.imageList16.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList16.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList16.ImageStream")));
			this.imageList16.TransparentColor = System.Drawing.Color.Magenta;
			// 
			// removeRoleButton
			// 
			this.removeRoleButton.BackColor = System.Drawing.Color.Transparent;
			this.removeRoleButton.ImageIndex = 0;
			this.removeRoleButton.ImageList = this.imageList16;
			this.removeRoleButton.Location = new System.Drawing.Point(160, 152);
			this.removeRoleButton.Name = "removeRoleButton";
			this.removeRoleButton.Size = new System.Drawing.Size(32, 24);
			this.removeRoleButton.TabIndex = 7;
			this.toolTip1.SetToolTip(this.removeRoleButton, "Remove Role");
			this.removeRoleButton.Click += new System.EventHandler(this.removeRoleButton_Click);
			// 
			// themedLabel2
			// 
			this.themedLabel2.BackColor = System.Drawing.Color.Transparent;
			this.themedLabel2.Location = new System.Drawing.Point(8, 104);
			this.themedLabel2.Name = "themedLabel2";
			this.themedLabel2.Size = new System.Drawing.Size(144, 16);
			this.themedLabel2.TabIndex = 8;
			this.themedLabel2.Text = "Available Roles";
			// 
			// themedLabel3
			// 
			this.themedLabel3.BackColor = System.Drawing.Color.Transparent;
			this.themedLabel3.Location = new System.Drawing.Point(200, 104);
			this.themedLabel3.Name = "themedLabel3";
			this.themedLabel3.Size = new System.Drawing.Size(144, 16);
			this.themedLabel3.TabIndex = 9;
			this.themedLabel3.Text = "Assigned Roles";
			// 
			// XMLEditUserForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(354, 224);
			this.Controls.Add(this.themedLabel3);
			this.Controls.Add(this.themedLabel2);
			this.Controls.Add(this.removeRoleButton);
			this.Controls.Add(this.addRoleButton);
			this.Controls.Add(this.assignedRolesList);
			this.Controls.Add(this.availableRolesList);
			this.Controls.Add(this.headerLabel);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.saveButton);
			this.Name = "XMLEditUserForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Edit User";
			this.Controls.SetChildIndex(this.saveButton, 0);
			this.Controls.SetChildIndex(this.pictureBox1, 0);
			this.Controls.SetChildIndex(this.headerLabel, 0);
			this.Controls.SetChildIndex(this.availableRolesList, 0);
			this.Controls.SetChildIndex(this.assignedRolesList, 0);
			this.Controls.SetChildIndex(this.addRoleButton, 0);
			this.Controls.SetChildIndex(this.removeRoleButton, 0);
			this.Controls.SetChildIndex(this.themedLabel2, 0);
			this.Controls.SetChildIndex(this.themedLabel3, 0);
			this.Controls.SetChildIndex(this.closeButton, 0);
			this.ResumeLayout(false);

		}
		#endregion

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		protected override void OnCloseButtonClick()
		{
			// Marks the result as Cancel before the base dialog handles the close.
			this.DialogResult = DialogResult.Cancel;
			base.OnCloseButtonClick ();
		}

		private void saveButton_Click(object sender, System.EventArgs e)
		{
			// Setting DialogResult on a modally shown form closes it with OK.
			this.DialogResult = DialogResult.OK;
		}

		private void addRoleButton_Click(object sender, System.EventArgs e)
		{
			if(availableRolesList.SelectedIndex != -1)
			{
				// Text is the selected item's text. It is copied before RemoveAt changes the
				// selection.
				assignedRolesList.Items.Add(availableRolesList.Text);
				availableRolesList.Items.RemoveAt(availableRolesList.SelectedIndex);
			}
		}

		private void removeRoleButton_Click(object sender, System.EventArgs e)
		{
			if(assignedRolesList.SelectedIndex != -1)
			{
				availableRolesList.Items.Add(assignedRolesList.Text);
				assignedRolesList.Items.RemoveAt(assignedRolesList.SelectedIndex);
			}
		}

		private void availableRolesList_DoubleClick(object sender, System.EventArgs e)
		{
			// Double-click reuses the add handler, which ignores its sender and arguments.
			addRoleButton_Click(null, EventArgs.Empty);
		}

		private void assignedRolesList_DoubleClick(object sender, System.EventArgs e)
		{
			removeRoleButton_Click(null, EventArgs.Empty);
		}

		public string[] AssignedRoles
		{
			get
			{
				// Copies the assigned list's current items into a new array of strings on each
				// read.
				string[] assignedRoles = new string[assignedRolesList.Items.Count];
				for(int i = 0; i < assignedRolesList.Items.Count; i++)
				{
					assignedRoles[i] = assignedRolesList.Items[i].ToString();
				}
				return assignedRoles;
			}
		}
	}
}
