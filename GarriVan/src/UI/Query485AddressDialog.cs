/*
 * Offers the stored RS-485 address, checks the typed text when OK is clicked and keeps an accepted
 * value in m_address for the Address property. Invalid input shows a warning and leaves the dialog
 * open. After Cancel, Address still returns the stored default.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

using EVTADOR.Windows.Forms;
using EVTADOR.Windows.Forms.Validation;
using GarriVan.Properties;

namespace GarriVan.UI
{
	/// <summary>
	/// Asks for the RS-485 network address of the indicator before a download.
	/// </summary>
	public class Query485AddressDialog : DialogBase
	{
		private byte m_address;

		private EVTADOR.Windows.Forms.ThemedLabel messageLabel;
		private EVTADOR.Windows.Forms.Validation.NumericTextBox addressTextBox;
		private EVTADOR.Windows.Forms.ThemedButton okButton;

		#region Windows Designer generated code

		public Query485AddressDialog()
		{
			InitializeComponent();

			FormPosManager.GetInstance().RegisterForm(this);

			// The stored address is offered as the default.
			m_address = Settings.Default.RS485Address;
			addressTextBox.Text = m_address.ToString(CultureInfo.InvariantCulture);
		}

		private void InitializeComponent()
		{
			this.messageLabel = new EVTADOR.Windows.Forms.ThemedLabel();
			this.addressTextBox = new EVTADOR.Windows.Forms.Validation.NumericTextBox();
			this.okButton = new EVTADOR.Windows.Forms.ThemedButton();
			this.SuspendLayout();
			// 
			// closeButton
			// 
			this.closeButton.Location = new System.Drawing.Point(296, 104);
			this.closeButton.Name = "closeButton";
			this.closeButton.Size = new System.Drawing.Size(88, 24);
			this.closeButton.Text = "Cancel";
			// 
			// messageLabel
			// 
			this.messageLabel.BackColor = System.Drawing.Color.Transparent;
			this.messageLabel.Location = new System.Drawing.Point(16, 16);
			this.messageLabel.Name = "messageLabel";
			this.messageLabel.Size = new System.Drawing.Size(368, 56);
			this.messageLabel.TabIndex = 1;
			this.messageLabel.Text = Resources.SpecifyRS485AddressMessage;
			// 
			// addressTextBox
			// 
			this.addressTextBox.IntegerOnly = true;
			this.addressTextBox.Location = new System.Drawing.Point(16, 76);
			this.addressTextBox.MaxLength = 3;
			this.addressTextBox.Name = "addressTextBox";
			this.addressTextBox.Size = new System.Drawing.Size(80, 21);
			this.addressTextBox.TabIndex = 2;
			// 
			// okButton
			// 
			this.okButton.Location = new System.Drawing.Point(200, 104);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(88, 24);
			this.okButton.TabIndex = 3;
			this.okButton.Text = "OK";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// Query485AddressDialog
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(400, 140);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.addressTextBox);
			this.Controls.Add(this.messageLabel);
			this.Name = "Query485AddressDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = Resources.SpecifyRS485AddressCaption;
			this.ResumeLayout(false);
		}
		#endregion Windows Designer generated code

		/// <summary>
		/// Gets the address the user entered, 1 to 255. Read it only after ShowDialog returns OK.
		/// </summary>
		public byte Address
		{
			get
			{
				return m_address;
			}
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			// NumberStyles.None rejects signs and separators, and byte.TryParse fails above 255,
			// so "256" or "-1" warns, while address > 0 excludes 0.
			byte address;

			// Only whole numbers 1 to 255 are addresses; anything else keeps the dialog open.
			if (byte.TryParse(addressTextBox.Text.Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out address) && address > 0)
			{
				// m_address is set before DialogResult closes the modal dialog, so Address is
				// ready when ShowDialog returns.
				m_address = address;
				DialogResult = DialogResult.OK;
			}
			else
			{
				MessageBox.Show(this, string.Format(Resources.ValidationFailure485AddressFailure, addressTextBox.Text), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}
	}
}
