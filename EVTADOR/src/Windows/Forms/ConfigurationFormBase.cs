/*
 * Provides a dialog with a tree of configuration categories and items on the left, one captioned
 * panel per item on the right, and Save and Cancel buttons. Callers build the tree with
 * AddCategoryNode and AddConfigurationItemNode, which record each node's panel in nodePanels.
 * Selecting a node raises ConfigurationNodeClicked, disables every panel and brings that node's
 * panel forward. Save closes the dialog with OK only when the subclass's ValidateSettings returns
 * true, and only after SaveSettings has run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EVTADOR.Windows.Forms
{
	/// <summary>
	/// Appearance-aware base class for config forms.
	/// </summary>
	public class ConfigurationFormBase : System.Windows.Forms.Form
	{
		/// <summary>
		/// Set by the first AddConfigurationItemNode call and used by ShowFirstConfigurationItem.
		/// </summary>
		private System.Windows.Forms.TreeNode firstChild = null;
		/// <summary>
		/// Maps each tree node to the panel shown for it; every category node maps to defaultPanel.
		/// </summary>
		private Dictionary<TreeNode, CaptionedPanel> nodePanels = new Dictionary<TreeNode, CaptionedPanel>();

		private SeparatorLine separatorLine1;
		private System.Windows.Forms.TreeView configurationItems;
		private ThemedButton saveButton;
		private System.Windows.Forms.ImageList treeImages;
		private ThemedButton cancelButton;
		protected CaptionedPanel defaultPanel;
		private ThemedLabel themedLabel1;
		private System.ComponentModel.IContainer components;

		public ConfigurationFormBase()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ConfigurationFormBase));
			this.cancelButton = new EVTADOR.Windows.Forms.ThemedButton();
			this.saveButton = new EVTADOR.Windows.Forms.ThemedButton();
			this.separatorLine1 = new EVTADOR.Windows.Forms.SeparatorLine();
			this.configurationItems = new System.Windows.Forms.TreeView();
			this.treeImages = new System.Windows.Forms.ImageList(this.components);
			this.defaultPanel = new EVTADOR.Windows.Forms.CaptionedPanel();
			this.themedLabel1 = new EVTADOR.Windows.Forms.ThemedLabel();
			this.defaultPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// cancelButton
			// 
			this.cancelButton.Location = new System.Drawing.Point(490, 330);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(80, 24);
			this.cancelButton.TabIndex = 0;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// saveButton
			// 
			this.saveButton.Location = new System.Drawing.Point(402, 330);
			this.saveButton.Name = "saveButton";
			this.saveButton.Size = new System.Drawing.Size(80, 24);
			this.saveButton.TabIndex = 1;
			this.saveButton.Text = "Save";
			this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
			// 
			// separatorLine1
			// 
			this.separatorLine1.Location = new System.Drawing.Point(8, 322);
			this.separatorLine1.Name = "separatorLine1";
			this.separatorLine1.Size = new System.Drawing.Size(562, 8);
			this.separatorLine1.TabIndex = 2;
			this.separatorLine1.UseThemes = true;
			// 
			// configurationItems
			// 
			this.configurationItems.ImageList = this.treeImages;
			this.configurationItems.Location = new System.Drawing.Point(8, 8);
			this.configurationItems.Name = "configurationItems";
			this.configurationItems.Size = new System.Drawing.Size(160, 304);
			this.configurationItems.TabIndex = 5;
			this.configurationItems.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.configurationItems_AfterSelect);
			// 
			// treeImages
			// 
			this.treeImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.treeImages.ImageSize = new System.Drawing.Size(16, 16);
			this.treeImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("treeImages.ImageStream")));
			this.treeImages.TransparentColor = System.Drawing.Color.Magenta;
			// 
			// defaultPanel
			// 
			this.defaultPanel.CaptionFont = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.defaultPanel.CaptionForeColor = System.Drawing.Color.White;
			this.defaultPanel.CaptionText = "Select Specific Item";
			this.defaultPanel.Controls.Add(this.themedLabel1);
			this.defaultPanel.Direction = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.defaultPanel.DockPadding.All = 1;
			this.defaultPanel.EnableGradient = true;
			this.defaultPanel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.defaultPanel.LeftColor = System.Drawing.SystemColors.Window;
			this.defaultPanel.Location = new System.Drawing.Point(176, 8);
			this.defaultPanel.Name = "defaultPanel";
			this.defaultPanel.RightColor = System.Drawing.SystemColors.Control;
			this.defaultPanel.Size = new System.Drawing.Size(392, 304);
			this.defaultPanel.TabIndex = 4;
			// 
			// themedLabel1
			// 
			this.themedLabel1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.themedLabel1.BackColor = System.Drawing.Color.Transparent;
			this.themedLabel1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.themedLabel1.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.themedLabel1.Location = new System.Drawing.Point(16, 48);
			this.themedLabel1.Name = "themedLabel1";
			this.themedLabel1.Size = new System.Drawing.Size(360, 32);
			this.themedLabel1.TabIndex = 3;
			this.themedLabel1.Text = "Please select a more specific item.";
			// 
			// ConfigurationFormBase
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(578, 360);
			this.Controls.Add(this.defaultPanel);
			this.Controls.Add(this.configurationItems);
			this.Controls.Add(this.separatorLine1);
			this.Controls.Add(this.saveButton);
			this.Controls.Add(this.cancelButton);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ConfigurationFormBase";
			this.ShowInTaskbar = false;
			this.Text = "ConfigurationFormBase";
			this.defaultPanel.ResumeLayout(false);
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

		#region Save/Cancel
		/// <summary>
		/// Both base methods throw NotImplementedException, so a subclass must override them before
		/// Save is clicked.
		/// </summary>
		protected virtual void SaveSettings()
		{
			throw new NotImplementedException("Override this method to save the configuration settings.");
		}

		protected virtual bool ValidateSettings()
		{
			throw new NotImplementedException("Override this method to validate the user entries.");
		}

		private void onSaveButtonClicked()
		{
			// The dialog closes with OK only once the settings are valid and saved; otherwise it
			// stays open for the user to correct them.
			if (ValidateSettings())
			{
				SaveSettings();
				DialogResult = DialogResult.OK;
			}
		}

		private void onCancelButtonClicked()
		{
			DialogResult = DialogResult.Cancel;
		}
		#endregion

		#region Config Item Selection
		private void SelectNode(TreeNode node)
		{
			// Handlers are notified before the panels switch.
			OnConfigurationNodeClicked(new ConfigurationNodeClickedEventArgs(node));
			// Every panel is disabled first, so only the selected node's panel ends up enabled.
			foreach (CaptionedPanel panel in nodePanels.Values)
			{
				panel.Enabled = false;
			}
			// Indexing throws KeyNotFoundException for any node that was not added through the two
			// Add methods.
			CaptionedPanel childPanel = nodePanels[node];
			if (childPanel != null)
			{
				childPanel.BringToFront();
				childPanel.Enabled = true;				
			}
		}

		#region Events
		public event ConfigurationNodeClickedEventHandler ConfigurationNodeClicked;
		private void OnConfigurationNodeClicked(ConfigurationNodeClickedEventArgs e)
		{
			if (ConfigurationNodeClicked != null)
			{
				ConfigurationNodeClicked(this, e);
			}
		}
		#endregion
		#endregion

		#region Transparent Controls
		private void saveButton_Click(object sender, System.EventArgs e)
		{
			onSaveButtonClicked();
		}

		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			onCancelButtonClicked();
		}


		private void configurationItems_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			SelectNode(e.Node);
		}
		#endregion


		public TreeNode AddCategoryNode(string categoryName)
		{
			// Image 0 is the node's normal icon and image 1 its selected icon from treeImages; the
			// node shows defaultPanel, which asks the user to pick a more specific item.
			TreeNode node = new TreeNode(categoryName, 0, 1);

			configurationItems.BeginUpdate();
			configurationItems.Nodes.Add(node);
			configurationItems.EndUpdate();

			nodePanels.Add(node, defaultPanel);

			return node;
		}


		public TreeNode AddConfigurationItemNode(TreeNode parentNode, string itemName, CaptionedPanel childPanel)
		{
			configurationItems.BeginUpdate();
			TreeNode node = parentNode.Nodes.Add(itemName);
			node.ImageIndex = 2;
			node.SelectedImageIndex = 2;
			configurationItems.EndUpdate();

			if (firstChild == null) firstChild = node;

			// The item panel takes defaultPanel's position, size and caption styling, so switching
			// nodes swaps panels in place; its caption is the item name.
			childPanel.Location = defaultPanel.Location;
			childPanel.Size = defaultPanel.Size;
			childPanel.CaptionText = node.Text;

			childPanel.CaptionFont = defaultPanel.CaptionFont;
			childPanel.CaptionForeColor = defaultPanel.CaptionForeColor;
			childPanel.UseThemes = defaultPanel.UseThemes;
			childPanel.EnableGradient = defaultPanel.EnableGradient;
			childPanel.Direction = defaultPanel.Direction;

			nodePanels.Add(node, childPanel);

			return node;
		}


		public void ClearConfigurationItems()
		{
			configurationItems.BeginUpdate();
			configurationItems.Nodes.Clear();
			configurationItems.EndUpdate();
			// The panel map is cleared along with the tree, so no removed node keeps a panel
			// entry.
			nodePanels.Clear();
		}

		public void ShowFirstConfigurationItem()
		{
			if (firstChild != null)
			{
				// Focusing the tree and setting SelectedNode raises AfterSelect, which runs
				// SelectNode for that item.
				configurationItems.Select();
				configurationItems.SelectedNode = firstChild;
			}
		}
	}

	#region Event Handler Clas
	/// <summary>
	/// Raised when a node of the configuration tree is selected.
	/// </summary>
	public delegate void ConfigurationNodeClickedEventHandler(object sender, ConfigurationNodeClickedEventArgs e);

	/// <summary>
	/// Event arguments list for ConfigurationNodeClickedEventHandler event.
	/// </summary>
	public class ConfigurationNodeClickedEventArgs : System.EventArgs
	{
		private TreeNode m_node;

		/// <summary>
		/// Create a new instance of this eventargs class.
		/// </summary>
		public ConfigurationNodeClickedEventArgs(TreeNode node)
		{
			m_node = node;
		}

		/// <summary>
		/// Returns the configuration node that was clicked.
		/// </summary>
		public TreeNode ConfigurationNode
		{
			get { return m_node; }
		}
	}
	#endregion
}
