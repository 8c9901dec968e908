/*
 * Shows validation errors in one modeless ValidationSummaryForm, reused while the same container
 * validator keeps reporting. Summarize drops the form on an empty report, replaces it when another
 * validator reports, and otherwise reloads its sorted list. The Disposed handler clears the
 * reference however the form goes away.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EVTADOR.Windows.Forms.Validation
{
	[
	DesignerCategory ("Code"),
	ToolboxBitmap (typeof (ListValidationSummary), "ListValidationSummary.ico")
	]
	public class ListValidationSummary : BaseValidationSummary
	{
		private	ValidationSummaryForm m_dialog = null;
		private BaseContainerValidator m_currentExtendee = null;

		public ListValidationSummary()
		{
		}

		protected override void Summarize (object sender, SummarizeEventArgs e)
		{
			if (e.Validators.Count == 0)
			{
				if (m_dialog != null)
				{
					// Mono ignores Close () on a form while another modal form (the dialog being OK'd) is active
					m_dialog.Dispose ();
					m_dialog = null;
					m_currentExtendee = null;
				}
				return;
			}

			BaseContainerValidator ext = (BaseContainerValidator)sender;
			if (m_dialog != null && m_currentExtendee != null)
			{
				// A report from a different validator closes the old form, so caption, message and
				// owner are set afresh for the new one.
				if (ext != m_currentExtendee)
				{
					m_dialog.Close ();
					m_dialog = null;
					m_currentExtendee = ext;
				}
			}

			if (m_dialog == null)
			{
				m_dialog = new ValidationSummaryForm();
				m_currentExtendee = ext;
				m_dialog.ErrorCaption = GetErrorCaption (ext);
				m_dialog.ErrorMessage = GetErrorMessage (ext);
				m_dialog.Owner = ext.HostingForm;
				m_dialog.Disposed += new EventHandler (ValidationSummaryForm_Disposed);
			}

			m_dialog.LoadValidators (Sort (ext.GetValidators()));
			if (m_dialog.Visible == false)
			{
				m_dialog.Show();
			}
		}

		/// <summary>
		/// Also runs during the Dispose call in Summarize; it unsubscribes through m_dialog, so
		/// m_dialog must still reference the form when disposal starts.
		/// </summary>
		private void ValidationSummaryForm_Disposed (object sender, EventArgs e)
		{
			m_dialog.Disposed -= new EventHandler (ValidationSummaryForm_Disposed);
			m_dialog = null;
		}
	}
}
