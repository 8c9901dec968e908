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
    /// ClearPulseCountCommandNode
    /// </summary>
    [Serializable]
    public class ClearPulseCountCommandNode : ProcessCommandNode, ISerializable
    {
        #region Member Variables

        // Do not change this to be a settable property.  It will break backward compatibility completely.
        private const int PULSE_CARD_SLOT = 2;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ClearPulseCountCommandNode"/> class
        /// </summary>
        /// <param name="parent">Parent.</param>
        public ClearPulseCountCommandNode(CommandNode parent)
            : base(null, parent)
        {
            // This node has no settings of its own, so there is nothing to default.
            LoadDefaults();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClearPulseCountCommandNode"/> class
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected ClearPulseCountCommandNode(SerializationInfo info, StreamingContext context)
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
            // Only base state is saved; the card slot is a constant and is never stored in the
            // file.
            base.GetObjectData(info, context);
        }

        #endregion

        #region Member Methods
        /// <summary>
        /// Clone this instance.
        /// </summary>
        public override object Clone()
        {
            // Only comments carry over; the clone has no parent and no next node.
            return new ClearPulseCountCommandNode(null) { Comments = this.Comments };
        }

        /// <summary>
        /// Emit the ContainerScript.
        /// </summary>
        public override string Emit()
        {
            StringBuilder sb = new StringBuilder();
            
            sb.Append("ClearPulseCount(");
            // The slot is always 2 in the emitted call, e.g. "ClearPulseCount(2);".
            sb.Append(PULSE_CARD_SLOT);
            sb.Append(@");
");
            // A process node continues only along TrueNode; when it is unconnected the script
            // simply ends after this line.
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
            get { return Resources.ClearPulseCount; }
        }

        /// <summary>
        /// Value representing ExtendedDescription.
        /// </summary>
        [Browsable(false)]
        public override string ExtendedDescription
        {
            get { return Resources.ClearPulseCountExtendedDescription; }
        }

        #endregion
    }
}
