// Stand-in for Infragistics.Win.UltraWinToolbars (Infragistics NetAdvantage): the toolbars
// manager, its tool bars and the dock areas that show them as a WinForms MenuStrip and ToolStrips.
// Written from GarriVan's callers only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolbars
{
	public enum ToolbarStyle
	{
		Default,
		Office2003,
		WindowsXP
	}

	public enum DockedPosition
	{
		Top,
		Bottom,
		Left,
		Right
	}

	public enum GrabHandleStyle
	{
		Default,
		None,
		NotPresent
	}

	public enum ToolbarEventIds
	{
		ToolClick,
		ToolValueChanged
	}

	public delegate void ToolClickEventHandler(object sender, ToolClickEventArgs e);
	public delegate void ToolEventHandler(object sender, ToolEventArgs e);

	public class ToolEventArgs : EventArgs
	{
		private ToolBase m_tool;

		public ToolEventArgs(ToolBase tool)
		{
			m_tool = tool;
		}

		public ToolBase Tool
		{
			get { return m_tool; }
		}
	}

	public class ToolClickEventArgs : ToolEventArgs
	{
		public ToolClickEventArgs(ToolBase tool)
			: base(tool)
		{
		}
	}

	/// <summary>
	/// Switches the manager's events off and on.
	/// </summary>
	public class ToolbarsEventManager
	{
		private List<ToolbarEventIds> m_disabled = new List<ToolbarEventIds>();

		public void SetEnabled(ToolbarEventIds eventId, bool enabled)
		{
			m_disabled.Remove(eventId);
			if (!enabled)
			{
				m_disabled.Add(eventId);
			}
		}

		internal bool IsEnabled(ToolbarEventIds eventId)
		{
			return !m_disabled.Contains(eventId);
		}
	}

	/// <summary>
	/// A group of state buttons of which at most one is checked.
	/// </summary>
	public class OptionSet
	{
		public OptionSet(string key)
		{
			Key = key;
			AllowAllUp = true;
		}

		public string Key { get; private set; }

		public bool AllowAllUp { get; set; }
	}

	public class OptionSetsCollection
	{
		private List<OptionSet> m_sets = new List<OptionSet>();

		public void Add(OptionSet optionSet)
		{
			m_sets.Add(optionSet);
		}

		internal OptionSet Find(string key)
		{
			return m_sets.Find(delegate(OptionSet s) { return s.Key == key; });
		}
	}

	/// <summary>
	/// Settings of a tool bar; AllowHiding False keeps it off the tool bar list, the others are
	/// kept only.
	/// </summary>
	public class UltraToolbarSettings
	{
		public DefaultableBoolean AllowCustomize { get; set; }
		public DefaultableBoolean AllowDockBottom { get; set; }
		public DefaultableBoolean AllowDockLeft { get; set; }
		public DefaultableBoolean AllowDockRight { get; set; }
		public DefaultableBoolean AllowDockTop { get; set; }
		public DefaultableBoolean AllowFloating { get; set; }
		public DefaultableBoolean AllowHiding { get; set; }
		public DefaultableBoolean FillEntireRow { get; set; }
		public GrabHandleStyle GrabHandleStyle { get; set; }
	}

	/// <summary>
	/// A tool bar (or, with IsMainMenuBar, the menu bar) in the top dock area, placed by DockedRow
	/// and DockedColumn. Tool bars are never floated; the user can hide them from the tool bars'
	/// right-click menu.
	/// </summary>
	public class UltraToolbar
	{
		private ToolsCollection m_tools;
		private UltraToolbarSettings m_settings = new UltraToolbarSettings();
		internal UltraToolbarsManager m_manager;

		public UltraToolbar(string key)
		{
			Key = key;
			Visible = true;
			m_tools = new ToolsCollection(delegate { return m_manager; });
		}

		public string Key { get; private set; }
		public string Text { get; set; }
		public int DockedColumn { get; set; }
		public int DockedRow { get; set; }
		public Point FloatingLocation { get; set; }
		public Size FloatingSize { get; set; }
		public bool IsMainMenuBar { get; set; }
		internal bool Visible { get; set; }

		public ToolsCollection Tools
		{
			get { return m_tools; }
		}

		public UltraToolbarSettings Settings
		{
			get { return m_settings; }
		}
	}

	public class ToolbarsCollection : IEnumerable
	{
		private UltraToolbarsManager m_manager;
		private List<UltraToolbar> m_toolbars = new List<UltraToolbar>();

		internal ToolbarsCollection(UltraToolbarsManager manager)
		{
			m_manager = manager;
		}

		public void AddRange(UltraToolbar[] toolbars)
		{
			foreach (UltraToolbar toolbar in toolbars)
			{
				toolbar.m_manager = m_manager;
				m_toolbars.Add(toolbar);
			}
		}

		public int Count
		{
			get { return m_toolbars.Count; }
		}

		public UltraToolbar this[int index]
		{
			get { return m_toolbars[index]; }
		}

		internal UltraToolbar Find(string key)
		{
			return m_toolbars.Find(delegate(UltraToolbar t) { return t.Key == key; });
		}

		public IEnumerator GetEnumerator()
		{
			return m_toolbars.GetEnumerator();
		}
	}

	/// <summary>
	/// One side of the manager's container. The top area shows the tool bars, one ToolStrip per
	/// row (a MenuStrip for the menu bar), and is sized to fit them; the other areas stay empty.
	/// </summary>
	public class UltraToolbarsDockArea : Control
	{
		private DockedPosition m_position;
		private UltraToolbarsManager m_manager;

		public UltraToolbarsDockArea()
		{
			Dock = DockStyle.Top;
		}

		public DockedPosition DockedPosition
		{
			get { return m_position; }
			set
			{
				m_position = value;
				Dock = value == DockedPosition.Top ? DockStyle.Top : value == DockedPosition.Bottom ? DockStyle.Bottom
					: value == DockedPosition.Left ? DockStyle.Left : DockStyle.Right;
			}
		}

		public UltraToolbarsManager ToolbarsManager
		{
			get { return m_manager; }
			set
			{
				m_manager = value;
				m_manager.AddDockArea(this);
			}
		}

		internal void Rebuild()
		{
			SuspendLayout();
			foreach (Control strip in new ArrayList(Controls))
			{
				UltraToolbarsManager.DisposeItems(((ToolStrip)strip).Items);
				strip.Dispose();
			}
			Controls.Clear();
			if (m_position != DockedPosition.Top)
			{
				Size = Size.Empty;
				ResumeLayout(true);
				return;
			}

			SortedDictionary<int, List<UltraToolbar>> rows = new SortedDictionary<int, List<UltraToolbar>>();
			foreach (UltraToolbar toolbar in m_manager.Toolbars)
			{
				if (toolbar.Visible)
				{
					if (!rows.ContainsKey(toolbar.DockedRow))
					{
						rows[toolbar.DockedRow] = new List<UltraToolbar>();
					}
					rows[toolbar.DockedRow].Add(toolbar);
				}
			}
			int height = 0;
			List<ToolStrip> strips = new List<ToolStrip>();
			foreach (List<UltraToolbar> row in rows.Values)
			{
				row.Sort(delegate(UltraToolbar a, UltraToolbar b) { return a.DockedColumn.CompareTo(b.DockedColumn); });
				ToolStrip strip = row[0].IsMainMenuBar ? new MenuStrip() : new ToolStrip();
				strip.GripStyle = ToolStripGripStyle.Hidden;
				strip.Dock = DockStyle.Top;
				foreach (UltraToolbar toolbar in row)
				{
					if (strip.Items.Count > 0)
					{
						strip.Items.Add(new ToolStripSeparator());
					}
					m_manager.FillItems(strip.Items, toolbar.Tools, toolbar.IsMainMenuBar);
				}
				strip.ContextMenuStrip = m_manager.m_toolbarListMenu;
				strips.Add(strip);
				height += strip.GetPreferredSize(Size.Empty).Height;
			}
			// The control added last is docked first, so the first row goes in last to be outermost.
			strips.Reverse();
			Controls.AddRange(strips.ToArray());
			Height = height;
			ResumeLayout(true);
		}
	}

	/// <summary>
	/// Holds the tools and tool bars of a form and shows them in the form's dock areas. Tools are
	/// shared by key: the tool in Tools keeps the state of every instance with its key.
	/// </summary>
	public class UltraToolbarsManager : Component, ISupportInitialize
	{
		private ToolsCollection m_tools;
		private ToolbarsCollection m_toolbars;
		private OptionSetsCollection m_optionSets = new OptionSetsCollection();
		private ToolbarsEventManager m_eventManager = new ToolbarsEventManager();
		private List<UltraToolbarsDockArea> m_dockAreas = new List<UltraToolbarsDockArea>();
		private bool m_initializing;
		internal ContextMenuStrip m_toolbarListMenu;

		public event ToolClickEventHandler ToolClick;
		public event ToolEventHandler ToolValueChanged;

		public UltraToolbarsManager()
		{
			m_tools = new ToolsCollection(delegate { return this; });
			m_toolbars = new ToolbarsCollection(this);
			m_toolbarListMenu = CreateToolbarListMenu();
		}

		public UltraToolbarsManager(IContainer container)
			: this()
		{
			container.Add(this);
		}

		public DefaultableBoolean AlwaysShowMenusExpanded { get; set; }
		public int DesignerFlags { get; set; }
		public int ShowFullMenusDelay { get; set; }
		public ToolbarStyle Style { get; set; }

		/// <summary>
		/// The form or control whose dock areas show the tool bars. When none is made for it, a top
		/// dock area is added at EndInit.
		/// </summary>
		public Control DockWithinContainer { get; set; }

		public ToolsCollection Tools
		{
			get { return m_tools; }
		}

		public ToolbarsCollection Toolbars
		{
			get { return m_toolbars; }
		}

		public OptionSetsCollection OptionSets
		{
			get { return m_optionSets; }
		}

		public ToolbarsEventManager EventManager
		{
			get { return m_eventManager; }
		}

		void ISupportInitialize.BeginInit()
		{
			m_initializing = true;
		}

		void ISupportInitialize.EndInit()
		{
			m_initializing = false;
			if (m_dockAreas.Count == 0 && DockWithinContainer != null)
			{
				UltraToolbarsDockArea area = new UltraToolbarsDockArea();
				area.ToolbarsManager = this;
				DockWithinContainer.Controls.Add(area);
			}
			RebuildDockAreas();
		}

		internal void AddDockArea(UltraToolbarsDockArea area)
		{
			m_dockAreas.Add(area);
			if (!m_initializing)
			{
				area.Rebuild();
			}
		}

		private void RebuildDockAreas()
		{
			foreach (UltraToolbarsDockArea area in m_dockAreas)
			{
				area.Rebuild();
			}
		}

		/// <summary>
		/// Adds an item for each tool to the items; inMenu makes menu items instead of tool bar
		/// buttons.
		/// </summary>
		internal void FillItems(ToolStripItemCollection items, ToolsCollection tools, bool inMenu)
		{
			foreach (ToolBase tool in tools)
			{
				if (tool.InstanceProps.IsFirstInGroup && items.Count > 0)
				{
					items.Add(new ToolStripSeparator());
				}
				ToolBase root = tool.Root;
				ToolStripItem item = root.CreateItem(this, tool, inMenu);
				root.Register(item, tool);
				items.Add(item);
			}
		}

		internal static void DisposeItems(ToolStripItemCollection items)
		{
			ToolStripItem[] old = new ToolStripItem[items.Count];
			items.CopyTo(old, 0);
			items.Clear();
			foreach (ToolStripItem item in old)
			{
				ToolStripDropDownItem dropDown = item as ToolStripDropDownItem;
				if (dropDown != null)
				{
					DisposeItems(dropDown.DropDownItems);
				}
				item.Dispose();
			}
		}

		/// <summary>
		/// The right-click menu of the tool bars, one for all of them: shows or hides each tool bar
		/// that allows hiding.
		/// </summary>
		private ContextMenuStrip CreateToolbarListMenu()
		{
			ContextMenuStrip menu = new ContextMenuStrip();
			menu.Opening += delegate(object sender, CancelEventArgs e)
			{
				menu.Items.Clear();
				foreach (UltraToolbar toolbar in m_toolbars)
				{
					UltraToolbar t = toolbar;
					if (!t.IsMainMenuBar && t.Settings.AllowHiding != DefaultableBoolean.False)
					{
						ToolStripMenuItem item = new ToolStripMenuItem(t.Text, null, delegate
						{
							t.Visible = !t.Visible;
							BeginInvokeRebuild();
						});
						item.Checked = t.Visible;
						menu.Items.Add(item);
					}
				}
				e.Cancel = menu.Items.Count == 0;
			};
			return menu;
		}

		/// <summary>
		/// Rebuilds after the clicked menu has closed, since the rebuild disposes the strips.
		/// </summary>
		private void BeginInvokeRebuild()
		{
			if (m_dockAreas.Count > 0 && m_dockAreas[0].IsHandleCreated)
			{
				m_dockAreas[0].BeginInvoke(new MethodInvoker(RebuildDockAreas));
			}
			else
			{
				RebuildDockAreas();
			}
		}

		/// <summary>
		/// Makes the control's context menu the popup menu tool with the key.
		/// </summary>
		public void SetContextMenuUltra(Control control, string key)
		{
			ContextMenuStrip menu = new ContextMenuStrip();
			PopupMenuTool popup = m_tools.Find(key) as PopupMenuTool;
			if (popup != null)
			{
				FillItems(menu.Items, popup.Tools, true);
			}
			// The menu is built again on each opening, so it follows the tools of that moment.
			menu.Opening += delegate(object sender, CancelEventArgs e)
			{
				DisposeItems(menu.Items);
				popup = m_tools.Find(key) as PopupMenuTool;
				if (popup != null)
				{
					FillItems(menu.Items, popup.Tools, true);
				}
				e.Cancel = menu.Items.Count == 0;
			};
			control.ContextMenuStrip = menu;
		}

		internal void OnToolClick(ToolBase tool)
		{
			if (ToolClick != null && m_eventManager.IsEnabled(ToolbarEventIds.ToolClick))
			{
				ToolClick(this, new ToolClickEventArgs(tool));
			}
		}

		internal void OnToolValueChanged(ToolBase tool)
		{
			if (ToolValueChanged != null && m_eventManager.IsEnabled(ToolbarEventIds.ToolValueChanged))
			{
				ToolValueChanged(this, new ToolEventArgs(tool));
			}
		}

		#region Layout

		/// <summary>
		/// Writes each tool bar's key, whether it is shown, and its row and column.
		/// </summary>
		public void SaveAsBinary(Stream stream, bool saveUserCustomizations)
		{
			BinaryWriter writer = new BinaryWriter(stream);
			writer.Write(m_toolbars.Count);
			foreach (UltraToolbar toolbar in m_toolbars)
			{
				writer.Write(toolbar.Key);
				writer.Write(toolbar.Visible);
				writer.Write(toolbar.DockedRow);
				writer.Write(toolbar.DockedColumn);
			}
			writer.Flush();
		}

		public void SaveAsBinary(string fileName, bool saveUserCustomizations)
		{
			using (FileStream stream = File.Create(fileName))
			{
				SaveAsBinary(stream, saveUserCustomizations);
			}
		}

		/// <summary>
		/// Restores what SaveAsBinary wrote; tool bars the manager does not have are skipped.
		/// </summary>
		public void LoadFromBinary(Stream stream)
		{
			BinaryReader reader = new BinaryReader(stream);
			int count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				UltraToolbar toolbar = m_toolbars.Find(reader.ReadString());
				bool visible = reader.ReadBoolean();
				int row = reader.ReadInt32();
				int column = reader.ReadInt32();
				if (toolbar != null)
				{
					toolbar.Visible = visible;
					toolbar.DockedRow = row;
					toolbar.DockedColumn = column;
				}
			}
			RebuildDockAreas();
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
