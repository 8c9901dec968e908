using System.Drawing;
using System.Windows.Forms;

namespace EVTADOR.Windows.Forms
{
	/// <summary>
	/// Renders according to the theme the user is currently using. If themes are disabled, it
	/// just paints as a regular UserControl.
	/// </summary>
	public class ThemedUserControl : System.Windows.Forms.UserControl
	{
		protected XPThemeManager mgr;

		public ThemedUserControl()
		{
			// Transparent back colours are allowed; with a non-opaque colour the background falls
			// back to standard painting.
			this.SetStyle(ControlStyles.SupportsTransparentBackColor
			              | ControlStyles.AllPaintingInWmPaint, true);

			mgr = new XPThemeManager(this);
		}

		/// <summary>
		/// Paints the parent's background according to the current color scheme.
		/// If the background color is not fully opaque, it paints
		/// the background as a regular UserControl.
		/// </summary>
		/// <param name="pe">A PaintEventArgs containing event data</param>
		protected override void OnPaintBackground(PaintEventArgs pe)
		{
			if (!XPThemeManager.RenderWithThemes || this.BackColor.A != 255)
			{
				base.OnPaintBackground(pe);
				return;
			}

			// The parent's background is drawn behind the control so it blends with themed
			// containers.
			mgr.OpenThemeData("BUTTON");
			mgr.DrawThemeParentBackground(pe.Graphics, this.ClientRectangle);
			mgr.CloseThemeData();

		}

		protected override void OnPaint(PaintEventArgs pe)
		{
			// With theming on, the parent background is drawn before the regular paint.
			if (!XPThemeManager.RenderWithThemes)
				base.OnPaint(pe);
			else
			{
				OnPaintBackground(pe);
				base.OnPaint(pe);
			}
		}

	}
}
