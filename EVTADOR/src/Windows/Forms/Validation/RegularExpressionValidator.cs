/*
 * Validates a form control's text against a regular expression and treats blank input as valid
 * only when the field is not required. Surrounding whitespace is trimmed from both the text and
 * the pattern before matching.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text.RegularExpressions;


namespace EVTADOR.Windows.Forms.Validation
{
	[ToolboxBitmap ( typeof ( RegularExpressionValidator ) , "RegularExpressionValidator.ico" )]
	[DesignerCategory ( "Code" )]
	public class RegularExpressionValidator : BaseValidator
	{
		public RegularExpressionValidator ()
		{
		}

		protected override bool EvaluateIsValid ()
		{
			// Text made only of whitespace counts as empty.
			if ( ControlToValidate.Text.Trim ( ).Length == 0 )
			{
				return ( !m_isRequiredField );
			}

			string sNewData = ControlToValidate.Text.Trim ( );

			// IsMatch succeeds on a match anywhere in the text, so without ^ and $ the pattern \d+
			// accepts "abc1".
			bool retVal = Regex.IsMatch ( sNewData , m_validationExpression.Trim ( ) );

			return ( retVal );
		}

		#region Public Properties

		[Category ( "Behavior" )]
		[Description ( "Gets or sets the regular expression that determines the pattern used to validate a field." )]
		[DefaultValue ( "" )]
		public string ValidationExpression
		{
			get
			{
				return m_validationExpression;
			}
			set
			{
				m_validationExpression = value;
			}
		}

		[Category ( "Behavior" )]
		[Description ( "Gets or sets the value that determines if this is considered a required field." )]
		[DefaultValue ( true )]
		public bool RequiredField
		{
			get
			{
				return m_isRequiredField;
			}
			set
			{
				m_isRequiredField = value;
			}
		}

		#endregion


		#region Private Members

		private string m_validationExpression = "";
		private bool m_isRequiredField = true;

		#endregion
	}
}
