/*
 * Builds a decision node that asks the script to set a scale's tare and branches on the result.
 * Emit writes an if SetScaleTare(scale,units,tare) = 1 then ... else ... end if; block, with the
 * TrueNode script in the first branch and the FalseNode script in the second, or return; when a
 * branch is absent. DataSource chooses whether the tare argument is a literal, a local real or a
 * stored-real slot; for StoredWithStaticIndex, m_tareValue holds the slot number as a whole float.
 * The DataSource setter clamps the tare into slot range and the TareValue setter rejects
 * out-of-range slots, so DataSource must be set before TareValue, as Clone does.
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
    /// SetScaleTareCommandNode
    /// </summary>
    [Serializable]
    public class SetScaleTareCommandNode : DecisionCommandNode, ISerializable
    {
        #region Member Variables

        /// <summary>
        /// Scale 1 to 3, enforced by ScaleNumber.
        /// </summary>
        private int m_scaleNumber;
        private ScaleUnits m_units;
        /// <summary>
        /// Either the tare weight itself or, for StoredWithStaticIndex, the stored-real slot kept
        /// as a whole number.
        /// </summary>
        private float m_tareValue;
        private DataSource m_dataSource;

        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="SetScaleTareCommandNode"/> class
        /// </summary>
        /// <param name="parent">Parent.</param>
        public SetScaleTareCommandNode(CommandNode parent)
            : base(null, parent)
        {
            LoadDefaults();
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="SetScaleTareCommandNode"/> class
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected SetScaleTareCommandNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // All four fields are read in one block, so a failure on any key resets all of them to
            // defaults.
            try
            {
                m_scaleNumber = info.GetInt32("m_scaleNumber");
                m_units = (ScaleUnits)info.GetValue("m_units", typeof(ScaleUnits));
                m_tareValue = info.GetSingle("m_tareValue");
                m_dataSource = (DataSource)info.GetValue("m_dataSource", typeof(DataSource));
            }
            catch (Exception)
            {
                LoadDefaults();
            }
        }

        private void LoadDefaults()
        {
            m_scaleNumber = 1;
            m_units = ScaleUnits.Primary;
            m_tareValue = 0;
            m_dataSource = DataSource.Static;
        }

        /// <summary>
        /// Maps units to the bare word used as the second argument, and values outside the three
        /// members fall back to Primary.
        /// </summary>
        private static string GetUnitsStringFromScaleUnits(ScaleUnits scaleUnits)
        {
            switch (scaleUnits)
            {
                case ScaleUnits.Primary:
                    return "Primary";
                case ScaleUnits.Secondary:
                    return "Secondary";
                case ScaleUnits.Tertiary:
                    return "Tertiary";
            }
            return "Primary";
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
            info.AddValue("m_units", m_units);
            info.AddValue("m_tareValue", m_tareValue);
            info.AddValue("m_dataSource", m_dataSource);
            base.GetObjectData(info, context);
        }

        #endregion

        #region Member Methods
        /// <summary>
        /// Clone this instance.
        /// </summary>
        public override object Clone()
        {
            // DataSource is copied before TareValue so the tare is checked against the copied
            // source. With a stored source, the clamp first moves the new node's 0 to 1, and the
            // original slot, already in range, then passes the TareValue check.
            SetScaleTareCommandNode cloned = new SetScaleTareCommandNode(null)
            {
                ScaleNumber = ScaleNumber,
                DataSource = DataSource,
                TareValue = TareValue,
                Units = Units,
                Comments = Comments
            };
            return cloned;
        }

        /// <summary>
        /// Emit the ContainerScript.
        /// </summary>
        public override string Emit()
        {
            StringBuilder sb = new StringBuilder();
            
            sb.Append("if SetScaleTare(");
            // The invariant culture keeps the number free of locale formatting in the script.
            sb.Append(m_scaleNumber.ToString(CultureInfo.InvariantCulture));
            sb.Append(",");
            sb.Append(GetUnitsStringFromScaleUnits(m_units));
            sb.Append(",");
            // Example: scale 2, Secondary and Static 12.5 give if SetScaleTare(2,Secondary,12.5) =
            // 1 then, while StoredWithStaticIndex with 4 puts storedreals[4] in third place.
            switch (m_dataSource)
            {
                case DataSource.Static:
                    // The invariant culture writes a dot as the decimal separator whatever the
                    // machine locale.
                    sb.Append(m_tareValue.ToString(CultureInfo.InvariantCulture));
                    break;
                case DataSource.Local:
                    sb.Append("r1");
                    break;
                case DataSource.StoredWithStaticIndex:
                    // The slot is whole, so the float formats without a fraction, for example 4
                    // rather than 4.0.
                    sb.AppendFormat("storedreals[{0}]", m_tareValue);
                    break;
                case DataSource.StoredWithLocalIndex:
                    sb.Append("storedreals[i1]");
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
            get { return Resources.ScalesSetTare; }
        }

        /// <summary>
        /// Number of the scale (1 to 3).
        /// </summary>
        [DefaultValue(1)]
        [LocalizedDescription("SetScaleTareCommandNode_ScaleNumber")]
        public int ScaleNumber
        {
            get { return m_scaleNumber; }
            set
            {
                // Values outside 1 to 3 throw and leave the current number unchanged.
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
        /// Units of the tare value.
        /// </summary>
        [DefaultValue(ScaleUnits.Primary)]
        [LocalizedDescription("SetScaleTareCommandNode_Units")]
        public ScaleUnits Units
        {
            get { return m_units; }
            // Any ScaleUnits value is accepted, and unlisted ones are emitted as Primary.
            set { m_units = value; SetDirty();}
        }

        /// <summary>
        /// Tare value, or stored index when the data source is stored with a static index.
        /// </summary>
        [DefaultValue(0.0f)]
        [LocalizedDescription("SetScaleTareCommandNode_TareValue")]
        public float TareValue
        {
            get { return m_tareValue; }
            set 
            {
                // For a stored static slot the value must lie from 1 to Generator.NUMBER_OF_REALS
                // and is then truncated, so 3.7 is stored as 3. 0.5 throws, because the check runs
                // before truncation.
                if (m_dataSource == DataSource.StoredWithStaticIndex)
                {
                    if (value < 1)
                    {
                        throw new ArgumentOutOfRangeException(Resources.PropertyError_ValueGreaterThanZeroDataSource);
                    }
                    if (value > Generator.NUMBER_OF_REALS)
                    {
                        throw new ArgumentOutOfRangeException(string.Format(Resources.PropertyError_ValueTooLargeDataSource, Generator.NUMBER_OF_REALS));
                    }
                    m_tareValue = (int)value;
                }
                else
                {
                    // Other sources accept any float, including negatives, without checks.
                    m_tareValue = value;
                }
                SetDirty();
            }
        }

        /// <summary>
        /// Value indicating data source type.
        /// </summary>
        [DefaultValue(DataSource.Static)]
        [LocalizedDescription("SetScaleTareCommandNode_DataSource")]
        public DataSource DataSource
        {
            get { return m_dataSource; }
            set
            {
                // Switching to a stored static slot clamps instead of throwing: 12.5 becomes 12
                // when in range, -3.2 truncates to -3 and becomes 1, and anything above
                // Generator.NUMBER_OF_REALS becomes that maximum.
                if (value == DataSource.StoredWithStaticIndex)
                {
                    m_tareValue = (int)m_tareValue;
                    if (m_tareValue <= 0)
                    {
                        m_tareValue = 1;
                    }
                    if (m_tareValue > Generator.NUMBER_OF_REALS)
                    {
                        m_tareValue = Generator.NUMBER_OF_REALS;
                    }
                }
                // Leaving the stored source keeps the whole-number slot as the literal tare.
                m_dataSource = value;
                SetDirty();
            }
        }

        /// <summary>
        /// Value representing ExtendedDescription.
        /// </summary>
        [Browsable(false)]
        public override string ExtendedDescription
        {
            get { return Resources.ScalesSetTareExtendedDescription; }
        }

        #endregion
    }
}
