/*
 * Connection point outlined in red with a tooltip from resources; size, fill, shape and shadow
 * come from ConnectionPoint.
 */
using System.Drawing;

using GarriVan.Properties;
using Lassalle.Flow;

namespace GarriVan.UI.UINodes
{
	/// <summary>
	/// Summary description for FalseConnectionPoint.
	/// </summary>
	public class FalseConnectionPoint : ConnectionPoint
	{
		#region Constructors

		public FalseConnectionPoint()
		{
			DrawColor   = Color.Red;
			Tooltip		= Resources.FalseConnectionPointToolTip;
		}
		#endregion Constructors

	}
}
