/*
 * Builds a decision node that asks the script to switch a scale to another unit set and branches
 * on the outcome. Emit writes if SetScaleUnits(scale,code) = 1 then, with the units turned into
 * the code 1, 2 or 3. The TrueNode and FalseNode scripts follow in the two branches, or return;
 * for a missing branch. The scale number and the units are the node's only own state; both are
 * serialized by name and reset together to scale 1 and Primary if either cannot be read.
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
    /// SetScaleUnitsCommandNode
    /// </summary>
    [Serializable]
    public class SetScaleUnitsCommandNode : DecisionCommandNode, ISerializable
    {
        #region Member Variables

        /// <summary>
        /// Scale 1 to 3, enforced by ScaleNumber.
        /// </summary>
        private int m_scaleNumber;
        private ScaleUnits m_units;

        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="SetScaleUnitsCommandNode"/> class
        /// </summary>
        /// <param name="parent">Parent.</param>
        public SetScaleUnitsCommandNode(CommandNode parent)
            : base(null, parent)
        {
            LoadDefaults();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SetScaleUnitsCommandNode"/> class
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected SetScaleUnitsCommandNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Both fields are read in one block, so a failure on either key restores both
            // defaults.
            try
            {
                m_scaleNumber = info.GetInt32("m_scaleNumber");
                m_units = (ScaleUnits)info.GetValue("m_units", typeof(ScaleUnits));
            }
            catch (Exception)
            {
                LoadDefaults();
            }
        }

        private void LoadDefaults()
        {
            m_units = ScaleUnits.Primary;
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
            // Keys are looked up by name, so the write order need not match the read order in the
            // constructor.
            info.AddValue("m_units", m_units);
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
            // The copy goes through the setters, so it is range-checked and marked dirty; TrueNode
            // and FalseNode are not assigned.
            return new SetScaleUnitsCommandNode(null) { ScaleNumber = ScaleNumber, Units = Units, Comments = Comments };
        }

        /// <summary>
        /// Emit the ContainerScript.
        /// </summary>
        public override string Emit()
        {
            StringBuilder sb = new StringBuilder();
            
            sb.Append("if SetScaleUnits(");
            sb.Append(m_scaleNumber.ToString(CultureInfo.InvariantCulture));
            sb.Append(",");
            // Units go out as numeric codes, whereas SetScaleTareCommandNode writes the unit name;
            // scale 3 with Secondary gives if SetScaleUnits(3,2) = 1 then.
            switch (m_units)
            {
                case ScaleUnits.Primary:
                // Unlisted unit values share Primary's code 1.
                default:
                    sb.Append("1");
                    break;
                case ScaleUnits.Secondary:
                    sb.Append("2");
                    break;
                case ScaleUnits.Tertiary:
                    sb.Append("3");
                    break;
            }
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
            get { return Resources.ScalesSetUnits; }
        }

        /// <summary>
        /// Number of the scale (1 to 3).
        /// </summary>
        [DefaultValue(1)]
        [LocalizedDescription("SetScaleUnitsCommandNode_ScaleNumber")]
        public int ScaleNumber
        {
            get { return m_scaleNumber; }
            set
            {
                // Values outside 1 to 3 throw before the field changes.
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
        /// Units to set on the scale.
        /// </summary>
        [DefaultValue(ScaleUnits.Primary)]
        [LocalizedDescription("SetScaleUnitsCommandNode_Units")]
        public ScaleUnits Units
        {
            get { return m_units; }
            set
            {
                // There is no check here, and Emit maps unlisted values to 1.
                m_units = value;
                SetDirty();
            }
        }

        /// <summary>
        /// Value representing ExtendedDescription.
        /// </summary>
        [Browsable(false)]
        public override string ExtendedDescription
        {
            get { return Resources.ScalesSetUnitsExtendedDescription; }
        }

        #endregion
    }
}
