/*
 * Supplies its validators by passing the hosting form, ContainerToValidate and ValidationDepth to
 * ValidatorManager.GetValidators. Both properties are plain designer-visible settings that are
 * read at each call.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EVTADOR.Windows.Forms.Validation
{
	[
	DesignerCategory ("Code"),
		ToolboxBitmap (typeof (ContainerValidator), "ContainerValidator.ico")
	]
	public class ContainerValidator : BaseContainerValidator
	{
		/// <summary>
		/// Null until set, and passed on as it is; the designer's choice of containers comes from
		/// ContainerControlConverter.
		/// </summary>
		private Control m_containerToValidate = null;
		/// <summary>
		/// Defaults to All, matching the DefaultValue attribute on the property, so the designer
		/// does not serialize the default.
		/// </summary>
		private ValidationDepth m_validationDepth = ValidationDepth.All;

		public ContainerValidator() : base()
		{
		}

		public override ValidatorCollection GetValidators()
		{
			return ValidatorManager.GetValidators (HostingForm, m_containerToValidate, m_validationDepth);
		}



		#region Properties

		[
		Category("Behavior"),
			Description("Sets or returns the input control to validate."),
			DefaultValue(null),
		TypeConverter (typeof (ContainerControlConverter))
		]
		public Control ContainerToValidate
		{	
			get
			{
				return m_containerToValidate;
			}
			set
			{
				m_containerToValidate = value;
			}
		}

		[
		Category("Behavior"),
			Description("Sets or returns the level of validation applied to ContainerToValidate using the ValidationDepth enumeration."),
			DefaultValue(ValidationDepth.All)
		]
		public ValidationDepth ValidationDepth
		{
			get
			{
				return m_validationDepth;
			}
			set
			{
				m_validationDepth = value;
			}
		}
		#endregion
	}
}
