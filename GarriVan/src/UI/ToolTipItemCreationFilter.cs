/*
 * Creation filter that gives each tree node element and expansion indicator element one shared,
 * lazily created TreeToolTipItem after its children are built, leaving the default child creation
 * as it is.
 */
using Infragistics.Win;
using Infragistics.Win.UltraWinTree;

namespace GarriVan.UI
{
	public class ToolTipItemCreationFilter : IUIElementCreationFilter
	{
		#region Private Data

		private IToolTipItem	m_toolTipItem = null;

		#endregion Private Data

		#region IUIElementCreationFilter Members

		void IUIElementCreationFilter.AfterCreateChildElements(Infragistics.Win.UIElement parent)
		{			
			if (parent is TreeNodeUIElement || parent is ExpansionIndicatorUIElement)
			{
				parent.ToolTipItem = ToolTipItem;				
			}
		}

		bool IUIElementCreationFilter.BeforeCreateChildElements(Infragistics.Win.UIElement parent)
		{
			// Returning false lets the control create the child elements itself.
			return false;
		}

		#endregion IUIElementCreationFilter Members

		#region Properties

		private IToolTipItem ToolTipItem
		{
			get
			{
				if (m_toolTipItem == null)
				{
					m_toolTipItem = new TreeToolTipItem();					
				}

				return m_toolTipItem;
			}
		}

		#endregion Properties

	}
}
