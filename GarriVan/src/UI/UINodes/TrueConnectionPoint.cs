/*
 * Connection point outlined in green with a tooltip from resources; size, fill, shape and shadow
 * come from ConnectionPoint.
 */
using System.Drawing;

using GarriVan.Properties;
using Lassalle.Flow;

namespace GarriVan.UI.UINodes
{
	/// <summary>
	/// Summary description for TrueConnectionPoint.
	/// </summary>
	public class TrueConnectionPoint : ConnectionPoint
	{
		#region Constructors

		public TrueConnectionPoint()
		{
			DrawColor   = Color.Green;
			Tooltip		= Resources.TrueConnectionPointToolTip;
		}
		#endregion Constructors

	}
}
