/*
 * Abstract explorer-bar item that carries a toolbox kind, fixed at construction, and an optional
 * command node type; subclasses supply the image index.
 */
using System;

using Infragistics.Win.UltraWinExplorerBar;

namespace GarriVan.UI.Toolbox
{
    [Serializable]
    public abstract class ToolboxItem : UltraExplorerBarItem
    {
        #region Private Data

		private Type m_commandNodeType;

		private ToolboxItemType m_toolboxItemType;

		#endregion Private Data

		#region Constructors

        /// <summary>
        /// Leaves text, key and command type unset; ToolboxItemType then reads as DataOutput, the
        /// enum's first value.
        /// </summary>
        protected ToolboxItem()
        {}

        protected ToolboxItem (string text, ToolboxItemType toolboxItemType)
			: this (text, toolboxItemType, null)
        {}

		protected ToolboxItem (string text, ToolboxItemType toolboxItemType, Type commandNodeType)
		{
			Text = text;
            // The key copies the text, so two items with the same caption also share a key.
            Key = text;
            m_toolboxItemType = toolboxItemType;

            CommandNodeType = commandNodeType;
        }
		#endregion Constructors
		#region Properties

		/// <summary>
		/// Index of the image shown for the item.
		/// </summary>
		public abstract int ImageIndex { get; }

        public Type CommandNodeType
		{
			get 
			{
				return m_commandNodeType;
			}
			set 
			{
				m_commandNodeType = value;
			}
		}

		public ToolboxItemType ToolboxItemType
		{
			get 
			{
				return m_toolboxItemType;
			}
		}
		#endregion Properties

	}
}
