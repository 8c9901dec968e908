// Stand-in for Infragistics.Win.UltraWinDock (Infragistics NetAdvantage): panes docked around a
// form's client (MDI) area. Each WindowDockingArea is docked at one side of the form and stacks
// its DockableWindows; each DockableWindow shows one control under a caption with a close box.
// Written from GarriVan's callers only.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinDock
{
	public delegate void ControlPaneEventHandler(object sender, ControlPaneEventArgs e);

	public class ControlPaneEventArgs : EventArgs
	{
		private DockableControlPane m_pane;

		public ControlPaneEventArgs(DockableControlPane pane)
		{
			m_pane = pane;
		}

		public DockableControlPane Pane
		{
			get { return m_pane; }
		}
	}

	/// <summary>
	/// The pane of one control: shown in a DockableWindow.
	/// </summary>
	public class DockableControlPane
	{
		private DockableWindow m_window;

		internal DockableControlPane(DockableWindow window)
		{
			m_window = window;
		}

		public Control Control
		{
			get { return m_window.Content; }
		}

		/// <summary>
		/// Shows the pane (and its area) if it was closed.
		/// </summary>
		public void Show()
		{
			m_window.SetShown(true);
		}

		/// <summary>
		/// Shows the pane and gives its control the focus.
		/// </summary>
		public void Activate()
		{
			Show();
			if (Control != null)
			{
				Control.Focus();
			}
		}
	}

	/// <summary>
	/// Holds one pane: the first control added to it fills it under a caption that shows Text and a
	/// close box.
	/// </summary>
	public class DockableWindow : Control
	{
		private const int CAPTION_HEIGHT = 18;
		private DockableControlPane m_pane;
		private bool m_active;
		private bool m_shown = true;

		public DockableWindow()
		{
			m_pane = new DockableControlPane(this);
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
		}

		internal DockableControlPane Pane
		{
			get { return m_pane; }
		}

		/// <summary>
		/// Whether the pane is open; Visible also turns false while the form is hidden.
		/// </summary>
		internal bool IsShown
		{
			get { return m_shown; }
		}

		internal Control Content
		{
			get { return Controls.Count > 0 ? Controls[0] : null; }
		}

		/// <summary>
		/// The room under the caption, which the control fills.
		/// </summary>
		public override Rectangle DisplayRectangle
		{
			get { return new Rectangle(0, CAPTION_HEIGHT, Width, Math.Max(0, Height - CAPTION_HEIGHT)); }
		}

		private Rectangle CloseBox
		{
			get { return new Rectangle(Width - CAPTION_HEIGHT, 1, CAPTION_HEIGHT - 3, CAPTION_HEIGHT - 3); }
		}

		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
			Control content = e.Control;
			content.Dock = DockStyle.Fill;
			// Mono's multiline TextBox shrinks itself when its window is made; it is filled again.
			content.SizeChanged += delegate
			{
				if (content.Size != DisplayRectangle.Size)
				{
					PerformLayout();
				}
			};
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			Invalidate();
		}

		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);
			m_active = true;
			Invalidate();
		}

		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
			m_active = false;
			Invalidate();
			WindowDockingArea area = Parent as WindowDockingArea;
			if (area != null && area.Manager != null)
			{
				area.Manager.OnPaneDeactivate(m_pane);
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Rectangle caption = new Rectangle(0, 0, Width, CAPTION_HEIGHT - 1);
			e.Graphics.FillRectangle(m_active ? SystemBrushes.ActiveCaption : SystemBrushes.InactiveCaption, caption);
			TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(4, 0, Width - CAPTION_HEIGHT - 4, CAPTION_HEIGHT - 1),
				m_active ? SystemColors.ActiveCaptionText : SystemColors.InactiveCaptionText,
				TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
			ControlPaint.DrawCaptionButton(e.Graphics, CloseBox, CaptionButton.Close, ButtonState.Flat);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button == MouseButtons.Left && CloseBox.Contains(e.Location))
			{
				SetShown(false);
			}
			else if (Content != null)
			{
				Content.Focus();
			}
		}

		/// <summary>
		/// Opens or closes the pane; its area is shown while any of its panes is open.
		/// </summary>
		internal void SetShown(bool shown)
		{
			m_shown = shown;
			Visible = shown;
			WindowDockingArea area = Parent as WindowDockingArea;
			if (area != null)
			{
				area.UpdateVisible();
			}
		}
	}

	/// <summary>
	/// A strip docked at one side of the form (set Dock) holding DockableWindows only: stacked top
	/// to bottom when docked left or right, side by side when docked top or bottom. Its inner edge
	/// can be dragged to resize it.
	/// </summary>
	public class WindowDockingArea : Control
	{
		private const int GRIP = 4;
		private Point m_dragStart = Point.Empty;
		private Size m_dragSize;

		internal UltraDockManager Manager { get; set; }

		private bool IsSide
		{
			get { return Dock == DockStyle.Left || Dock == DockStyle.Right; }
		}

		/// <summary>
		/// The room inside the grip on the inner edge.
		/// </summary>
		public override Rectangle DisplayRectangle
		{
			get
			{
				int left = Dock == DockStyle.Right ? GRIP : 0;
				int top = Dock == DockStyle.Bottom ? GRIP : 0;
				int width = Width - (IsSide ? GRIP : 0);
				int height = Height - (IsSide ? 0 : GRIP);
				return new Rectangle(left, top, Math.Max(0, width), Math.Max(0, height));
			}
		}

		internal void UpdateVisible()
		{
			bool anyShown = false;
			foreach (DockableWindow window in Controls)
			{
				anyShown |= window.IsShown;
			}
			Visible = anyShown;
			PerformLayout();
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			List<Control> shown = new List<Control>();
			foreach (DockableWindow window in Controls)
			{
				if (window.IsShown)
				{
					shown.Add(window);
				}
			}
			Rectangle area = DisplayRectangle;
			for (int i = 0; i < shown.Count; i++)
			{
				if (IsSide)
				{
					int top = area.Top + area.Height * i / shown.Count;
					shown[i].SetBounds(area.Left, top, area.Width, area.Top + area.Height * (i + 1) / shown.Count - top);
				}
				else
				{
					int left = area.Left + area.Width * i / shown.Count;
					shown[i].SetBounds(left, area.Top, area.Left + area.Width * (i + 1) / shown.Count - left, area.Height);
				}
			}
		}

		private bool OnGrip(Point point)
		{
			return !DisplayRectangle.Contains(point) && ClientRectangle.Contains(point);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button == MouseButtons.Left && OnGrip(e.Location))
			{
				m_dragStart = Control.MousePosition;
				m_dragSize = Size;
				Capture = true;
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (Capture && m_dragStart != Point.Empty)
			{
				int dx = Control.MousePosition.X - m_dragStart.X;
				int dy = Control.MousePosition.Y - m_dragStart.Y;
				switch (Dock)
				{
					case DockStyle.Left: Width = Math.Max(GRIP * 4, m_dragSize.Width + dx); break;
					case DockStyle.Right: Width = Math.Max(GRIP * 4, m_dragSize.Width - dx); break;
					case DockStyle.Top: Height = Math.Max(GRIP * 4, m_dragSize.Height + dy); break;
					case DockStyle.Bottom: Height = Math.Max(GRIP * 4, m_dragSize.Height - dy); break;
				}
			}
			else
			{
				Cursor = OnGrip(e.Location) ? (IsSide ? Cursors.VSplit : Cursors.HSplit) : Cursors.Default;
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			m_dragStart = Point.Empty;
			Capture = false;
		}
	}

	/// <summary>
	/// A side strip for unpinned (auto-hidden) panes. The stand-in has no auto-hide: it stays
	/// empty and takes no room.
	/// </summary>
	public class UnpinnedTabArea : Control
	{
	}

	/// <summary>
	/// The flyout of unpinned panes. The stand-in has no auto-hide: it stays empty and hidden.
	/// </summary>
	public class AutoHideControl : Control
	{
		public AutoHideControl()
		{
			Visible = false;
		}
	}

	/// <summary>
	/// Manages the WindowDockingAreas of its HostControl: finds the pane of a control, raises
	/// PaneDeactivate and saves and restores where each pane is and whether it is shown.
	/// </summary>
	public class UltraDockManager : Component
	{
		private Control m_hostControl;

		public event ControlPaneEventHandler PaneDeactivate;

		public UltraDockManager()
		{
		}

		public UltraDockManager(IContainer container)
			: this()
		{
			container.Add(this);
		}

		/// <summary>
		/// The form whose WindowDockingAreas (added before or after) this manager handles.
		/// </summary>
		public Control HostControl
		{
			get { return m_hostControl; }
			set
			{
				m_hostControl = value;
				foreach (WindowDockingArea area in Areas)
				{
					area.Manager = this;
				}
				m_hostControl.ControlAdded += delegate(object sender, ControlEventArgs e)
				{
					if (e.Control is WindowDockingArea)
					{
						((WindowDockingArea)e.Control).Manager = this;
					}
				};
			}
		}

		private List<WindowDockingArea> Areas
		{
			get
			{
				List<WindowDockingArea> areas = new List<WindowDockingArea>();
				if (m_hostControl != null)
				{
					foreach (Control control in m_hostControl.Controls)
					{
						if (control is WindowDockingArea)
						{
							areas.Add((WindowDockingArea)control);
						}
					}
				}
				return areas;
			}
		}

		/// <summary>
		/// The pane holding the control, or null.
		/// </summary>
		public DockableControlPane PaneFromControl(Control control)
		{
			for (Control c = control; c != null; c = c.Parent)
			{
				if (c.Parent is DockableWindow && ((DockableWindow)c.Parent).Content == c)
				{
					return ((DockableWindow)c.Parent).Pane;
				}
			}
			return null;
		}

		internal void OnPaneDeactivate(DockableControlPane pane)
		{
			if (PaneDeactivate != null)
			{
				PaneDeactivate(this, new ControlPaneEventArgs(pane));
			}
		}

		#region Layout

		/// <summary>
		/// Writes, for each area, its side and size and, for each of its panes, the name of the
		/// pane's control and whether it is open.
		/// </summary>
		public void SaveAsBinary(Stream stream)
		{
			BinaryWriter writer = new BinaryWriter(stream);
			List<WindowDockingArea> areas = Areas;
			writer.Write(areas.Count);
			foreach (WindowDockingArea area in areas)
			{
				writer.Write((int)area.Dock);
				writer.Write(area.Width);
				writer.Write(area.Height);
				writer.Write(area.Controls.Count);
				foreach (DockableWindow window in area.Controls)
				{
					writer.Write(window.Content != null ? window.Content.Name : "");
					writer.Write(window.IsShown);
				}
			}
			writer.Flush();
		}

		public void SaveAsBinary(string fileName)
		{
			using (FileStream stream = File.Create(fileName))
			{
				SaveAsBinary(stream);
			}
		}

		/// <summary>
		/// Restores what SaveAsBinary wrote, areas by their order and panes by their control's name;
		/// a pane saved in another area is moved there.
		/// </summary>
		public void LoadFromBinary(Stream stream)
		{
			BinaryReader reader = new BinaryReader(stream);
			List<WindowDockingArea> areas = Areas;
			Dictionary<string, DockableWindow> windows = new Dictionary<string, DockableWindow>();
			foreach (WindowDockingArea area in areas)
			{
				foreach (DockableWindow window in area.Controls)
				{
					if (window.Content != null)
					{
						windows[window.Content.Name] = window;
					}
				}
			}
			m_hostControl.SuspendLayout();
			try
			{
				int count = reader.ReadInt32();
				for (int i = 0; i < count; i++)
				{
					DockStyle dock = (DockStyle)reader.ReadInt32();
					Size size = new Size(reader.ReadInt32(), reader.ReadInt32());
					WindowDockingArea area = i < areas.Count ? areas[i] : null;
					if (area != null)
					{
						area.Dock = dock;
						area.Size = size;
					}
					int windowCount = reader.ReadInt32();
					for (int j = 0; j < windowCount; j++)
					{
						DockableWindow window;
						string name = reader.ReadString();
						bool shown = reader.ReadBoolean();
						if (area != null && windows.TryGetValue(name, out window))
						{
							area.Controls.Add(window);
							area.Controls.SetChildIndex(window, j);
							window.SetShown(shown);
						}
					}
				}
				foreach (WindowDockingArea area in areas)
				{
					area.UpdateVisible();
				}
			}
			finally
			{
				m_hostControl.ResumeLayout(true);
			}
		}

		public void LoadFromBinary(string fileName)
		{
			using (FileStream stream = File.OpenRead(fileName))
			{
				LoadFromBinary(stream);
			}
		}

		#endregion
	}
}
