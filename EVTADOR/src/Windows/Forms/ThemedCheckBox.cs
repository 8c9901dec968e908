/*
 * Draws a check box through the theme manager when XPThemeManager.RenderWithThemes is set, and
 * otherwise leaves all painting to the stock CheckBox. The mouse overrides keep two flags, pressed
 * and hovering. OnPaint combines them with CheckState and Enabled to pick one glyph state. It then
 * places the glyph with GetBackgroundRectangle, moves the text area clear of the glyph and image,
 * and draws the text with GetStringFormat, leaving image placement to PaintImage. Every theme call
 * runs between OpenThemeData("BUTTON") and CloseThemeData on the control's own manager. An
 * exception in that span drops back to base painting.
 */
using System;

namespace EVTADOR.Windows.Forms
{
	public class ThemedCheckBox : System.Windows.Forms.CheckBox
	{
		/// <summary>
		/// Theme manager bound to this control; each paint pass opens its theme data and closes it
		/// again rather than holding it open.
		/// </summary>
		private XPThemeManager mgr;
		/// <summary>
		/// True between OnMouseDown and OnMouseUp; together with mouseOver it decides between the
		/// hot and pressed glyph states.
		/// </summary>
		private bool mouseDown = false;
		/// <summary>
		/// True while the pointer is over the client area, kept up to date by OnMouseEnter,
		/// OnMouseLeave and OnMouseMove.
		/// </summary>
		private bool mouseOver = false;

		public ThemedCheckBox()
		{
			// SupportsTransparentBackColor lets BackColor carry an alpha below 255, which is the
			// case OnPaintBackground checks for.
			this.SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint |
						  System.Windows.Forms.ControlStyles.SupportsTransparentBackColor, true);
			mgr = new XPThemeManager(this);
		}

		/// <summary>
		/// An opaque BackColor, or themes off, gets the stock background fill. A translucent one
		/// has the theme manager draw the parent's background over the client area instead, so the
		/// parent shows through.
		/// </summary>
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

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
		{
			// This starting value holds only if CheckState matches none of the three cases below.
			CHECKBOX_STATES boxState = CHECKBOX_STATES.CBS_MIXEDDISABLED;
			if (!XPThemeManager.RenderWithThemes)
			{
				// With themes off, any region set earlier is cleared before base painting, so the
				// control's whole area can be drawn.
				if (this.Region != null)
					this.Region = null;
				base.OnPaint (pe);
				return;
			}

			// The background goes down first so the glyph and text land on top of it.
			this.OnPaintBackground (pe);
			switch (CheckState)
			{
				case System.Windows.Forms.CheckState.Checked:
					if (!this.Enabled)
					{
						boxState = CHECKBOX_STATES.CBS_CHECKEDDISABLED;
					}
					else
					{
						// Hover and press together give the pressed look, and either one alone
						// gives hot, so a press held after the pointer leaves shows hot. The same
						// rule repeats for each check state.
						if (mouseOver && mouseDown)
						{
							boxState = CHECKBOX_STATES.CBS_CHECKEDPRESSED;
						}
						else if (mouseOver || mouseDown)
						{
							boxState = CHECKBOX_STATES.CBS_CHECKEDHOT;
						}
						else
						{
							boxState = CHECKBOX_STATES.CBS_CHECKEDNORMAL;
						}
					}
					break;
				case System.Windows.Forms.CheckState.Unchecked:
					if (!this.Enabled)
					{
						boxState = CHECKBOX_STATES.CBS_UNCHECKEDDISABLED;
					}
					else
					{
						if (mouseOver && mouseDown)
						{
							boxState = CHECKBOX_STATES.CBS_UNCHECKEDPRESSED;
						}
						else if (mouseOver || mouseDown)
						{
							boxState = CHECKBOX_STATES.CBS_UNCHECKEDHOT;
						}
						else
						{
							boxState = CHECKBOX_STATES.CBS_UNCHECKEDNORMAL;
						}
					}
					break;
				case System.Windows.Forms.CheckState.Indeterminate:
					if (!this.Enabled)
					{
						boxState = CHECKBOX_STATES.CBS_MIXEDDISABLED;
					}
					else
					{
						if (mouseOver && mouseDown)
						{
							boxState = CHECKBOX_STATES.CBS_MIXEDPRESSED;
						}
						else if (mouseOver || mouseDown)
						{
							boxState = CHECKBOX_STATES.CBS_MIXEDHOT;
						}
						else
						{
							boxState = CHECKBOX_STATES.CBS_MIXEDNORMAL;
						}
					}
					break;
			}
			try
			{
				mgr.OpenThemeData("BUTTON");
				if (this.BackColor.A != 255)
					mgr.DrawThemeParentBackground(pe.Graphics, this.ClientRectangle);
				// The theme's draw size for part 3 in the chosen state is placed in the client
				// area by CheckAlign. For example, a 13x13 glyph with MiddleLeft in a 100x20
				// control lands at (0,3).
				System.Drawing.Rectangle rBackground = GetBackgroundRectangle (mgr.GetThemePartSize(pe.Graphics, 3, (int)boxState, this.ClientRectangle, THEMESIZE.TS_DRAW));
				mgr.DrawThemeBackground(pe.Graphics, 3, (int)boxState, rBackground, pe.ClipRectangle);
				// Text starts from the theme content rectangle. The next four blocks shift its X
				// so that text on the same side as the glyph or image does not overlap them.
				System.Drawing.Rectangle contentRectangle = 
					mgr.GetThemeBackgroundContentRect(pe.Graphics, 3, 
						(int)boxState, this.ClientRectangle);
				if (CheckAlign == System.Drawing.ContentAlignment.BottomLeft
					|| CheckAlign == System.Drawing.ContentAlignment.MiddleLeft
					|| CheckAlign == System.Drawing.ContentAlignment.TopLeft)
				{
					if (this.TextAlign == System.Drawing.ContentAlignment.BottomLeft
						|| this.TextAlign == System.Drawing.ContentAlignment.MiddleLeft
						|| this.TextAlign == System.Drawing.ContentAlignment.TopLeft)
					{
						// For example, a glyph spanning X 0 to 13 puts the text at X 14, one pixel
						// past the glyph.
						contentRectangle.X = rBackground.Right + 1;
					}
				}
				if (CheckAlign == System.Drawing.ContentAlignment.BottomRight
					|| CheckAlign == System.Drawing.ContentAlignment.MiddleRight
					|| CheckAlign == System.Drawing.ContentAlignment.TopRight)
				{
					if (this.TextAlign == System.Drawing.ContentAlignment.BottomRight
						|| this.TextAlign == System.Drawing.ContentAlignment.MiddleRight
						|| this.TextAlign == System.Drawing.ContentAlignment.TopRight)
					{
						// With a right-side glyph and right-aligned text, X moves left by the
						// glyph width plus one pixel; Width is left unchanged.
						contentRectangle.X -= rBackground.Width + 1;
					}
				}
				if (this.Image != null && (this.ImageAlign == System.Drawing.ContentAlignment.BottomLeft
					|| this.ImageAlign == System.Drawing.ContentAlignment.MiddleLeft
					|| this.ImageAlign == System.Drawing.ContentAlignment.TopLeft))
				{
					if (this.TextAlign == System.Drawing.ContentAlignment.BottomLeft
						|| this.TextAlign == System.Drawing.ContentAlignment.MiddleLeft
						|| this.TextAlign == System.Drawing.ContentAlignment.TopLeft)
					{
						// An image on the left moves left-aligned text past it by the image width
						// plus one, and this adds to any glyph shift above.
						contentRectangle.X += this.Image.Width + 1;
					}
				}
				if (this.Image != null && (this.ImageAlign == System.Drawing.ContentAlignment.BottomRight
					|| this.ImageAlign == System.Drawing.ContentAlignment.MiddleRight
					|| this.ImageAlign == System.Drawing.ContentAlignment.TopRight))
				{
					if (this.TextAlign == System.Drawing.ContentAlignment.BottomRight
						|| this.TextAlign == System.Drawing.ContentAlignment.MiddleRight
						|| this.TextAlign == System.Drawing.ContentAlignment.TopRight)
					{
						contentRectangle.X -= this.Image.Width + 1;
					}
				}
				// A new StringFormat built from TextAlign, with hotkey prefixes shown.
				System.Drawing.StringFormat sf = GetStringFormat();
				{
					System.Drawing.Brush textBrush = new System.Drawing.SolidBrush(this.ForeColor);
					try
					{
						if (this.Enabled)
						{
							pe.Graphics.DrawString(this.Text, this.Font, textBrush, contentRectangle, sf);
						}
						else
						{
							// Disabled text is drawn by ControlPaint using BackColor rather than
							// with ForeColor.
							System.Windows.Forms.ControlPaint.DrawStringDisabled (pe.Graphics, this.Text, this.Font, this.BackColor, 
								contentRectangle, sf);
						}
					} 
					finally
					{
						if (textBrush != null) textBrush.Dispose();
					}
				}
				if (Image != null)
				{
					// The image goes last and is positioned against the glyph rectangle
					// rBackground.
					PaintImage(pe, (int)boxState, rBackground);
				}
				mgr.CloseThemeData();
			}
			catch (Exception ex) 
			{
				// Any painting failure is written to the debug output and the control falls back to stock
				// painting for this pass.
				System.Diagnostics.Debug.WriteLine (ex.ToString());
				base.OnPaint (pe);
				return;
			}
		}

		/// <summary>
		/// Places Image inside the theme content rectangle according to ImageAlign, then pushes it
		/// past the glyph when both sit on the left or both on the right, and draws it at its own
		/// size. For example, a 100-wide content rectangle at X 0 with a 16-wide image and TopRight
		/// gives X 84.
		/// </summary>
		private void PaintImage(System.Windows.Forms.PaintEventArgs pe, int state, 
			System.Drawing.Rectangle target)
		{
			System.Drawing.Rectangle imageRectangle = mgr.GetThemeBackgroundContentRect(pe.Graphics, 3, 
				state, this.ClientRectangle);
			switch (this.ImageAlign)
			{
				case System.Drawing.ContentAlignment.BottomCenter:
				{
					// Bottom cases line up the image's bottom edge with the content rectangle's.
					// Center cases halve the leftover space by integer division, which goes
					// negative when the image is larger than the rectangle.
					imageRectangle.Y = imageRectangle.Bottom - this.Image.Height;
					imageRectangle.X = imageRectangle.Left + 
						(imageRectangle.Width-this.Image.Width) / 2;
					break;
				}
				case System.Drawing.ContentAlignment.BottomLeft:
				{
					imageRectangle.Y = imageRectangle.Bottom - this.Image.Height;
					break;
				}
				case System.Drawing.ContentAlignment.BottomRight:
				{
					imageRectangle.Y = imageRectangle.Bottom - this.Image.Height;
					imageRectangle.X = imageRectangle.Right - this.Image.Width;
					break;
				}
				case System.Drawing.ContentAlignment.MiddleCenter:
				{
					imageRectangle.Y = imageRectangle.Top + 
						(imageRectangle.Height-this.Image.Height) / 2;
					imageRectangle.X = imageRectangle.Left + 
						(imageRectangle.Width-this.Image.Width) / 2;
					break;
				}
				case System.Drawing.ContentAlignment.MiddleLeft:
				{
					imageRectangle.Y = imageRectangle.Top + 
						(imageRectangle.Height-this.Image.Height) / 2;
					break;
				}
				case System.Drawing.ContentAlignment.MiddleRight:
				{
					imageRectangle.Y = imageRectangle.Top + 
						(imageRectangle.Height-this.Image.Height) / 2;
					imageRectangle.X = imageRectangle.Right - this.Image.Width;
					break;
				}
				case System.Drawing.ContentAlignment.TopCenter:
				{
					imageRectangle.X = imageRectangle.Left + 
						(imageRectangle.Width-this.Image.Width) / 2;
					break;
				}
				case System.Drawing.ContentAlignment.TopLeft:
				{
					break;
				}
				case System.Drawing.ContentAlignment.TopRight:
				{
					imageRectangle.X = imageRectangle.Right - this.Image.Width;
					break;
				}
			}
			// When the glyph and image are both on the left, the image moves right by the glyph
			// width plus one, matching the text shift in OnPaint.
			if (CheckAlign == System.Drawing.ContentAlignment.BottomLeft
				|| CheckAlign == System.Drawing.ContentAlignment.MiddleLeft
				|| CheckAlign == System.Drawing.ContentAlignment.TopLeft)
			{
				if (this.ImageAlign == System.Drawing.ContentAlignment.BottomLeft
					|| this.ImageAlign == System.Drawing.ContentAlignment.MiddleLeft
					|| this.ImageAlign == System.Drawing.ContentAlignment.TopLeft)
				{
					imageRectangle.X += target.Width + 1;
				}
			}
			if (CheckAlign == System.Drawing.ContentAlignment.BottomRight
				|| CheckAlign == System.Drawing.ContentAlignment.MiddleRight
				|| CheckAlign == System.Drawing.ContentAlignment.TopRight)
			{
				if (this.ImageAlign == System.Drawing.ContentAlignment.BottomRight
					|| this.ImageAlign == System.Drawing.ContentAlignment.MiddleRight
					|| this.ImageAlign == System.Drawing.ContentAlignment.TopRight)
				{
					imageRectangle.X -= target.Width + 1;
				}
			}
			// DrawImageUnscaled takes only the rectangle's location, so the image keeps its own
			// size.
			pe.Graphics.DrawImageUnscaled (Image, imageRectangle);

		}

		protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs mevent)
		{
			mouseDown = false;
			base.OnMouseUp (mevent);
		}

		protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs mevent)
		{
			mouseDown = true;
			base.OnMouseDown (mevent);
		}

		protected override void OnMouseEnter(EventArgs eventargs)
		{
			mouseOver = true;
			base.OnMouseEnter (eventargs);
			// Enter and leave both repaint so the hot state shows or clears at once.
			this.Invalidate();
		}

		protected override void OnMouseLeave(EventArgs eventargs)
		{
			mouseOver = false;
			base.OnMouseLeave (eventargs);
			this.Invalidate();
		}

		private System.Drawing.StringFormat GetStringFormat()
		{
			// The column of TextAlign maps to Alignment and the row to LineAlignment: Left or Top
			// to Near, Center or Middle to Center, Right or Bottom to Far. HotkeyPrefix.Show
			// underlines the character after an ampersand instead of drawing the ampersand.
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

		private System.Drawing.Rectangle GetBackgroundRectangle(System.Drawing.Size size)
		{
			// The rectangle starts at (0,0) with the glyph size, so rect.Left and rect.Top below
			// are zero. CheckAlign then moves it to an edge or to a centered offset using integer
			// division, for example (20 - 13) / 2 = 3.
			System.Drawing.Rectangle rect = new System.Drawing.Rectangle (new
				System.Drawing.Point(0,0), size);
			switch (CheckAlign)
			{
				case System.Drawing.ContentAlignment.BottomCenter:
					rect.Y = this.ClientRectangle.Bottom - size.Height;
					rect.X = rect.Left + 
						(this.ClientRectangle.Width - size.Width) / 2;
					break;
				case System.Drawing.ContentAlignment.BottomLeft:
					rect.Y = this.ClientRectangle.Bottom - size.Height;
					break;
				case System.Drawing.ContentAlignment.BottomRight:
					rect.Y = this.ClientRectangle.Bottom - size.Height;
					rect.X = this.ClientRectangle.Right - size.Width;
					break;
				case System.Drawing.ContentAlignment.MiddleCenter:
					rect.Y = rect.Top + 
						(this.ClientRectangle.Height - size.Height) / 2;
					rect.X = rect.Left + 
						(this.ClientRectangle.Width - size.Width) / 2;
					break;
				case System.Drawing.ContentAlignment.MiddleLeft:
					rect.Y = rect.Top + 
						(this.ClientRectangle.Height - size.Height) / 2;
					break;
				case System.Drawing.ContentAlignment.MiddleRight:
					rect.Y = rect.Top + 
						(this.ClientRectangle.Height - size.Height) / 2;
					rect.X = this.ClientRectangle.Right - size.Width;
					break;
				case System.Drawing.ContentAlignment.TopCenter:
					rect.X = rect.Left + 
						(this.ClientRectangle.Width - size.Width) / 2;
					break;
				case System.Drawing.ContentAlignment.TopLeft:
					break;
				case System.Drawing.ContentAlignment.TopRight:
					rect.X = this.ClientRectangle.Right - size.Width;
					break;
			}
			return rect;
		}


		/// <summary>
		/// Hover is also tracked from move events, so a move reported outside the client area
		/// clears mouseOver. The control repaints only when the flag changes, not on every move.
		/// </summary>
		protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs mevent)
		{
			base.OnMouseMove (mevent);
			System.Drawing.Rectangle r = this.ClientRectangle;
			if (r.Contains(mevent.X,mevent.Y))
			{
				if (!mouseOver)
				{
					mouseOver = true;
					this.Invalidate();
				}
			}
			else if (mouseOver)
			{
				mouseOver = false;
				this.Invalidate();
			}
		}
	}
}
