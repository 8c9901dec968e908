using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace EVTADOR.Windows.Forms.Validation
{
	/// <summary>
	/// Validates a group of validators at once and reports the ones that failed to the
	/// validation summaries that extend it.
	/// </summary>
	public abstract class BaseContainerValidator : Component
	{
		private Form m_hostingForm;
		private bool m_isValid = true;

		/// <summary>
		/// Raised after each Validate with the validators that failed.
		/// </summary>
		public event EventHandler<SummarizeEventArgs> Summarize;

		/// <summary>
		/// The validators this one checks.
		/// </summary>
		public abstract ValidatorCollection GetValidators();

		public void Validate()
		{
			ValidatorCollection failed = new ValidatorCollection();
			ValidatorCollection validators = GetValidators();
			if (validators != null)
			{
				foreach (BaseValidator validator in validators)
				{
					validator.Validate();
					if (!validator.IsValid)
					{
						failed.Add(validator);
					}
				}
			}
			m_isValid = failed.Count == 0;
			if (Summarize != null)
			{
				Summarize(this, new SummarizeEventArgs(failed));
			}
		}

		[Category("Behavior")]
		[DefaultValue(null)]
		public Form HostingForm
		{
			get { return m_hostingForm; }
			set { m_hostingForm = value; }
		}

		[Browsable(false)]
		public bool IsValid
		{
			get { return m_isValid; }
		}
	}
}
