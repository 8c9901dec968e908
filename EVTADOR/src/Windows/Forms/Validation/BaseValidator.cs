using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace EVTADOR.Windows.Forms.Validation
{
	/// <summary>
	/// Checks one control's entry. It validates when the control loses focus and when a container
	/// validator asks, and shows its error message through the ErrorProvider. Once the control's
	/// handle exists, the validator is registered with ValidatorManager under the control's form.
	/// </summary>
	public abstract class BaseValidator : Component
	{
		private Control m_controlToValidate;
		private Form m_hostingForm;
		private bool m_isValid = true;
		private string m_errorMessage = "";
		private ErrorProvider m_errorProvider;

		/// <summary>
		/// True when the control's entry is valid.
		/// </summary>
		protected abstract bool EvaluateIsValid();

		public void Validate()
		{
			m_isValid = EvaluateIsValid();
			if (m_errorProvider != null)
			{
				m_errorProvider.SetError(m_controlToValidate, m_isValid ? "" : m_errorMessage);
			}
		}

		[Category("Behavior")]
		[DefaultValue(null)]
		public Control ControlToValidate
		{
			get { return m_controlToValidate; }
			set
			{
				if (m_controlToValidate != null)
				{
					m_controlToValidate.Validating -= new CancelEventHandler(control_Validating);
					m_controlToValidate.HandleCreated -= new EventHandler(control_HandleCreated);
					m_controlToValidate.Disposed -= new EventHandler(control_Disposed);
					SetHostingForm(null);
				}
				m_controlToValidate = value;
				if (value != null)
				{
					value.Validating += new CancelEventHandler(control_Validating);
					value.HandleCreated += new EventHandler(control_HandleCreated);
					value.Disposed += new EventHandler(control_Disposed);
					if (value.IsHandleCreated)
					{
						SetHostingForm(value.FindForm());
					}
				}
			}
		}

		[Browsable(false)]
		public bool IsValid
		{
			get { return m_isValid; }
			set { m_isValid = value; }
		}

		[Category("Appearance")]
		[DefaultValue("")]
		public string ErrorMessage
		{
			get { return m_errorMessage; }
			set { m_errorMessage = value; }
		}

		[Category("Misc")]
		[DefaultValue(null)]
		public ErrorProvider ErrorProvider
		{
			get { return m_errorProvider; }
			set { m_errorProvider = value; }
		}

		/// <summary>
		/// The control's place in its form's whole tab order, nested controls included.
		/// </summary>
		[Browsable(false)]
		public int FlattenedTabIndex
		{
			get
			{
				Form form = m_controlToValidate.FindForm();
				int index = 0;
				for (Control c = form.GetNextControl(null, true); c != null && c != m_controlToValidate; c = form.GetNextControl(c, true))
				{
					index++;
				}
				return index;
			}
		}

		private void SetHostingForm(Form form)
		{
			if (form == m_hostingForm)
			{
				return;
			}
			if (m_hostingForm != null)
			{
				ValidatorManager.DeRegister(this, m_hostingForm);
			}
			m_hostingForm = form;
			if (form != null)
			{
				ValidatorManager.Register(this, form);
			}
		}

		private void control_HandleCreated(object sender, EventArgs e)
		{
			SetHostingForm(m_controlToValidate.FindForm());
		}

		private void control_Disposed(object sender, EventArgs e)
		{
			SetHostingForm(null);
		}

		private void control_Validating(object sender, CancelEventArgs e)
		{
			Validate();
		}
	}
}
