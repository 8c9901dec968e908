/*
 * Tooltip provider for tree elements. For a method node whose override back color is
 * SystemColors.Info, it shows a balloon at the mouse with resource text picked by method type. For
 * an expansion indicator, it shows a balloon with expand or collapse text that matches the node's
 * state. It edits and returns the default info it was handed, unchanged for other elements or when
 * no node is found.
 */
using System.Drawing;

using Infragistics.Win;
using GarriVan.Properties;

namespace GarriVan.UI
{
	public class TreeToolTipItem : IToolTipItem
	{
		#region IToolTipItem Members

		ToolTipInfo IToolTipItem.GetToolTipInfo(Point mousePosition, UIElement element, UIElement previousToolTipElement, ToolTipInfo toolTipInfoDefault)
		{
			if (element is Infragistics.Win.UltraWinTree.TreeNodeUIElement)
			{
				// The node that owns the element, or null when the element has none.
				Infragistics.Win.UltraWinTree.UltraTreeNode node = (element.GetContext(typeof(Infragistics.Win.UltraWinTree.UltraTreeNode)) as Infragistics.Win.UltraWinTree.UltraTreeNode);
				if (node == null)
				{
					return toolTipInfoDefault;
				}
				MethodTreeNode methodNode = node as MethodTreeNode;
				if (methodNode != null)
				{
					// Nodes with any other back color keep the default tooltip.
					if (methodNode.Override.NodeAppearance.BackColor == SystemColors.Info)
					{
						// Other method types keep the default text but still get the balloon style
						// and mouse position.
						switch (methodNode.MethodType)
						{
							case IRiteMethod.MethodType.IRiteEvent:
								toolTipInfoDefault.ToolTipText = Resources.ProjectExplorerEventNoCommands;
								break;
							case IRiteMethod.MethodType.IRiteProcedure:
								toolTipInfoDefault.ToolTipText = Resources.ProjectExplorerProcedureNoCommands;
								break;
						}
						toolTipInfoDefault.DisplayStyle = ToolTipDisplayStyle.BalloonTip;
						toolTipInfoDefault.Location = mousePosition;
					}
				}
			}
			else if (element is Infragistics.Win.UltraWinTree.ExpansionIndicatorUIElement)
			{
				Infragistics.Win.UltraWinTree.UltraTreeNode node = (element.GetContext(typeof(Infragistics.Win.UltraWinTree.UltraTreeNode)) as Infragistics.Win.UltraWinTree.UltraTreeNode);
				if (node == null)
				{
					return toolTipInfoDefault;
				}
				// An expanded node offers collapse, a collapsed one offers expand.
				if (node.Expanded == true)
				{
					toolTipInfoDefault.ToolTipText = Resources.ProjectExplorerClickToCollapse;
				}
				else
				{
					toolTipInfoDefault.ToolTipText = Resources.ProjectExplorerClickToExpand;
				}
				toolTipInfoDefault.DisplayStyle = ToolTipDisplayStyle.BalloonTip;
				toolTipInfoDefault.Location = mousePosition;
			}

			return toolTipInfoDefault;
		}
		#endregion
	}
}
