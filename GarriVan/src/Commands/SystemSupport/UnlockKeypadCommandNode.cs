/*
 * Emits a two-way branch on whether UnlockKeypad returns SysOK, with TrueNode's code after then
 * and FalseNode's code after else. A missing branch becomes a return statement, so each arm always
 * holds at least one statement. The node has no fields of its own, so serialization and Clone
 * carry only base state and Comments.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Security.Permissions;

using GarriVan.Commands;
using GarriVan.Commands.SystemSupport;
using GarriVan.DataStructures;

namespace GarriVan.Commands.SystemSupport
{
    [Serializable]
	public class UnlockKeypadCommandNode : DecisionCommandNode, ISerializable
	{
        #region Constructors
        public UnlockKeypadCommandNode(CommandNode parent)
            : base(null, parent)
		{
            LoadDefaults();
		}

        // For serialization
        protected UnlockKeypadCommandNode(SerializationInfo info, StreamingContext context)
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
            // No values of its own are added, matching a serialization constructor that reads
            // nothing extra.
            base.GetObjectData(info, context);
        }

        // Common Methods
        public override object Clone()
        {
            // Branches are not copied, only Comments, and the copy has no parent.
            return new UnlockKeypadCommandNode(null)
            {
                Comments = this.Comments
            };
        }

        public override string Emit()
        {
            StringBuilder builder = new StringBuilder();

            // For example, with only TrueNode set, the output is the if line, the true branch's
            // code, "else", "return;" and "end if;".
            builder.Append("if UnlockKeypad = SysOK then\r\n");
            if (TrueNode != null)
            {
                builder.Append(((CommandNode)TrueNode).Emit());
            }
            else
            {
                builder.Append("return;\r\n");
            }
            builder.Append("else\r\n");
            if (FalseNode != null)
            {
                builder.Append(((CommandNode)FalseNode).Emit());
            }
            else
            {
                builder.Append("return;\r\n");
            }
            builder.Append("end if;\r\n");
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
                return Properties.Resources.SystemSupportUnlockKeypad;
            }
        }

        [Browsable(false)]
        public override string ExtendedDescription
        {
            get
            {
                return Properties.Resources.SystemSupportUnlockKeypadExtendedDescription;
            }
        }
        #endregion
    }
}
