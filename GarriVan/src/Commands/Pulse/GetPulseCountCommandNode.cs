using System;
using System.Text;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Security.Permissions;

using GarriVan.Properties;
using GarriVan.DataStructures;

namespace GarriVan.Commands.Pulse
{
    /// <summary>
    /// GetPulseCountCommandNode
    /// </summary>
    [Serializable]
    public class GetPulseCountCommandNode : DataOutputCommandNode, ISerializable
    {
        #region Member Variables

        // Do not change this to be a settable property.  It will break backward compatibility completely.
        private const int PULSE_CARD_SLOT = 2;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GetPulseCountCommandNode"/> class
        /// </summary>
        /// <param name="parent">Parent.</param>
        public GetPulseCountCommandNode(CommandNode parent)
            : base(null, parent)
        {
            // This node has no settings of its own to default.
            LoadDefaults();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GetPulseCountCommandNode"/> class
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected GetPulseCountCommandNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        private void LoadDefaults()
        {
        }

        #endregion

        #region ISerializable Members
        /// <summary>
        /// Data for serialization.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Only base state is serialized; the slot number is fixed at 2 and never saved.
            base.GetObjectData(info, context);
        }

        #endregion

        #region Member Methods
        /// <summary>
        /// Clone this instance.
        /// </summary>
        public override object Clone()
        {
            // The clone keeps only comments and has no parent or following node.
            return new GetPulseCountCommandNode(null) { Comments = this.Comments };
        }

        /// <summary>
        /// Emit the ContainerScript.
        /// </summary>
        public override string Emit()
        {
            StringBuilder sb = new StringBuilder();
            
            sb.Append("PulseCount(");
            sb.Append(PULSE_CARD_SLOT);
            sb.Append(",");
            // The count always goes into the script integer i1, so a following node that reads i1
            // sees this value.
            sb.Append("i1");
            sb.Append(@");
");
            // Output continues with the next node, if any; with none, nothing further is emitted.
            if (TrueNode != null)
            {
                sb.Append(((CommandNode)TrueNode).Emit());
            }
            sb.Append(@"
");
            return sb.ToString();
        }

        #endregion

        #region Member Properties
        /// <summary>
        /// Value representing CommandName.
        /// </summary>
        [Browsable(false)]
        public override string CommandName
        {
            get { return Resources.GetPulseCount; }
        }

        /// <summary>
        /// Value representing ExtendedDescription.
        /// </summary>
        [Browsable(false)]
        public override string ExtendedDescription
        {
            get { return Resources.GetPulseCountExtendedDescription; }
        }

        #endregion
    }
}
