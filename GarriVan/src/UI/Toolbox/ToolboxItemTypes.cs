using System;

namespace GarriVan.UI.Toolbox
{
	/// <summary>
	/// Summary description for ToolboxItemType.
	/// </summary>
	public enum ToolboxItemType
	{
		/// <summary>
		/// Specifies a Data Output UI node
		/// </summary>
		DataOutput,
		/// <summary>
		/// Specifies a Decision UI node
		/// </summary>
		Decision,
		/// <summary>
		/// Specifies a Process UI node
		/// </summary>
		Process
	}


	public sealed class ToolboxItemFactory
	{
		/// <summary>
		/// Private so the class is used only through Create.
		/// </summary>
		private ToolboxItemFactory()
		{
		}

		/// <summary>
		/// Returns null for a value outside the enum, e.g. (ToolboxItemType)5, so callers must
		/// check the result.
		/// </summary>
		public static ToolboxItem Create(ToolboxItemType itemType, string text, Type commandNodeType)
		{
			switch (itemType)
			{
				case ToolboxItemType.Decision:
					return new DecisionToolboxItem(text, commandNodeType);

				case ToolboxItemType.Process:
					return new ProcessToolboxItem(text, commandNodeType);

				case ToolboxItemType.DataOutput:
					return new DataOutputToolboxItem(text, commandNodeType);

				default:
					return null;

			}
		}

	}

}
