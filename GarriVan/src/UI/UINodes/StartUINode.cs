/*
 * Flow node drawn in the Start shape at 50 by 25, with caption and tooltip from resources, a
 * 2-pixel lower-right shadow and a white-to-dark-gray diagonal gradient.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

using GarriVan.Properties;
using Lassalle.Flow;

namespace GarriVan.UI.UINodes
{
    public class StartUINode : UINode
    {
        #region Constructors

        private const int NODEWIDTH   = 50;
        private const int NODEHEIGHT  = 25;

		public StartUINode() : base ()
		{
			Size   = new SizeF (NODEWIDTH, NODEHEIGHT);
			Text   = Resources.StartNodeCaption;
			Font   = new Font ("Tahoma", 8);
			Shadow.Color = SystemColors.ControlDark;
			Shadow.Style = ShadowStyle.RightBottom;
			Shadow.Size = new Size (2, 2);
			Tooltip	= Resources.StartNodeToolTip;
			Shape.Style = ShapeStyle.Start;

			// Called so the node starts in its normal look; calling it again restores that look
			// after a highlight scheme.
			SetNormalColorScheme();
		}
		#endregion Constructors
		#region Functions

		public override void SetNormalColorScheme()
		{
			FillColor       = Color.White;
			DrawColor       = SystemColors.ControlDarkDark;
			TextColor       = Color.Black;
			Gradient        = true;
			GradientMode    = LinearGradientMode.ForwardDiagonal;
			GradientColor   = Color.DarkGray;
		}

		#endregion Functions

	}
}
