/*
 * Emits a decision that calls LockKeypad and branches on whether it returned SysOK. TrueNode
 * supplies the statements for success and FalseNode those for failure, and a missing branch
 * becomes a return. The node has no settings, so Clone copies only Comments and serialization
 * holds only the base state.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using GarriVan.Commands;

namespace GarriVan.Commands.SystemSupport
{
	[Serializable]
	public class LockKeypadCommandNode:DecisionCommandNode, ISerializable
	{
		public LockKeypadCommandNode (CommandNode parent):base(null,parent)
		{
			LoadDefaults();
		}

		protected LockKeypadCommandNode (SerializationInfo info, StreamingContext context):base(info, context)
		{
		}

		private void LoadDefaults()
		{
		}

		#region ISerializable Members

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags=System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData (SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData (info, context);
		}

		#endregion

		#region override CommandNode Members

		public override object Clone()
		{
			LockKeypadCommandNode nNode = new LockKeypadCommandNode(null);
			nNode.Comments = Comments;
			return nNode;
		}

		public override string Emit()
		{
			StringBuilder sb = new StringBuilder();
			// The whole if, else and end if block is produced here, and the branches' own output
			// is nested inside it.
			sb.Append("if LockKeypad = SysOK then\r\n");
			if (TrueNode != null)
			{
				sb.Append(((CommandNode)TrueNode).Emit());
			}
			else
			{
				// With no success branch the script returns at once; with neither branch set, both
				// paths return.
				sb.Append("return;\r\n");
			}
			sb.Append("else\r\n");
			if (FalseNode != null)
			{
				sb.Append(((CommandNode)FalseNode).Emit());
			}
			else
			{
				sb.Append("return;\r\n");
			}
			sb.Append("end if;\r\n");
			// The trailing blank line separates this block from what the caller appends next.
			sb.Append("\r\n");
			return sb.ToString();
		}

        [Browsable(false)]
		public override string CommandName
		{
			get{return GarriVan.Properties.Resources.SystemSupportLockKeypad;}
		}

		#endregion

		#region Properties

        [Browsable(false)]
        public override string ExtendedDescription
        {
            get { return GarriVan.Properties.Resources.SystemSupportLockKeypadExtendedDescription; }
        }

        #endregion
    }
}
