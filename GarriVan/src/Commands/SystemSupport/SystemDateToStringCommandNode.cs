/*
 * Emits one statement that sets s1 to Date$(SystemTime), followed by the code of the next node and
 * a line break. The node has no fields of its own, so serialization, the serialization constructor
 * and Clone handle only base state and Comments.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Security.Permissions;

using GarriVan.Commands;
using GarriVan.Commands.SystemSupport;
using GarriVan.DataStructures;

namespace GarriVan.Commands.SystemSupport
{
    [Serializable]
	public class SystemDateToStringCommandNode : DataOutputCommandNode, ISerializable
	{
        #region Constructors
        public SystemDateToStringCommandNode(CommandNode parent)
            : base(null, parent)
		{
            LoadDefaults();
		}

        // For serialization
        protected SystemDateToStringCommandNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion
        #region Methods

        #region Utility Methods

        private void LoadDefaults()
        {
        }

        #endregion

        // Serializable
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Only base values are written, which matches the serialization constructor reading
            // nothing extra.
            base.GetObjectData(info, context);
        }

        // Common Methods
        public override object Clone()
        {
            // Comments is the only value copied, and the new node is created without a parent.
            return new SystemDateToStringCommandNode(null)
            {
                Comments = this.Comments
            };
        }

        public override string Emit()
        {
            StringBuilder builder = new StringBuilder();

            // AppendFormat gets no arguments, and the text contains no braces, so it is appended
            // unchanged.
            builder.AppendFormat("s1 := Date$(SystemTime);\r\n");
            
            // TrueNode is the following command; its code is placed after the date statement.
            if (TrueNode != null)
            {
                builder.Append(((CommandNode)TrueNode).Emit());
            }
            
            builder.Append("\r\n");
            

            return builder.ToString();
        }
        
        #endregion
        #region Properties

        [Browsable(false)]
        public override string CommandName
        {
            get
            {
                return Properties.Resources.SystemSupportSystemDateToString;
            }
        }

        [Browsable(false)]
        public override string ExtendedDescription
        {
            get
            {
                return Properties.Resources.SystemSupportSystemDateToStringExtendedDescription;
            }
        }
        #endregion
    }
}
