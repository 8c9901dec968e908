/*
 * Paints a group box frame and caption through the theme manager when themes are on, and otherwise
 * leaves painting to the stock GroupBox. OnPaint measures the caption and places it 8 pixels in
 * from the left, or from the right under right-to-left layout. It draws the frame only in the
 * areas beside and below the caption, so the line does not cross the text. A translucent BackColor
 * gets the parent's background drawn first, and any exception while painting is traced and handed
 * back to base painting.
 */
using System;

namespace EVTADOR.Windows.Forms
{
	public class ThemedGroupBox : System.Windows.Forms.GroupBox
	{
		private XPThemeManager mgr;

		public ThemedGroupBox()
		{
			this.SetStyle (System.Windows.Forms.ControlStyles.UserPaint |
						   System.Windows.Forms.ControlStyles.DoubleBuffer |
						   System.Windows.Forms.ControlStyles.SupportsTransparentBackColor, true);
			mgr = new XPThemeManager (this);
		}

		protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs pe)
		{
			if (!XPThemeManager.RenderWithThemes || this.BackColor.A == 255)
			{
				base.OnPaintBackground (pe);
				return;
			}
			mgr.OpenThemeData ("BUTTON");
			mgr.DrawThemeParentBackground(pe.Graphics, this.ClientRectangle);
			mgr.CloseThemeData();
		}

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
		{
			if (!XPThemeManager.RenderWithThemes)
			{
				base.OnPaint (pe);
				return;
			}

			OnPaintBackground (pe);
			GROUPBOX_STATES boxState = GROUPBOX_STATES.GBS_NORMAL;
			if (!this.Enabled)
			{
				boxState = GROUPBOX_STATES.GBS_DISABLED;
			}

			try
			{
				mgr.OpenThemeData ("BUTTON");
				System.Drawing.Rectangle rect = this.ClientRectangle;

				System.Drawing.StringFormat sf = GetStringFormat();
				sf.Trimming = System.Drawing.StringTrimming.Character;
				sf.Alignment = System.Drawing.StringAlignment.Near; //Must be near since our formatting is based on this
				System.Drawing.Rectangle boundRect = this.ClientRectangle;
				// The measuring width leaves 8 pixels on each side, the same inset used for the
				// caption position.
				boundRect.X += 8;
				boundRect.Width-=16;

				if (RightToLeft == System.Windows.Forms.RightToLeft.Yes)
					sf.FormatFlags |= System.Drawing.StringFormatFlags.DirectionRightToLeft;

				System.Drawing.SizeF boundSize = pe.Graphics.MeasureString (this.Text, this.Font, boundRect.Size, sf);

				System.Drawing.RectangleF tRect;
				if (RightToLeft == System.Windows.Forms.RightToLeft.No)
				{
					tRect = new System.Drawing.RectangleF (new System.Drawing.PointF(rect.Left + 8, rect.Top),
						boundSize);
				}
				else
				{
					// For example, a 200-wide box with a 50-wide caption puts the caption at X
					// 142.
					tRect = new System.Drawing.RectangleF (new System.Drawing.PointF(rect.Left + rect.Width - 8 - boundSize.Width, rect.Top),
						boundSize);
				}
				// There are three areas: left of the caption, right of it, and everything below
				// it. Each is clipped to the paint clip, and the frame is drawn only into those
				// that are not empty.
				System.Drawing.Rectangle rc1 = System.Drawing.Rectangle.FromLTRB (rect.Left, rect.Top, (int)tRect.Left,(int)tRect.Bottom);
				rc1.Intersect(pe.ClipRectangle);
				System.Drawing.Rectangle rc2 = System.Drawing.Rectangle.FromLTRB ((int)tRect.Right, rect.Top,rect.Right,(int)tRect.Bottom);
				rc2.Intersect(pe.ClipRectangle);
				System.Drawing.Rectangle rc3 = System.Drawing.Rectangle.FromLTRB (rect.Left, (int)tRect.Bottom,rect.Right,rect.Bottom);
				rc3.Intersect(pe.ClipRectangle);
				// The frame top drops by half the font height, for example 6 for a 13-pixel font,
				// so its line runs through the middle of the caption.
				rect.Y+=Font.Height/2;
				rect.Height-=Font.Height/2;
				if (!rc1.IsEmpty)	mgr.DrawThemeBackground(pe.Graphics, 4, (int)boxState, rect, rc1);
				if (!rc2.IsEmpty)	mgr.DrawThemeBackground(pe.Graphics, 4, (int)boxState, rect, rc2);
				if (!rc3.IsEmpty)	mgr.DrawThemeBackground(pe.Graphics, 4, (int)boxState, rect, rc3);

				if (Enabled)
				{
					System.Drawing.Color txtColor = mgr.GetThemeColor (4, (int)boxState, 3803);
					// The theme's text color is also stored in ForeColor, so the property matches
					// the drawn caption afterwards.
					ForeColor = txtColor;
					System.Drawing.Brush textBrush = new System.Drawing.SolidBrush (txtColor);
					try
					{
						pe.Graphics.DrawString (this.Text, this.Font, textBrush, tRect, sf);
					} 
					finally
					{
						if (textBrush != null) textBrush.Dispose();
					}
				}
				else
				{
					System.Windows.Forms.ControlPaint.DrawStringDisabled (pe.Graphics, this.Text, this.Font, this.BackColor, 
						tRect, sf);
				}

				mgr.CloseThemeData();
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLine (ex.ToString());
				base.OnPaint (pe);
				return;
			}
		}

		private System.Drawing.StringFormat GetStringFormat()
		{
			// Each paint gets its own copy of the default StringFormat, which the caller then changes.
			return (System.Drawing.StringFormat)System.Drawing.StringFormat.GenericDefault.Clone();
		}
	}
}
