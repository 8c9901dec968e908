using System.Collections;
using System.ComponentModel;

namespace EVTADOR.Windows.Forms.Validation
{
	/// <summary>
	/// Shows the failures of the container validators it extends. Giving a container validator
	/// an ErrorCaption or ErrorMessage through this provider attaches the summary to it.
	/// </summary>
	[ProvideProperty("ErrorCaption", typeof(BaseContainerValidator))]
	[ProvideProperty("ErrorMessage", typeof(BaseContainerValidator))]
	public abstract class BaseValidationSummary : Component, IExtenderProvider
	{
		private Hashtable m_captions = new Hashtable();
		private Hashtable m_messages = new Hashtable();

		/// <summary>
		/// Called after an extended container validator validated.
		/// </summary>
		protected abstract void Summarize(object sender, SummarizeEventArgs e);

		public bool CanExtend(object extendee)
		{
			return extendee is BaseContainerValidator;
		}

		[DefaultValue("")]
		public string GetErrorCaption(BaseContainerValidator extendee)
		{
			return (string)m_captions[extendee] ?? "";
		}

		public void SetErrorCaption(BaseContainerValidator extendee, string caption)
		{
			m_captions[extendee] = caption;
			Extend(extendee);
		}

		[DefaultValue("")]
		public string GetErrorMessage(BaseContainerValidator extendee)
		{
			return (string)m_messages[extendee] ?? "";
		}

		public void SetErrorMessage(BaseContainerValidator extendee, string message)
		{
			m_messages[extendee] = message;
			Extend(extendee);
		}

		/// <summary>
		/// The validators in their controls' tab order.
		/// </summary>
		protected ValidatorCollection Sort(ValidatorCollection validators)
		{
			ValidatorCollection sorted = new ValidatorCollection(validators);
			sorted.Sort(new BaseValidatorComparer());
			return sorted;
		}

		private void Extend(BaseContainerValidator extendee)
		{
			extendee.Summarize -= new System.EventHandler<SummarizeEventArgs>(Summarize);
			extendee.Summarize += new System.EventHandler<SummarizeEventArgs>(Summarize);
		}
	}
}
