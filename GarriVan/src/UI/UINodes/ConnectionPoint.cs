/*
 * Abstract 10-by-10 flow node with a window-colored fill, angled-rectangle shape and no shadow;
 * TrueConnectionPoint and FalseConnectionPoint build on it.
 */
using System.Drawing;

using Lassalle.Flow;

namespace GarriVan.UI.UINodes
{
	/// <summary>
	/// Summary description for ConnectionPoint.
	/// </summary>
	public abstract class ConnectionPoint : Node
	{
		#region Private Data

		private const int NODEWIDTH		= 10;
		private const int NODEHEIGHT	= 10;

		#endregion Private Data

		#region Constructors

		protected ConnectionPoint()
		{
			Size = new SizeF (NODEWIDTH, NODEHEIGHT);
			FillColor = SystemColors.Window;
			Shape.Style = ShapeStyle.AngleRectangle;
			Shadow.Style = ShadowStyle.None;
		}
		#endregion Constructors

	}
}
