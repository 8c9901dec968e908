/*
 * Dialog for a new password typed twice; the caller reads NewPassword once ShowDialog returns OK.
 */
using System;
using System.Windows.Forms;

namespace EVTADOR.Windows.Forms.Security
{
	/// <summary>
	/// Asks for a user's new password twice. Save returns OK only when both entries match;
	/// Cancel returns Cancel.
	/// </summary>
	public class ChangePasswordForm : DialogBase
	{
		private ThemedButton saveButton;
		private ThemedLabel newPasswordLabel;
		private TextBox newPassword;
		private ThemedLabel confirmPasswordLabel;
		private TextBox confirmPassword;

		public ChangePasswordForm(string userName)
		{
			InitializeComponent();
			this.Text = "Change Password: " + userName;
		}

		private void InitializeComponent()
		{
			this.saveButton = new ThemedButton();
			this.newPasswordLabel = new ThemedLabel();
			this.newPassword = new TextBox();
			this.confirmPasswordLabel = new ThemedLabel();
			this.confirmPassword = new TextBox();
			this.SuspendLayout();

			this.closeButton.Location = new System.Drawing.Point(256, 48);
			this.closeButton.Size = new System.Drawing.Size(88, 34);
			this.closeButton.TabIndex = 5;
			this.closeButton.Text = "Cancel";

			this.saveButton.Location = new System.Drawing.Point(256, 8);
			this.saveButton.Name = "saveButton";
			this.saveButton.Size = new System.Drawing.Size(88, 34);
			this.saveButton.TabIndex = 4;
			this.saveButton.Text = "Save";
			this.saveButton.Click += new EventHandler(this.saveButton_Click);

			this.newPasswordLabel.BackColor = System.Drawing.Color.Transparent;
			this.newPasswordLabel.Location = new System.Drawing.Point(16, 16);
			this.newPasswordLabel.Size = new System.Drawing.Size(152, 16);
			this.newPasswordLabel.TabIndex = 0;
			this.newPasswordLabel.Text = "New Password";

			this.newPassword.Location = new System.Drawing.Point(16, 32);
			this.newPassword.Name = "newPassword";
			this.newPassword.PasswordChar = '*';
			this.newPassword.Size = new System.Drawing.Size(208, 21);
			this.newPassword.TabIndex = 1;

			this.confirmPasswordLabel.BackColor = System.Drawing.Color.Transparent;
			this.confirmPasswordLabel.Location = new System.Drawing.Point(16, 72);
			this.confirmPasswordLabel.Size = new System.Drawing.Size(152, 16);
			this.confirmPasswordLabel.TabIndex = 2;
			this.confirmPasswordLabel.Text = "Confirm Password";

			this.confirmPassword.Location = new System.Drawing.Point(16, 88);
			this.confirmPassword.Name = "confirmPassword";
			this.confirmPassword.PasswordChar = '*';
			this.confirmPassword.Size = new System.Drawing.Size(208, 21);
			this.confirmPassword.TabIndex = 3;

			this.ClientSize = new System.Drawing.Size(354, 128);
			this.Controls.Add(this.newPasswordLabel);
			this.Controls.Add(this.newPassword);
			this.Controls.Add(this.confirmPasswordLabel);
			this.Controls.Add(this.confirmPassword);
			this.Controls.Add(this.saveButton);
			this.Name = "ChangePasswordForm";
			this.StartPosition = FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Sets Cancel first, then lets DialogBase handle the click.
		/// </summary>
		protected override void OnCloseButtonClick()
		{
			this.DialogResult = DialogResult.Cancel;
			base.OnCloseButtonClick();
		}

		private void saveButton_Click(object sender, EventArgs e)
		{
			// On a mismatch the dialog stays open with its result unchanged; only matching entries
			// set OK. Two empty boxes match, so an empty password gets through.
			if (newPassword.Text != confirmPassword.Text)
			{
				MessageBox.Show(this, "The passwords do not match. Verify that you have entered the desired password.",
				                "Invalid Entry", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			this.DialogResult = DialogResult.OK;
		}

		public string NewPassword
		{
			get { return newPassword.Text; }
		}
	}
}
