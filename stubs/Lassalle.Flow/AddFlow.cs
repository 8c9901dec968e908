// Stand-in for the Lassalle AddFlow flowchart control (not the vendor's code): the scrollable,
// zoomable chart control that paints nodes and links, selects them by click and hit-tests them.
// Only the members GarriVan calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Windows.Forms;

namespace Lassalle.Flow
{
	public enum GridStyle { Cross }
	public enum CycleMode { Horizontal }

	/// <summary>
	/// The chart's background grid; Cross draws a small cross at every grid point.
	/// </summary>
	public class Grid
	{
		private readonly AddFlow m_flow;
		private bool m_draw;
		private GridStyle m_style = GridStyle.Cross;
		private Color m_color = Color.Silver;

		internal const int CELL = 16;

		internal Grid(AddFlow flow) { m_flow = flow; }

		public bool Draw { get { return m_draw; } set { m_draw = value; m_flow.Repaint(); } }
		/// <summary>Whether nodes the user moves snap to the grid.</summary>
		public bool Snap { get; set; }
		public GridStyle Style { get { return m_style; } set { m_style = value; m_flow.Repaint(); } }
		public Color Color { get { return m_color; } set { m_color = value; m_flow.Repaint(); } }
	}

	/// <summary>
	/// The flowchart control. Items live in chart coordinates; the view shows them scrolled by
	/// AutoScrollPosition and scaled by Zoom. The Paint event gets a Graphics already in chart
	/// coordinates, drawn over the items.
	/// </summary>
	public class AddFlow : ScrollableControl
	{
		#region Private Data

		private readonly NodeCollection m_nodes;
		private readonly Grid m_grid;
		private readonly Link m_defLinkProp = new Link();
		private readonly List<Item> m_selection = new List<Item>();
		private readonly ToolTip m_toolTip = new ToolTip();
		private Item m_tipItem;
		private Zoom m_zoom = new Zoom(1, 1);
		private bool m_antiAliasing = true;
		private bool m_isScrolling;
		private Point m_scrollPosition;
		private int m_updateCount;

		#endregion Private Data

		#region Events

		public event EventHandler ScrollingVertically;
		public event EventHandler ScrollingHorizontally;
		public event EventHandler DoneScrolling;

		#endregion Events

		public AddFlow()
		{
			m_nodes = new NodeCollection(this);
			m_grid = new Grid(this);
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
				| ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
			BackColor = SystemColors.Window;
		}

		#region Properties

		public NodeCollection Nodes { get { return m_nodes; } }
		public Grid Grid { get { return m_grid; } }
		/// <summary>The properties given to links the user draws.</summary>
		public Link DefLinkProp { get { return m_defLinkProp; } }
		public bool AntiAliasing { get { return m_antiAliasing; } set { m_antiAliasing = value; Invalidate(); } }
		/// <summary>Whether Ctrl+click adds to the selection.</summary>
		public bool MultiSel { get; set; }
		// The user edits below are not offered by this stand-in; GarriVan turns them all off.
		public bool CanLabelEdit { get; set; }
		public bool CanSizeNode { get; set; }
		public bool CanStretchLink { get; set; }
		public bool CanDrawLink { get; set; }
		public bool CanDrawNode { get; set; }
		public bool CanReflexLink { get; set; }
		public bool CanMultiLink { get; set; }
		public bool CanMoveNode { get; set; }
		public CycleMode CycleMode { get; set; }

		/// <summary>True between a scroll bar's first move and its end.</summary>
		public bool IsScrolling { get { return m_isScrolling; } }

		/// <summary>The item selected last, or null.</summary>
		public Item SelectedItem { get { return m_selection.Count == 0 ? null : m_selection[m_selection.Count - 1]; } }

		public Zoom Zoom
		{
			get { return m_zoom; }
			set
			{
				m_zoom = value;
				ItemChanged();
			}
		}

		#endregion Properties

		#region Items

		/// <summary>Joins org to dst with link; both nodes must be on this chart.</summary>
		public void AddLink(Link link, Node org, Node dst)
		{
			link.m_org = org;
			link.m_dst = dst;
			link.m_flow = this;
			org.m_links.Add(link);
			if (dst != org)
				dst.m_links.Add(link);
			ItemChanged();
		}

		/// <summary>Every link, in the order of their origin nodes.</summary>
		private IEnumerable<Link> Links()
		{
			foreach (Node node in m_nodes)
				foreach (Link link in node.OutLinks)
					yield return link;
		}

		/// <summary>Holds painting until the matching EndUpdate.</summary>
		public void BeginUpdate()
		{
			m_updateCount++;
		}

		public void EndUpdate()
		{
			if (m_updateCount > 0)
				m_updateCount--;
			ItemChanged();
		}

		/// <summary>An item's look changed.</summary>
		internal void Repaint()
		{
			if (m_updateCount == 0)
				Invalidate();
		}

		/// <summary>Items came, went, moved or changed size: the scroll area follows.</summary>
		internal void ItemChanged()
		{
			if (m_updateCount > 0)
				return;
			RectangleF extent = Extent();
			AutoScrollMinSize = new Size((int)Math.Ceiling(extent.Right * m_zoom.X), (int)Math.Ceiling(extent.Bottom * m_zoom.Y));
			Invalidate();
		}

		internal void ItemsRemoved()
		{
			m_selection.RemoveAll(item => item.m_flow != this);
			if (m_tipItem != null && m_tipItem.m_flow != this)
				m_tipItem = null;
			ItemChanged();
		}

		/// <summary>The chart's area: every node, with as much room right and below as left and above.</summary>
		private RectangleF Extent()
		{
			if (m_nodes.Count == 0)
				return RectangleF.Empty;
			RectangleF r = m_nodes[0].Bounds;
			foreach (Node node in m_nodes)
				r = RectangleF.Union(r, node.Bounds);
			r.Width += Math.Max(0, r.X);
			r.Height += Math.Max(0, r.Y);
			return new RectangleF(0, 0, r.Right, r.Bottom);
		}

		#endregion Items

		#region Coordinates and hit-testing

		/// <summary>Turns a point in client coordinates into chart coordinates (scroll and zoom undone).</summary>
		public Point PointToAddFlow(Point p)
		{
			return new Point((int)Math.Round((p.X - AutoScrollPosition.X) / m_zoom.X), (int)Math.Round((p.Y - AutoScrollPosition.Y) / m_zoom.Y));
		}

		/// <summary>The topmost node at p (chart coordinates), else a link through p, else null.</summary>
		public Item GetItemAt(Point p)
		{
			for (int i = m_nodes.Count - 1; i >= 0; i--)
				if (m_nodes[i].HitTest(p))
					return m_nodes[i];
			foreach (Link link in Links())
				if (link.HitTest(p))
					return link;
			return null;
		}

		#endregion Coordinates and hit-testing

		#region Mouse and scrolling

		protected override void OnMouseDown(MouseEventArgs e)
		{
			Focus();
			Item item = GetItemAt(PointToAddFlow(e.Location));
			if (item is Link && !((Link)item).Selectable)
				item = null;
			bool add = MultiSel && (ModifierKeys & Keys.Control) != 0;
			if (!add)
				m_selection.Clear();
			if (item != null && !(add && m_selection.Remove(item)))
				m_selection.Add(item);
			Invalidate();
			base.OnMouseDown(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			Item item = GetItemAt(PointToAddFlow(e.Location));
			if (item != m_tipItem)
			{
				m_tipItem = item;
				m_toolTip.SetToolTip(this, item == null ? null : item.Tooltip);
			}
			base.OnMouseMove(e);
		}

		protected override void OnScroll(ScrollEventArgs se)
		{
			m_isScrolling = se.Type != ScrollEventType.EndScroll;
			RaiseScrolling(se.ScrollOrientation == ScrollOrientation.VerticalScroll);
			base.OnScroll(se);
		}

		/// <summary>The wheel scrolls without scroll bar events: it counts as one whole vertical scroll.</summary>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			Point before = AutoScrollPosition;
			base.OnMouseWheel(e);
			if (AutoScrollPosition == before)
				return;
			m_isScrolling = true;
			RaiseScrolling(true);
			m_isScrolling = false;
			RaiseScrolling(true);
		}

		private void RaiseScrolling(bool vertical)
		{
			// Mono reports every scroll bar as horizontal, so a moved position decides.
			Point position = AutoScrollPosition;
			if (position != m_scrollPosition)
				vertical = position.Y != m_scrollPosition.Y;
			m_scrollPosition = position;
			EventHandler handler = !m_isScrolling ? DoneScrolling : vertical ? ScrollingVertically : ScrollingHorizontally;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		#endregion Mouse and scrolling

		#region Painting

		protected override void OnPaint(PaintEventArgs e)
		{
			if (m_updateCount > 0)
				return;
			Graphics g = e.Graphics;
			g.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
			g.ScaleTransform(m_zoom.X, m_zoom.Y);
			Point topLeft = PointToAddFlow(Point.Empty), bottomRight = PointToAddFlow(new Point(ClientSize));
			Rectangle clip = Rectangle.FromLTRB(topLeft.X, topLeft.Y, bottomRight.X + 1, bottomRight.Y + 1);
			if (m_grid.Draw)
				DrawGrid(g, clip);
			DrawItems(g, m_antiAliasing, false, true);
			base.OnPaint(e);
		}

		private void DrawGrid(Graphics g, Rectangle clip)
		{
			const int ARM = 2;
			using (Pen pen = new Pen(m_grid.Color))
			{
				for (int x = clip.X - clip.X % Grid.CELL; x <= clip.Right; x += Grid.CELL)
					for (int y = clip.Y - clip.Y % Grid.CELL; y <= clip.Bottom; y += Grid.CELL)
					{
						g.DrawLine(pen, x - ARM, y, x + ARM, y);
						g.DrawLine(pen, x, y - ARM, x, y + ARM);
					}
			}
		}

		/// <summary>Links first, nodes over them (only the selected ones when selectedOnly), then the selection marks when asked.</summary>
		private void DrawItems(Graphics g, bool antiAliasing, bool selectedOnly, bool marks)
		{
			g.SmoothingMode = antiAliasing ? SmoothingMode.AntiAlias : SmoothingMode.None;
			g.TextRenderingHint = antiAliasing ? TextRenderingHint.AntiAlias : TextRenderingHint.SingleBitPerPixelGridFit;
			foreach (Link link in Links())
				if (!selectedOnly || m_selection.Contains(link))
					link.Draw(g, Font);
			foreach (Node node in m_nodes)
				if (!selectedOnly || m_selection.Contains(node))
					node.Draw(g, Font);
			if (!marks)
				return;
			const float HALF = 3;
			foreach (Item item in m_selection)
				foreach (PointF p in item.Handles())
				{
					g.FillRectangle(SystemBrushes.Highlight, p.X - HALF, p.Y - HALF, 2 * HALF, 2 * HALF);
					g.DrawRectangle(SystemPens.HighlightText, p.X - HALF, p.Y - HALF, 2 * HALF, 2 * HALF);
				}
		}

		#endregion Painting

		#region Export

		public Metafile ExportMetafile(bool selectedOnly, bool grid, bool wholeChart)
		{
			return ExportMetafile(selectedOnly, grid, wholeChart, false);
		}

		/// <summary>
		/// The chart as a metafile at 1:1 chart scale: all of it or, unless wholeChart, the part in
		/// view; only the selection when selectedOnly; with the grid and the background colour when asked.
		/// </summary>
		public Metafile ExportMetafile(bool selectedOnly, bool grid, bool wholeChart, bool background)
		{
			const int SCALE = 2;
			RectangleF area = wholeChart ? Extent()
				: new RectangleF(PointToAddFlow(Point.Empty), new SizeF(ClientSize.Width / m_zoom.X, ClientSize.Height / m_zoom.Y));
			using (Bitmap bitmap = new Bitmap(Math.Max(1, (int)Math.Ceiling(area.Width * SCALE)), Math.Max(1, (int)Math.Ceiling(area.Height * SCALE))))
			{
				using (Graphics g = Graphics.FromImage(bitmap))
				{
					g.Clear(BackColor);
					g.ScaleTransform(SCALE, SCALE);
					g.TranslateTransform(-area.X, -area.Y);
					if (grid)
						DrawGrid(g, Rectangle.Round(area));
					DrawItems(g, false, selectedOnly, false);
				}
				return Emf.FromBitmap(bitmap, 96 * SCALE, background ? (Color?)null : BackColor);
			}
		}

		#endregion Export

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				m_toolTip.Dispose();
			base.Dispose(disposing);
		}
	}
}
