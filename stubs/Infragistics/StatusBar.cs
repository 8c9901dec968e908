// Stand-in for Infragistics.Win.UltraWinStatusBar (Infragistics NetAdvantage): a status bar of text
// and progress panels on the WinForms StatusStrip. Written from GarriVan's callers only.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinStatusBar
{
	public enum PanelStyle
	{
		Text,
		Progress
	}

	public enum PanelSizingMode
	{
		Fixed,
		Spring
	}

	/// <summary>
	/// The progress shown by a Progress panel, 0 to 100.
	/// </summary>
	public class ProgressBarInfo
	{
		private UltraStatusPanel m_panel;
		private int m_value;

		internal ProgressBarInfo(UltraStatusPanel panel)
		{
			m_panel = panel;
		}

		public int Value
		{
			get { return m_value; }
			set
			{
				m_value = value;
				m_panel.Update();
			}
		}
	}

	/// <summary>
	/// A panel: Text shows text, Progress a progress bar. A Fixed panel is Width wide and hidden at
	/// width 0; a Spring panel takes the room left.
	/// </summary>
	public class UltraStatusPanel
	{
		private string m_text = "";
		private int m_width = 100;
		private ProgressBarInfo m_progressBarInfo;
		internal ToolStripItem m_item;

		public UltraStatusPanel()
		{
			m_progressBarInfo = new ProgressBarInfo(this);
		}

		public PanelStyle Style { get; set; }
		public PanelSizingMode SizingMode { get; set; }

		public string Text
		{
			get { return m_text; }
			set
			{
				m_text = value ?? "";
				Update();
			}
		}

		public int Width
		{
			get { return m_width; }
			set
			{
				m_width = value;
				Update();
			}
		}

		public ProgressBarInfo ProgressBarInfo
		{
			get { return m_progressBarInfo; }
		}

		internal ToolStripItem CreateItem()
		{
			if (Style == PanelStyle.Progress)
			{
				m_item = new ToolStripProgressBar();
			}
			else
			{
				ToolStripStatusLabel label = new ToolStripStatusLabel();
				label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
				label.Spring = SizingMode == PanelSizingMode.Spring;
				m_item = label;
			}
			m_item.AutoSize = SizingMode == PanelSizingMode.Spring;
			Update();
			return m_item;
		}

		internal void Update()
		{
			if (m_item == null)
			{
				return;
			}
			if (SizingMode == PanelSizingMode.Fixed)
			{
				m_item.Width = m_width;
				m_item.Available = m_width > 0;
			}
			ToolStripProgressBar bar = m_item as ToolStripProgressBar;
			if (bar != null)
			{
				bar.Value = Math.Max(bar.Minimum, Math.Min(bar.Maximum, m_progressBarInfo.Value));
			}
			else
			{
				m_item.Text = m_text;
			}
		}
	}

	public class UltraStatusPanelsCollection
	{
		private UltraStatusBar m_bar;
		private List<UltraStatusPanel> m_panels = new List<UltraStatusPanel>();

		internal UltraStatusPanelsCollection(UltraStatusBar bar)
		{
			m_bar = bar;
		}

		public void Add(UltraStatusPanel panel)
		{
			m_panels.Add(panel);
			m_bar.Items.Add(panel.CreateItem());
		}

		public int Count
		{
			get { return m_panels.Count; }
		}

		public UltraStatusPanel this[int index]
		{
			get { return m_panels[index]; }
		}
	}

	/// <summary>
	/// The status bar, docked at the bottom of its form.
	/// </summary>
	public class UltraStatusBar : StatusStrip
	{
		private UltraStatusPanelsCollection m_panels;

		public UltraStatusBar()
		{
			m_panels = new UltraStatusPanelsCollection(this);
		}

		public UltraStatusPanelsCollection Panels
		{
			get { return m_panels; }
		}
	}
}
