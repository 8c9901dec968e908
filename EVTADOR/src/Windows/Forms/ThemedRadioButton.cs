using System;
using System.Drawing;
using System.Windows.Forms;

namespace EVTADOR.Windows.Forms
{
	/// <summary>
	/// Truly emulates a regular radio button and paints itself according to the current
	/// XP theme. This control has all the same properties as a regular radio button and
	/// works exactly the same. Just drop it in your form and let XPThemeManager take care
	/// of the rest. If themes aren't enabled, it paints as a regular radio button.
	/// </summary>
	public class ThemedRadioButton : System.Windows.Forms.RadioButton
	{
		private XPThemeManager mgr;
		private bool mouseDown = false;
		private bool mouseOver = false;

		public ThemedRadioButton()
		{
			this.SetStyle(ControlStyles.SupportsTransparentBackColor
			              | ControlStyles.AllPaintingInWmPaint, true);
		              
			mgr = new XPThemeManager(this);
		}
		
		/// <summary>
		/// Paints its parent's background into the graphics buffer
		/// </summary>
		/// <param name="pe">A PaintEventArgs containing event data</param>
		protected override void OnPaintBackground(PaintEventArgs pe)
		{
			if (!XPThemeManager.RenderWithThemes || this.BackColor.A != 255) 
			{
				base.OnPaintBackground(pe);
				return;
			}
	
			mgr.OpenThemeData("BUTTON");
			mgr.DrawThemeParentBackground(pe.Graphics, this.ClientRectangle);
			mgr.CloseThemeData();
		}

		/// <summary>
		/// Paints the raido button and its text according to the current theme
		/// </summary>
		/// <param name="pe">A PaintEventArgs containing event data</param>
		protected override void OnPaint(PaintEventArgs pe)
		{
			// The initial value is always overwritten on the themed path and unused on the
			// unthemed path, which returns early.
			RADIOBUTTON_STATES state = RADIOBUTTON_STATES.RBS_CHECKEDNORMAL;
			
			if (!XPThemeManager.RenderWithThemes)
			{
				// Clearing any region set earlier restores the full default clip so base painting
				// is not limited by it.
				if (this.Region != null)
					this.Region = null;
				base.OnPaint(pe);
				return;
			}
			else 
			{
				// Paints the parent background first; when BackColor is not fully opaque this
				// falls back to standard background painting instead.
				OnPaintBackground(pe);
				
				// Pressed needs the mouse both over and down; either one alone gives the hot
				// state, so dragging off the button after pressing still shows hot.
				if (Checked) 
				{
					if (!this.Enabled)
						state = RADIOBUTTON_STATES.RBS_CHECKEDDISABLED;
					else if (mouseOver && mouseDown)
						state = RADIOBUTTON_STATES.RBS_CHECKEDPRESSED;
					else if (mouseOver || mouseDown)
						state = RADIOBUTTON_STATES.RBS_CHECKEDHOT;
					else
						state = RADIOBUTTON_STATES.RBS_CHECKEDNORMAL;
				}
				else 
				{
					if (!this.Enabled)
						state = RADIOBUTTON_STATES.RBS_UNCHECKEDDISABLED;
					else if (mouseOver && mouseDown)
						state = RADIOBUTTON_STATES.RBS_UNCHECKEDPRESSED;
					else if (mouseOver || mouseDown)
						state = RADIOBUTTON_STATES.RBS_UNCHECKEDHOT;
					else
						state = RADIOBUTTON_STATES.RBS_UNCHECKEDNORMAL;
				}
			}

			// Any failure while theming shows the exception text and then falls back to standard
			// painting for this pass.
			try 
			{
				mgr.OpenThemeData("BUTTON");
				mgr.DrawThemeParentBackground(pe.Graphics, this.ClientRectangle);

				// Draw the check mark
				Rectangle target = GetBackgroundRectangle(mgr.GetThemePartSize(pe.Graphics, 
				                                                               (int)RADIOBUTTON_PARTS.RBP_RADIOBUTTON, 
																			   (int)state, this.ClientRectangle, 
																			   THEMESIZE.TS_DRAW));
				mgr.DrawThemeBackground(pe.Graphics, (int)RADIOBUTTON_PARTS.RBP_RADIOBUTTON, 
				                        (int)state, target, pe.ClipRectangle);
								   
				// Adjust the rectangle for the text
				Rectangle textArea = mgr.GetThemeBackgroundContentRect(pe.Graphics, 
				                                                       (int)RADIOBUTTON_PARTS.RBP_RADIOBUTTON,
																	   (int) state, this.ClientRectangle);
																	   
				// Offset the text rectangle when painting the text
				if ((CheckAlign == ContentAlignment.BottomLeft 
				     || CheckAlign == ContentAlignment.MiddleLeft 
					 || CheckAlign == ContentAlignment.TopLeft) 
					&& (TextAlign == ContentAlignment.BottomLeft 
					    || TextAlign == ContentAlignment.MiddleLeft 
					    || TextAlign == ContentAlignment.TopLeft)) 
				{
					// With glyph and text both on the left, text starts one pixel past the glyph,
					// e.g. a 13-pixel glyph at X 0 puts text at X 14.
					textArea.X = target.Right + 1;	
				}

				if ((CheckAlign == ContentAlignment.BottomRight 
				            || CheckAlign == ContentAlignment.MiddleRight 
				            || CheckAlign == ContentAlignment.TopRight) 
					&& (TextAlign == ContentAlignment.BottomRight 
					    || TextAlign == ContentAlignment.MiddleRight 
						|| TextAlign == ContentAlignment.TopRight)) 
				{
					// With both on the right, the text rectangle moves left by the glyph width
					// plus a one-pixel gap.
					textArea.X -= target.Width + 1;
				}

				if (Image != null
					&& (ImageAlign == ContentAlignment.BottomLeft 
				     || ImageAlign == ContentAlignment.MiddleLeft 
					 || ImageAlign == ContentAlignment.TopLeft) 
					&& (TextAlign == ContentAlignment.BottomLeft 
					    || TextAlign == ContentAlignment.MiddleLeft 
					    || TextAlign == ContentAlignment.TopLeft)) 
				{
					// An image sharing the text's side pushes the text further inward by its width
					// plus one pixel.
					textArea.X += Image.Width + 1;
				}

				if (Image != null
					&& (ImageAlign == ContentAlignment.BottomRight 
				     || ImageAlign == ContentAlignment.MiddleRight 
					 || ImageAlign == ContentAlignment.TopRight) 
					&& (TextAlign == ContentAlignment.BottomRight 
					    || TextAlign == ContentAlignment.MiddleRight 
					    || TextAlign == ContentAlignment.TopRight)) 
				{
					textArea.X -= Image.Width + 1;
				}

				// Go ahead and paint the text
				StringFormat format = GetStringFormat();
				// The brush is disposed in the finally block below even if drawing throws.
				Brush textBrush = new SolidBrush(this.ForeColor);
				try
				{
					if (this.Enabled)
						pe.Graphics.DrawString(this.Text, this.Font, textBrush, textArea, format);
					else 
					{
						// Disabled text is drawn in the disabled style against BackColor instead
						// of in ForeColor.
						ControlPaint.DrawStringDisabled(pe.Graphics, this.Text, this.Font, this.BackColor,
						                                (RectangleF) textArea, format);
					}

				}
				finally
				{
					if (textBrush != null) textBrush.Dispose();
				}

				// Paint the image if it's there
				if (Image != null) 
				{
					PaintImage(pe, (int) state, target);
				}
				// On the exception path this call is skipped, so the theme handle stays open.
				mgr.CloseThemeData();
			}
			catch (Exception e) 
			{
				System.Diagnostics.Debug.WriteLine(e.ToString());
				base.OnPaint(pe);
			}
		}

		/// <summary>
		/// Paints the image that the radio button might have
		/// </summary>
		/// <param name="pe">A PaintEventArgs containing the drawing event data</param>
		/// <param name="state">The current state of the button</param>
		/// <param name="target">The target rectangle that the radio button was painted into</param>
		private void PaintImage(PaintEventArgs pe, int state, Rectangle target) 
		{
			Rectangle imageRect = mgr.GetThemeBackgroundContentRect(pe.Graphics,
			                                                        (int)RADIOBUTTON_PARTS.RBP_RADIOBUTTON, state, this.ClientRectangle);

			switch (ImageAlign) 
			{
				case ContentAlignment.BottomCenter:
					imageRect.Y = imageRect.Bottom - Image.Height;
					// Centred placement halves the spare width, e.g. a 100-pixel area and a
					// 16-pixel image give an offset of 42.
					imageRect.X = imageRect.Left + (imageRect.Width - Image.Width)/2;
					break;
				case ContentAlignment.BottomLeft:
					imageRect.Y = imageRect.Bottom - Image.Height;
					break;
				case ContentAlignment.BottomRight:
					imageRect.Y = imageRect.Bottom - Image.Height;
					imageRect.X = imageRect.Right - Image.Width;
					break;
				case ContentAlignment.MiddleCenter:
					imageRect.Y = imageRect.Top + (imageRect.Height - Image.Height)/2;
					imageRect.X = imageRect.Left + (imageRect.Width - Image.Width)/2;
					break;
				case ContentAlignment.MiddleLeft:
					imageRect.Y = imageRect.Top + (imageRect.Height - Image.Height)/2;
					break;
				case ContentAlignment.MiddleRight:
					imageRect.Y = imageRect.Top + (imageRect.Height - Image.Height)/2;
					imageRect.X = imageRect.Right - Image.Width;
					break;
				case ContentAlignment.TopCenter:
					imageRect.X = imageRect.Left + (imageRect.Width - Image.Width)/2;
					break;
				case ContentAlignment.TopLeft:
					break;
				case ContentAlignment.TopRight:
					imageRect.X = imageRect.Right - Image.Width;
					break;
			}

			if ((CheckAlign == ContentAlignment.BottomLeft 
			     || CheckAlign == ContentAlignment.MiddleLeft 
				 || CheckAlign == ContentAlignment.TopLeft) 
				&& (ImageAlign == ContentAlignment.BottomLeft 
				    || ImageAlign == ContentAlignment.MiddleLeft 
				    || ImageAlign == ContentAlignment.TopLeft)) 
			{
				imageRect.X += target.Width + 1;
			}

			if ((CheckAlign == ContentAlignment.BottomRight 
			     || CheckAlign == ContentAlignment.MiddleRight 
				 || CheckAlign == ContentAlignment.TopRight) 
				&& (ImageAlign == ContentAlignment.BottomRight 
				    || ImageAlign == ContentAlignment.MiddleRight 
				    || ImageAlign == ContentAlignment.TopRight)) 
			{
				imageRect.X -= target.Width + 1;
			}

			// The image is drawn at its own size and is not scaled to fit the rectangle.
			pe.Graphics.DrawImageUnscaled(Image, imageRect);
		}

		/// <summary>
		/// Untoggles the mouse down flag and repaints the button if the mouse button is let go
		/// </summary>
		/// <param name="mevent">A MouseEventArgs containg event data</param>
		protected override void OnMouseUp(MouseEventArgs mevent) 
		{
			// The base call raises the click that may change Checked, which repaints; mouseDown is
			// cleared first so that repaint is not drawn as pressed.
			mouseDown = false;
			base.OnMouseUp(mevent);
		}
		
		/// <summary>
		/// Toggles the mouse down flag and repaints the button if the mouse button is pressed down
		/// </summary>
		/// <param name="mevent">A MouseEventArgs containg event data</param>
		protected override void OnMouseDown(MouseEventArgs mevent) 
		{
		    mouseDown = true;
			base.OnMouseDown(mevent);
		}

		/// <summary>
		/// Toggles the mouse over flag and repaints the button when the mouse enters its client rectangle
		/// </summary>
		/// <param name="eventargs">An EventArgs containg event data</param>
		protected override void OnMouseEnter(EventArgs eventargs) 
		{
			mouseOver = true;
			base.OnMouseEnter(eventargs);
			// Invalidate forces a repaint so the hot state appears at once.
			this.Invalidate();
		}

		/// <summary>
		/// Toggles the mouse over flag and repaints the button when the mouse leaves its client rectangle
		/// </summary>
		/// <param name="eventargs">An EventArgs containg event data</param>
		protected override void OnMouseLeave(EventArgs eventargs) 
		{
			mouseOver = false;
			base.OnMouseLeave(eventargs);
			this.Invalidate();
		}

		/// <summary>
		/// HotkeyPrefix.Show renders an ampersand as an underlined mnemonic, as the standard
		/// control does.
		/// </summary>
		private StringFormat GetStringFormat() 
		{
			StringFormat format = new StringFormat();
			format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;

			switch (TextAlign) 
			{
				case ContentAlignment.BottomCenter:
					format.Alignment = StringAlignment.Center;
					format.LineAlignment = StringAlignment.Far;
					break;
				case ContentAlignment.BottomLeft:
					format.Alignment = StringAlignment.Near;
					format.LineAlignment = StringAlignment.Far;
					break;
				case ContentAlignment.BottomRight:
					format.Alignment = StringAlignment.Far;
					format.LineAlignment = StringAlignment.Far;
					break;
				case ContentAlignment.MiddleCenter:
					format.Alignment = StringAlignment.Center;
					format.LineAlignment = StringAlignment.Center;
					break;
				case ContentAlignment.MiddleLeft:
					format.Alignment = StringAlignment.Near;
					format.LineAlignment = StringAlignment.Center;
					break;
				case ContentAlignment.MiddleRight:
					format.Alignment = StringAlignment.Far;
					format.LineAlignment = StringAlignment.Center;
					break;
				case ContentAlignment.TopCenter:
					format.Alignment = StringAlignment.Center;
					format.LineAlignment = StringAlignment.Near;
					break;
				case ContentAlignment.TopLeft:
					format.Alignment = StringAlignment.Near;
					format.LineAlignment = StringAlignment.Near;
					break;
				case ContentAlignment.TopRight:
					format.Alignment = StringAlignment.Far;
					format.LineAlignment = StringAlignment.Near;
					break;
			}
			return format;
		}

		/// <summary>
		/// Returns the glyph rectangle inside ClientRectangle for CheckAlign; TopLeft leaves it at
		/// the origin.
		/// </summary>
		private Rectangle GetBackgroundRectangle(Size size) 
		{
			Rectangle checkArea = new Rectangle(new Point(0, 0), size);

			// Align the check mark based on CheckAlign
			switch (CheckAlign) 
			{
				case ContentAlignment.BottomCenter:
					checkArea.Y = this.ClientRectangle.Bottom - size.Height;
					// Centring uses integer division, so an odd spare width leaves the extra pixel
					// on the right or bottom.
					checkArea.X = checkArea.Left + (this.ClientRectangle.Width - size.Width)/2;
					break;
				case ContentAlignment.BottomLeft:
					checkArea.Y = this.ClientRectangle.Bottom - size.Height;
					break;
				case ContentAlignment.BottomRight:
					checkArea.Y = this.ClientRectangle.Bottom - size.Height;
					checkArea.X = this.ClientRectangle.Right - size.Width;
					break;
				case ContentAlignment.MiddleCenter:
					checkArea.Y = checkArea.Top + (this.ClientRectangle.Height - size.Height)/2;
					checkArea.X = checkArea.Left + (this.ClientRectangle.Width - size.Width)/2;
					break;
				case ContentAlignment.MiddleLeft:
					checkArea.Y = checkArea.Top + (this.ClientRectangle.Height - size.Height)/2;
					break;
				case ContentAlignment.MiddleRight:
					checkArea.Y = checkArea.Top + (this.ClientRectangle.Height - size.Height)/2;
					checkArea.X = this.ClientRectangle.Right - size.Width;
					break;
				case ContentAlignment.TopCenter:
					checkArea.X = checkArea.Left + (this.ClientRectangle.Width - size.Width)/2;
					break;
				case ContentAlignment.TopLeft:
					break;
				case ContentAlignment.TopRight:
					checkArea.X = this.ClientRectangle.Right - size.Width;
					break;
			}
			return checkArea;
		}

		/// <summary>
		/// Toggles hte mouse over flag wen the mouse moves inside and outside the button
		/// </summary>
		/// <param name="mevent">A MouseEventArgs containing event data</param>
		protected override void OnMouseMove(MouseEventArgs mevent) 
		{
			// Tracks hover from moves as well, so mouseOver clears when the mouse leaves the
			// client area while captured after a press.
			base.OnMouseMove(mevent);
			Rectangle r = this.ClientRectangle;
			if (r.Contains(mevent.X, mevent.Y)) 
			{
				// Repaints only when the hover state changes, not on every move.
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
