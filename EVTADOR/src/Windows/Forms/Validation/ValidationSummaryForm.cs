/*
 * Shows a container validator's failures: ErrorCaption becomes the window title, ErrorMessage the
 * label above the list, and LoadValidators replaces the list's entries on each call.
 */
using System.Drawing;
using System.Windows.Forms;

namespace EVTADOR.Windows.Forms.Validation
{
	/// <summary>
	/// A small window listing the error messages of the validators that failed, in the order
	/// given.
	/// </summary>
	public class ValidationSummaryForm : Form
	{
		private Label messageLabel;
		private ListBox errorList;

		public ValidationSummaryForm()
		{
			messageLabel = new Label();
			messageLabel.Dock = DockStyle.Top;
			messageLabel.Height = 32;
			messageLabel.Padding = new Padding(4);
			errorList = new ListBox();
			errorList.Dock = DockStyle.Fill;
			// Lets the list fill its docked area exactly instead of shrinking to whole item rows.
			errorList.IntegralHeight = false;
			// The label is added last so it docks first and takes the top; the list then fills
			// what remains.
			Controls.Add(errorList);
			Controls.Add(messageLabel);
			ClientSize = new Size(320, 160);
			FormBorderStyle = FormBorderStyle.SizableToolWindow;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
		}

		public string ErrorCaption
		{
			get { return Text; }
			set { Text = value; }
		}

		public string ErrorMessage
		{
			get { return messageLabel.Text; }
			set { messageLabel.Text = value; }
		}

		public void LoadValidators(ValidatorCollection validators)
		{
			errorList.BeginUpdate();
			errorList.Items.Clear();
			foreach (BaseValidator validator in validators)
			{
				// Skips validators that passed, so a whole collection can be passed in.
				if (!validator.IsValid)
				{
					errorList.Items.Add(validator.ErrorMessage);
				}
			}
			errorList.EndUpdate();
		}
	}
}
