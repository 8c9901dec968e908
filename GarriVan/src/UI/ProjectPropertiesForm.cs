/*
 * Hosts a property grid bound to the given project, so edits act on that project object itself.
 * The close button comes from DialogBase and is only placed here.
 */
using EVTADOR.Windows.Forms;

namespace GarriVan.UI
{
	/// <summary>
	/// Shows the project's browsable properties in the properties window. Each change is written
	/// to the project as it is made.
	/// </summary>
	public class ProjectPropertiesForm : DialogBase
	{
		private GarriVan.UI.CustomProperties properties;

		#region Windows Designer generated code

		public ProjectPropertiesForm(Project project)
		{
			InitializeComponent();

			FormPosManager.GetInstance().RegisterForm(this);

			properties.Properties.SelectedObject = project;
		}

		private void InitializeComponent()
		{
			this.properties = new GarriVan.UI.CustomProperties();
			this.SuspendLayout();
			// 
			// closeButton
			// 
			this.closeButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.closeButton.Location = new System.Drawing.Point(296, 400);
			this.closeButton.Name = "closeButton";
			this.closeButton.Size = new System.Drawing.Size(88, 24);
			// 
			// properties
			// 
			this.properties.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.properties.Location = new System.Drawing.Point(8, 8);
			this.properties.Name = "properties";
			this.properties.Size = new System.Drawing.Size(376, 384);
			this.properties.TabIndex = 1;
			// 
			// ProjectPropertiesForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(392, 432);
			this.Controls.Add(this.properties);
			this.Name = "ProjectPropertiesForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Project Properties";
			this.ResumeLayout(false);
		}
		#endregion Windows Designer generated code
	}
}
