/*
 * Toolbox entry of the Decision kind; the shorter constructors default the text to empty and the
 * command node type to null.
 */
using System;

namespace GarriVan.UI.Toolbox
{
    public class DecisionToolboxItem : ToolboxItem
    {
        #region Private data
            /// <summary>
            /// One constant feeds both the small appearance image and ImageIndex, so the two always
            /// agree.
            /// </summary>
            private const int    IMAGE_INDEX     = 7;
        #endregion Private data

        #region Constructors

		public DecisionToolboxItem()
			: this ("")
		{}

		public DecisionToolboxItem(string text)
			: this (text, null)
        {}
		
		public DecisionToolboxItem (string text, Type commandNodeType)
			: base (text, ToolboxItemType.Decision, commandNodeType)
		{
			Settings.AppearancesSmall.Appearance.Image = IMAGE_INDEX;		
		}
		#endregion Constructors

		#region Properties

		public override int ImageIndex
		{
			get
			{
				return IMAGE_INDEX;			
			}
		}
		#endregion Properties

    }
}
