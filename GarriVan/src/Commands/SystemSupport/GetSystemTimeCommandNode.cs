/*
 * Emits a statement that assigns the system time to d1, followed by the statements of the node in
 * TrueNode. It has no settings of its own, so serialization and Clone carry only the base class
 * state and Comments.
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
	public class GetSystemTimeCommandNode:DataOutputCommandNode, ISerializable
	{
		public GetSystemTimeCommandNode (CommandNode parent):base(null,parent)
		{
			LoadDefaults();
		}

		/// <summary>
		/// This class stores nothing of its own, so only the base class state is restored.
		/// </summary>
		protected GetSystemTimeCommandNode (SerializationInfo info, StreamingContext context): base(info, context)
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
			// Only Comments is carried over to the new node.
			GetSystemTimeCommandNode nNode = new GetSystemTimeCommandNode(null);
			nNode.Comments = Comments;
			return nNode;
		}

		public override string Emit()
		{
			StringBuilder sb = new StringBuilder();
			// The result is always left in d1, so following nodes that use d1 see this time.
			sb.Append("d1 := SystemTime;\r\n");
			if (TrueNode != null)
			{
				sb.Append(((CommandNode)TrueNode).Emit());
			}
			sb.Append("\r\n");
			return sb.ToString();
		}

        [Browsable(false)]
		public override string CommandName
		{
			get{return GarriVan.Properties.Resources.SystemSupportGetSystemTime;}
		}

        #endregion

        #region Properties

        [Browsable(false)]
        public override string ExtendedDescription
        {
            get { return GarriVan.Properties.Resources.SystemSupportGetSystemTimeExtendedDescription; }
        }

        #endregion
    }
}
