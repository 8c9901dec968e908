using System;
using System.Drawing;
using System.Windows.Forms;

namespace EVTADOR.Windows.Forms
{
	/// <summary>
	/// Hides the splash screen on the thread that shows it.
	/// </summary>
	public delegate void HideSplashInvoker();

	/// <summary>
	/// A borderless, centred start-up picture with a copyright line and a status line drawn over
	/// it. It closes itself MaximumDisplayTime seconds after it is shown; SplashScreenController
	/// shows it on a thread of its own.
	/// </summary>
	public class SplashForm : Form
	{
		private const int CornerRadius = 12;

		private Image m_backgroundPicture;
		private string m_copyright = String.Empty;
		private Color m_copyrightColor = Color.Black;
		private Rectangle m_copyrightLocation = Rectangle.Empty;
		private Rectangle m_statusLocation = Rectangle.Empty;
		private string m_status = String.Empty;
		private bool m_roundedCorners;
		private int m_maximumDisplayTime;
		private Timer m_closeTimer;

		public SplashForm()
		{
			FormBorderStyle = FormBorderStyle.None;
			StartPosition = FormStartPosition.CenterScreen;
			ShowInTaskbar = false;
			TopMost = true;
			Size = new Size(400, 340);
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
		}

		/// <summary>
		/// The picture the form shows; the form takes its size.
		/// </summary>
		public Image BackgroundPicture
		{
			get { return m_backgroundPicture; }
			set
			{
				m_backgroundPicture = value;
				if (value != null)
				{
					ClientSize = value.Size;
				}
			}
		}

		public string Copyright
		{
			get { return m_copyright; }
			set { m_copyright = value; }
		}

		public Color CopyrightColor
		{
			get { return m_copyrightColor; }
			set { m_copyrightColor = value; }
		}

		public Rectangle CopyrightLocation
		{
			get { return m_copyrightLocation; }
			set { m_copyrightLocation = value; }
		}

		/// <summary>
		/// Where the status text is drawn, in ForeColor.
		/// </summary>
		public Rectangle StatusLocation
		{
			get { return m_statusLocation; }
			set { m_statusLocation = value; }
		}

		public bool RoundedCorners
		{
			get { return m_roundedCorners; }
			set { m_roundedCorners = value; }
		}

		/// <summary>
		/// Seconds the form stays up before it closes itself; 0 keeps it up until it is hidden.
		/// </summary>
		public int MaximumDisplayTime
		{
			get { return m_maximumDisplayTime; }
			set { m_maximumDisplayTime = value; }
		}

		/// <summary>
		/// Shows a status text; callable from any thread.
		/// </summary>
		public void SetStatus(string status)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new Action<string>(SetStatus), status);
				return;
			}
			m_status = status;
			Invalidate();
		}

		public void HideSplashScreen()
		{
			Close();
		}

		protected override void OnLoad(EventArgs e)
		{
			if (m_roundedCorners)
			{
				Region = new Region(GraphicsHelper.GetRoundedRectanglePath(ClientRectangle, CornerRadius));
			}
			if (m_maximumDisplayTime > 0)
			{
				m_closeTimer = new Timer();
				m_closeTimer.Interval = m_maximumDisplayTime * 1000;
				m_closeTimer.Tick += new EventHandler(closeTimer_Tick);
				m_closeTimer.Start();
			}
			base.OnLoad(e);
		}

		private void closeTimer_Tick(object sender, EventArgs e)
		{
			m_closeTimer.Stop();
			Close();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (m_backgroundPicture != null)
			{
				e.Graphics.DrawImage(m_backgroundPicture, ClientRectangle);
			}
			else
			{
				e.Graphics.Clear(BackColor);
			}
			TextRenderer.DrawText(e.Graphics, m_copyright, Font, m_copyrightLocation, m_copyrightColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
			TextRenderer.DrawText(e.Graphics, m_status, Font, m_statusLocation, ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
			base.OnPaint(e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && m_closeTimer != null)
			{
				m_closeTimer.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
