using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EVTADOR.Windows.Forms
{
	/// <summary>
	/// A horizontal line across the control's middle: etched, or a flat line in the theme's
	/// border colour when UseThemes is set and themes are on.
	/// </summary>
	public class SeparatorLine : Control
	{
		private bool m_useThemes = true;

		public SeparatorLine()
		{
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
			TabStop = false;
		}

		[Category("Behavior")]
		[DefaultValue(true)]
		public bool UseThemes
		{
			get { return m_useThemes; }
			set
			{
				m_useThemes = value;
				Invalidate();
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			int y = Height / 2;
			if (m_useThemes && XPThemeManager.RenderWithThemes)
			{
				e.Graphics.DrawLine(SystemPens.ControlDark, 0, y, Width, y);
			}
			else
			{
				ControlPaint.DrawBorder3D(e.Graphics, 0, y, Width, 2, Border3DStyle.Etched, Border3DSide.Top);
			}
			base.OnPaint(e);
		}
	}
}
