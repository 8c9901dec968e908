using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using EVTADOR.Windows.Forms;

namespace GarriVan.UI
{
	/// <summary>
	/// Lets the user pick a built-in event or procedure of events.xml that the project does not
	/// have yet.
	/// </summary>
	public class AddNewBuiltInItem : DialogBase
	{
		private System.Windows.Forms.TreeView builtInItems;
		private EVTADOR.Windows.Forms.ThemedButton okButton;
		// Mono's TreeView forgets its selection when the dialog closes, so the choice is kept here.
		private TreeNode m_chosenNode;

		#region Windows Designer generated code

		public AddNewBuiltInItem()
		{
			InitializeComponent();

			FormPosManager.GetInstance().RegisterForm(this);

			LoadBuiltInItems();
		}

		private void InitializeComponent()
		{
			this.builtInItems = new System.Windows.Forms.TreeView();
			this.okButton = new EVTADOR.Windows.Forms.ThemedButton();
			this.SuspendLayout();
			// 
			// closeButton
			// 
			this.closeButton.Location = new System.Drawing.Point(232, 296);
			this.closeButton.Name = "closeButton";
			this.closeButton.Size = new System.Drawing.Size(88, 24);
			this.closeButton.Text = "Cancel";
			// 
			// builtInItems
			// 
			this.builtInItems.HideSelection = false;
			this.builtInItems.Location = new System.Drawing.Point(16, 16);
			this.builtInItems.Name = "builtInItems";
			this.builtInItems.Size = new System.Drawing.Size(304, 264);
			this.builtInItems.TabIndex = 1;
			this.builtInItems.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.builtInItems_AfterSelect);
			this.builtInItems.DoubleClick += new System.EventHandler(this.okButton_Click);
			// 
			// okButton
			// 
			this.okButton.Enabled = false;
			this.okButton.Location = new System.Drawing.Point(136, 296);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(88, 24);
			this.okButton.TabIndex = 2;
			this.okButton.Text = "Add";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// AddNewBuiltInItem
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(336, 332);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.builtInItems);
			this.Name = "AddNewBuiltInItem";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Add Procedure";
			this.ResumeLayout(false);
		}
		#endregion Windows Designer generated code

		/// <summary>
		/// Gets the name of the chosen event or procedure. Read it only after ShowDialog returns OK.
		/// </summary>
		public string MethodName
		{
			get
			{
				return m_chosenNode.Text;
			}
		}

		/// <summary>
		/// Gets whether the chosen item is an event or a procedure.
		/// </summary>
		public IRiteMethod.MethodType MethodType
		{
			get
			{
				return (IRiteMethod.MethodType)m_chosenNode.Tag;
			}
		}

		/// <summary>
		/// Reads events.xml beside the program, as the event browser does: one tree node per
		/// eventgroup, one child per event with its title and type.
		/// </summary>
		private void LoadBuiltInItems()
		{
			string eventListPath = Path.Combine(Application.StartupPath, "events.xml");
			if (!File.Exists(eventListPath))
			{
				return;
			}

			XmlDocument eventList = new XmlDocument();
			eventList.Load(eventListPath);

			foreach (XmlNode groupNode in eventList.SelectNodes("//eventgroups/eventgroup"))
			{
				TreeNode groupTreeNode = new TreeNode(groupNode.Attributes["title"].Value);
				foreach (XmlNode eventNode in groupNode.SelectNodes("event"))
				{
					string title = eventNode.Attributes["title"].Value;
					if (Registry.Project == null || !Registry.Project.ContainsMethod(title))
					{
						TreeNode itemNode = groupTreeNode.Nodes.Add(title);
						itemNode.Tag = Enum.Parse(typeof(IRiteMethod.MethodType), eventNode.Attributes["type"].Value);
					}
				}
				if (groupTreeNode.Nodes.Count > 0)
				{
					builtInItems.Nodes.Add(groupTreeNode);
				}
			}
			builtInItems.ExpandAll();
		}

		private void builtInItems_AfterSelect(object sender, TreeViewEventArgs e)
		{
			// Group nodes carry no type and cannot be added.
			okButton.Enabled = e.Node.Tag != null;
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			if (okButton.Enabled)
			{
				m_chosenNode = builtInItems.SelectedNode;
				DialogResult = DialogResult.OK;
			}
		}
	}
}
