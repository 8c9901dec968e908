/*
 * Validates a whole form: GetValidators returns the validators ValidatorManager holds for the
 * hosting form. When ValidateOnAccept is on, EndInit hooks the AcceptButton's Click and the form's
 * FormClosing, so a close with an OK result is blocked while validation fails.
 */
namespace EVTADOR.Windows.Forms.Validation
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	[ToolboxBitmapAttribute(typeof(FormValidator), "FormValidator.ico")]
	[DesignerCategory("Code")]
	public class FormValidator : BaseContainerValidator, ISupportInitialize
	{
		#region Private member variables
		private bool m_validateOnAccept = true;
		#endregion

		#region Constructors
		public FormValidator()
		{
			// empty
		}
		#endregion

		#region Implementation of ISupportInitialize
		public void BeginInit()
		{
			// do nothing
		}

		public void EndInit()
		{
			// Handlers are attached only here, so ValidateOnAccept must be set before EndInit
			// runs; changing it later adds or removes no handlers.
			if (this.HostingForm != null && m_validateOnAccept)
			{
				Button accept = (Button)this.HostingForm.AcceptButton;

				if (accept != null)
				{
					accept.Click += new EventHandler(AcceptButton_Click);
					// Mono closes a modal form when the Button sets DialogResult, before Click; cancelling FormClosing keeps it open
					this.HostingForm.FormClosing += new FormClosingEventHandler(HostingForm_FormClosing);
				}
			}
		}

		private void AcceptButton_Click(object sender, EventArgs e)
		{
			// check DialogResult
			if(this.HostingForm.DialogResult == DialogResult.OK)
			{
				// check validation
				this.Validate();
				// Resetting DialogResult to None stops the modal form from closing on this click.
				if(!this.IsValid)
				{
					// set DialogResult so we don't close
					this.HostingForm.DialogResult = DialogResult.None;
				}
			}
		}

		private void HostingForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			if(this.HostingForm.DialogResult == DialogResult.OK)
			{
				this.Validate();
				// Cancelling keeps the form open whenever validation fails on an OK close; any
				// other result closes without validating.
				e.Cancel = !this.IsValid;
			}
		}
		#endregion

		#region Implementation of BaseContainerValidator
		public override ValidatorCollection GetValidators()
		{
			return ValidatorManager.GetValidators(this.HostingForm);
		}
		#endregion

		#region Properties
		[Category("Behavior")]
		[Description("If the host form's AcceptButton property is set, automatically validate when it is clicked. The AcceptButton's DialogResult property must be set to 'OK'.")]
		[DefaultValue(true)]
		public bool ValidateOnAccept
		{
			get
			{
				return m_validateOnAccept;
			}
			set
			{
				m_validateOnAccept = value;
			}
		}
		#endregion
	}
}
