/*
 * Flow node drawn in the Slab shape at 80 by 35, with a 2-pixel lower-right shadow and a
 * white-to-blue diagonal gradient; its text is a placeholder until set.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

using Lassalle.Flow;

namespace GarriVan.UI.UINodes
{
    public class ProcessUINode : UINode
    {
        #region Constructors

        private const int NODEWIDTH     = 80;
        private const int NODEHEIGHT    = 35;

		public ProcessUINode() : base ()
		{
			Size   = new SizeF (NODEWIDTH, NODEHEIGHT);
			Text   = "Test Node";
			Font   = new Font ("Tahoma", 8);
			Shadow.Color = SystemColors.ControlDark;
			Shadow.Style = ShadowStyle.RightBottom;
			Shadow.Size = new Size (2, 2);
			Shape.Style = ShapeStyle.Slab;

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
			GradientColor   = Color.FromArgb (255, 20, 167, 202);
		}

		#endregion Functions

	}
}
