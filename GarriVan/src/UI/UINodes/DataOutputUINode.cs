/*
 * Flow node drawn as a 90-by-35 rounded rectangle with a 2-pixel lower-right shadow and a
 * white-to-green diagonal gradient; its text is a placeholder until set.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

using Lassalle.Flow;

namespace GarriVan.UI.UINodes
{
    public class DataOutputUINode : UINode
    {
        #region Constructors

        private const int NODEWIDTH   = 90;
        private const int NODEHEIGHT  = 35;

		public DataOutputUINode() : base ()
		{
			Size   = new SizeF (NODEWIDTH, NODEHEIGHT);
			Text   = "Test Node";
			Font   = new Font ("Tahoma", 8);
			Shadow.Color = SystemColors.ControlDark;
			Shadow.Style = ShadowStyle.RightBottom;
			Shadow.Size = new Size (2, 2);
			Shape.Style = ShapeStyle.RoundRectangle;

			// Called so the node starts in its normal look; calling it again restores that look
			// after one of UINode's highlight schemes.
			SetNormalColorScheme();
		}
		#endregion Constructors
		#region Functions

        public override void SetNormalColorScheme()
        {
            DrawColor       = SystemColors.ControlDarkDark;
            TextColor       = Color.Black;
            FillColor       = Color.White;
            Gradient        = true;
            GradientMode    = LinearGradientMode.ForwardDiagonal;
            // Opaque green; UINode's highlight schemes set this same color but turn the gradient
            // off.
            GradientColor   = Color.FromArgb (255, 121, 193, 39);
        }

		#endregion Functions
	}
}
