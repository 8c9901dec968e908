/*
 * Emits a StopBatch check as an if block, placing the true child's emitted text in the then arm
 * and the false child's in the else arm. There are no fields of its own, so only the base state
 * and Comments are saved or cloned.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using GarriVan.Properties;
using System.ComponentModel;
using System.Security.Permissions;
using System.Drawing.Design;

namespace GarriVan.Commands.Setpoint
{
    /// <summary>
    /// Decision node with no settings of its own; emits StopBatch and branches on SysOK.
    /// </summary>
    [Serializable]
	public class StopBatchCommandNode: DecisionCommandNode, ISerializable
	{
        #region Constructors

		public StopBatchCommandNode( CommandNode parent )
			:base( null, parent)
		{
            LoadDefaults();
		}

        /// <summary>
        /// Nothing beyond the base state is persisted, so there is nothing to read here.
        /// </summary>
        protected StopBatchCommandNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
		{
		}

        /// <summary>
        /// Has nothing to set, since the node stores no values.
        /// </summary>
        private void LoadDefaults()
        {
        }

		#endregion // End of constructors

		#region Methods
		#region Explicit IDeserialization Implementation

        /// <summary>
        /// Only the base state is written, and the protected constructor hands the same info to the
        /// base constructor, so both sides agree.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

		#endregion
	
		#endregion End of methods

        #region TreeNode Members
        /// <summary>
        /// A fresh node with a null parent; Comments is the only value carried over.
        /// </summary>
        public override object Clone()
        {
            StopBatchCommandNode clone = new StopBatchCommandNode(null);
            
            clone.Comments = Comments;

            return clone;
        }
        #endregion

        public override string Emit()
        {
            StringBuilder sb = new StringBuilder();
            // Both branches are always emitted; an unconnected branch becomes "return;".
            sb.Append("if StopBatch = SysOK then\r\n");

            // true branch
            if (this.TrueNode != null)
            {
                // Each child renders its own subtree, so nested nodes appear inside this arm.
                sb.Append(((CommandNode)this.TrueNode).Emit());
            }
            else
            {
                sb.Append("return;\r\n");
            }

            sb.Append("else\r\n");

            // false branch
            if (this.FalseNode != null)
            {
                sb.Append(((CommandNode)this.FalseNode).Emit());
            }
            else
            {
                // With no false child, a StopBatch that does not return SysOK ends the routine.
                sb.Append("return;\r\n");
            }

            sb.Append("end if;\r\n");

            // A trailing blank line keeps this block apart from the text the parent emits next.
            sb.Append("\r\n");

            return sb.ToString();
        }


        [Browsable(false)]
        public override string CommandName
        {
            get { return Resources.SetpointsStopBatch; }
        }

        #region CommandNode Members

        [Browsable(false)]
        public override string ExtendedDescription
        {
            get { return Resources.SetpointsStopBatchExtendedDescription; }
        }

        #endregion
    }
}
