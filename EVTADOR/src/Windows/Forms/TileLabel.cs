/*
 * Label that paints its own background before its text: either a tiled image from a built-in image
 * list or a linear gradient, plus an optional one-pixel border. With UseThemes on, the gradient
 * and border colors come from the current visual style, read through XPThemeManager on every
 * paint, and the gradient path also forces white text. With UseThemes off, LeftColor, RightColor
 * and BorderColor are used as set. The TileImage and EnableGradient setters switch each other off,
 * and every property setter invalidates so the change repaints.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace EVTADOR.Windows.Forms{
  public class TileLabel : Label{
		private System.ComponentModel.IContainer components;

    /// <summary>
    /// Index into imlTiles, kept in range by TileImageIndex.
    /// </summary>
    private int						 _imageIndex = 0;
    private bool						 _tileImage	 = false;
    private bool						 _useThemes = true;
    private Color						 _borderColor = SystemColors.Highlight;
    private Color						 _leftColor = SystemColors.Window;
    private Color						 _rightColor = SystemColors.Control;
    private LinearGradientMode _direction = LinearGradientMode.Horizontal;
    private bool						 _enableGradient  = false;
    private bool             _enableColorBorder  = false;
    private XPThemeManager mgr;
    internal System.Windows.Forms.ImageList imlTiles;

    /// <summary>
    /// Double buffering and painting only in WM_PAINT let the custom background and the text reach
    /// the screen in one pass. SupportsTransparentBackColor permits a transparent BackColor.
    /// </summary>
    public TileLabel() : base(){
      SetStyle(ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.SupportsTransparentBackColor, true);
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
      // Created after InitializeComponent. OnPaint relies on it, so it must exist before the first
      // paint.
      mgr = new XPThemeManager(this);
    }
		
    /// <summary>
    /// The background goes down first and base.OnPaint runs last, so the label's text and image
    /// land on top of the fill and border.
    /// </summary>
    protected override void OnPaint (PaintEventArgs e){
			string themeColor = mgr.GetThemeColorName();
      string themeFile  = mgr.GetThemeFileName();
			Rectangle rect;
      if ( _tileImage ){
        // The texture brush repeats the selected 75 by 100 image across the whole control.
        if ( this.Width > 0 && this.Height > 0 ){
          rect = new Rectangle(0, 0, this.Width, this.Height);
          Image img = imlTiles.Images[_imageIndex];
          TextureBrush txt = new TextureBrush(img, new Rectangle(0, 0, img.Width, img.Height));
          e.Graphics.FillRectangle(txt, rect);
          txt.Dispose();
        }
      }else{
        if ( _enableGradient ){
          // Both sizes must exceed 1, so that even the rectangle shrunk for the border has a
          // nonzero area. The gradient brush needs that.
          if ( this.Width > 1 && this.Height > 1 ){
            // With a border the fill stops one pixel short, matching the border rectangle drawn
            // below.
            if ( _enableColorBorder ){						
              rect = new Rectangle(0, 0, this.Width - 1, this.Height -1);
            }else{
              rect = new Rectangle(0, 0, this.Width, this.Height);
            }
						if ( _useThemes ){
							Color cStart = _leftColor;
							Color cEnd	 = _rightColor;
							// When visual styles are rendering, colors are chosen first by the
							// theme file name and then by the color scheme name. Any other style,
							// or no styles at all, falls back to a flat ControlDark.
							if ( XPThemeManager.RenderWithThemes ){
								if ( themeFile.IndexOf("Luna.msstyles") >= 0 ){
									if ( themeColor == "NormalColor" ){
										cStart = Color.FromArgb(89, 135, 214);
										cEnd   = Color.FromArgb(3, 56, 147);
									}else if ( themeColor == "HomeStead" ){
										cStart = Color.FromArgb(175, 192, 130);
										cEnd   = Color.FromArgb(99, 122, 68);
									}else{
										cStart = Color.FromArgb(168, 167, 191);
										cEnd   = Color.FromArgb(112, 111, 145);
									}
									// Every themed gradient branch forces white text, overriding
									// any ForeColor the caller set.
									ForeColor = Color.White;
								}else if ( themeFile.IndexOf("Royale.msstyles") >= 0 ){
									cStart = Color.FromArgb(168, 167, 191);
									cEnd   = Color.FromArgb(112, 111, 145);
									ForeColor = Color.White;
								}else{
									cStart = SystemColors.ControlDark;
									cEnd   = SystemColors.ControlDark;
                  ForeColor = Color.White;
								}
							}else{
								cStart = SystemColors.ControlDark;
								cEnd   = SystemColors.ControlDark;
                ForeColor = Color.White;
							}
							LinearGradientBrush brshLG = new LinearGradientBrush(rect, cStart, cEnd, _direction);
							e.Graphics.FillRectangle(brshLG, rect);
						}else{
							// With themes off, LeftColor and RightColor are used as set, in the
							// chosen Direction.
							LinearGradientBrush brshLG = new LinearGradientBrush(rect, _leftColor, _rightColor, _direction);
							e.Graphics.FillRectangle(brshLG, rect);
						}
          }
        }
      }
      if ( _enableColorBorder ){
        if ( this.Width > 1 && this.Height > 1 ){
          // A one-pixel pen draws the right and bottom edges at x + width and y + height.
          // Shrinking by one keeps them inside: a 100 by 32 label gets edges at x 99 and y 31.
          rect = new Rectangle(0, 0, this.Width - 1, this.Height -1);
					// Each themed border color equals the end color of the matching gradient
					// branch above, so border and gradient agree.
					if ( _useThemes ){
						Color pColor = _borderColor;
						if ( XPThemeManager.RenderWithThemes ){
							if ( themeFile.IndexOf("Luna.msstyles") >= 0 ){
								if ( themeColor == "NormalColor" ){
									pColor = Color.FromArgb(3, 56, 147);
								}else if ( themeColor == "HomeStead" ){
									pColor = Color.FromArgb(99, 122, 68);
								}else{
									pColor = Color.FromArgb(112, 111, 145);
								}
							}else if ( themeFile.IndexOf("Royale.msstyles") >= 0 ){
								pColor = Color.FromArgb(112, 111, 145);
							}else{
                pColor = SystemColors.ControlDark;
              }
						}else{
              pColor = SystemColors.ControlDark;
            }
						e.Graphics.DrawRectangle(new Pen(pColor), rect);
					}else{
						e.Graphics.DrawRectangle(new Pen(_borderColor), rect);
					}
        }
      }
      base.OnPaint(e);
    }

		#region Designer generated code
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TileLabel));
			this.imlTiles = new System.Windows.Forms.ImageList(this.components);
			// 
			// imlTiles
			// 
			this.imlTiles.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imlTiles.ImageSize = new System.Drawing.Size(75, 100);
			this.imlTiles.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlTiles.ImageStream")));
			this.imlTiles.TransparentColor = System.Drawing.Color.Transparent;
		}
    #endregion

    #region Properties
    /// <summary>
    /// Out-of-range values are clamped, not rejected: with three images, 7 becomes 2 and -4 becomes
    /// 0. With an empty list, the second check lowers 0 to -1.
    /// </summary>
    [Category("Appearance")]
    [DefaultValue(0)]
    [Description("Select which image to tile.")]
    public int TileImageIndex{
      set{ 
        if ( value < 0 ){
          value = 0;
        }
        if ( value > (imlTiles.Images.Count - 1) ){
          value = (imlTiles.Images.Count - 1);
        }
        _imageIndex = value;
        this.Invalidate();
      }
      get{ return _imageIndex; }
    }
    [Category("Behavior")]
    [DefaultValue(false)]
    [Description("Enable/Disable the tile image.")]
    public bool TileImage{
      // Turning tiling on turns the gradient off. Turning it off leaves the gradient off.
      set{ 
        _tileImage = value;
        if ( _tileImage == true ){
          _enableGradient = false;
        }
        this.Invalidate();
      }
      get{ return _tileImage; }
    }
    /// <summary>
    /// Highest valid tile index, one less than the image count. Hidden from the designer and never
    /// serialized.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int MaxTiles{
      get{ return (imlTiles.Images.Count - 1); }
    }
    [Category("Appearance")]
    [Description("The color to display on the left/top of the control.")]
    public Color LeftColor{
      set{ 
        _leftColor = value;
        this.Invalidate();
      }
      get{ return _leftColor; }
    }
    [Category("Appearance")]
    [Description("The color to display on the right/bottom of the control.")]
    public Color RightColor{
      set{ 
        _rightColor = value;
        this.Invalidate();
      }
      get{ return _rightColor; }
    }
    [Category("Appearance")]
    [Description("The color to use for the border.")]
    public Color BorderColor{
      set{ 
        _borderColor = value;
        this.Invalidate();
      }
      get{ return _borderColor; }
    }
    [Category("Appearance")]
    [DefaultValue(LinearGradientMode.Horizontal)]
    [Description("The direction of the gradient.")]
    public LinearGradientMode Direction{
      set{ 
        _direction = value;
        this.Invalidate();
      }
      get{ return _direction; }
    }
    [Category("Behavior")]
    [DefaultValue(false)]
    [Description("Determines if the gradient is displayed.")]
    public bool EnableGradient{
      // Mirror of TileImage: enabling the gradient switches tiling off.
      set{ 
        _enableGradient = value;
        if ( _enableGradient ){
          _tileImage = false;
        }
        this.Invalidate();
      }
      get{ return _enableGradient; }
    }
    [Category("Behavior")]
    [DefaultValue(false)]
    [Description("Determines if the color border is displayed.")]
    public bool EnableColorBorder{
      set{ 
        _enableColorBorder = value;
        this.Invalidate();
      }
      get{ return _enableColorBorder; }
    }
    /// <summary>
    /// With this on, LeftColor, RightColor and BorderColor are never used for the gradient or
    /// border. The themed branches replace all of them, even when visual styles are not rendering.
    /// </summary>
    [Category("Behavior")]
    [DefaultValue(true)]
    [Description("Get/Set if this control uses XP themes to determine gradient colors.")]
    public bool UseThemes{
      set{ 
        _useThemes = value;
        this.Invalidate();
      }
      get{ return _useThemes; }
    }
    #endregion
	}
}
