// Stand-in for Infragistics.Win.UltraWinTree (Infragistics NetAdvantage): a tree built on the
// WinForms TreeView, with keyed nodes, per-node appearance, the events GarriVan's project
// explorer and event browser use and the tooltips its creation filter gives nodes and expand
// signs. Written from GarriVan's callers only.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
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
	/// The element that draws a node, made for the node under the resting mouse.
	/// </summary>
	public class TreeNodeUIElement : UIElement
	{
		internal TreeNodeUIElement(UltraTreeNode node)
			: base(node)
		{
		}
	}

	/// <summary>
	/// The element that draws a node's expand/collapse sign, made for the sign under the resting
	/// mouse; its context is the node.
	/// </summary>
	public class ExpansionIndicatorUIElement : UIElement
	{
		internal ExpansionIndicatorUIElement(UltraTreeNode node)
			: base(node)
		{
		}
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
	/// A tree of UltraTreeNodes on the WinForms TreeView. When the mouse rests on a node or its
	/// expand sign, the tree makes its element, lets the creation filter give it a tooltip item and
	/// shows the tooltip the item returns until the mouse leaves the element or a button is pressed.
	/// </summary>
	public class UltraTree : TreeView, ISupportInitialize
	{
		// The balloon's stem: its tip sits this far right of the box's left edge, above the box.
		private const int STEM = 12;

		private ColumnSettings m_columnSettings = new ColumnSettings();
		private Override m_override = new Override();
		private SelectedNodesCollection m_selectedNodes;
		private readonly ToolTip m_toolTip = new ToolTip();
		private readonly Timer m_restTimer = new Timer();
		private UIElement m_tipElement;
		private Size m_tipSize;

		public new event AfterNodeChangedEventHandler AfterExpand;
		public new event AfterNodeChangedEventHandler AfterCollapse;

		public UltraTree()
		{
			m_selectedNodes = new SelectedNodesCollection(this);
			m_restTimer.Interval = m_toolTip.InitialDelay;
			m_restTimer.Tick += delegate { m_restTimer.Stop(); ShowToolTip(); };
			m_toolTip.Popup += delegate(object sender, PopupEventArgs e)
			{
				if (m_toolTip.OwnerDraw)
				{
					e.ToolTipSize += new Size(STEM, 2 * STEM);
				}
				m_tipSize = e.ToolTipSize;
			};
			m_toolTip.Draw += DrawBalloon;
		}

		public ColumnSettings ColumnSettings
		{
			get { return m_columnSettings; }
		}

		/// <summary>
		/// Given the element of the node or expand sign under the resting mouse.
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

		/// <summary>
		/// Makes the element of the node or expand sign at the point and lets the creation filter
		/// give it its tooltip item; null where there is neither.
		/// </summary>
		private UIElement CreateElement(Point point)
		{
			TreeViewHitTestInfo hit = HitTest(point);
			UltraTreeNode node = hit.Node as UltraTreeNode;
			UIElement element = null;
			if (node != null && hit.Location == TreeViewHitTestLocations.PlusMinus)
			{
				element = new ExpansionIndicatorUIElement(node);
			}
			else if (node != null && (hit.Location == TreeViewHitTestLocations.Label || hit.Location == TreeViewHitTestLocations.Image))
			{
				element = new TreeNodeUIElement(node);
			}
			if (element != null && CreationFilter != null)
			{
				CreationFilter.AfterCreateChildElements(element);
			}
			return element;
		}

		/// <summary>
		/// Shows the tooltip the item of the element under the mouse returns: the default is no text,
		/// standard, below the mouse (screen coordinates, as the mouse position the item gets).
		/// </summary>
		private void ShowToolTip()
		{
			Point mouse = MousePosition;
			UIElement element = CreateElement(PointToClient(mouse));
			if (element == null || element.ToolTipItem == null)
			{
				return;
			}
			ToolTipInfo info = new ToolTipInfo();
			info.Location = new Point(mouse.X, mouse.Y + Cursor.Size.Height);
			info = element.ToolTipItem.GetToolTipInfo(mouse, element, m_tipElement, info);
			if (string.IsNullOrEmpty(info.ToolTipText))
			{
				HideToolTip();
				return;
			}
			m_tipElement = element;
			// Mono's ToolTip draws no balloon for IsBalloon, so the tree draws it (Windows draws its own).
			m_toolTip.IsBalloon = m_toolTip.OwnerDraw = info.DisplayStyle == ToolTipDisplayStyle.BalloonTip;
			Point at = PointToClient(info.Location);
			// The balloon's stem points at the location, a pixel below it so the mouse stays on the tree.
			at = m_toolTip.IsBalloon ? new Point(at.X - STEM, at.Y + 1) : at;
			m_toolTip.Show(info.ToolTipText, this, at);
			// Mono's ToolTip.Show puts the tip at the point even where it runs past the screen's right edge.
			int over = PointToScreen(at).X + m_tipSize.Width - Screen.FromPoint(mouse).WorkingArea.Right;
			if (over > 0)
			{
				m_toolTip.Show(info.ToolTipText, this, new Point(at.X - over, at.Y));
			}
		}

		private void HideToolTip()
		{
			m_restTimer.Stop();
			m_tipElement = null;
			m_toolTip.Hide(this);
		}

		/// <summary>
		/// A rounded box in the tooltip colours with the text, under a stem at its top left.
		/// </summary>
		private void DrawBalloon(object sender, DrawToolTipEventArgs e)
		{
			Rectangle box = new Rectangle(0, STEM, e.Bounds.Width - 1, e.Bounds.Height - STEM - 1);
			using (GraphicsPath path = new GraphicsPath())
			{
				path.AddArc(box.Left, box.Top, STEM, STEM, 180, 90);
				path.AddLines(new Point[] { new Point(STEM, box.Top), new Point(STEM, 0), new Point(2 * STEM, box.Top) });
				path.AddArc(box.Right - STEM, box.Top, STEM, STEM, 270, 90);
				path.AddArc(box.Right - STEM, box.Bottom - STEM, STEM, STEM, 0, 90);
				path.AddArc(box.Left, box.Bottom - STEM, STEM, STEM, 90, 90);
				path.CloseFigure();
				e.Graphics.Clear(BackColor);
				e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
				e.Graphics.FillPath(SystemBrushes.Info, path);
				e.Graphics.DrawPath(SystemPens.InfoText, path);
			}
			TextRenderer.DrawText(e.Graphics, e.ToolTipText, e.Font, box, SystemColors.InfoText, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
		}

		/// <summary>
		/// A shown tooltip stays while the mouse is on its element; the next waits for the mouse
		/// to rest.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (m_tipElement != null)
			{
				UIElement element = CreateElement(e.Location);
				if (element == null || element.GetType() != m_tipElement.GetType() || element.GetContext(typeof(UltraTreeNode)) != m_tipElement.GetContext(typeof(UltraTreeNode)))
				{
					HideToolTip();
				}
			}
			m_restTimer.Stop();
			m_restTimer.Start();
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			HideToolTip();
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			HideToolTip();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				m_restTimer.Dispose();
				m_toolTip.Dispose();
			}
			base.Dispose(disposing);
		}

		void ISupportInitialize.BeginInit()
		{
		}

		void ISupportInitialize.EndInit()
		{
		}
	}
}
