using System;

namespace EVTADOR.Windows.Forms.Validation
{
	/// <summary>
	/// Raised by a container validator after it validated: the validators that failed.
	/// </summary>
	public class SummarizeEventArgs : EventArgs
	{
		private ValidatorCollection m_validators;

		public SummarizeEventArgs(ValidatorCollection validators)
		{
			m_validators = validators;
		}

		public ValidatorCollection Validators
		{
			get { return m_validators; }
		}
	}
}
