/*
 * A Windows Forms user manager that reads users from an XML file, shows them in a tree and a
 * detail list, and edits them through dialogs. On each load the file is parsed into UserData
 * objects, and each object is stored as the Tag of a tree node and of a list item. The edit
 * actions pull the selected item's UserData back out and write each change through a new
 * XMLLogonUserManager for the current file. Menu items, toolbar buttons and context items are
 * routed through a CommandManager, whose update handlers enable an action only when a file is set
 * and, for most actions, a user is selected.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using System.Xml;
using System.Diagnostics;
using EVTADOR.Security;
using EVTADOR.Windows.Forms;
using EVTADOR.Windows.Forms.CommandManagement;

namespace EVTADOR.Windows.Forms.Security
{
	public class GenericXMLUserManagerForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Holds one user's name and roles. The same instance is shared by the tree node and the
		/// list item built from it, so a change to its roles shows in both.
		/// </summary>
		private class UserData 
		{
			public string name;
			public string[] roles;

			public UserData() {}
            
			public UserData( string name, string[] roles)
			{
				this.name = name;
				this.roles = roles;
			}
		}

	    #region Private Fields
		/// <summary>
		/// Path of the user file; an empty string means no file is chosen yet, which the update
		/// handlers use to disable the user actions.
		/// </summary>
		private string m_userFile;
		/// <summary>
		/// Role catalogue passed to the edit dialog; only the two-argument constructor sets it, and
		/// a null argument there becomes an empty Roles.
		/// </summary>
		private Roles m_roles;
		/// <summary>
		/// Maps named commands to their handlers and to the controls that trigger them; disposed
		/// together with the form.
		/// </summary>
		private CommandManager m_commandManager;
		private MainMenu mainMenu1;
		private StatusBar sbStatusBar;
		private OpenFileDialog openFileDialog;
		private ImageList imageList;
		private ToolBarButton toolBarButton4;
		private Panel panel1;
		private Panel panel2;
		private Splitter splitter1;
		private Panel panel3;
		private TileLabel tileLabel1;
		private TileLabel tileLabel2;
		private ToolBar toolBar;
		private ImageList imageList16;
		private TreeView userTree;
		private ListView userDetails;
		private ContextMenu detailsContextMenu;
		private ColumnHeader rolesColumn;
		private ColumnHeader nameColumn;
		private MenuItem mnuContextChangePassword;
		private MenuItem menuItem2;
		private MenuItem menuItem7;
		private ToolBarButton addUserToolbarButton;
		private MenuItem mnuFile;
		private MenuItem mnuSelectUserFile;
		private MenuItem mnuExit;
		private ToolBarButton editUserToolbarButton;
		private ToolBarButton deleteUserToolbarButton;
		private ToolBarButton setPermissionsToolbarButton;
		private MenuItem mnuAddUser;
		private MenuItem mnuEditUser;
		private MenuItem mnuRemoveUser;
		private MenuItem menuItem8;
		private MenuItem mnuSetPermissions;
		private MenuItem mnuFileSep;
		private MenuItem menuItem1;
		private MenuItem mnuContextEditUser;
		private System.ComponentModel.IContainer components;
        #endregion // Private Fields

        #region Public Constructors
		/// <summary>
		/// Required by the VS.NET Features Designer
		/// </summary>
		public GenericXMLUserManagerForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Starting empty keeps Add, Edit, Remove and Change Password disabled until a file is
			// supplied or selected.
			m_userFile = String.Empty;

			InitializeCommandManager();
		}

		/// <summary>
		/// Runs the default constructor first, so the controls and commands exist before the menu
		/// is changed and users are loaded; a null or empty path throws.
		/// </summary>
		public GenericXMLUserManagerForm(string userFile, Roles roles) : this()
		{
			if(userFile == null || userFile == string.Empty)
			{
				throw new ArgumentNullException("userFile can not be empty");
			}

			if(roles == null)
			{
				m_roles = new Roles();
			}
			else
			{
				m_roles = roles;
			}

			// With a fixed file the user cannot pick another, so the Select User File item and its
			// separator are hidden.
			mnuSelectUserFile.Visible = false;
			mnuFileSep.Visible = false;

			m_userFile = userFile;
			LoadUsers();
		}
        #endregion // Public Constructors

        #region Windows Form Designer generated code
		/// <summary>
		/// Designer layout; the "Users" root node added here is replaced by LoadUsers on every
		/// load.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(GenericXMLUserManagerForm));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuFile = new System.Windows.Forms.MenuItem();
			this.mnuSelectUserFile = new System.Windows.Forms.MenuItem();
			this.mnuFileSep = new System.Windows.Forms.MenuItem();
			this.mnuExit = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.mnuAddUser = new System.Windows.Forms.MenuItem();
			this.mnuEditUser = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.mnuRemoveUser = new System.Windows.Forms.MenuItem();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.mnuSetPermissions = new System.Windows.Forms.MenuItem();
			this.sbStatusBar = new System.Windows.Forms.StatusBar();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.toolBar = new System.Windows.Forms.ToolBar();
			this.addUserToolbarButton = new System.Windows.Forms.ToolBarButton();
			this.editUserToolbarButton = new System.Windows.Forms.ToolBarButton();
			this.deleteUserToolbarButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton4 = new System.Windows.Forms.ToolBarButton();
			this.setPermissionsToolbarButton = new System.Windows.Forms.ToolBarButton();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel3 = new System.Windows.Forms.Panel();
			this.userDetails = new System.Windows.Forms.ListView();
			this.nameColumn = new System.Windows.Forms.ColumnHeader();
			this.rolesColumn = new System.Windows.Forms.ColumnHeader();
			this.imageList16 = new System.Windows.Forms.ImageList(this.components);
			this.tileLabel2 = new TileLabel();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.panel2 = new System.Windows.Forms.Panel();
			this.userTree = new System.Windows.Forms.TreeView();
			this.tileLabel1 = new TileLabel();
			this.detailsContextMenu = new System.Windows.Forms.ContextMenu();
			this.mnuContextChangePassword = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.mnuContextEditUser = new System.Windows.Forms.MenuItem();
			this.panel1.SuspendLayout();
			this.panel3.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mnuFile,
																					  this.menuItem2});
			// 
			// mnuFile
			// 
			this.mnuFile.Index = 0;
			this.mnuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.mnuSelectUserFile,
																					this.mnuFileSep,
																					this.mnuExit});
			this.mnuFile.Text = "&File";
			// 
			// mnuSelectUserFile
			// 
			this.mnuSelectUserFile.Index = 0;
			this.mnuSelectUserFile.Text = "&Select User File";
			// 
			// mnuFileSep
			// 
			this.mnuFileSep.Index = 1;
			this.mnuFileSep.Text = "-";
			// 
			// mnuExit
			// 
			this.mnuExit.Index = 2;
			this.mnuExit.Text = "E&xit";
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 1;
			this.menuItem2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mnuAddUser,
																					  this.mnuEditUser,
																					  this.menuItem7,
																					  this.mnuRemoveUser,
																					  this.menuItem8,
																					  this.mnuSetPermissions});
			this.menuItem2.Text = "&Edit";
			// 
			// mnuAddUser
			// 
			this.mnuAddUser.Index = 0;
			this.mnuAddUser.Text = "&Add User...";
			// 
			// mnuEditUser
			// 
			this.mnuEditUser.Index = 1;
			this.mnuEditUser.Text = "&Edit User...";
			// 
			// menuItem7
			// 
			this.menuItem7.Index = 2;
			this.menuItem7.Text = "-";
			// 
			// mnuRemoveUser
			// 
			this.mnuRemoveUser.Index = 3;
			this.mnuRemoveUser.Text = "&Remove User";
			// 
			// menuItem8
			// 
			this.menuItem8.Index = 4;
			this.menuItem8.Text = "-";
			// 
			// mnuSetPermissions
			// 
			this.mnuSetPermissions.Index = 5;
			this.mnuSetPermissions.Text = "&Set Role Permissions...";
			// 
			// sbStatusBar
			// 
			this.sbStatusBar.Location = new System.Drawing.Point(0, 323);
			this.sbStatusBar.Name = "sbStatusBar";
			this.sbStatusBar.Size = new System.Drawing.Size(576, 22);
			this.sbStatusBar.TabIndex = 0;
			this.sbStatusBar.Text = "Ready";
			// 
			// toolBar
			// 
			this.toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																					   this.addUserToolbarButton,
																					   this.editUserToolbarButton,
																					   this.deleteUserToolbarButton,
																					   this.toolBarButton4,
																					   this.setPermissionsToolbarButton});
			this.toolBar.DropDownArrows = true;
			this.toolBar.ImageList = this.imageList;
			this.toolBar.Location = new System.Drawing.Point(0, 0);
			this.toolBar.Name = "toolBar";
			this.toolBar.ShowToolTips = true;
			this.toolBar.Size = new System.Drawing.Size(576, 36);
			this.toolBar.TabIndex = 1;
			this.toolBar.Wrappable = false;
			// 
			// addUserToolbarButton
			// 
			this.addUserToolbarButton.ImageIndex = 0;
			this.addUserToolbarButton.ToolTipText = "Add User";
			// 
			// editUserToolbarButton
			// 
			this.editUserToolbarButton.ImageIndex = 1;
			this.editUserToolbarButton.ToolTipText = "Edit User";
			// 
			// deleteUserToolbarButton
			// 
			this.deleteUserToolbarButton.ImageIndex = 2;
			this.deleteUserToolbarButton.ToolTipText = "Delete User";
			// 
			// toolBarButton4
			// 
			this.toolBarButton4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// setPermissionsToolbarButton
			// 
			this.setPermissionsToolbarButton.ImageIndex = 3;
			this.setPermissionsToolbarButton.ToolTipText = "Set Role Permissions";
			// 
			// imageList
			// 
			this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageList.ImageSize = new System.Drawing.Size(24, 24);
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Magenta;
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.SystemColors.Control;
			this.panel1.Controls.Add(this.panel3);
			this.panel1.Controls.Add(this.splitter1);
			this.panel1.Controls.Add(this.panel2);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.DockPadding.All = 1;
			this.panel1.Location = new System.Drawing.Point(0, 36);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(576, 287);
			this.panel1.TabIndex = 2;
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.userDetails);
			this.panel3.Controls.Add(this.tileLabel2);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel3.Location = new System.Drawing.Point(206, 1);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(369, 285);
			this.panel3.TabIndex = 2;
			// 
			// userDetails
			// 
			this.userDetails.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						  this.nameColumn,
																						  this.rolesColumn});
			this.userDetails.Dock = System.Windows.Forms.DockStyle.Fill;
			this.userDetails.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.userDetails.Location = new System.Drawing.Point(0, 24);
			this.userDetails.MultiSelect = false;
			this.userDetails.Name = "userDetails";
			this.userDetails.Size = new System.Drawing.Size(369, 261);
			this.userDetails.SmallImageList = this.imageList16;
			this.userDetails.TabIndex = 2;
			this.userDetails.View = System.Windows.Forms.View.Details;
			this.userDetails.SelectedIndexChanged += new System.EventHandler(this.userDetails_SelectedIndexChanged);
			// 
			// nameColumn
			// 
			this.nameColumn.Text = "Name";
			this.nameColumn.Width = 161;
			// 
			// rolesColumn
			// 
			this.rolesColumn.Text = "Roles";
			this.rolesColumn.Width = 164;
			// 
			// imageList16
			// 
			this.imageList16.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList16.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList16.ImageStream")));
			this.imageList16.TransparentColor = System.Drawing.Color.Magenta;
			// 
			// tileLabel2
			// 
			this.tileLabel2.BorderColor = System.Drawing.SystemColors.Highlight;
			this.tileLabel2.Direction = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.tileLabel2.Dock = System.Windows.Forms.DockStyle.Top;
			this.tileLabel2.EnableGradient = true;
			this.tileLabel2.Font = new System.Drawing.Font("Tahoma", 11.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.tileLabel2.ForeColor = System.Drawing.Color.White;
			this.tileLabel2.LeftColor = System.Drawing.SystemColors.InactiveCaption;
			this.tileLabel2.Location = new System.Drawing.Point(0, 0);
			this.tileLabel2.Name = "tileLabel2";
			this.tileLabel2.RightColor = System.Drawing.SystemColors.ActiveCaption;
			this.tileLabel2.Size = new System.Drawing.Size(369, 24);
			this.tileLabel2.TabIndex = 3;
			this.tileLabel2.Text = "Details";
			this.tileLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.tileLabel2.UseMnemonic = false;
			// 
			// splitter1
			// 
			this.splitter1.Location = new System.Drawing.Point(200, 1);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(6, 285);
			this.splitter1.TabIndex = 1;
			this.splitter1.TabStop = false;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.userTree);
			this.panel2.Controls.Add(this.tileLabel1);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel2.Location = new System.Drawing.Point(1, 1);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(199, 285);
			this.panel2.TabIndex = 0;
			// 
			// userTree
			// 
			this.userTree.Dock = System.Windows.Forms.DockStyle.Fill;
			this.userTree.ImageList = this.imageList16;
			this.userTree.Location = new System.Drawing.Point(0, 24);
			this.userTree.Name = "userTree";
			this.userTree.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
																				 new System.Windows.Forms.TreeNode("Users", 0, 0)});
			this.userTree.Scrollable = false;
			this.userTree.ShowRootLines = false;
			this.userTree.Size = new System.Drawing.Size(199, 261);
			this.userTree.TabIndex = 1;
			this.userTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.userTree_AfterSelect);
			// 
			// tileLabel1
			// 
			this.tileLabel1.BorderColor = System.Drawing.SystemColors.Highlight;
			this.tileLabel1.Direction = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.tileLabel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.tileLabel1.EnableGradient = true;
			this.tileLabel1.Font = new System.Drawing.Font("Tahoma", 11.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.tileLabel1.ForeColor = System.Drawing.Color.White;
			this.tileLabel1.LeftColor = System.Drawing.SystemColors.InactiveCaption;
			this.tileLabel1.Location = new System.Drawing.Point(0, 0);
			this.tileLabel1.Name = "tileLabel1";
			this.tileLabel1.RightColor = System.Drawing.SystemColors.ActiveCaption;
			this.tileLabel1.Size = new System.Drawing.Size(199, 24);
			this.tileLabel1.TabIndex = 2;
			this.tileLabel1.Text = "Users";
			this.tileLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.tileLabel1.UseMnemonic = false;
			// 
			// detailsContextMenu
			// 
			this.detailsContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							   this.mnuContextChangePassword,
																							   this.menuItem1,
																							   this.mnuContextEditUser});
			// 
			// mnuContextChangePassword
			// 
			this.mnuContextChangePassword.Index = 0;
			this.mnuContextChangePassword.Text = "Change &Password...";
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 1;
			this.menuItem1.Text = "-";
			// 
			// mnuContextEditUser
			// 
			this.mnuContextEditUser.Index = 2;
			this.mnuContextEditUser.Text = "&Edit User...";
			// 
			// GenericXMLUserManagerForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(576, 345);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.toolBar);
			this.Controls.Add(this.sbStatusBar);
			this.Font = new System.Drawing.Font("Tahoma", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu1;
			this.Name = "GenericXMLUserManagerForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "User Manager";
			this.panel1.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
        #endregion // Windows Form Designer generated code

        #region Protected Methods
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// The command manager is disposed before the designer components it refers to.
				m_commandManager.Dispose();

				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
        #endregion // Protected Methods

        #region Private Methods
		/// <summary>
		/// Each command pairs an execute handler with an optional update handler; Exit,
		/// SelectUserFile and SetPermissions have none, so their enabled state is not set here. The
		/// string names are looked up again later, so a renamed command must also change there.
		/// </summary>
		private void InitializeCommandManager()
		{
			m_commandManager = new CommandManager();

			// add the commands
			m_commandManager.Commands.Add(new 
				Command("Exit", 
						new Command.ExecuteEventHandler(this.FileExitCommand), 
						null));
 
			m_commandManager.Commands.Add(new 
				Command("SelectUserFile", 
						new Command.ExecuteEventHandler(this.SelectUserFileCommand), 
						null));

			m_commandManager.Commands.Add(new 
				Command("AddUser", 
						new Command.ExecuteEventHandler(this.AddUserCommand), 
						new Command.UpdateEventHandler(this.AddUserUpdate)));

			m_commandManager.Commands.Add(new 
				Command("EditUser", 
						new Command.ExecuteEventHandler(this.EditUserCommand), 
						new Command.UpdateEventHandler(this.EditUserUpdate)));

			m_commandManager.Commands.Add(new 
				Command("RemoveUser", 
						new Command.ExecuteEventHandler(this.RemoveUserCommand), 
						new Command.UpdateEventHandler(this.RemoveUserUpdate)));

			m_commandManager.Commands.Add(new 
				Command("SetPermissions", 
						new Command.ExecuteEventHandler(this.SetPermissionsCommand), 
						null));
		
			m_commandManager.Commands.Add(new 
				Command("ChangePassword", 
						new Command.ExecuteEventHandler(this.ChangePasswordCommand), 
						new Command.UpdateEventHandler(this.ChangePasswordUpdate)));

			// Add instances of the commands
			m_commandManager.Commands["Exit"].CommandInstances.Add(new object[] { this.mnuExit });

			// The CommandInstances lists bind several controls to one command, so for example the
			// Edit menu, the toolbar button and the context item all run EditUserCommand.
			m_commandManager.Commands["SelectUserFile"].CommandInstances.Add(new object[] { this.mnuSelectUserFile });
			
			m_commandManager.Commands["AddUser"].CommandInstances.Add(new object[] { this.mnuAddUser, this.addUserToolbarButton });

			m_commandManager.Commands["EditUser"].CommandInstances.Add(new object[] { this.mnuEditUser, this.editUserToolbarButton, this.mnuContextEditUser });
			
			m_commandManager.Commands["RemoveUser"].CommandInstances.Add(new object[] { this.mnuRemoveUser, this.deleteUserToolbarButton });

			m_commandManager.Commands["SetPermissions"].CommandInstances.Add(new object[] { this.mnuSetPermissions, this.setPermissionsToolbarButton });

			m_commandManager.Commands["ChangePassword"].CommandInstances.Add(new object[] { this.mnuContextChangePassword });
		}

		/// <summary>
		/// Rebuilds the tree from the file and then shows every user in the detail list.
		/// </summary>
		private void LoadUsers()
		{
			XmlDocument doc = new XmlDocument();
			try
			{
				// A load failure is reported but not rethrown; the method carries on with the
				// document as it stands, so the tree ends up holding only its root.
				doc.Load(m_userFile);
			}
			catch(Exception ex)
			{
				MessageBox.Show(this, "There was an error encountered loading the user file: " + ex.Message, "Load Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				Debug.WriteLine(ex.ToString());
			}

			XmlNodeList nodes = doc.SelectNodes("//user");
			
			userTree.BeginUpdate();

			// Clearing and re-adding the root discards any nodes added by the Add command, so the
			// tree matches the file.
			userTree.Nodes.Clear();
			userTree.Nodes.Add(new TreeNode("Users", 0, 0));

			// When the file holds no user elements, only the root is left, and
			// " (No Users Found)" is appended again on each such load.
			if(nodes != null && nodes.Count > 0)
			{
				foreach(XmlNode tmpNode in nodes)
				{
					XmlElement node = tmpNode as XmlElement;

					if(node != null)
					{
						UserData ud = null;

						try
						{
							// A missing name or roles attribute makes the indexer return null, and
							// the resulting exception skips that element: ud stays null and
							// AddUserToTree ignores it.
							string username = node.Attributes["name"].InnerText;
							string roleCSV  = node.Attributes["roles"].InnerText;
		
							// Roles are split on commas without trimming: "admin,user" gives
							// ["admin","user"], "admin, user" gives ["admin"," user"], and an
							// empty attribute gives one empty role.
							ud = new UserData(username, roleCSV.Split(','));
						}
						catch 
						{
							Debug.WriteLine("The Xml file is improperly formatted.");
						}

						AddUserToTree(ud);
					}
				}
			}
			else
			{
				sbStatusBar.Text += " (No Users Found)";
			}
			userTree.EndUpdate();
			userTree.ExpandAll();
			userTree.SelectedNode = userTree.Nodes[0];
			// Calling the handler directly refreshes the detail list for the root, whatever
			// selection events the rebuild raised.
			userTree_AfterSelect(null, new TreeViewEventArgs(userTree.Nodes[0], TreeViewAction.Unknown));
		}

		/// <summary>
		/// User nodes use image 1 and carry their UserData in Tag; userTree_AfterSelect relies on
		/// the root having no Tag.
		/// </summary>
		private void AddUserToTree(UserData ud)
		{
			if(ud != null)
			{
				TreeNode node = new TreeNode(ud.name, 1, 1);
				node.Tag = ud;

				userTree.Nodes[0].Nodes.Add(node);
			}
		}

		private void ShowUserDetails(UserData ud)
		{
			if(ud != null)
			{
				ListViewItem lvItem = new ListViewItem(ud.name, 1);
				// Roles are shown joined by ", ", so ["admin","user"] shows as "admin, user".
				lvItem.SubItems.Add(string.Join(", ", ud.roles));
				lvItem.Tag = ud;
				userDetails.Items.Add(lvItem);
			}
		}
        #endregion // Private Methods

        #region Public Events
		public delegate void SetRolePermissionsEventHandler(object sender, EventArgs args);

		/// <summary>
		/// The form does not edit permissions itself; the Set Permissions command only raises this
		/// event for a subscriber to handle.
		/// </summary>
		public event SetRolePermissionsEventHandler SetRolePermissions;

		protected virtual void OnSetRolePermissions(EventArgs e)
		{
			if(SetRolePermissions != null)
			{
				SetRolePermissions(this, e);
			}
		}
        #endregion // Public Events

        #region Command Processing
		private void AddUserUpdate(object sender, CommandUpdateEventArgs e)
		{
			e.Command.Enabled = m_userFile.Length > 0;
		}

		/// <summary>
		/// A new user is written with an empty role list and appended to the tree only after
		/// AddUser succeeds. The detail list is then reset to show all users under the root.
		/// </summary>
		private void AddUserCommand(object sender, CommandExecuteEventArgs e)
		{
			using(XMLAddUserForm dlg = new XMLAddUserForm())
			{
				if(dlg.ShowDialog(this) == DialogResult.OK)
				{
					XMLLogonUserManager userManager = new XMLLogonUserManager(m_userFile);

					try
					{
						UserData ud = new UserData(dlg.UserName, new string[0]);
						userManager.AddUser(ud.name, dlg.Password, ud.roles);

						MessageBox.Show(this, "The user was added successfully.", "Add User", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

						AddUserToTree(ud);
					}
					catch(Exception ex)
					{
						MessageBox.Show(this, "There was an error encountered adding the user: " + ex.Message, "Add User Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
						Debug.WriteLine(ex.ToString());
					}
					userTree_AfterSelect(null, new TreeViewEventArgs(userTree.Nodes[0], TreeViewAction.Unknown));
				}
			}
		}

		private void EditUserUpdate(object sender, CommandUpdateEventArgs e)
		{
			e.Command.Enabled = m_userFile.Length > 0 && userDetails.SelectedItems.Count > 0;
		}

		/// <summary>
		/// SelectedItems[0] relies on EditUserUpdate having required a selection before this can
		/// run.
		/// </summary>
		private void EditUserCommand(object sender, CommandExecuteEventArgs e)
		{
			UserData ud = userDetails.SelectedItems[0].Tag as UserData;

			if(ud != null)
			{
				using(XMLEditUserForm dlg = new XMLEditUserForm(ud.name, ud.roles, m_roles))
				{
					if(dlg.ShowDialog(this) == DialogResult.OK)
					{
						XMLLogonUserManager userManager = new XMLLogonUserManager(m_userFile);

						try
						{
							// The shared UserData is updated before saving, so redrawing the
							// selected tree node below shows the new roles without reloading the
							// file.
							ud.roles = dlg.AssignedRoles;
							userManager.UpdateUser(ud.name, ud.roles);

							MessageBox.Show(this, "The user role(s) was changed successfully.", "User Roles Changed", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						}
						catch(Exception ex)
						{
							MessageBox.Show(this, "There was an error encountered when saving the changes: " + ex.Message, "Save Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
							Debug.WriteLine(ex.ToString());
						}
						if(userTree.SelectedNode != null)
						{
							userTree_AfterSelect(null, new TreeViewEventArgs(userTree.SelectedNode, TreeViewAction.Unknown));
						}
					}
				}
			}
		}

		private void RemoveUserUpdate(object sender, CommandUpdateEventArgs e)
		{
			e.Command.Enabled = m_userFile.Length > 0 && userDetails.SelectedItems.Count > 0;
		}

		private void RemoveUserCommand(object sender, CommandExecuteEventArgs e)
		{
			UserData ud = userDetails.SelectedItems[0].Tag as UserData;

			if(ud != null)
			{
				string message = "Are you sure you want to remove the user: " + ud.name + "?";

				if(MessageBox.Show(this, message, "Remove User?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				{
					XMLLogonUserManager userManager = new XMLLogonUserManager(m_userFile);

					try
					{
						userManager.RemoveUser(ud.name);

						MessageBox.Show(this, "The user was removed successfully.", "Remove User", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					}
					catch(Exception ex)
					{
						MessageBox.Show(this, "There was an error encountered while removing the user: " + ex.Message, "Remove Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
						Debug.WriteLine(ex.ToString());
					}
					// The whole file is reloaded even when removal failed, so the tree reflects
					// the file. If the last user was removed, only the root is left (see
					// LoadUsers).
					LoadUsers();
				}
			}
		}

		private void SetPermissionsCommand(object sender, CommandExecuteEventArgs e)
		{
			OnSetRolePermissions(EventArgs.Empty);
		}

		private void ChangePasswordUpdate(object sender, CommandUpdateEventArgs e)
		{
			e.Command.Enabled = m_userFile.Length > 0 && userDetails.SelectedItems.Count > 0;
		}

		/// <summary>
		/// The user's current roles are passed along, so that only the password changes.
		/// </summary>
		private void ChangePasswordCommand(object sender, CommandExecuteEventArgs e)
		{
			UserData ud = userDetails.SelectedItems[0].Tag as UserData;

			if(ud != null)
			{
				using(ChangePasswordForm dlg = new ChangePasswordForm(ud.name))
				{
					if(dlg.ShowDialog(this) == DialogResult.OK)
					{
						XMLLogonUserManager userManager = new XMLLogonUserManager(m_userFile);

						try
						{
							userManager.UpdateUser(ud.name, dlg.NewPassword, ud.roles);
							
							MessageBox.Show(this, "The password was changed successfully.", "Password Changed", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						}
						catch(Exception ex)
						{
							MessageBox.Show(this, "There was an error encountered when saving the changes: " + ex.Message, "Save Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
							Debug.WriteLine(ex.ToString());
						}
					}
				}
			}
		}

		/// <summary>
		/// CheckFileExists is off, so a name that does not exist yet can be chosen; LoadUsers then
		/// reports the load error and leaves only the root.
		/// </summary>
		private void SelectUserFileCommand(object sender, CommandExecuteEventArgs e)
		{
			// Configure the openFileDialog instance
			openFileDialog.DefaultExt = "xml";
			openFileDialog.Filter = "XML User File (*.xml)|*.xml";
			openFileDialog.FilterIndex = 1;

			openFileDialog.InitialDirectory	= EVTADOR.Support.AppUtility.AppPath;
			openFileDialog.RestoreDirectory = true;
			openFileDialog.CheckFileExists  = false;

			if(openFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				m_userFile = openFileDialog.FileName;
				// The path replaces the status text, so a later " (No Users Found)" is appended
				// after the path.
				sbStatusBar.Text = m_userFile;

				LoadUsers();
			}
		}

		private void FileExitCommand(object sender, CommandExecuteEventArgs e)
		{
			Close();
		}
        #endregion // Command Processing

        #region Control Events
		/// <summary>
		/// The root (Tag null) lists all of its children; a user node lists only itself. Items
		/// whose Tag is not a UserData are skipped by ShowUserDetails.
		/// </summary>
		private void userTree_AfterSelect(object sender, TreeViewEventArgs e)
		{
			userDetails.BeginUpdate();
			userDetails.Items.Clear();

			if(e.Node.Tag == null)
			{
				foreach(TreeNode node in e.Node.Nodes)
				{
					ShowUserDetails(node.Tag as UserData);
				}
			}
			else
			{
				ShowUserDetails(e.Node.Tag as UserData);
			}

			userDetails.EndUpdate();
		}

		/// <summary>
		/// A selection change re-runs the update handlers for ChangePassword and EditUser so that
		/// they become enabled. The context menu is attached only while an item is selected, so
		/// right-clicking an empty list shows nothing.
		/// </summary>
		private void userDetails_SelectedIndexChanged(object sender, EventArgs e)
		{
			if(userDetails.SelectedItems.Count > 0)
			{
				m_commandManager.Commands["ChangePassword"].ProcessUpdates();
				m_commandManager.Commands["EditUser"].ProcessUpdates();
				this.userDetails.ContextMenu = this.detailsContextMenu;
			}
			else
			{
				this.userDetails.ContextMenu = null;
			}
		}
        #endregion // Control Events
    }
}
