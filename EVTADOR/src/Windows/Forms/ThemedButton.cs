/*
 * Push button that draws itself with the visual-style theme when XPThemeManager.RenderWithThemes
 * is set, and otherwise leaves painting to Button. Mouse handlers keep two flags, mouseDown and
 * mouseOver, which OnPaint combines with the cursor position to choose a theme state. OnPaint then
 * draws the themed background, text laid out by GetStringFormat and shifted for a side image, the
 * image through PaintImage, and a focus rectangle. Each themed draw opens the BUTTON theme data
 * through the one shared manager and closes it afterwards.
 */
namespace EVTADOR.Windows.Forms
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Drawing.Text;
	using System.Runtime.CompilerServices;
	using System.Windows.Forms;


	public class ThemedButton : Button
	{
		XPThemeManager mgr;
		bool mouseDown = false;
		bool mouseOver = false;

		public ThemedButton()
		{
			// Allowing a transparent back color is what makes the alpha check in OnPaintBackground
			// reachable; background erasing is folded into WM_PAINT.
			this.SetStyle(
				ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint, true);

			mgr = new XPThemeManager(this);
		}

		protected override void OnPaintBackground(PaintEventArgs pe)
		{
			// Only a themed, partly transparent button asks the theme to draw the parent's
			// background behind it; an opaque back color is filled by the base class.
			if ((XPThemeManager.RenderWithThemes) && this.BackColor.A != 255)
			{
				mgr.OpenThemeData("BUTTON"); 
				mgr.DrawThemeParentBackground(pe.Graphics, this.ClientRectangle); 
				mgr.CloseThemeData();
			}
			else
			{
				base.OnPaintBackground(pe);
			}
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
			if ( XPThemeManager.RenderWithThemes )
			{
				OnPaintBackground(pe);

				PUSHBUTTON_STATES state = PUSHBUTTON_STATES.PBS_NORMAL;

				if ( !this.Enabled )
				{
					state = PUSHBUTTON_STATES.PBS_DISABLED;
				}
				else
				{
					// Screen coordinates are needed because Control.MousePosition is reported in
					// screen coordinates.
					Rectangle controlBounds = this.RectangleToScreen( this.ClientRectangle );

					if ( this.IsDefault )
					{
						state = PUSHBUTTON_STATES.PBS_DEFAULTED;
					}

					// Pressed and hot both override the default state and need the cursor inside
					// the button right now, so a stale flag alone never lights it; pressed needs
					// both flags, hot either one.
					if ( mouseDown && mouseOver && controlBounds.Contains( Control.MousePosition ) )
					{
						state = PUSHBUTTON_STATES.PBS_PRESSED;
					}
					else if ( ( mouseOver ||  mouseDown ) && controlBounds.Contains( Control.MousePosition ) )
					{
						state = PUSHBUTTON_STATES.PBS_HOT;
					}
				}

				try
				{
					mgr.OpenThemeData("BUTTON"); 
					mgr.DrawThemeBackground(pe.Graphics, (int)BUTTON_PARTS.BP_PUSHBUTTON, (int) state, this.ClientRectangle, pe.ClipRectangle);
					Rectangle r1;
					r1 = mgr.GetThemeBackgroundContentRect( pe.Graphics, (int)BUTTON_PARTS.BP_PUSHBUTTON, (int) state, this.ClientRectangle );
					// r2 keeps the unshifted content rectangle for the focus rectangle.
					Rectangle r2 = r1;
					StringFormat format = GetStringFormat();
					Brush brush = new SolidBrush( this.ForeColor );
					
					try
					{
						// The text moves one pixel down and right while pressed; this check uses
						// only the flags, not the cursor position.
						if ( mouseDown && mouseOver ) { r1.Offset(1,1); }

						// When image and text share the left side, the text starts past the image:
						// a 16-pixel-wide image moves it 17 pixels right. The right-side case
						// below moves it left by the same amount.
						if ( this.Image != null && ( this.ImageAlign == ContentAlignment.BottomLeft || this.ImageAlign == ContentAlignment.MiddleLeft || this.ImageAlign == ContentAlignment.TopLeft ) && 
							( this.TextAlign == ContentAlignment.BottomLeft || this.TextAlign == ContentAlignment.MiddleLeft || this.TextAlign == ContentAlignment.TopLeft ) )
						{
							r1.X += this.Image.Width + 1;
						}
						if ( this.Image != null && ( this.ImageAlign == ContentAlignment.BottomRight || this.ImageAlign == ContentAlignment.MiddleRight || this.ImageAlign == ContentAlignment.TopRight ) && 
							( this.TextAlign == ContentAlignment.BottomRight || this.TextAlign == ContentAlignment.MiddleRight || this.TextAlign == ContentAlignment.TopRight ) )
						{
							r1.X -= this.Image.Width + 1;
						}

						if ( this.Enabled )
						{
							pe.Graphics.DrawString( this.Text, this.Font, brush, (RectangleF)r1, format );
						}
						else
						{
							ControlPaint.DrawStringDisabled( pe.Graphics, this.Text, this.Font, this.BackColor, (RectangleF)r1, format );
						}
					}
					finally
					{
						if ( brush != null ) brush.Dispose();
					}

					if ( this.Image != null )
					{
						PaintImage( pe, (int) state );
					}

					if( this.Focused )
					{
						ControlPaint.DrawFocusRectangle( pe.Graphics, r2 );
					}

					mgr.CloseThemeData();
				}
				catch (Exception ex)
				{
					// On any failure while drawing themed content, the button is painted again by
					// Button instead.
					System.Diagnostics.Debug.WriteLine(ex.ToString());
					base.OnPaint(pe);
				}
			}
			else
			{
				// Without themes, any region set on the control is dropped before the base class
				// paints.
				if (this.Region != null)
					this.Region = null;
				base.OnPaint(pe);
			}
		}

		private void PaintImage( PaintEventArgs pe, int state )
		{
			// The content rectangle is fetched again because OnPaint may have shifted its own copy
			// for the text.
			Rectangle r1 = mgr.GetThemeBackgroundContentRect( pe.Graphics, (int)BUTTON_PARTS.BP_PUSHBUTTON, state, this.ClientRectangle );
			
			// Centered cases split the free space, left cases inset 2 pixels, right cases end 2
			// pixels before the right edge, and top cases keep the rectangle's top. For
			// MiddleCenter, a content rect at (3,3) sized 80x20 with a 16x16 image gives X = 3 +
			// 32 = 35 and Y = 3 + 2 = 5.
			switch (this.ImageAlign)
			{
				case ContentAlignment.BottomCenter:
					r1.Y = r1.Bottom - this.Image.Height;
					r1.X = r1.Left + ( r1.Width - this.Image.Width ) / 2;
					break;
				case ContentAlignment.BottomLeft:
					r1.Y = r1.Bottom - this.Image.Height ;
					r1.X += 2;
					break;
				case ContentAlignment.BottomRight:
					r1.Y = r1.Bottom - this.Image.Height;
					r1.X = r1.Right - this.Image.Width - 2;
					break;
				case ContentAlignment.MiddleCenter:
					r1.Y = r1.Top + ( r1.Height - this.Image.Height ) / 2;
					r1.X = r1.Left + ( r1.Width - this.Image.Width ) / 2;
					break;
				case ContentAlignment.MiddleLeft:
					r1.Y = r1.Top + ( r1.Height - this.Image.Height ) / 2;
					r1.X += 2;
					break;
				case ContentAlignment.MiddleRight:
					r1.Y = r1.Top + ( r1.Height - this.Image.Height ) / 2;
					r1.X = r1.Right - this.Image.Width - 2;
					break;
				case ContentAlignment.TopCenter:
					r1.X = r1.Left + ( r1.Width - this.Image.Width ) / 2;
					break;
				case ContentAlignment.TopLeft:
					r1.X += 2;
					break;
				case ContentAlignment.TopRight:
					r1.X = r1.Right - this.Image.Width - 2;
					break;
			}

			// Only the rectangle's position is used; the image keeps its own size.
			pe.Graphics.DrawImageUnscaled( this.Image, r1 );
		}

		protected override void OnMouseUp(MouseEventArgs mevent)
		{
			mouseDown = false;
			base.OnMouseUp(mevent);
		}

		protected override void OnMouseDown(MouseEventArgs mevent)
		{
			mouseDown = true; 
			base.OnMouseDown(mevent);
		}

		protected override void OnMouseEnter(EventArgs eventargs)
		{
			// Entering or leaving repaints so that the hot state follows the pointer.
			mouseOver = true;
			base.OnMouseEnter(eventargs);
			this.Invalidate();
		}

		protected override void OnMouseLeave(EventArgs eventargs)
		{
			mouseOver = false;
			base.OnMouseLeave(eventargs);
			this.Invalidate();
		}

		private StringFormat GetStringFormat()
		{

			StringFormat sf = new StringFormat();
			// Show underlines the character after an ampersand in Text as the mnemonic.
			sf.HotkeyPrefix = HotkeyPrefix.Show;
			
			// TextAlign maps onto a horizontal Alignment and a vertical LineAlignment, where Near
			// means left or top and Far means right or bottom.
			switch ( this.TextAlign ) 
			{
				case ContentAlignment.BottomCenter:
					sf.Alignment = StringAlignment.Center;
					sf.LineAlignment = StringAlignment.Far;
					break;
				case ContentAlignment.BottomLeft:
					sf.Alignment = StringAlignment.Near;
					sf.LineAlignment = StringAlignment.Far;
					break;
				case ContentAlignment.BottomRight:
					sf.Alignment = StringAlignment.Far;
					sf.LineAlignment = StringAlignment.Far;
					break;
				case ContentAlignment.MiddleCenter:
					sf.Alignment = StringAlignment.Center;
					sf.LineAlignment = StringAlignment.Center;
					break;
				case ContentAlignment.MiddleLeft:
					sf.Alignment = StringAlignment.Near;
					sf.LineAlignment = StringAlignment.Center;
					break;
				case ContentAlignment.MiddleRight:
					sf.Alignment = StringAlignment.Far;
					sf.LineAlignment = StringAlignment.Center;
					break;
				case ContentAlignment.TopCenter:
					sf.Alignment = StringAlignment.Center;
					sf.LineAlignment = StringAlignment.Near;
					break;
				case ContentAlignment.TopLeft:
					sf.Alignment = StringAlignment.Near;
					sf.LineAlignment = StringAlignment.Near;
					break;
				case ContentAlignment.TopRight:
					sf.Alignment = StringAlignment.Far;
					sf.LineAlignment = StringAlignment.Near;
					break;
			}

			return sf;
		}

		protected override void OnMouseMove(MouseEventArgs mevent)
		{
			base.OnMouseMove(mevent);

			Rectangle drawingRectangle = this.ClientRectangle;

			// Movement also updates mouseOver and repaints only when it flips, so dragging off a
			// held button drops it out of the pressed look.
			if ( drawingRectangle.Contains( mevent.X, mevent.Y ) )
			{
				if ( !mouseOver )
				{
					mouseOver = true;
					this.Invalidate();
				}
			}
			else if ( mouseOver )
			{
				mouseOver = false; 
				this.Invalidate();
			}
		}
	}
}
