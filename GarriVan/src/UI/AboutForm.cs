/*
 * A fixed-size dialog that shows a logo and three lines of text beside it. Callers fill these
 * through the properties, which read and write the controls' Text and Image directly. Its single
 * button is both the accept and the cancel button, so Enter and Escape each close the dialog with
 * OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using GarriVan.Properties;

namespace GarriVan.UI
{
	/// <summary>
	/// Shows the program's name, version and logo.
	/// </summary>
	public class AboutForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox logo;
		private System.Windows.Forms.Label applicationName;
		private System.Windows.Forms.Label applicationVersion;
		private System.Windows.Forms.Label secondaryInfo;
		private EVTADOR.Windows.Forms.ThemedButton okButton;

		#region Windows Designer generated code

		/// <summary>
		/// The window icon comes from the resources and is set only after InitializeComponent has
		/// built the controls.
		/// </summary>
		public AboutForm()
		{
			InitializeComponent();

			this.Icon = Resources.about;
		}

		private void InitializeComponent()
		{
			this.logo = new System.Windows.Forms.PictureBox();
			this.applicationName = new System.Windows.Forms.Label();
			this.applicationVersion = new System.Windows.Forms.Label();
			this.secondaryInfo = new System.Windows.Forms.Label();
			this.okButton = new EVTADOR.Windows.Forms.ThemedButton();
			((System.ComponentModel.ISupportInitialize)(this.logo)).BeginInit();
			this.SuspendLayout();
			// 
			// logo
			// 
			this.logo.Location = new System.Drawing.Point(16, 16);
			this.logo.Name = "logo";
			this.logo.Size = new System.Drawing.Size(48, 48);
			this.logo.TabIndex = 0;
			this.logo.TabStop = false;
			// 
			// applicationName
			// 
			this.applicationName.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.applicationName.Location = new System.Drawing.Point(80, 16);
			this.applicationName.Name = "applicationName";
			this.applicationName.Size = new System.Drawing.Size(264, 24);
			this.applicationName.TabIndex = 1;
			// 
			// applicationVersion
			// 
			this.applicationVersion.Location = new System.Drawing.Point(80, 44);
			this.applicationVersion.Name = "applicationVersion";
			this.applicationVersion.Size = new System.Drawing.Size(264, 16);
			this.applicationVersion.TabIndex = 2;
			// 
			// secondaryInfo
			// 
			this.secondaryInfo.Location = new System.Drawing.Point(80, 64);
			this.secondaryInfo.Name = "secondaryInfo";
			this.secondaryInfo.Size = new System.Drawing.Size(264, 40);
			this.secondaryInfo.TabIndex = 3;
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(256, 112);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(88, 24);
			this.okButton.TabIndex = 4;
			this.okButton.Text = "OK";
			// 
			// AboutForm
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.CancelButton = this.okButton;
			this.ClientSize = new System.Drawing.Size(360, 148);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.secondaryInfo);
			this.Controls.Add(this.applicationVersion);
			this.Controls.Add(this.applicationName);
			this.Controls.Add(this.logo);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			((System.ComponentModel.ISupportInitialize)(this.logo)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion Windows Designer generated code

		#region Properties

		/// <summary>
		/// Title is the window caption itself, not one of the labels.
		/// </summary>
		public string Title
		{
			get { return this.Text; }
			set { this.Text = value; }
		}

		public string ApplicationName
		{
			get { return applicationName.Text; }
			set { applicationName.Text = value; }
		}

		public string ApplicationVersion
		{
			get { return applicationVersion.Text; }
			set { applicationVersion.Text = value; }
		}

		public string SecondaryInfo
		{
			get { return secondaryInfo.Text; }
			set { secondaryInfo.Text = value; }
		}

		public Image Logo
		{
			get { return logo.Image; }
			set { logo.Image = value; }
		}
		#endregion Properties
	}
}
