// Stand-in for the Lassalle AddFlow tree layout (not the vendor's code): arranges a chart's nodes
// as a tree from the top down. Only the members GarriVan calls.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Lassalle.Flow.Layout.Tree
{
	public enum Orientation { TopBottom }

	/// <summary>
	/// Tree layout: each node that no link reaches is a root; a node's children are the ends of
	/// its out-links, in the order they were added, side by side one layer down. A parent is
	/// centred over its subtree. Roots stand side by side from MarginSize.
	/// </summary>
	public class TFlow
	{
		private Dictionary<Node, float> m_widths;
		private List<float> m_layerHeights;

		public SizeF MarginSize { get; set; }
		public Orientation Orientation { get; set; }
		/// <summary>Gap between neighbours in a layer.</summary>
		public float VertexDistance { get; set; }
		/// <summary>Gap between layers.</summary>
		public float LayerDistance { get; set; }

		public TFlow()
		{
			VertexDistance = 20;
			LayerDistance = 20;
		}

		public void Layout(AddFlow flow)
		{
			m_widths = new Dictionary<Node, float>();
			m_layerHeights = new List<float>();
			List<Node> roots = new List<Node>();
			foreach (Node node in flow.Nodes)
				if (!HasInLink(node))
					roots.Add(node);
			if (roots.Count == 0 && flow.Nodes.Count > 0)		// a cycle: start anywhere
				roots.Add(flow.Nodes[0]);
			foreach (Node root in roots)
				Measure(root, 0);

			flow.BeginUpdate();
			float left = MarginSize.Width;
			foreach (Node root in roots)
			{
				Place(root, 0, left, new HashSet<Node>());
				left += m_widths[root] + VertexDistance;
			}
			flow.EndUpdate();
		}

		private static bool HasInLink(Node node)
		{
			foreach (Link link in node.Links)
				if (link.Dst == node && node.GetLinkedNode(link) != node)
					return true;
			return false;
		}

		/// <summary>The ends of node's out-links not in done, each once: a node reached twice is laid out once.</summary>
		private static List<Node> Children(Node node, ICollection<Node> done)
		{
			List<Node> children = new List<Node>();
			foreach (Link link in node.OutLinks)
				if (link.Dst != node && !done.Contains(link.Dst) && !children.Contains(link.Dst))
					children.Add(link.Dst);
			return children;
		}

		/// <summary>Records the width of node's subtree and the height of each layer.</summary>
		private float Measure(Node node, int depth)
		{
			m_widths[node] = node.Size.Width;
			if (m_layerHeights.Count <= depth)
				m_layerHeights.Add(0);
			m_layerHeights[depth] = Math.Max(m_layerHeights[depth], node.Size.Height);
			List<Node> children = Children(node, m_widths.Keys);
			float width = -VertexDistance;
			foreach (Node child in children)
				width += Measure(child, depth + 1) + VertexDistance;
			return m_widths[node] = Math.Max(node.Size.Width, width);
		}

		/// <summary>Puts node in its layer, centred over its subtree that starts at left, and its children below.</summary>
		private void Place(Node node, int depth, float left, HashSet<Node> placed)
		{
			placed.Add(node);
			float top = MarginSize.Height;
			for (int i = 0; i < depth; i++)
				top += m_layerHeights[i] + LayerDistance;
			float width = m_widths[node];
			node.Location = new PointF(left + (width - node.Size.Width) / 2, top + (m_layerHeights[depth] - node.Size.Height) / 2);

			List<Node> children = Children(node, placed);
			float total = -VertexDistance;
			foreach (Node child in children)
				total += m_widths[child] + VertexDistance;
			float x = left + (width - total) / 2;
			foreach (Node child in children)
			{
				Place(child, depth + 1, x, placed);
				x += m_widths[child] + VertexDistance;
			}
		}
	}
}
