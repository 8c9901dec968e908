using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace EVTADOR.Windows.Forms
{
	/// <summary>
	/// Themed panel with a caption bar docked on its top edge. The caption is a TileLabel, so it
	/// takes the same gradient and theme colours.
	/// </summary>
	public class CaptionedPanel : ThemedPanel
	{
		private TileLabel m_caption;

		public CaptionedPanel()
		{
			m_caption = new TileLabel();
			m_caption.Dock = DockStyle.Top;
			m_caption.TextAlign = ContentAlignment.MiddleLeft;
			m_caption.Height = 32;
			this.Controls.Add(m_caption);
		}

		[Category("Appearance")]
		public string CaptionText
		{
			get { return m_caption.Text; }
			set { m_caption.Text = value; }
		}

		/// <summary>
		/// The caption bar grows or shrinks to fit the font.
		/// </summary>
		[Category("Appearance")]
		public Font CaptionFont
		{
			get { return m_caption.Font; }
			set
			{
				m_caption.Font = value;
				m_caption.Height = value.Height + 12;
			}
		}

		[Category("Appearance")]
		public Color CaptionForeColor
		{
			get { return m_caption.ForeColor; }
			set { m_caption.ForeColor = value; }
		}

		[Category("Appearance")]
		public Color LeftColor
		{
			get { return m_caption.LeftColor; }
			set { m_caption.LeftColor = value; }
		}

		[Category("Appearance")]
		public Color RightColor
		{
			get { return m_caption.RightColor; }
			set { m_caption.RightColor = value; }
		}

		[Category("Appearance")]
		public LinearGradientMode Direction
		{
			get { return m_caption.Direction; }
			set { m_caption.Direction = value; }
		}

		[Category("Behavior")]
		public bool EnableGradient
		{
			get { return m_caption.EnableGradient; }
			set { m_caption.EnableGradient = value; }
		}

		[Category("Behavior")]
		public bool UseThemes
		{
			get { return m_caption.UseThemes; }
			set { m_caption.UseThemes = value; }
		}
	}
}
