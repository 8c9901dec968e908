/*
 * A panel whose background is drawn by the theme manager from the parent when themes are on and
 * BackColor is translucent, so the parent shows through; otherwise the stock fill is used.
 */
namespace EVTADOR.Windows.Forms
{
	public class ThemedPanel : System.Windows.Forms.Panel
	{
		private XPThemeManager mgr;

		public ThemedPanel()
		{
			this.SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint |
						  System.Windows.Forms.ControlStyles.SupportsTransparentBackColor, true);
			mgr = new XPThemeManager(this);
		}

		protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs pe)
		{
			if (!XPThemeManager.RenderWithThemes || this.BackColor.A == 255)
			{
				base.OnPaintBackground (pe);
				return;
			}
			mgr.OpenThemeData("BUTTON");
			mgr.DrawThemeParentBackground(pe.Graphics, this.ClientRectangle);
			mgr.CloseThemeData();
		}
	}
}
