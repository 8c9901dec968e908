using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace EVTADOR.Windows.Forms
{
	public class GraphicsHelper
	{
        private GraphicsHelper() { }
        /// <summary>
        /// Static method to create rounded rectangle path.
        /// </summary>
        /// <param name="rect">The rounded rectangle boundary.</param>
        /// <param name="radius">The radius of rounded corners</param>
        public static GraphicsPath GetRoundedRectanglePath(Rectangle rect, int radius)
        {
            // Each corner arc fills a square of side 2 * radius, e.g. radius 5 gives a 10 by 10
            // arc box.
            int diameter = 2 * radius;
            Rectangle arcRect = new Rectangle(rect.Location, new Size(diameter, diameter));

            // top left corner.
            GraphicsPath roundedRectanglePath = new GraphicsPath();
            // Angles are clockwise from the positive x axis, so 180 to 270 is the top left
            // quarter.
            roundedRectanglePath.AddArc(arcRect, 180, 90);

            // top right corner.
            arcRect.X = rect.Right - diameter;
            roundedRectanglePath.AddArc(arcRect, 270, 90);

            // bottom right corner.
            arcRect.Y = rect.Bottom - diameter;
            roundedRectanglePath.AddArc(arcRect, 0, 90);

            // bottom left corner.
            arcRect.X = rect.Left;
            roundedRectanglePath.AddArc(arcRect, 90, 90);

            // close figure.
            roundedRectanglePath.CloseFigure();

            return roundedRectanglePath;
        }
	}
}
