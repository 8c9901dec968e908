/*
 * Offers the stored IP address and port, checks both when OK is clicked and exposes them through
 * RemoteIP and RemotePort. The regular-expression validator checks the IP against
 * IP_ADDRESS_EXPRESSION, and the port is checked by parsing. The first failure shows a warning and
 * keeps the dialog open. RemoteIP reads the text box each time it is called, while the port is
 * copied into m_remotePort only when both checks pass.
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
	/// Asks for the IP address and TCP port of the indicator before a download.
	/// </summary>
	public class QueryTCPIPAddressDialog : DialogBase
	{
		/// <summary>
		/// A dotted quad of four numbers 0 to 255.
		/// </summary>
		internal const string IP_ADDRESS_EXPRESSION = @"^((25[0-5]|2[0-4]\d|1\d\d|[1-9]?\d)\.){3}(25[0-5]|2[0-4]\d|1\d\d|[1-9]?\d)$";

		/// <summary>
		/// Set only when OK accepts a port, so it is 0 until then.
		/// </summary>
		private int m_remotePort;

		private EVTADOR.Windows.Forms.ThemedLabel ipLabel;
		private EVTADOR.Windows.Forms.ThemedLabel portLabel;
		private System.Windows.Forms.TextBox ipTextBox;
		private EVTADOR.Windows.Forms.Validation.NumericTextBox portTextBox;
		private EVTADOR.Windows.Forms.Validation.RegularExpressionValidator ipValidator;
		private EVTADOR.Windows.Forms.ThemedButton okButton;

		#region Windows Designer generated code

		public QueryTCPIPAddressDialog()
		{
			InitializeComponent();

			FormPosManager.GetInstance().RegisterForm(this);

			// The stored address and port are offered as the defaults.
			ipTextBox.Text = Settings.Default.RemoteIP;
			portTextBox.Text = Settings.Default.RemotePort.ToString(CultureInfo.InvariantCulture);
		}

		private void InitializeComponent()
		{
			this.ipLabel = new EVTADOR.Windows.Forms.ThemedLabel();
			this.portLabel = new EVTADOR.Windows.Forms.ThemedLabel();
			this.ipTextBox = new System.Windows.Forms.TextBox();
			this.portTextBox = new EVTADOR.Windows.Forms.Validation.NumericTextBox();
			this.ipValidator = new EVTADOR.Windows.Forms.Validation.RegularExpressionValidator();
			this.okButton = new EVTADOR.Windows.Forms.ThemedButton();
			this.SuspendLayout();
			// 
			// closeButton
			// 
			this.closeButton.Location = new System.Drawing.Point(216, 112);
			this.closeButton.Name = "closeButton";
			this.closeButton.Size = new System.Drawing.Size(88, 24);
			this.closeButton.Text = "Cancel";
			// 
			// ipLabel
			// 
			this.ipLabel.BackColor = System.Drawing.Color.Transparent;
			this.ipLabel.Location = new System.Drawing.Point(16, 16);
			this.ipLabel.Name = "ipLabel";
			this.ipLabel.Size = new System.Drawing.Size(160, 16);
			this.ipLabel.TabIndex = 1;
			this.ipLabel.Text = "IP Address";
			// 
			// ipTextBox
			// 
			this.ipTextBox.Location = new System.Drawing.Point(16, 32);
			this.ipTextBox.MaxLength = 15;
			this.ipTextBox.Name = "ipTextBox";
			this.ipTextBox.Size = new System.Drawing.Size(160, 21);
			this.ipTextBox.TabIndex = 2;
			// 
			// ipValidator
			// 
			this.ipValidator.ControlToValidate = this.ipTextBox;
			this.ipValidator.ValidationExpression = IP_ADDRESS_EXPRESSION;
			// 
			// portLabel
			// 
			this.portLabel.BackColor = System.Drawing.Color.Transparent;
			this.portLabel.Location = new System.Drawing.Point(16, 64);
			this.portLabel.Name = "portLabel";
			this.portLabel.Size = new System.Drawing.Size(160, 16);
			this.portLabel.TabIndex = 3;
			this.portLabel.Text = "TCP Port";
			// 
			// portTextBox
			// 
			this.portTextBox.IntegerOnly = true;
			this.portTextBox.Location = new System.Drawing.Point(16, 80);
			this.portTextBox.MaxLength = 5;
			this.portTextBox.Name = "portTextBox";
			this.portTextBox.Size = new System.Drawing.Size(80, 21);
			this.portTextBox.TabIndex = 4;
			// 
			// okButton
			// 
			this.okButton.Location = new System.Drawing.Point(120, 112);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(88, 24);
			this.okButton.TabIndex = 5;
			this.okButton.Text = "OK";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// QueryTCPIPAddressDialog
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(320, 148);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.portTextBox);
			this.Controls.Add(this.portLabel);
			this.Controls.Add(this.ipTextBox);
			this.Controls.Add(this.ipLabel);
			this.Name = "QueryTCPIPAddressDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = Resources.SpecifyIPAddressCaption;
			this.ResumeLayout(false);
		}
		#endregion Windows Designer generated code

		/// <summary>
		/// Gets the IP address the user entered. Read it only after ShowDialog returns OK.
		/// </summary>
		public string RemoteIP
		{
			get
			{
				return ipTextBox.Text.Trim();
			}
		}

		/// <summary>
		/// Gets the TCP port the user entered, 1 to 65535. Read it only after ShowDialog returns OK.
		/// </summary>
		public int RemotePort
		{
			get
			{
				return m_remotePort;
			}
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			// NumberStyles.None rejects signs and separators, and the range test excludes 0 and
			// anything above 65535, so "70000" parses but still warns.
			int port;

			ipValidator.Validate();
			if (!ipValidator.IsValid)
			{
				MessageBox.Show(this, string.Format(Resources.ValidationFailureIPAddress, ipTextBox.Text), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			else if (!int.TryParse(portTextBox.Text.Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out port) || port < 1 || port > 65535)
			{
				MessageBox.Show(this, string.Format(Resources.ValidationFailureTCPPortFailure, portTextBox.Text), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			else
			{
				m_remotePort = port;
				DialogResult = DialogResult.OK;
			}
		}
	}
}
