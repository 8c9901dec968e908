// Stand-in for Infragistics.Win.UltraWinTabbedMdi (Infragistics NetAdvantage): the MDI children of
// a form as tabs in tab groups. A strip above the MDI area shows one button per tab, groups
// parted by separators; the MDI area is split into one part per group (side by side for
// Vertical, stacked for Horizontal) and each child fills its group's part. Written from
// GarriVan's callers only.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTabbedMdi
{
	public delegate void MdiTabEventHandler(object sender, MdiTabEventArgs e);

	public class MdiTabEventArgs : EventArgs
	{
		private MdiTab m_tab;

		public MdiTabEventArgs(MdiTab tab)
		{
			m_tab = tab;
		}

		public MdiTab Tab
		{
			get { return m_tab; }
		}
	}

	public enum MdiTabGroupPosition
	{
		Previous,
		Next,
		Last
	}

	/// <summary>
	/// The tab of one MDI child form.
	/// </summary>
	public class MdiTab
	{
		private UltraTabbedMdiManager m_manager;
		internal MdiTabGroup m_group;

		internal MdiTab(UltraTabbedMdiManager manager, Form form)
		{
			m_manager = manager;
			Form = form;
		}

		internal Form Form { get; private set; }

		public MdiTabGroup TabGroup
		{
			get { return m_group; }
		}

		/// <summary>
		/// Moves the tab into a new group placed before (Previous) or after (Next) its group, or
		/// last.
		/// </summary>
		public void MoveToNewGroup(MdiTabGroupPosition position)
		{
			int index = position == MdiTabGroupPosition.Last ? m_manager.TabGroups.Count
				: m_group.Index + (position == MdiTabGroupPosition.Next ? 1 : 0);
			m_manager.Move(this, m_manager.TabGroups.Insert(index));
		}

		/// <summary>
		/// Moves the tab into the previous, next or last existing group.
		/// </summary>
		public void MoveToGroup(MdiTabGroupPosition position)
		{
			int index = position == MdiTabGroupPosition.Last ? m_manager.TabGroups.Count - 1
				: m_group.Index + (position == MdiTabGroupPosition.Next ? 1 : -1);
			if (index >= 0 && index < m_manager.TabGroups.Count && index != m_group.Index)
			{
				m_manager.Move(this, m_manager.TabGroups[index]);
			}
		}
	}

	/// <summary>
	/// A group of tabs, shown in one part of the MDI area.
	/// </summary>
	public class MdiTabGroup
	{
		internal List<MdiTab> m_tabs = new List<MdiTab>();
		private MdiTabGroupsCollection m_groups;

		internal MdiTabGroup(MdiTabGroupsCollection groups)
		{
			m_groups = groups;
		}

		public int Index
		{
			get { return m_groups.IndexOf(this); }
		}
	}

	public class MdiTabGroupsCollection
	{
		private List<MdiTabGroup> m_groups = new List<MdiTabGroup>();

		public int Count
		{
			get { return m_groups.Count; }
		}

		public MdiTabGroup this[int index]
		{
			get { return m_groups[index]; }
		}

		internal int IndexOf(MdiTabGroup group)
		{
			return m_groups.IndexOf(group);
		}

		internal MdiTabGroup Insert(int index)
		{
			MdiTabGroup group = new MdiTabGroup(this);
			m_groups.Insert(index, group);
			return group;
		}

		internal void Remove(MdiTabGroup group)
		{
			m_groups.Remove(group);
		}
	}

	/// <summary>
	/// Shows the MDI children of MdiParent as tabs in groups.
	/// </summary>
	public class UltraTabbedMdiManager : Component
	{
		private Form m_mdiParent;
		private MdiClient m_mdiClient;
		private ToolStrip m_tabStrip;
		private MdiTabGroupsCollection m_tabGroups = new MdiTabGroupsCollection();
		private List<MdiTab> m_tabs = new List<MdiTab>();
		private Orientation m_orientation = Orientation.Vertical;

		public event MdiTabEventHandler TabDisplayed;
		public event MdiTabEventHandler TabMoved;
		public event MdiTabEventHandler TabClosed;

		public UltraTabbedMdiManager()
		{
			Enabled = true;
		}

		public UltraTabbedMdiManager(IContainer container)
			: this()
		{
			container.Add(this);
		}

		public bool Enabled { get; set; }

		/// <summary>
		/// Horizontal stacks the groups top to bottom, Vertical places them side by side.
		/// </summary>
		public Orientation Orientation
		{
			get { return m_orientation; }
			set
			{
				m_orientation = value;
				LayoutGroups();
			}
		}

		public MdiTabGroupsCollection TabGroups
		{
			get { return m_tabGroups; }
		}

		/// <summary>
		/// The tab of the active MDI child, or null.
		/// </summary>
		public MdiTab ActiveTab
		{
			get { return m_mdiParent != null ? TabOf(m_mdiParent.ActiveMdiChild) : null; }
		}

		/// <summary>
		/// True when the active tab's group has another tab to leave behind.
		/// </summary>
		public bool CanCreateNewGroup
		{
			get
			{
				MdiTab tab = ActiveTab;
				return tab != null && tab.TabGroup.m_tabs.Count > 1;
			}
		}

		/// <summary>
		/// The MDI container form whose children become tabs. When the form is not yet a container
		/// (IsMdiContainer set later), the tabs start at its Load.
		/// </summary>
		public Form MdiParent
		{
			get { return m_mdiParent; }
			set
			{
				m_mdiParent = value;
				if (!Attach())
				{
					value.Load += delegate { Attach(); };
				}
			}
		}

		private bool Attach()
		{
			if (m_mdiClient != null)
			{
				return true;
			}
			foreach (Control control in m_mdiParent.Controls)
			{
				if (control is MdiClient)
				{
					m_mdiClient = (MdiClient)control;
				}
			}
			if (m_mdiClient == null)
			{
				return false;
			}
			m_tabStrip = new ToolStrip();
			m_tabStrip.GripStyle = ToolStripGripStyle.Hidden;
			m_tabStrip.Dock = DockStyle.Top;
			m_tabStrip.Visible = false;
			m_mdiParent.Controls.Add(m_tabStrip);
			// Mono docks the MDI area last; the strip at index 0 is docked just before it, inside
			// every other docked control.
			m_mdiParent.Controls.SetChildIndex(m_tabStrip, 0);
			m_mdiClient.ControlAdded += delegate(object sender, ControlEventArgs e) { AddTab(e.Control as Form); };
			m_mdiClient.Resize += delegate { LayoutGroups(); };
			m_mdiParent.MdiChildActivate += delegate { UpdateTabStrip(); };
			foreach (Form child in m_mdiParent.MdiChildren)
			{
				AddTab(child);
			}
			return true;
		}

		private MdiTab TabOf(Form form)
		{
			return m_tabs.Find(delegate(MdiTab t) { return t.Form == form; });
		}

		private void AddTab(Form form)
		{
			if (form == null || TabOf(form) != null)
			{
				return;
			}
			MdiTab tab = new MdiTab(this, form);
			MdiTab active = ActiveTab;
			MdiTabGroup group = active != null ? active.TabGroup : m_tabGroups.Count > 0 ? m_tabGroups[0] : m_tabGroups.Insert(0);
			tab.m_group = group;
			group.m_tabs.Add(tab);
			m_tabs.Add(tab);
			form.StartPosition = FormStartPosition.Manual;
			bool displayed = false;
			form.VisibleChanged += delegate
			{
				if (form.Visible && !displayed)
				{
					displayed = true;
					LayoutGroups();
					if (TabDisplayed != null)
					{
						TabDisplayed(this, new MdiTabEventArgs(tab));
					}
				}
			};
			form.TextChanged += delegate { UpdateTabStrip(); };
			form.FormClosed += delegate { RemoveTab(tab); };
			LayoutGroups();
			UpdateTabStrip();
		}

		private void RemoveTab(MdiTab tab)
		{
			m_tabs.Remove(tab);
			LeaveGroup(tab);
			LayoutGroups();
			UpdateTabStrip();
			if (TabClosed != null)
			{
				TabClosed(this, new MdiTabEventArgs(tab));
			}
		}

		private void LeaveGroup(MdiTab tab)
		{
			tab.m_group.m_tabs.Remove(tab);
			if (tab.m_group.m_tabs.Count == 0)
			{
				m_tabGroups.Remove(tab.m_group);
			}
			tab.m_group = null;
		}

		internal void Move(MdiTab tab, MdiTabGroup group)
		{
			LeaveGroup(tab);
			tab.m_group = group;
			group.m_tabs.Add(tab);
			LayoutGroups();
			UpdateTabStrip();
			tab.Form.Activate();
			if (TabMoved != null)
			{
				TabMoved(this, new MdiTabEventArgs(tab));
			}
		}

		/// <summary>
		/// Sizes each child to its group's part of the MDI area.
		/// </summary>
		private void LayoutGroups()
		{
			if (m_mdiClient == null)
			{
				return;
			}
			Rectangle area = m_mdiClient.ClientRectangle;
			int count = m_tabGroups.Count;
			for (int i = 0; i < count; i++)
			{
				Rectangle part = m_orientation == Orientation.Vertical
					? new Rectangle(area.Width * i / count, 0, area.Width * (i + 1) / count - area.Width * i / count, area.Height)
					: new Rectangle(0, area.Height * i / count, area.Width, area.Height * (i + 1) / count - area.Height * i / count);
				foreach (MdiTab tab in m_tabGroups[i].m_tabs)
				{
					if (tab.Form.WindowState == FormWindowState.Normal)
					{
						tab.Form.Bounds = part;
					}
				}
			}
		}

		private void UpdateTabStrip()
		{
			if (m_tabStrip == null)
			{
				return;
			}
			m_tabStrip.SuspendLayout();
			while (m_tabStrip.Items.Count > 0)
			{
				ToolStripItem old = m_tabStrip.Items[0];
				m_tabStrip.Items.RemoveAt(0);
				old.Dispose();
			}
			Form active = m_mdiParent.ActiveMdiChild;
			for (int i = 0; i < m_tabGroups.Count; i++)
			{
				if (i > 0)
				{
					m_tabStrip.Items.Add(new ToolStripSeparator());
				}
				foreach (MdiTab tab in m_tabGroups[i].m_tabs)
				{
					Form form = tab.Form;
					ToolStripButton button = new ToolStripButton(form.Text, null, delegate { form.Activate(); });
					button.Checked = form == active;
					button.AutoToolTip = false;
					m_tabStrip.Items.Add(button);
				}
			}
			m_tabStrip.Visible = m_tabs.Count > 0;
			m_tabStrip.ResumeLayout();
		}
	}
}
