/*
 * Tab page whose background comes from the TAB theme data when theme rendering is on, else from
 * regular painting.
 */
using System.Drawing;
using System.Windows.Forms;

namespace EVTADOR.Windows.Forms
{
	public class ThemedTabPage : TabPage
	{
		private XPThemeManager mgr;
		public ThemedTabPage()
		{
			// Resizing repaints everything, since the theme background spans the whole client
			// rectangle.
			this.SetStyle(ControlStyles.ResizeRedraw, true);
			mgr = new XPThemeManager(this);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			if (XPThemeManager.RenderWithThemes) 
			{
				mgr.OpenThemeData("TAB");
                       
				mgr.DrawThemeBackground(e.Graphics, 10, 1, this.ClientRectangle, e.ClipRectangle);
				mgr.CloseThemeData();
			}
			else 
			{
				base.OnPaintBackground (e);
			}
		}
	}
}
