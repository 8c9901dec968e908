using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace EVTADOR.Windows.Forms
{
	/// <summary>
	/// Draws a control's parts with the visual styles of uxtheme.dll. Where uxtheme is absent
	/// (as under Mono on Linux) or themes are off, RenderWithThemes is false and the themed
	/// controls take their unthemed path; only the two name queries are then called, and they
	/// give empty strings.
	/// </summary>
	public class XPThemeManager
	{
		[StructLayout(LayoutKind.Sequential)]
		private struct RECT
		{
			public int Left, Top, Right, Bottom;

			public RECT(Rectangle r)
			{
				Left = r.Left; Top = r.Top; Right = r.Right; Bottom = r.Bottom;
			}

			public Rectangle ToRectangle()
			{
				return Rectangle.FromLTRB(Left, Top, Right, Bottom);
			}
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct SIZE
		{
			public int cx, cy;
		}

		[DllImport("uxtheme.dll")] private static extern bool IsThemeActive();
		[DllImport("uxtheme.dll")] private static extern bool IsAppThemed();
		[DllImport("uxtheme.dll", CharSet = CharSet.Unicode)] private static extern IntPtr OpenThemeData(IntPtr hwnd, string classList);
		[DllImport("uxtheme.dll")] private static extern int CloseThemeData(IntPtr hTheme);
		[DllImport("uxtheme.dll")] private static extern int DrawThemeParentBackground(IntPtr hwnd, IntPtr hdc, ref RECT rc);
		[DllImport("uxtheme.dll")] private static extern int DrawThemeBackground(IntPtr hTheme, IntPtr hdc, int part, int state, ref RECT rc, ref RECT clip);
		[DllImport("uxtheme.dll")] private static extern int GetThemeBackgroundContentRect(IntPtr hTheme, IntPtr hdc, int part, int state, ref RECT bounds, out RECT content);
		[DllImport("uxtheme.dll")] private static extern int GetThemePartSize(IntPtr hTheme, IntPtr hdc, int part, int state, ref RECT rc, THEMESIZE size, out SIZE psz);
		[DllImport("uxtheme.dll")] private static extern int GetThemeColor(IntPtr hTheme, int part, int state, int propId, out int color);
		[DllImport("uxtheme.dll", CharSet = CharSet.Unicode)] private static extern int GetCurrentThemeName(StringBuilder fileName, int fileNameLength, StringBuilder colorName, int colorNameLength, StringBuilder sizeName, int sizeNameLength);

		private static bool? m_renderWithThemes;
		private Control m_control;
		private IntPtr m_theme = IntPtr.Zero;

		public XPThemeManager(Control control)
		{
			m_control = control;
		}

		/// <summary>
		/// True when uxtheme is there and the application is drawn with an active theme.
		/// </summary>
		public static bool RenderWithThemes
		{
			get
			{
				if (m_renderWithThemes == null)
				{
					try
					{
						m_renderWithThemes = Environment.OSVersion.Platform == PlatformID.Win32NT && IsThemeActive() && IsAppThemed();
					}
					catch (Exception)
					{
						m_renderWithThemes = false;
					}
				}
				return m_renderWithThemes.Value;
			}
		}

		/// <summary>
		/// Opens the theme data of a window class ("BUTTON", "TAB") for the calls that follow.
		/// </summary>
		public void OpenThemeData(string classList)
		{
			CloseThemeData();
			m_theme = OpenThemeData(m_control.Handle, classList);
			if (m_theme == IntPtr.Zero)
			{
				throw new XPThemeException("The theme has no data for " + classList + ".");
			}
		}

		public void CloseThemeData()
		{
			if (m_theme != IntPtr.Zero)
			{
				CloseThemeData(m_theme);
				m_theme = IntPtr.Zero;
			}
		}

		public void DrawThemeParentBackground(Graphics g, Rectangle bounds)
		{
			RECT rc = new RECT(bounds);
			IntPtr hdc = g.GetHdc();
			try
			{
				DrawThemeParentBackground(m_control.Handle, hdc, ref rc);
			}
			finally
			{
				g.ReleaseHdc(hdc);
			}
		}

		public void DrawThemeBackground(Graphics g, int part, int state, Rectangle bounds, Rectangle clip)
		{
			RECT rc = new RECT(bounds);
			RECT clipRc = new RECT(clip);
			IntPtr hdc = g.GetHdc();
			try
			{
				DrawThemeBackground(m_theme, hdc, part, state, ref rc, ref clipRc);
			}
			finally
			{
				g.ReleaseHdc(hdc);
			}
		}

		public Rectangle GetThemeBackgroundContentRect(Graphics g, int part, int state, Rectangle bounds)
		{
			RECT rc = new RECT(bounds);
			RECT content;
			IntPtr hdc = g.GetHdc();
			try
			{
				GetThemeBackgroundContentRect(m_theme, hdc, part, state, ref rc, out content);
			}
			finally
			{
				g.ReleaseHdc(hdc);
			}
			return content.ToRectangle();
		}

		public Size GetThemePartSize(Graphics g, int part, int state, Rectangle bounds, THEMESIZE themeSize)
		{
			RECT rc = new RECT(bounds);
			SIZE size;
			IntPtr hdc = g.GetHdc();
			try
			{
				GetThemePartSize(m_theme, hdc, part, state, ref rc, themeSize, out size);
			}
			finally
			{
				g.ReleaseHdc(hdc);
			}
			return new Size(size.cx, size.cy);
		}

		public Color GetThemeColor(int part, int state, int propId)
		{
			int color;
			GetThemeColor(m_theme, part, state, propId, out color);
			return ColorTranslator.FromWin32(color);
		}

		/// <summary>
		/// The colour scheme of the current theme, such as "NormalColor"; empty without themes.
		/// </summary>
		public string GetThemeColorName()
		{
			return GetCurrentThemeName(false);
		}

		/// <summary>
		/// The path of the current theme's .msstyles file; empty without themes.
		/// </summary>
		public string GetThemeFileName()
		{
			return GetCurrentThemeName(true);
		}

		private static string GetCurrentThemeName(bool fileName)
		{
			if (!RenderWithThemes)
			{
				return String.Empty;
			}
			StringBuilder file = new StringBuilder(260);
			StringBuilder color = new StringBuilder(260);
			GetCurrentThemeName(file, file.Capacity, color, color.Capacity, null, 0);
			return fileName ? file.ToString() : color.ToString();
		}
	}
}
