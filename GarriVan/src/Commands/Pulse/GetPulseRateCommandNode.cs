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
    /// GetPulseRateCommandNode
    /// </summary>
    [Serializable]
    public class GetPulseRateCommandNode : DataOutputCommandNode, ISerializable
    {
        #region Member Variables

        // Do not change this to be a settable property.  It will break backward compatibility completely.
        private const int PULSE_CARD_SLOT = 2;

        #endregion
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="GetPulseRateCommandNode"/> class
        /// </summary>
        /// <param name="parent">Parent.</param>
        public GetPulseRateCommandNode(CommandNode parent)
            : base(null, parent)
        {
            // This node has no configurable state, so there is nothing to default.
            LoadDefaults();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GetPulseRateCommandNode"/> class
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected GetPulseRateCommandNode(SerializationInfo info, StreamingContext context)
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
            // Only base data is written; slot 2 is constant in code and absent from the file.
            base.GetObjectData(info, context);
        }

        #endregion
        #region Member Methods
        /// <summary>
        /// Clone this instance.
        /// </summary>
        public override object Clone()
        {
            // The copy has no parent or following node; only comments are kept.
            return new GetPulseRateCommandNode(null) { Comments = this.Comments };
        }

        /// <summary>
        /// Emit the ContainerScript.
        /// </summary>
        public override string Emit()
        {
            StringBuilder sb = new StringBuilder();
            
            sb.Append("PulseRate(");
            sb.Append(PULSE_CARD_SLOT);
            sb.Append(",");
            // The rate always lands in i1, overwriting any earlier value there, such as a pulse
            // count.
            sb.Append("i1");
            sb.Append(@");
");
            // The next node, when present, is emitted inline right after this call.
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
            get { return Resources.GetPulseRate; }
        }

        /// <summary>
        /// Value representing ExtendedDescription.
        /// </summary>
        [Browsable(false)]
        public override string ExtendedDescription
        {
            get { return Resources.GetPulseRateExtendedDescription; }
        }

        #endregion
    }
}
