// Stand-in for the tools of Infragistics.Win.UltraWinToolbars (Infragistics NetAdvantage): buttons,
// state buttons, popup menus, combo boxes, a font list and a colour picker, each shown as WinForms
// ToolStrip items. Written from GarriVan's callers only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolbars
{
	public enum ToolDisplayStyle
	{
		Default,
		ImageAndText,
		TextOnlyInMenus
	}

	public enum VerticalDisplayStyle
	{
		Default,
		ImageOnly
	}

	/// <summary>
	/// An Appearance slot of a tool.
	/// </summary>
	public class ToolAppearances
	{
		private ToolSharedProps m_owner;
		private Appearance m_appearance;

		internal ToolAppearances(ToolSharedProps owner)
		{
			m_owner = owner;
			Appearance = new Appearance();
		}

		public Appearance Appearance
		{
			get { return m_appearance; }
			set
			{
				if (m_appearance != null)
				{
					m_appearance.Changed -= OnAppearanceChanged;
				}
				m_appearance = value ?? new Appearance();
				m_appearance.Changed += OnAppearanceChanged;
				m_owner.OnChanged();
			}
		}

		private void OnAppearanceChanged(object sender, EventArgs e)
		{
			m_owner.OnChanged();
		}
	}

	/// <summary>
	/// Properties every instance of a tool key shares: they are kept by the tool in the manager's
	/// Tools and shown on each menu and tool bar item of that key.
	/// </summary>
	public class ToolSharedProps
	{
		private ToolBase m_tool;
		private string m_caption = "";
		private string m_toolTipText;
		private int m_width;
		private int m_minWidth;
		private int m_maxWidth;
		private Shortcut m_shortcut = Shortcut.None;
		private bool m_enabled = true;
		private bool m_visible = true;
		private ToolDisplayStyle m_displayStyle;
		private ToolAppearances m_appearancesLarge;
		private ToolAppearances m_appearancesSmall;

		internal ToolSharedProps(ToolBase tool)
		{
			m_tool = tool;
			m_appearancesLarge = new ToolAppearances(this);
			m_appearancesSmall = new ToolAppearances(this);
		}

		internal void OnChanged()
		{
			m_tool.UpdateItems();
		}

		public string Caption
		{
			get { return m_caption; }
			set { m_caption = value ?? ""; OnChanged(); }
		}

		public string Category { get; set; }
		public int MergeOrder { get; set; }
		public bool ShowInCustomizer { get; set; }

		public string ToolTipText
		{
			get { return m_toolTipText; }
			set { m_toolTipText = value; OnChanged(); }
		}

		public int Width
		{
			get { return m_width; }
			set { m_width = value; OnChanged(); }
		}

		public int MinWidth
		{
			get { return m_minWidth; }
			set { m_minWidth = value; OnChanged(); }
		}

		public int MaxWidth
		{
			get { return m_maxWidth; }
			set { m_maxWidth = value; OnChanged(); }
		}

		public Shortcut Shortcut
		{
			get { return m_shortcut; }
			set { m_shortcut = value; OnChanged(); }
		}

		public bool Enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled != value)
				{
					m_enabled = value;
					OnChanged();
				}
			}
		}

		public bool Visible
		{
			get { return m_visible; }
			set
			{
				if (m_visible != value)
				{
					m_visible = value;
					OnChanged();
				}
			}
		}

		public ToolDisplayStyle DisplayStyle
		{
			get { return m_displayStyle; }
			set { m_displayStyle = value; OnChanged(); }
		}

		public ToolAppearances AppearancesLarge
		{
			get { return m_appearancesLarge; }
		}

		public ToolAppearances AppearancesSmall
		{
			get { return m_appearancesSmall; }
		}

		internal Image SmallImage
		{
			get { return m_appearancesSmall.Appearance.GetImage(null) ?? m_appearancesLarge.Appearance.GetImage(null); }
		}
	}

	/// <summary>
	/// Properties of one placement of a tool on a tool bar or menu.
	/// </summary>
	public class ToolInstanceProps
	{
		public bool IsFirstInGroup { get; set; }
	}

	/// <summary>
	/// A tool. The tool in the manager's Tools is the root of its key; tools with the same key on
	/// tool bars and menus are instances that read their shared state from the root.
	/// </summary>
	public abstract class ToolBase
	{
		private string m_key;
		private ToolSharedProps m_sharedProps;
		private ToolInstanceProps m_instanceProps = new ToolInstanceProps();
		private List<ToolStripItem> m_items = new List<ToolStripItem>();
		internal ToolsCollection m_collection;

		protected ToolBase(string key)
		{
			m_key = key;
			m_sharedProps = new ToolSharedProps(this);
		}

		public string Key
		{
			get { return m_key; }
		}

		public ToolSharedProps SharedProps
		{
			get { return Root.m_sharedProps; }
		}

		public ToolInstanceProps InstanceProps
		{
			get { return m_instanceProps; }
		}

		internal UltraToolbarsManager Manager
		{
			get { return m_collection != null ? m_collection.Manager : null; }
		}

		/// <summary>
		/// The tool of this key in the manager's Tools, or this tool when there is none.
		/// </summary>
		internal ToolBase Root
		{
			get
			{
				UltraToolbarsManager manager = Manager;
				ToolBase root = manager != null ? manager.Tools.Find(m_key) : null;
				return root ?? this;
			}
		}

		/// <summary>
		/// A new instance of this tool's key, for a tool bar or menu.
		/// </summary>
		internal ToolBase CreateInstance()
		{
			ToolBase instance = (ToolBase)MemberwiseClone();
			instance.m_instanceProps = new ToolInstanceProps();
			instance.m_items = new List<ToolStripItem>();
			instance.m_collection = null;
			return instance;
		}

		/// <summary>
		/// Creates the item that shows the instance on a menu (inMenu) or a tool bar; called on the
		/// root.
		/// </summary>
		internal virtual ToolStripItem CreateItem(UltraToolbarsManager manager, ToolBase instance, bool inMenu)
		{
			ToolStripItem item = inMenu ? (ToolStripItem)new ShortcutMenuItem(manager) : new ToolStripButton();
			item.Click += delegate { OnItemClick(manager, instance); };
			return item;
		}

		internal virtual void OnItemClick(UltraToolbarsManager manager, ToolBase instance)
		{
			manager.OnToolClick(instance);
		}

		internal void Register(ToolStripItem item, ToolBase instance)
		{
			item.Tag = instance;
			m_items.Add(item);
			item.Disposed += delegate { m_items.Remove(item); };
			UpdateItem(item);
		}

		internal void UpdateItems()
		{
			ToolBase root = Root;
			foreach (ToolStripItem item in root.m_items.ToArray())
			{
				root.UpdateItem(item);
			}
		}

		/// <summary>
		/// Shows the shared state on one item.
		/// </summary>
		internal virtual void UpdateItem(ToolStripItem item)
		{
			ToolSharedProps props = m_sharedProps;
			item.Enabled = props.Enabled;
			item.Available = props.Visible;
			item.Text = props.Caption;
			item.Image = ItemImage;
			ToolStripMenuItem menuItem = item as ToolStripMenuItem;
			if (menuItem != null)
			{
				menuItem.ShortcutKeys = (Keys)props.Shortcut;
				menuItem.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
			}
			else
			{
				item.ToolTipText = props.ToolTipText ?? props.Caption.Replace("&", "");
				item.DisplayStyle = item.Image == null ? ToolStripItemDisplayStyle.Text
					: props.DisplayStyle == ToolDisplayStyle.ImageAndText ? ToolStripItemDisplayStyle.ImageAndText
					: ToolStripItemDisplayStyle.Image;
			}
		}

		internal virtual Image ItemImage
		{
			get { return m_sharedProps.SmallImage; }
		}
	}

	/// <summary>
	/// A tool's menu item; its shortcut acts unless the manager's form is an inactive MDI child.
	/// </summary>
	internal class ShortcutMenuItem : ToolStripMenuItem
	{
		private UltraToolbarsManager m_manager;

		internal ShortcutMenuItem(UltraToolbarsManager manager)
		{
			m_manager = manager;
		}

		protected override bool ProcessCmdKey(ref Message m, Keys keyData)
		{
			// Mono hands a shortcut to the first enabled menu item with it under the top-level form, an inactive MDI child's too.
			Form form = m_manager.DockWithinContainer.FindForm();
			return (!form.IsMdiChild || form.MdiParent.ActiveMdiChild == form) && base.ProcessCmdKey(ref m, keyData);
		}
	}

	/// <summary>
	/// A push button.
	/// </summary>
	public class ButtonTool : ToolBase
	{
		public ButtonTool(string key)
			: base(key)
		{
		}
	}

	/// <summary>
	/// A button that stays down. Buttons of one option set exclude each other; unless the set
	/// allows all up, the checked one stays down when clicked.
	/// </summary>
	public class StateButtonTool : ButtonTool
	{
		private bool m_checked;

		public StateButtonTool(string key, string optionSetKey)
			: base(key)
		{
			OptionSetKey = optionSetKey;
		}

		public string OptionSetKey { get; set; }

		/// <summary>
		/// Setting it from code raises ToolClick when the state changes.
		/// </summary>
		public bool Checked
		{
			get { return ((StateButtonTool)Root).m_checked; }
			set { ((StateButtonTool)Root).SetChecked(value, true); }
		}

		private OptionSet OptionSet
		{
			get
			{
				UltraToolbarsManager manager = Manager;
				return manager != null && !string.IsNullOrEmpty(OptionSetKey) ? manager.OptionSets.Find(OptionSetKey) : null;
			}
		}

		private void SetChecked(bool value, bool raiseClick)
		{
			if (m_checked == value)
			{
				return;
			}
			m_checked = value;
			OptionSet optionSet = OptionSet;
			if (value && optionSet != null)
			{
				foreach (ToolBase tool in Manager.Tools)
				{
					StateButtonTool other = tool as StateButtonTool;
					if (other != null && other != this && other.m_checked && other.OptionSetKey == OptionSetKey)
					{
						other.m_checked = false;
						other.UpdateItems();
					}
				}
			}
			UpdateItems();
			if (raiseClick && Manager != null)
			{
				Manager.OnToolClick(this);
			}
		}

		internal override void OnItemClick(UltraToolbarsManager manager, ToolBase instance)
		{
			OptionSet optionSet = OptionSet;
			if (!m_checked || optionSet == null || optionSet.AllowAllUp)
			{
				SetChecked(!m_checked, false);
			}
			manager.OnToolClick(instance);
		}

		internal override void UpdateItem(ToolStripItem item)
		{
			base.UpdateItem(item);
			if (item is ToolStripButton)
			{
				((ToolStripButton)item).Checked = m_checked;
			}
			else
			{
				((ToolStripMenuItem)item).Checked = m_checked;
			}
		}
	}

	/// <summary>
	/// A menu of tools, shown as a menu on the menu bar, a drop-down button on a tool bar, a
	/// submenu, or a context menu (UltraToolbarsManager.SetContextMenuUltra).
	/// </summary>
	public class PopupMenuTool : ToolBase
	{
		private ToolsCollection m_tools;

		public PopupMenuTool(string key)
			: base(key)
		{
			m_tools = new ToolsCollection(delegate { return Manager; });
		}

		/// <summary>
		/// The tools on the menu (the root's are shown).
		/// </summary>
		public ToolsCollection Tools
		{
			get { return m_tools; }
		}

		internal override ToolStripItem CreateItem(UltraToolbarsManager manager, ToolBase instance, bool inMenu)
		{
			ToolStripDropDownItem item = inMenu ? (ToolStripDropDownItem)new ToolStripMenuItem() : new ToolStripDropDownButton();
			manager.FillItems(item.DropDownItems, m_tools, true);
			// The menu is built again on each opening, so tools added from code show up.
			item.DropDownOpening += delegate
			{
				UltraToolbarsManager.DisposeItems(item.DropDownItems);
				manager.FillItems(item.DropDownItems, ((PopupMenuTool)Root).m_tools, true);
			};
			return item;
		}
	}

	/// <summary>
	/// A combo box whose list is its ValueList. Value is the DataValue of the item whose
	/// DisplayText is Text; typing text that matches no item leaves Value as it was.
	/// </summary>
	public class ComboBoxTool : ToolBase
	{
		private object m_value;
		private string m_text = "";
		private bool m_updating;

		public ComboBoxTool(string key)
			: base(key)
		{
			ValueList = new ValueList(0);
		}

		public ValueList ValueList { get; set; }

		public VerticalDisplayStyle VerticalDisplayStyle { get; set; }

		/// <summary>
		/// Setting it from code raises ToolValueChanged when it changes.
		/// </summary>
		public object Value
		{
			get { return ((ComboBoxTool)Root).m_value; }
			set
			{
				ComboBoxTool root = (ComboBoxTool)Root;
				ValueListItem item = root.FindItem(delegate(ValueListItem i) { return Equals(i.DataValue, value); });
				root.SetValue(value, item != null ? item.DisplayText : Convert.ToString(value));
			}
		}

		/// <summary>
		/// The text shown. Setting it from code raises ToolValueChanged when it changes.
		/// </summary>
		public string Text
		{
			get { return ((ComboBoxTool)Root).m_text; }
			set { ((ComboBoxTool)Root).SetText(value); }
		}

		internal virtual ValueList Items
		{
			get { return ValueList; }
		}

		private ValueListItem FindItem(Predicate<ValueListItem> match)
		{
			foreach (ValueListItem item in Items.ValueListItems)
			{
				if (match(item))
				{
					return item;
				}
			}
			return null;
		}

		private void SetText(string text)
		{
			ValueListItem item = FindItem(delegate(ValueListItem i) { return i.DisplayText == text; });
			SetValue(item != null ? item.DataValue : m_value, text);
		}

		private void SetValue(object value, string text)
		{
			text = text ?? "";
			if (Equals(m_value, value) && m_text == text)
			{
				return;
			}
			m_value = value;
			m_text = text;
			UpdateItems();
			if (Manager != null)
			{
				Manager.OnToolValueChanged(this);
			}
		}

		internal override ToolStripItem CreateItem(UltraToolbarsManager manager, ToolBase instance, bool inMenu)
		{
			ToolStripComboBox combo = new ToolStripComboBox();
			combo.AutoSize = false;
			foreach (ValueListItem item in Items.ValueListItems)
			{
				combo.Items.Add(item.DisplayText);
			}
			EventHandler changed = delegate
			{
				if (!m_updating)
				{
					SetText(combo.SelectedIndex >= 0 ? (string)combo.Items[combo.SelectedIndex] : combo.Text);
				}
			};
			combo.SelectedIndexChanged += changed;
			combo.TextUpdate += changed;
			return combo;
		}

		internal override void UpdateItem(ToolStripItem item)
		{
			ToolSharedProps props = SharedProps;
			ToolStripComboBox combo = (ToolStripComboBox)item;
			combo.Enabled = props.Enabled;
			combo.Available = props.Visible;
			combo.ToolTipText = props.ToolTipText ?? props.Caption;
			int width = Math.Max(props.Width > 0 ? props.Width : 100, props.MinWidth);
			combo.Width = props.MaxWidth > 0 ? Math.Min(width, props.MaxWidth) : width;
			if (combo.Text != m_text)
			{
				m_updating = true;
				try
				{
					combo.SelectedIndex = combo.Items.IndexOf(m_text);
					combo.Text = m_text;
				}
				finally
				{
					m_updating = false;
				}
			}
		}
	}

	/// <summary>
	/// A combo box listing the installed font families; Text is the font name.
	/// </summary>
	public class FontListTool : ComboBoxTool
	{
		private ValueList m_fonts;

		public FontListTool(string key)
			: base(key)
		{
		}

		internal override ValueList Items
		{
			get
			{
				if (m_fonts == null)
				{
					m_fonts = new ValueList(0);
					foreach (FontFamily family in FontFamily.Families)
					{
						ValueListItem item = new ValueListItem();
						item.DataValue = item.DisplayText = family.Name;
						m_fonts.ValueListItems.Add(item);
					}
				}
				return m_fonts;
			}
		}
	}

	/// <summary>
	/// A colour button: clicking it raises ToolClick; its drop-down picks SelectedColor, which
	/// raises ToolValueChanged. The chosen colour is drawn as a bar under the image.
	/// </summary>
	public class PopupColorPickerTool : ToolBase
	{
		private static readonly Color[] s_colors = {
			Color.Black, Color.Gray, Color.Maroon, Color.Red, Color.Olive, Color.Yellow, Color.Green, Color.Lime,
			Color.Teal, Color.Aqua, Color.Navy, Color.Blue, Color.Purple, Color.Fuchsia, Color.Silver, Color.White };

		private Color m_selectedColor = Color.Black;

		public PopupColorPickerTool(string key)
			: base(key)
		{
		}

		public Color SelectedColor
		{
			get { return ((PopupColorPickerTool)Root).m_selectedColor; }
			set { ((PopupColorPickerTool)Root).SetColor(value); }
		}

		private void SetColor(Color color)
		{
			if (m_selectedColor != color)
			{
				m_selectedColor = color;
				UpdateItems();
				if (Manager != null)
				{
					Manager.OnToolValueChanged(this);
				}
			}
		}

		internal override ToolStripItem CreateItem(UltraToolbarsManager manager, ToolBase instance, bool inMenu)
		{
			ToolStripDropDownItem item;
			if (inMenu)
			{
				item = new ToolStripMenuItem();
			}
			else
			{
				ToolStripSplitButton button = new ToolStripSplitButton();
				button.ButtonClick += delegate { manager.OnToolClick(instance); };
				item = button;
			}
			foreach (Color color in s_colors)
			{
				Color c = color;
				item.DropDownItems.Add(color.Name, Swatch(color, null), delegate { SetColor(c); });
			}
			item.DropDownItems.Add("More Colors...", null, delegate
			{
				using (ColorDialog dialog = new ColorDialog())
				{
					dialog.Color = m_selectedColor;
					if (dialog.ShowDialog() == DialogResult.OK)
					{
						SetColor(dialog.Color);
					}
				}
			});
			return item;
		}

		internal override Image ItemImage
		{
			get { return Swatch(m_selectedColor, SharedProps.SmallImage); }
		}

		/// <summary>
		/// A 16 x 16 image: the given image with a bar of the colour at the bottom, or a plain
		/// square of the colour.
		/// </summary>
		private static Image Swatch(Color color, Image image)
		{
			Bitmap bitmap = new Bitmap(16, 16);
			using (Graphics g = Graphics.FromImage(bitmap))
			using (Brush brush = new SolidBrush(color))
			{
				if (image != null)
				{
					g.DrawImage(image, 0, 0, 16, 13);
					g.FillRectangle(brush, 0, 13, 16, 3);
				}
				else
				{
					g.FillRectangle(brush, 1, 1, 14, 14);
					g.DrawRectangle(Pens.Gray, 1, 1, 13, 13);
				}
			}
			return bitmap;
		}
	}

	/// <summary>
	/// The tools of a manager, tool bar or popup menu, in order.
	/// </summary>
	public class ToolsCollection : IEnumerable
	{
		private Func<UltraToolbarsManager> m_manager;
		private List<ToolBase> m_tools = new List<ToolBase>();

		internal ToolsCollection(Func<UltraToolbarsManager> manager)
		{
			m_manager = manager;
		}

		internal UltraToolbarsManager Manager
		{
			get { return m_manager(); }
		}

		/// <summary>
		/// The tool with the key; throws when there is none.
		/// </summary>
		public ToolBase this[string key]
		{
			get
			{
				ToolBase tool = Find(key);
				if (tool == null)
				{
					throw new KeyNotFoundException("No tool has the key '" + key + "'.");
				}
				return tool;
			}
		}

		public ToolBase this[int index]
		{
			get { return m_tools[index]; }
		}

		public int Count
		{
			get { return m_tools.Count; }
		}

		internal ToolBase Find(string key)
		{
			int index = IndexOf(key);
			return index >= 0 ? m_tools[index] : null;
		}

		public int IndexOf(string key)
		{
			return m_tools.FindIndex(delegate(ToolBase t) { return t.Key == key; });
		}

		public void Add(ToolBase tool)
		{
			tool.m_collection = this;
			m_tools.Add(tool);
		}

		public void AddRange(ToolBase[] tools)
		{
			foreach (ToolBase tool in tools)
			{
				Add(tool);
			}
		}

		/// <summary>
		/// Adds an instance of the manager's tool with the key.
		/// </summary>
		public ToolBase AddTool(string key)
		{
			ToolBase tool = Manager.Tools[key].CreateInstance();
			Add(tool);
			return tool;
		}

		public void RemoveAt(int index)
		{
			m_tools[index].m_collection = null;
			m_tools.RemoveAt(index);
		}

		public void Clear()
		{
			while (m_tools.Count > 0)
			{
				RemoveAt(m_tools.Count - 1);
			}
		}

		public IEnumerator GetEnumerator()
		{
			return m_tools.GetEnumerator();
		}
	}
}
