using System.ComponentModel;
using System.Windows.Forms;

namespace EVTADOR.Windows.Forms.Validation
{
	/// <summary>
	/// Lets the designer offer only controls that hold other controls.
	/// </summary>
	public class ContainerControlConverter : ReferenceConverter
	{
		public ContainerControlConverter() : base(typeof(Control))
		{
		}

		protected override bool IsValueAllowed(ITypeDescriptorContext context, object value)
		{
			return value is ContainerControl || value is Panel || value is GroupBox || value is TabPage;
		}
	}
}
