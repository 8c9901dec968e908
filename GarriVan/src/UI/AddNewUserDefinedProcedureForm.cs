/*
 * Collects a name for a new user procedure. Each text change re-checks the trimmed text and
 * enables Add only when that text is valid. Add closes the dialog with OK, and callers then read
 * ProcedureName.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using EVTADOR.Windows.Forms;

namespace GarriVan.UI
{
	/// <summary>
	/// Asks for the name of a new user procedure.
	/// </summary>
	public class AddNewUserDefinedProcedureForm : DialogBase
	{
		private EVTADOR.Windows.Forms.ThemedLabel nameLabel;
		private System.Windows.Forms.TextBox procedureName;
		/// <summary>
		/// Starts disabled in the designer, so Add cannot be pressed until a valid name has been
		/// typed.
		/// </summary>
		private EVTADOR.Windows.Forms.ThemedButton okButton;

		#region Windows Designer generated code

		public AddNewUserDefinedProcedureForm()
		{
			InitializeComponent();

			FormPosManager.GetInstance().RegisterForm(this);
		}

		private void InitializeComponent()
		{
			this.nameLabel = new EVTADOR.Windows.Forms.ThemedLabel();
			this.procedureName = new System.Windows.Forms.TextBox();
			this.okButton = new EVTADOR.Windows.Forms.ThemedButton();
			this.SuspendLayout();
			// 
			// closeButton
			// 
			this.closeButton.Location = new System.Drawing.Point(248, 72);
			this.closeButton.Name = "closeButton";
			this.closeButton.Size = new System.Drawing.Size(88, 24);
			this.closeButton.Text = "Cancel";
			// 
			// nameLabel
			// 
			this.nameLabel.BackColor = System.Drawing.Color.Transparent;
			this.nameLabel.Location = new System.Drawing.Point(16, 16);
			this.nameLabel.Name = "nameLabel";
			this.nameLabel.Size = new System.Drawing.Size(160, 16);
			this.nameLabel.TabIndex = 1;
			this.nameLabel.Text = "Procedure Name";
			// 
			// procedureName
			// 
			this.procedureName.Location = new System.Drawing.Point(16, 32);
			this.procedureName.Name = "procedureName";
			this.procedureName.Size = new System.Drawing.Size(320, 21);
			this.procedureName.TabIndex = 2;
			this.procedureName.TextChanged += new System.EventHandler(this.procedureName_TextChanged);
			// 
			// okButton
			// 
			this.okButton.Enabled = false;
			this.okButton.Location = new System.Drawing.Point(152, 72);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(88, 24);
			this.okButton.TabIndex = 3;
			this.okButton.Text = "Add";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// AddNewUserDefinedProcedureForm
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(352, 108);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.procedureName);
			this.Controls.Add(this.nameLabel);
			this.Name = "AddNewUserDefinedProcedureForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Add New User Procedure";
			this.ResumeLayout(false);
		}
		#endregion Windows Designer generated code

		/// <summary>
		/// Gets the name the user entered. Read it only after ShowDialog returns OK.
		/// </summary>
		public string ProcedureName
		{
			get
			{
				// The check and the caller both see the trimmed text, so " foo " yields foo.
				return procedureName.Text.Trim();
			}
		}

		/// <summary>
		/// Add is enabled only for a name the generated program can use as an identifier and that
		/// no method of the project already has.
		/// </summary>
		private void procedureName_TextChanged(object sender, EventArgs e)
		{
			// For example, "2go" fails because it starts with a digit, while "_go2" passes. With
			// no project open, only the pattern is checked.
			okButton.Enabled = Regex.IsMatch(ProcedureName, @"^[a-zA-Z_]\w*$") &&
				(Registry.Project == null || !Registry.Project.ContainsMethod(ProcedureName));
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			// Setting DialogResult closes the modal dialog.
			DialogResult = DialogResult.OK;
		}
	}
}
