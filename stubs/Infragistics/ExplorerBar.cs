// Stand-in for Infragistics.Win.UltraWinExplorerBar (Infragistics NetAdvantage): a scrolling list
// of groups with headers that expand and collapse, each listing items with an image and text, as
// used for GarriVan's toolbox. Written from GarriVan's callers only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinExplorerBar
{
	/// <summary>
	/// Lays out a toolbox-style list of groups, each a header followed by its items while expanded,
	/// and turns mouse input into expand, drag and double-click actions. Adding a group or item to
	/// its collection sets the back reference to its bar, so that later changes to text, expansion
	/// or the enabled setting reach the bar's UpdateLayout or Invalidate. While BeginUpdate calls
	/// outnumber EndUpdate calls, UpdateLayout does nothing; otherwise it sets the scroll height
	/// from 22 pixels per header and 20 per shown item. For example, an expanded group of 3 items
	/// and a collapsed group give 22 + 60 + 22 = 104. ForEachRow walks the rows from the scroll
	/// offset and drives both painting and hit testing. A single left click on a header toggles its
	/// group. Pressing an enabled item and moving more than half the system drag size raises
	/// ItemDragging once per press, and double-clicking an enabled item raises ItemDoubleClick.
	/// </summary>
	public delegate void ItemEventHandler(object sender, ItemEventArgs e);
	public delegate void CancelableItemEventHandler(object sender, CancelableItemEventArgs e);

	public class ItemEventArgs : EventArgs
	{
		private UltraExplorerBarItem m_item;

		public ItemEventArgs(UltraExplorerBarItem item)
		{
			m_item = item;
		}

		public UltraExplorerBarItem Item
		{
			get { return m_item; }
		}
	}

	public class CancelableItemEventArgs : CancelEventArgs
	{
		private UltraExplorerBarItem m_item;

		public CancelableItemEventArgs(UltraExplorerBarItem item)
		{
			m_item = item;
		}

		public UltraExplorerBarItem Item
		{
			get { return m_item; }
		}
	}

	[Serializable]
	public class ItemAppearances
	{
		private Appearance m_appearance = new Appearance();

		public Appearance Appearance
		{
			get { return m_appearance; }
		}
	}

	/// <summary>
	/// Settings of an item: its image (an index into the bar's ImageListSmall, or an Image) and
	/// whether it can be double-clicked or dragged.
	/// </summary>
	[Serializable]
	public class ItemSettings
	{
		private ItemAppearances m_appearancesSmall = new ItemAppearances();
		private DefaultableBoolean m_enabled = DefaultableBoolean.Default;
		[NonSerialized]
		internal UltraExplorerBarItem m_item;

		public ItemAppearances AppearancesSmall
		{
			get { return m_appearancesSmall; }
		}

		public DefaultableBoolean Enabled
		{
			get { return m_enabled; }
			set
			{
				m_enabled = value;
				if (m_item != null)
				{
					m_item.Invalidate();
				}
			}
		}
	}

	/// <summary>
	/// An entry of a group. Keys need only be unique within their group.
	/// </summary>
	[Serializable]
	public class UltraExplorerBarItem
	{
		private string m_text = "";
		private ItemSettings m_settings = new ItemSettings();
		[NonSerialized]
		internal UltraExplorerBarGroup m_group;

		public UltraExplorerBarItem()
		{
			m_settings.m_item = this;
		}

		public string Key { get; set; }

		public string Text
		{
			get { return m_text; }
			set
			{
				m_text = value ?? "";
				Invalidate();
			}
		}

		public ItemSettings Settings
		{
			get { return m_settings; }
		}

		internal bool IsEnabled
		{
			get { return m_settings.Enabled != DefaultableBoolean.False; }
		}

		internal void Invalidate()
		{
			if (m_group != null && m_group.m_bar != null)
			{
				m_group.m_bar.Invalidate();
			}
		}
	}

	public class UltraExplorerBarItemsCollection : IEnumerable
	{
		private UltraExplorerBarGroup m_group;
		private List<UltraExplorerBarItem> m_items = new List<UltraExplorerBarItem>();

		internal UltraExplorerBarItemsCollection(UltraExplorerBarGroup group)
		{
			m_group = group;
		}

		public void Add(UltraExplorerBarItem item)
		{
			item.m_group = m_group;
			m_items.Add(item);
			m_group.OnChanged();
		}

		public int Count
		{
			get { return m_items.Count; }
		}

		public UltraExplorerBarItem this[int index]
		{
			get { return m_items[index]; }
		}

		public IEnumerator GetEnumerator()
		{
			return m_items.GetEnumerator();
		}
	}

	/// <summary>
	/// A group: a header with Text, and its items while it is expanded.
	/// </summary>
	public class UltraExplorerBarGroup
	{
		private UltraExplorerBarItemsCollection m_items;
		private bool m_expanded = true;
		private string m_text = "";
		internal UltraExplorerBar m_bar;

		public UltraExplorerBarGroup()
		{
			m_items = new UltraExplorerBarItemsCollection(this);
		}

		public string Text
		{
			get { return m_text; }
			set
			{
				m_text = value ?? "";
				OnChanged();
			}
		}

		internal bool Expanded
		{
			get { return m_expanded; }
			set
			{
				m_expanded = value;
				OnChanged();
			}
		}

		public UltraExplorerBarItemsCollection Items
		{
			get { return m_items; }
		}

		internal void OnChanged()
		{
			if (m_bar != null)
			{
				m_bar.UpdateLayout();
			}
		}
	}

	public class UltraExplorerBarGroupsCollection : IEnumerable
	{
		private UltraExplorerBar m_bar;
		private List<UltraExplorerBarGroup> m_groups = new List<UltraExplorerBarGroup>();

		internal UltraExplorerBarGroupsCollection(UltraExplorerBar bar)
		{
			m_bar = bar;
		}

		public void Add(UltraExplorerBarGroup group)
		{
			group.m_bar = m_bar;
			m_groups.Add(group);
			m_bar.UpdateLayout();
		}

		public void Clear()
		{
			foreach (UltraExplorerBarGroup group in m_groups)
			{
				group.m_bar = null;
			}
			m_groups.Clear();
			m_bar.UpdateLayout();
		}

		public int Count
		{
			get { return m_groups.Count; }
		}

		public UltraExplorerBarGroup this[int index]
		{
			get { return m_groups[index]; }
		}

		public IEnumerator GetEnumerator()
		{
			return m_groups.GetEnumerator();
		}
	}

	/// <summary>
	/// The bar: click a group header to expand or collapse it, double-click an enabled item to
	/// raise ItemDoubleClick, drag it to raise ItemDragging. Disabled items are greyed and raise
	/// nothing.
	/// </summary>
	public class UltraExplorerBar : ScrollableControl
	{
		private const int HEADER_HEIGHT = 22;
		private const int ITEM_HEIGHT = 20;
		private UltraExplorerBarGroupsCollection m_groups;
		private int m_updateCount;
		private UltraExplorerBarItem m_pressedItem;
		private UltraExplorerBarItem m_hotItem;
		private Point m_pressedPoint;

		public event ItemEventHandler ItemDoubleClick;
		public event CancelableItemEventHandler ItemDragging;

		public UltraExplorerBar()
		{
			m_groups = new UltraExplorerBarGroupsCollection(this);
			AutoScroll = true;
			BackColor = SystemColors.Window;
			SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
		}

		public UltraExplorerBarGroupsCollection Groups
		{
			get { return m_groups; }
		}

		/// <summary>
		/// The images item appearances point at by index.
		/// </summary>
		public ImageList ImageListSmall { get; set; }

		public void BeginUpdate()
		{
			m_updateCount++;
		}

		public void EndUpdate()
		{
			m_updateCount--;
			UpdateLayout();
		}

		/// <summary>
		/// The first item with the key in any group, or null.
		/// </summary>
		public UltraExplorerBarItem GetItemByKey(string key)
		{
			foreach (UltraExplorerBarGroup group in m_groups)
			{
				foreach (UltraExplorerBarItem item in group.Items)
				{
					if (item.Key == key)
					{
						return item;
					}
				}
			}
			return null;
		}

		internal void UpdateLayout()
		{
			if (m_updateCount == 0)
			{
				int height = 0;
				foreach (UltraExplorerBarGroup group in m_groups)
				{
					height += HEADER_HEIGHT + (group.Expanded ? group.Items.Count * ITEM_HEIGHT : 0);
				}
				AutoScrollMinSize = new Size(0, height);
				Invalidate();
			}
		}

		/// <summary>
		/// Calls the action with each group and its header's bounds, then with each shown item and
		/// its bounds, in client coordinates; stops when the action returns true.
		/// </summary>
		private void ForEachRow(Func<UltraExplorerBarGroup, UltraExplorerBarItem, Rectangle, bool> action)
		{
			int y = AutoScrollPosition.Y;
			int width = ClientSize.Width;
			foreach (UltraExplorerBarGroup group in m_groups)
			{
				if (action(group, null, new Rectangle(0, y, width, HEADER_HEIGHT)))
				{
					return;
				}
				y += HEADER_HEIGHT;
				if (group.Expanded)
				{
					foreach (UltraExplorerBarItem item in group.Items)
					{
						if (action(group, item, new Rectangle(0, y, width, ITEM_HEIGHT)))
						{
							return;
						}
						y += ITEM_HEIGHT;
					}
				}
			}
		}

		private void HitTest(Point point, out UltraExplorerBarGroup header, out UltraExplorerBarItem item)
		{
			UltraExplorerBarGroup foundGroup = null;
			UltraExplorerBarItem foundItem = null;
			ForEachRow(delegate(UltraExplorerBarGroup g, UltraExplorerBarItem i, Rectangle bounds)
			{
				if (!bounds.Contains(point))
				{
					return false;
				}
				foundGroup = i == null ? g : null;
				foundItem = i;
				return true;
			});
			header = foundGroup;
			item = foundItem;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			using (Font bold = new Font(Font, FontStyle.Bold))
			{
				ForEachRow(delegate(UltraExplorerBarGroup group, UltraExplorerBarItem item, Rectangle bounds)
				{
					if (bounds.Top > e.ClipRectangle.Bottom)
					{
						return true;
					}
					if (bounds.Bottom < e.ClipRectangle.Top)
					{
						return false;
					}
					if (item == null)
					{
						g.FillRectangle(SystemBrushes.Control, bounds);
						g.DrawLine(SystemPens.ControlDark, bounds.Left, bounds.Bottom - 1, bounds.Right, bounds.Bottom - 1);
						TextRenderer.DrawText(g, (group.Expanded ? "\u25BC " : "\u25BA ") + group.Text, bold,
							new Rectangle(bounds.Left + 4, bounds.Top, bounds.Width - 4, bounds.Height), SystemColors.ControlText,
							TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
					}
					else
					{
						if (item == m_hotItem && item.IsEnabled)
						{
							g.FillRectangle(SystemBrushes.Highlight, bounds);
						}
						Image image = item.Settings.AppearancesSmall.Appearance.GetImage(ImageListSmall);
						if (image != null)
						{
							Rectangle imageBounds = new Rectangle(bounds.Left + 8, bounds.Top + (bounds.Height - 16) / 2, 16, 16);
							if (item.IsEnabled)
							{
								g.DrawImage(image, imageBounds);
							}
							else
							{
								ControlPaint.DrawImageDisabled(g, image, imageBounds.X, imageBounds.Y, BackColor);
							}
						}
						Color color = !item.IsEnabled ? SystemColors.GrayText : item == m_hotItem ? SystemColors.HighlightText : ForeColor;
						TextRenderer.DrawText(g, item.Text, Font, new Rectangle(bounds.Left + 30, bounds.Top, bounds.Width - 30, bounds.Height), color,
							TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix);
					}
					return false;
				});
			}
		}

		protected override void OnScroll(ScrollEventArgs se)
		{
			base.OnScroll(se);
			Invalidate();
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			Invalidate();
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			Focus();
			UltraExplorerBarGroup header;
			UltraExplorerBarItem item;
			HitTest(e.Location, out header, out item);
			m_pressedItem = null;
			if (e.Button == MouseButtons.Left)
			{
				if (header != null && e.Clicks == 1)
				{
					header.Expanded = !header.Expanded;
				}
				else if (item != null && item.IsEnabled)
				{
					m_pressedItem = item;
					m_pressedPoint = e.Location;
				}
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			UltraExplorerBarGroup header;
			UltraExplorerBarItem item;
			HitTest(e.Location, out header, out item);
			if (item != m_hotItem)
			{
				m_hotItem = item;
				Invalidate();
			}
			Size drag = SystemInformation.DragSize;
			if (m_pressedItem != null && (e.Button & MouseButtons.Left) != 0
				&& (Math.Abs(e.X - m_pressedPoint.X) > drag.Width / 2 || Math.Abs(e.Y - m_pressedPoint.Y) > drag.Height / 2))
			{
				UltraExplorerBarItem dragged = m_pressedItem;
				m_pressedItem = null;
				if (ItemDragging != null)
				{
					ItemDragging(this, new CancelableItemEventArgs(dragged));
				}
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			m_pressedItem = null;
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			m_hotItem = null;
			Invalidate();
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			UltraExplorerBarGroup header;
			UltraExplorerBarItem item;
			HitTest(e.Location, out header, out item);
			if (e.Button == MouseButtons.Left && item != null && item.IsEnabled && ItemDoubleClick != null)
			{
				ItemDoubleClick(this, new ItemEventArgs(item));
			}
		}
	}
}
