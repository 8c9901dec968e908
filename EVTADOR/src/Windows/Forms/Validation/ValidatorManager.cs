using System.Collections;
using System.Windows.Forms;

namespace EVTADOR.Windows.Forms.Validation
{
	/// <summary>
	/// Summary description for ValidatorManager.
	/// </summary>
	public sealed class ValidatorManager
	{
		/// <summary>
		/// Only static members; no instances are created.
		/// </summary>
		private ValidatorManager()
		{
		}

		/// <summary>
		/// Determines whether the child control belongs to the parent control.
		/// </summary>
		private static bool IsParent( Control parent, Control child, ValidationDepth validationDepth )
		{
			// ContainerOnly matches direct children only; any other depth walks up through every
			// ancestor.
			if ( validationDepth == ValidationDepth.ContainerOnly )
				return (child.Parent == parent);
			else
			{
				for ( Control cur = child; cur != null; cur = cur.Parent )
				{
					if ( cur == parent )
						return true;
				}
				return false;
			}
		}
		/// <summary>
		/// Stores validator instances
		/// </summary>
		private static Hashtable m_validators = new Hashtable();

		/// <summary>
		/// Registers validator for a parent control
		/// </summary>
		public static void Register( BaseValidator validator, Form hostingForm )
		{
			if ( m_validators[hostingForm] == null )
				m_validators.Add( hostingForm, new ValidatorCollection() );

			ValidatorCollection vs = (ValidatorCollection) m_validators[hostingForm];
			vs.Add( validator );
		}

		/// <summary>
		/// Gets validators registered with the parent control
		/// </summary>
		public static ValidatorCollection GetValidators( Form hostingForm )
		{
			// Returns null for a form that has no registered validators.
			return (ValidatorCollection) m_validators[hostingForm];
		}
		/// <summary>
		/// Gets validators registered with the parent control
		/// </summary>
		public static ValidatorCollection GetValidators( Form hostingForm, Control container, ValidationDepth validationDepth )
		{
			// A form with no validators gives null here, so an empty collection is returned for such a form.
			ValidatorCollection vs = GetValidators( hostingForm );
			ValidatorCollection subVs = new ValidatorCollection();
			if ( vs == null )
				return subVs;

			foreach ( BaseValidator val in vs )
			{
				if ( IsParent( container, val.ControlToValidate, validationDepth ) )
					subVs.Add( val );
			}

			return subVs;
		}

		/// <summary>
		/// De-registers a validator
		/// </summary>
		public static void DeRegister( BaseValidator validator, Form hostingForm )
		{
			ValidatorCollection vs = (ValidatorCollection) m_validators[hostingForm];
			vs.Remove( validator );

			// De-register parent control?
			if ( vs.Count == 0 )
				m_validators.Remove( hostingForm );
		}
	}
}
