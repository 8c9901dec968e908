/*
 * Builds an options dialog whose four panels are listed under two tree categories, then copies the
 * values of Settings.Default into the controls. On save it writes every control back and saves the
 * settings; ValidateSettings rejects a non-empty IP address that doesn't match the address
 * pattern. InitializeComponent must run before LoadSettings, because the combo boxes need their
 * item lists before a stored value can be selected in them.
 */
using System;
using System.IO.Ports;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using EVTADOR.Windows.Forms;
using GarriVan.Communications;
using GarriVan.Properties;

namespace GarriVan.UI
{
	/// <summary>
	/// The Options dialog: edits the user settings for communications and the editor. Chart
	/// windows follow the editor settings through Settings.Default.PropertyChanged.
	/// </summary>
	public class SettingsForm : ConfigurationFormBase
	{
		/// <summary>
		/// Each panel is one configuration page; the constructor hangs the three communication
		/// panels under one category node and the editor panel under another.
		/// </summary>
		private CaptionedPanel commGeneralPanel = new CaptionedPanel();
		private CaptionedPanel serialPanel = new CaptionedPanel();
		private CaptionedPanel tcpIpPanel = new CaptionedPanel();
		private CaptionedPanel editorPanel = new CaptionedPanel();

		private ComboBox commMode = new ComboBox();
		private CheckBox logCommunications = new CheckBox();
		private ComboBox commPort = new ComboBox();
		private ComboBox baud = new ComboBox();
		private ComboBox parity = new ComboBox();
		private NumericUpDown dataBits = new NumericUpDown();
		private ComboBox stopBits = new ComboBox();
		private NumericUpDown rs485Address = new NumericUpDown();
		private CheckBox promptFor485Address = new CheckBox();
		private TextBox remoteIP = new TextBox();
		private NumericUpDown remotePort = new NumericUpDown();
		private CheckBox promptForIPAddress = new CheckBox();
		private CheckBox showGrid = new CheckBox();
		private CheckBox fastGraphics = new CheckBox();
		private CheckBox showOutputWindowOnCompile = new CheckBox();
		private CheckBox reopenLastProject = new CheckBox();

		public SettingsForm()
		{
			InitializeComponent();

			TreeNode communications = AddCategoryNode(Resources.SettingsCommunicationsCategory);
			AddConfigurationItemNode(communications, Resources.SettingsGeneralSubItem, commGeneralPanel);
			AddConfigurationItemNode(communications, Resources.SettingsSerialSubItem, serialPanel);
			AddConfigurationItemNode(communications, Resources.SettingsTcpIpSubItem, tcpIpPanel);
			TreeNode editor = AddCategoryNode(Resources.SettingsEditorCategory);
			AddConfigurationItemNode(editor, Resources.SettingsGeneralSubItem, editorPanel);

			LoadSettings();
			ShowFirstConfigurationItem();
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			commMode.DropDownStyle = parity.DropDownStyle = stopBits.DropDownStyle = baud.DropDownStyle = ComboBoxStyle.DropDownList;
			commMode.Items.AddRange(new object[] { CommunicationMethods.RS232, CommunicationMethods.RS485, CommunicationMethods.TCPIP });
			commPort.Items.AddRange(SerialPort.GetPortNames());
			baud.Items.AddRange(new object[] { 1200, 2400, 4800, 9600, 19200, 38400, 57600, 115200 });
			parity.Items.AddRange(new object[] { Parity.None, Parity.Odd, Parity.Even, Parity.Mark, Parity.Space });
			stopBits.Items.AddRange(new object[] { StopBits.One, StopBits.OnePointFive, StopBits.Two });
			dataBits.Minimum = 5;
			dataBits.Maximum = 8;
			rs485Address.Minimum = 1;
			rs485Address.Maximum = 255;
			remotePort.Minimum = 1;
			remotePort.Maximum = 65535;

			AddRow(commGeneralPanel, 0, "Mode", commMode);
			AddRow(commGeneralPanel, 1, "Log communications", logCommunications);
			AddRow(serialPanel, 0, "Port", commPort);
			AddRow(serialPanel, 1, "Baud", baud);
			AddRow(serialPanel, 2, "Parity", parity);
			AddRow(serialPanel, 3, "Data bits", dataBits);
			AddRow(serialPanel, 4, "Stop bits", stopBits);
			AddRow(serialPanel, 5, "RS-485 address", rs485Address);
			AddRow(serialPanel, 6, "Ask for the RS-485 address on download", promptFor485Address);
			AddRow(tcpIpPanel, 0, "IP address", remoteIP);
			AddRow(tcpIpPanel, 1, "Port", remotePort);
			AddRow(tcpIpPanel, 2, "Ask for the IP address on download", promptForIPAddress);
			AddRow(editorPanel, 0, "Show grid", showGrid);
			AddRow(editorPanel, 1, "Fast graphics (no anti-aliasing)", fastGraphics);
			AddRow(editorPanel, 2, "Show the output window on compile", showOutputWindowOnCompile);
			AddRow(editorPanel, 3, "Reopen the last project at start", reopenLastProject);

			this.Controls.Add(commGeneralPanel);
			this.Controls.Add(serialPanel);
			this.Controls.Add(tcpIpPanel);
			this.Controls.Add(editorPanel);
			this.Name = "SettingsForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Options";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Places a control in row <paramref name="row"/> of a panel: a check box spans the row and
		/// shows the caption itself, any other control sits right of a label with the caption.
		/// </summary>
		private static void AddRow(CaptionedPanel panel, int row, string caption, Control control)
		{
			// Rows start 40 pixels down and are 28 pixels apart, so row 6 (the RS-485 prompt) has
			// its top at 40 + 6 × 28 = 208.
			int top = 40 + row * 28;
			if (control is CheckBox)
			{
				control.Text = caption;
				control.BackColor = System.Drawing.Color.Transparent;
				control.SetBounds(16, top, 360, 20);
			}
			else
			{
				ThemedLabel label = new ThemedLabel();
				label.BackColor = System.Drawing.Color.Transparent;
				label.Text = caption;
				// The label sits 3 pixels below the row top so its 16-pixel-high text lines up
				// with the 21-pixel-high control beside it.
				label.SetBounds(16, top + 3, 128, 16);
				panel.Controls.Add(label);
				control.SetBounds(152, top, 200, 21);
			}
			panel.Controls.Add(control);
		}

		private void LoadSettings()
		{
			Settings settings = Settings.Default;
			// Items.IndexOf matches by Equals, so a stored value is shown only if it equals one of
			// the listed items; for baud, that means one of the eight listed rates.
			commMode.SelectedItem = settings.CommunicationsMode;
			logCommunications.Checked = settings.LogCommunications;
			// The port box keeps its default editable style, so a stored name that GetPortNames
			// didn't report still shows as text.
			commPort.Text = settings.CommPort;
			baud.SelectedItem = settings.Baud;
			parity.SelectedItem = settings.Parity;
			// NumericUpDown.Value throws outside Minimum..Maximum, so the stored value is clamped
			// first: 9 becomes 8, and 0 becomes 5.
			dataBits.Value = Math.Max(dataBits.Minimum, Math.Min(dataBits.Maximum, settings.DataBits));
			stopBits.SelectedItem = settings.StopBits;
			// The address is a byte, so it can't exceed the maximum of 255; only a stored 0 needs
			// raising to 1.
			rs485Address.Value = Math.Max(1, (int)settings.RS485Address);
			promptFor485Address.Checked = settings.PromptFor485AddressOnDownload;
			remoteIP.Text = settings.RemoteIP;
			// Clamped into 1..65535 before assignment, so a stored 0 shows as 1 and 70000 as
			// 65535.
			remotePort.Value = Math.Max(1, Math.Min(65535, settings.RemotePort));
			promptForIPAddress.Checked = settings.PromptForIPAddressOnDownload;
			showGrid.Checked = settings.ShowGrid;
			fastGraphics.Checked = settings.FastGraphics;
			showOutputWindowOnCompile.Checked = settings.ShowOutputWindowOnCompile;
			reopenLastProject.Checked = settings.ReopenLastProject;
		}

		/// <summary>
		/// The IP address may be left empty; a download then asks for one.
		/// </summary>
		protected override bool ValidateSettings()
		{
			string ip = remoteIP.Text.Trim();
			// An empty, trimmed address passes, matching the rule in the summary above.
			if (ip.Length > 0 && !Regex.IsMatch(ip, QueryTCPIPAddressDialog.IP_ADDRESS_EXPRESSION))
			{
				MessageBox.Show(this, string.Format(Resources.ValidationFailureIPAddress, ip), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
			return true;
		}

		protected override void SaveSettings()
		{
			Settings settings = Settings.Default;
			// A combo box with nothing selected leaves the stored value unchanged instead of
			// failing on a null cast.
			if (commMode.SelectedItem != null) settings.CommunicationsMode = (CommunicationMethods)commMode.SelectedItem;
			settings.LogCommunications = logCommunications.Checked;
			settings.CommPort = commPort.Text.Trim();
			if (baud.SelectedItem != null) settings.Baud = (int)baud.SelectedItem;
			if (parity.SelectedItem != null) settings.Parity = (Parity)parity.SelectedItem;
			settings.DataBits = (int)dataBits.Value;
			if (stopBits.SelectedItem != null) settings.StopBits = (StopBits)stopBits.SelectedItem;
			// The control's range of 1..255 keeps the value within a byte.
			settings.RS485Address = (byte)rs485Address.Value;
			settings.PromptFor485AddressOnDownload = promptFor485Address.Checked;
			settings.RemoteIP = remoteIP.Text.Trim();
			settings.RemotePort = (int)remotePort.Value;
			settings.PromptForIPAddressOnDownload = promptForIPAddress.Checked;
			settings.ShowGrid = showGrid.Checked;
			settings.FastGraphics = fastGraphics.Checked;
			settings.ShowOutputWindowOnCompile = showOutputWindowOnCompile.Checked;
			settings.ReopenLastProject = reopenLastProject.Checked;
			// Until Save runs, the changes live only in the in-memory Settings.Default.
			settings.Save();
		}
	}
}
