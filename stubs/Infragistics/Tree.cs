// Stand-in for Infragistics.Win.UltraWinTree (Infragistics NetAdvantage): a tree built on the
// WinForms TreeView, with keyed nodes, per-node appearance and the events GarriVan's project
// explorer and event browser use. Written from GarriVan's callers only.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTree
{
	public delegate void AfterNodeChangedEventHandler(object sender, NodeEventArgs e);

	public class NodeEventArgs : EventArgs
	{
		private UltraTreeNode m_node;

		public NodeEventArgs(UltraTreeNode node)
		{
			m_node = node;
		}

		public UltraTreeNode TreeNode
		{
			get { return m_node; }
		}
	}

	public enum SelectType
	{
		Default,
		None,
		Single,
		Extended
	}

	/// <summary>
	/// Settings of the tree or of one node. The stand-in tree always selects single nodes, whatever
	/// SelectionType says.
	/// </summary>
	public class Override
	{
		private Appearance m_nodeAppearance = new Appearance();

		public SelectType SelectionType { get; set; }

		public Appearance NodeAppearance
		{
			get { return m_nodeAppearance; }
		}
	}

	/// <summary>
	/// The tree's column layout; the stand-in shows plain nodes only.
	/// </summary>
	public class UltraTreeColumnSet
	{
	}

	public class ColumnSettings
	{
		public UltraTreeColumnSet RootColumnSet { get; set; }
	}

	/// <summary>
	/// The element that draws a node (kept for the creation filter, which is never called).
	/// </summary>
	public class TreeNodeUIElement : UIElement
	{
	}

	/// <summary>
	/// The element that draws a node's expand/collapse sign (kept for the creation filter).
	/// </summary>
	public class ExpansionIndicatorUIElement : UIElement
	{
	}

	/// <summary>
	/// The child nodes of a tree or node, typed as UltraTreeNode.
	/// </summary>
	public class UltraTreeNodesCollection : IEnumerable
	{
		private TreeNodeCollection m_nodes;

		internal UltraTreeNodesCollection(TreeNodeCollection nodes)
		{
			m_nodes = nodes;
		}

		public void Add(UltraTreeNode node)
		{
			m_nodes.Add(node);
			node.ApplyAppearanceToSubtree();
		}

		public void Clear()
		{
			m_nodes.Clear();
		}

		public int Count
		{
			get { return m_nodes.Count; }
		}

		public UltraTreeNode this[int index]
		{
			get { return (UltraTreeNode)m_nodes[index]; }
		}

		public IEnumerator GetEnumerator()
		{
			return m_nodes.GetEnumerator();
		}
	}

	/// <summary>
	/// The selected node of the tree (at most one).
	/// </summary>
	public class SelectedNodesCollection
	{
		private UltraTree m_tree;

		internal SelectedNodesCollection(UltraTree tree)
		{
			m_tree = tree;
		}

		public int Count
		{
			get { return m_tree.SelectedNode != null ? 1 : 0; }
		}

		public UltraTreeNode this[int index]
		{
			get
			{
				if (index != 0 || m_tree.SelectedNode == null)
				{
					throw new ArgumentOutOfRangeException("index");
				}
				return (UltraTreeNode)m_tree.SelectedNode;
			}
		}

		public void Clear()
		{
			m_tree.SelectedNode = null;
		}
	}

	/// <summary>
	/// A tree node with a key (the TreeNode's Name) and an appearance of image index, back colour
	/// and bold.
	/// </summary>
	[Serializable]
	public class UltraTreeNode : System.Windows.Forms.TreeNode, ISerializable
	{
		[NonSerialized]
		private Override m_override;

		public UltraTreeNode()
		{
			Initialize();
		}

		public UltraTreeNode(string key)
			: this()
		{
			Name = key;
		}

		public UltraTreeNode(string key, string text)
			: this(key)
		{
			Text = text;
		}

		protected UltraTreeNode(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			Initialize();
			Name = info.GetString("Key");
		}

		private void Initialize()
		{
			m_override = new Override();
			m_override.NodeAppearance.Changed += delegate { ApplyAppearance(); };
		}

		/// <summary>
		/// Writes the node's text (as the TreeNode does) and key; derived nodes add their own
		/// values and call this.
		/// </summary>
		protected virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.Serialize(info, context);
			info.AddValue("Key", Name);
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			GetObjectData(info, context);
		}

		public Override Override
		{
			get { return m_override; }
		}

		public new UltraTreeNodesCollection Nodes
		{
			get { return new UltraTreeNodesCollection(base.Nodes); }
		}

		public bool HasNodes
		{
			get { return base.Nodes.Count > 0; }
		}

		public bool Expanded
		{
			get { return IsExpanded; }
			set
			{
				if (value)
				{
					Expand();
				}
				else
				{
					Collapse();
				}
			}
		}

		public bool Selected
		{
			get { return IsSelected; }
			set
			{
				if (TreeView != null)
				{
					TreeView.SelectedNode = value ? this : null;
				}
			}
		}

		internal void ApplyAppearanceToSubtree()
		{
			ApplyAppearance();
			foreach (UltraTreeNode child in base.Nodes)
			{
				child.ApplyAppearanceToSubtree();
			}
		}

		private void ApplyAppearance()
		{
			Appearance appearance = m_override.NodeAppearance;
			if (appearance.Image is int && ImageIndex != (int)appearance.Image)
			{
				ImageIndex = SelectedImageIndex = (int)appearance.Image;
			}
			if (BackColor != appearance.BackColor)
			{
				BackColor = appearance.BackColor;
			}
			// The bold font is made from the tree's font once the node is in a tree.
			Font font = TreeView != null ? TreeView.Font : Control.DefaultFont;
			if (appearance.FontData.Bold == DefaultableBoolean.True)
			{
				if (NodeFont == null || !NodeFont.Bold || NodeFont.Name != font.Name || NodeFont.Size != font.Size)
				{
					NodeFont = new Font(font, FontStyle.Bold);
				}
			}
			else if (NodeFont != null)
			{
				NodeFont = null;
			}
		}
	}

	/// <summary>
	/// A tree of UltraTreeNodes on the WinForms TreeView.
	/// </summary>
	public class UltraTree : TreeView, ISupportInitialize
	{
		private ColumnSettings m_columnSettings = new ColumnSettings();
		private Override m_override = new Override();
		private SelectedNodesCollection m_selectedNodes;

		public new event AfterNodeChangedEventHandler AfterExpand;
		public new event AfterNodeChangedEventHandler AfterCollapse;

		public UltraTree()
		{
			m_selectedNodes = new SelectedNodesCollection(this);
		}

		public ColumnSettings ColumnSettings
		{
			get { return m_columnSettings; }
		}

		/// <summary>
		/// Kept and never called: the stand-in builds no UI elements.
		/// </summary>
		public IUIElementCreationFilter CreationFilter { get; set; }

		public Color ImageTransparentColor { get; set; }

		public Override Override
		{
			get { return m_override; }
			set { m_override = value; }
		}

		public new UltraTreeNodesCollection Nodes
		{
			get { return new UltraTreeNodesCollection(base.Nodes); }
		}

		public SelectedNodesCollection SelectedNodes
		{
			get { return m_selectedNodes; }
		}

		/// <summary>
		/// Returns the first node with the key at any level, or null.
		/// </summary>
		public UltraTreeNode GetNodeByKey(string key)
		{
			System.Windows.Forms.TreeNode[] found = base.Nodes.Find(key, true);
			return found.Length > 0 ? (UltraTreeNode)found[0] : null;
		}

		protected override void OnAfterExpand(TreeViewEventArgs e)
		{
			base.OnAfterExpand(e);
			if (AfterExpand != null && e.Node is UltraTreeNode)
			{
				AfterExpand(this, new NodeEventArgs((UltraTreeNode)e.Node));
			}
		}

		protected override void OnAfterCollapse(TreeViewEventArgs e)
		{
			base.OnAfterCollapse(e);
			if (AfterCollapse != null && e.Node is UltraTreeNode)
			{
				AfterCollapse(this, new NodeEventArgs((UltraTreeNode)e.Node));
			}
		}

		void ISupportInitialize.BeginInit()
		{
		}

		void ISupportInitialize.EndInit()
		{
		}
	}
}
