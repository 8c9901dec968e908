/*
 * Builds a decision node that asks the script to zero one scale and branches on the outcome. It
 * emits if ZeroTheScale(n) = 1 then, the TrueNode script, else, the FalseNode script and end if;,
 * with return; standing in for a missing branch. Its only own state is the scale number, which
 * ScaleNumber limits to 1 to 3, which is serialized under m_scaleNumber and which is reset to 1 if
 * it cannot be read.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.Globalization;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Security.Permissions;

using GarriVan.Properties;
using GarriVan.DataStructures;

namespace GarriVan.Commands.Scale
{
    /// <summary>
    /// ZeroScaleCommandNode
    /// </summary>
    [Serializable]
    public class ZeroScaleCommandNode : DecisionCommandNode, ISerializable
    {
        #region Member Variables

        /// <summary>
        /// Scale to zero, which is 1 after construction or after a failed load.
        /// </summary>
        private int m_scaleNumber;

        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ZeroScaleCommandNode"/> class
        /// </summary>
        /// <param name="parent">Parent.</param>
        public ZeroScaleCommandNode(CommandNode parent)
            : base(null, parent)
        {
            LoadDefaults();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ZeroScaleCommandNode"/> class
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected ZeroScaleCommandNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            try
            {
                // The key matches the one written in GetObjectData, and a missing or unreadable
                // value drops to the default below.
                m_scaleNumber = info.GetInt32("m_scaleNumber");
            }
            catch (Exception)
            {
                LoadDefaults();
            }
        }

        private void LoadDefaults()
        {
            m_scaleNumber = 1;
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
            info.AddValue("m_scaleNumber", m_scaleNumber);
            base.GetObjectData(info, context);
        }

        #endregion

        #region Member Methods
        /// <summary>
        /// Clone this instance.
        /// </summary>
        public override object Clone()
        {
            // The copy goes through the ScaleNumber setter, so it is range-checked and marked
            // dirty; TrueNode and FalseNode are not assigned.
            return new ZeroScaleCommandNode(null) { ScaleNumber = ScaleNumber, Comments = Comments };
        }

        /// <summary>
        /// Emit the ContainerScript.
        /// </summary>
        public override string Emit()
        {
            StringBuilder sb = new StringBuilder();
            
            sb.Append("if ZeroTheScale(");
            // Scale 2 gives if ZeroTheScale(2) = 1 then, and the invariant culture keeps the
            // number free of locale formatting.
            sb.Append(m_scaleNumber.ToString(CultureInfo.InvariantCulture));
            sb.Append(@") = 1 then
");
            // The success branch holds the next node's script, or return; when there is none.
            if (TrueNode != null)
            {
                sb.Append(((CommandNode)TrueNode).Emit());
            }
            else
            {
                sb.Append(@"return;
");
            }
            sb.Append(@"else
");
            // The failure branch is built the same way from FalseNode.
            if (FalseNode != null)
            {
                sb.Append(((CommandNode)FalseNode).Emit());
            }
            else
            {
                sb.Append(@"return;
");
            }
            sb.Append(@"end if;
");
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
            get { return Resources.ScalesZeroScale; }
        }

        /// <summary>
        /// Number of the scale (1 to 3).
        /// </summary>
        [DefaultValue(1)]
        [LocalizedDescription("ZeroScaleCommandNode_ScaleNumber")]
        public int ScaleNumber
        {
            get { return m_scaleNumber; }
            set
            {
                // Values outside 1 to 3 throw and keep the current number.
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException(Resources.PropertyError_ScaleNumberLow);
                }
                if (value > 3)
                {
                    throw new ArgumentOutOfRangeException(Resources.PropertyError_ScaleNumberHigh);
                }
                m_scaleNumber = value;
                SetDirty();
            }
        }

        /// <summary>
        /// Value representing ExtendedDescription.
        /// </summary>
        [Browsable(false)]
        public override string ExtendedDescription
        {
            get { return Resources.ScalesZeroScaleExtendedDescription; }
        }

        #endregion
    }
}
