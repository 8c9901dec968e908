/*
 * Label that, when XPThemeManager.RenderWithThemes is true, draws its own text with GDI+, aligned
 * by TextAlign, and copies the parent's themed background in when BackColor is not opaque. With
 * themes off, the stock Label paints everything. OnPaint calls OnPaintBackground itself before the
 * text. Each background paint opens and then closes the "BUTTON" theme data on the one manager
 * made in the constructor.
 */
using System;

namespace EVTADOR.Windows.Forms
{
	/// <summary>
	/// Label whose text is drawn over a themed parent background when themes are on.
	/// </summary>
	public class ThemedLabel : System.Windows.Forms.Label
	{
		/// <summary>
		/// Protected, so derived labels can use the same manager, which is reused on every paint.
		/// </summary>
		protected XPThemeManager mgr;

		public ThemedLabel()
		{
			// SupportsTransparentBackColor lets BackColor take an alpha below 255, which is what
			// selects the parent-background path.
			this.SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint |
						  System.Windows.Forms.ControlStyles.SupportsTransparentBackColor, true);
			mgr = new XPThemeManager(this);
		}

		protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs pe)
		{
			// Only a back colour with alpha below 255 needs the parent background copied in.
			if (!XPThemeManager.RenderWithThemes || this.BackColor.A == 255)
			{
				base.OnPaintBackground (pe);
				return;
			}
			mgr.OpenThemeData("BUTTON");
			mgr.DrawThemeParentBackground(pe.Graphics, this.ClientRectangle);
			mgr.CloseThemeData();
		}

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
		{
			if (!XPThemeManager.RenderWithThemes)
			{
				// With themes off, any region set earlier is cleared before base painting, so the whole
				// area can be drawn.
				if (this.Region != null)
					this.Region = null;
				base.OnPaint (pe);
				return;
			}
			// The background is painted here, before the text, so the text is drawn onto it.
			this.OnPaintBackground (pe);
			try
			{
				System.Drawing.StringFormat sf = GetStringFormat();
				{
					// The brush is disposed in finally even if drawing throws; the exception then
					// reaches the catch below.
					System.Drawing.Brush textBrush = new System.Drawing.SolidBrush (this.ForeColor);
					try
					{
						if (Enabled)
						{
							// Text is laid out across the whole client area, with no padding.
							pe.Graphics.DrawString (this.Text, this.Font, textBrush, this.ClientRectangle, sf);
						}
						else
						{
							// Disabled text takes its colours from BackColor, not ForeColor.
							System.Windows.Forms.ControlPaint.DrawStringDisabled (pe.Graphics, this.Text, this.Font, this.BackColor, 
								this.ClientRectangle, sf);
						}
					} 
					finally
					{
						if (textBrush != null) textBrush.Dispose();
					}
				}
			}
			catch (Exception)
			{
				// Any drawing failure falls back to stock painting for this pass without being
				// logged.
				base.OnPaint (pe);
				return;
			}

		}

		/// <summary>
		/// Left, Center and Right in TextAlign map to Near, Center and Far in Alignment. Top,
		/// Middle and Bottom map the same way to LineAlignment, so BottomRight gives Far and Far.
		/// Show underlines the &amp; mnemonic.
		/// </summary>
		private System.Drawing.StringFormat GetStringFormat()
		{
			System.Drawing.StringFormat drawInfo = new System.Drawing.StringFormat();
			drawInfo.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
			switch (TextAlign)
			{
				case System.Drawing.ContentAlignment.BottomCenter:
				{
					drawInfo.Alignment = System.Drawing.StringAlignment.Center;
					drawInfo.LineAlignment = System.Drawing.StringAlignment.Far;
					break;
				}
				case System.Drawing.ContentAlignment.BottomLeft:
				{
					drawInfo.Alignment = System.Drawing.StringAlignment.Near;
					drawInfo.LineAlignment = System.Drawing.StringAlignment.Far;
					break;
				}
				case System.Drawing.ContentAlignment.BottomRight:
				{
					drawInfo.Alignment = System.Drawing.StringAlignment.Far;
					drawInfo.LineAlignment = System.Drawing.StringAlignment.Far;
					break;
				}
				case System.Drawing.ContentAlignment.MiddleCenter:
				{
					drawInfo.Alignment = System.Drawing.StringAlignment.Center;
					drawInfo.LineAlignment = System.Drawing.StringAlignment.Center;
					break;
				}
				case System.Drawing.ContentAlignment.MiddleLeft:
				{
					drawInfo.Alignment = System.Drawing.StringAlignment.Near;
					drawInfo.LineAlignment = System.Drawing.StringAlignment.Center;
					break;
				}
				case System.Drawing.ContentAlignment.MiddleRight:
				{
					drawInfo.Alignment = System.Drawing.StringAlignment.Far;
					drawInfo.LineAlignment = System.Drawing.StringAlignment.Center;
					break;
				}
				case System.Drawing.ContentAlignment.TopCenter:
				{
					drawInfo.Alignment = System.Drawing.StringAlignment.Center;
					drawInfo.LineAlignment = System.Drawing.StringAlignment.Near;
					break;
				}
				case System.Drawing.ContentAlignment.TopLeft:
				{
					drawInfo.Alignment = System.Drawing.StringAlignment.Near;
					drawInfo.LineAlignment = System.Drawing.StringAlignment.Near;
					break;
				}
				case System.Drawing.ContentAlignment.TopRight:
				{
					drawInfo.Alignment = System.Drawing.StringAlignment.Far;
					drawInfo.LineAlignment = System.Drawing.StringAlignment.Near;
					break;
				}
			}
			return drawInfo;
		}
	}
}
