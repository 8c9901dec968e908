/*
 * Draws a Label with an optional linear gradient fill and an optional one-pixel colored border,
 * then lets the base Label paint its text on top. Each property setter stores its value and calls
 * Invalidate, so a change shows on the next repaint.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace EVTADOR.Windows.Forms
{
	/// <summary>
	/// Summary description for GradientLabel.
	/// </summary>
	public class GradientLabel : System.Windows.Forms.Label
	{
        private System.Drawing.Color _borderColor = System.Drawing.SystemColors.Highlight;
        private System.Drawing.Color _leftColor = System.Drawing.SystemColors.Window;
        private System.Drawing.Color _rightColor = System.Drawing.SystemColors.Control;
        private System.Drawing.Drawing2D.LinearGradientMode _direction = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
        /// <summary>
        /// The gradient is off by default, so a new label shows only the colored border over its
        /// normal background.
        /// </summary>
        private bool _enableGradient = false;
        private bool _enableColorBorder = true;

        #region Constructors
        public GradientLabel()
        {
            // The base label's own border is turned off so only the colored border drawn in
            // OnPaint appears.
            BorderStyle = System.Windows.Forms.BorderStyle.None;
        }
        #endregion

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            // One pixel less in each dimension because DrawRectangle covers width plus one pixels;
            // a 100 by 20 label gives a 99 by 19 rectangle whose edges land on columns 0 and 99
            // and rows 0 and 19.
            System.Drawing.Rectangle rcBack = new Rectangle(0,0,this.Width-1,this.Height-1);
            if(_enableGradient)
            {
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                LinearGradientBrush background = new LinearGradientBrush(rcBack,_leftColor,_rightColor,_direction);
                e.Graphics.FillRectangle(background,rcBack);
            }
            if(_enableColorBorder)
            {
                e.Graphics.DrawRectangle(new Pen(_borderColor),rcBack);
            }
            // Called last so the label's text is drawn over the gradient and border.
            base.OnPaint(e);
        }
        #region Properties
        public Color LeftColor
        {
            get { return (_leftColor); }
            set { 
                _leftColor = value; 
                this.Invalidate();
            }
        }
        public Color RightColor
        {
            get { return (_rightColor); }
            set { 
                _rightColor = value; 
                this.Invalidate();
            }
        }
        public Color BorderColor
        {
            get { return (_borderColor); }
            set { 
                _borderColor = value; 
                this.Invalidate();
            }
        }
        public LinearGradientMode Direction
        {
            get { return (_direction); }
            set { 
                _direction = value; 
                this.Invalidate();
            }
        }
        public bool EnableGradient
        {
            get { return (_enableGradient); }
            set { 
                _enableGradient = value; 
                this.Invalidate();
            }
        }
        public bool EnableColorBorder
        {
            get { return (_enableColorBorder); }
            set { 
                _enableColorBorder = value; 
                this.Invalidate();
            }
        }
        #endregion
	}
}
