/*
 * Models a conditional step that sets a scale accumulator and emits it as RL text. The node keeps
 * a scale number, units, a float value and a data source, and the data source decides what the
 * value means: a literal, unused when r1 or storedreals[i1] is emitted, or a one-based index into
 * storedreals. The Value and DataSource setters keep the value a whole index between 1 and
 * Generator.NUMBER_OF_REALS whenever the source is StoredWithStaticIndex. Emit builds the SetAccum
 * call, tests it against SysOK, and nests the true and false child nodes, writing return; where a
 * branch is missing.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;

using GarriVan.Commands;
using GarriVan.DataStructures;
using GarriVan.Properties;

namespace GarriVan.Commands.Scale
{
    /// <summary>
    /// Represents the SetAccumulatorValue command
    /// </summary>
    [Serializable]
    public class SetAccumulatorValueCommandNode : DecisionCommandNode, ISerializable
    {
        #region Member Variables
        private int m_scaleNumber;
        private ScaleUnits m_units;
        /// <summary>
        /// Holds either a literal amount or, for StoredWithStaticIndex, a truncated index stored as
        /// a float.
        /// </summary>
        private float m_value;
        /// <summary>
        /// Read by Emit to choose the argument text and by the Value setter to decide whether index
        /// limits apply.
        /// </summary>
        private DataSource m_dataSource;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public SetAccumulatorValueCommandNode(CommandNode parent)
            :
            base(null, parent)
        {
            LoadDefaults();
        }
            #endregion

        #region Serialization
        /// <summary>
        /// Deserialization constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected SetAccumulatorValueCommandNode(SerializationInfo info, StreamingContext context)
            :
            base(info, context)
        {
            // Any failed read sends every field back to its default, including ones already
            // restored, so the node is never left partly deserialized.
            try
            {
                m_scaleNumber = info.GetInt32("m_scaleNumber");
                m_units =
                    (ScaleUnits)info.GetValue("m_units", typeof(ScaleUnits));
                m_value = info.GetSingle("m_value");	// Changed from GetDouble() for version 1.1
                m_dataSource = (DataSource) info.GetValue("m_dataSource", typeof(DataSource));
            }
            catch (Exception)
            {
                LoadDefaults();
            }
        }

        /// <summary>
        /// Load default values for each member variable. Called by both the default constructor as well
        /// as to set data if there is an error in deserialization
        /// </summary>
        private void LoadDefaults()
        {
            m_scaleNumber = 1;
            m_units = ScaleUnits.Primary;
            m_value = 0;
            m_dataSource = DataSource.Static;
        }

        // Helper used by Emit()
        private static string GetUnitsStringFromScaleUnits(ScaleUnits scaleUnits)
        {
            // Any units value other than Secondary or Tertiary, Primary included, gives Primary.
            switch (scaleUnits)
            {
                case ScaleUnits.Secondary:
                    return "Secondary";

                case ScaleUnits.Tertiary:
                    return "Tertiary";

                default:
                    return "Primary";
            }
        }

        /// <summary>
        /// Serialize this object.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Keys must match the deserialization constructor exactly; base data is added after
            // this node's own fields.
            info.AddValue("m_scaleNumber", m_scaleNumber);
            info.AddValue("m_units", m_units);
            info.AddValue("m_value", m_value);
            info.AddValue("m_dataSource", m_dataSource);

            base.GetObjectData(info, context);
        }
        #endregion

        #region ICloneable
        /// <summary>
        /// Implements ICloneable.Clone
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // Value is copied before DataSource while the new node still has the Static default,
            // so no index check runs on it; setting DataSource afterwards applies the truncation
            // and clamping if the source is StoredWithStaticIndex.
            SetAccumulatorValueCommandNode newNode =
                new SetAccumulatorValueCommandNode(null);
            newNode.ScaleNumber = this.ScaleNumber;
            newNode.Units = this.Units;
            newNode.Value = this.Value;
            newNode.DataSource = this.DataSource;
            newNode.Comments = this.Comments; // Added for version 1.1

            return newNode;
        }
        #endregion

        #region Emit
        /// <summary>
        /// Emits the RL code for this command
        /// </summary>
        /// <returns>RL code as a string</returns>
        public override string Emit()
        {
            StringBuilder buffer = new StringBuilder();

            string valueStr;
            // Static writes the literal, e.g. 12.5 on scale 1 in Primary gives if
            // SetAccum(1,Primary,12.5) = SysOK then; Local uses r1 and StoredWithLocalIndex uses
            // storedreals[i1], both ignoring m_value.
            switch (m_dataSource)
            {
                case DataSource.Static:
                    valueStr = m_value.ToString(CultureInfo.InvariantCulture);
                    break;

                case DataSource.Local:
                    valueStr = "r1";
                    break;

                case DataSource.StoredWithStaticIndex:
                    // With index 4 this yields storedreals[4]; the setters keep m_value whole for
                    // this source.
                    valueStr = "storedreals[" + m_value + "]";
                    break;

                case DataSource.StoredWithLocalIndex:
                    valueStr = "storedreals[i1]";
                    break;

                default:
                    valueStr = "";
                    break;
            }

            // Unlike the other scale nodes, success here is tested against SysOK rather than 1.
            buffer.Append("if SetAccum(")
                  .Append(m_scaleNumber.ToString(CultureInfo.InvariantCulture))
                  .Append(",")
                  .Append(GetUnitsStringFromScaleUnits(m_units))
                  .Append(",")
                  .Append(valueStr)
                  .Append(") = SysOK then\r\n");

            // Child nodes emit recursively; a missing branch becomes return;.
            if (this.TrueNode != null)
            {
                buffer.Append(((CommandNode)this.TrueNode).Emit());
            }
            else
            {
                buffer.Append("return;\r\n");
            }

            buffer.Append("else\r\n");

            if (this.FalseNode != null)
            {
                buffer.Append(((CommandNode)this.FalseNode).Emit());
            }
            else
            {
                buffer.Append("return;\r\n");
            }

            buffer.Append("end if;\r\n\r\n");

            return buffer.ToString();
        }
        #endregion

        #region CommandNode Implementation
        /// <summary>
        /// Gets the command name.
        /// </summary>
        [Browsable(false)]
        public override string CommandName
        {
            get
            {
                return Resources.ScalesSetAccumulatorValue;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the scale number.
        /// </summary>
        [DefaultValue(1)]
        [LocalizedDescription("ScalesSetAccumulatorValue_ScaleNumber")]
        public int ScaleNumber
        {
            get
            {
                return m_scaleNumber;
            }

            set
            {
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
        /// Gets or sets the Scale Units.
        /// </summary>
        [DefaultValue(ScaleUnits.Primary)]
        [LocalizedDescription("ScalesSetAccumulatorValue_Units")]
        public ScaleUnits Units
        {
            get
            {
                return m_units;
            }

            set
            {
                m_units = value;
                SetDirty();
            }
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        [DefaultValue(0)]
        [LocalizedDescription("ScalesSetAccumulatorValue_Value")]
        public float Value  // Changed from double for version 1.1
        {
            get
            {
                return m_value;
            }

            set
            {
                // Limits apply only while the source is StoredWithStaticIndex; for other sources
                // any float is kept as given.
                if (this.m_dataSource == DataSource.StoredWithStaticIndex)
                {
                    // Checks run on the untruncated value: 2.7 passes and is stored as 2 below,
                    // while a value just above Generator.NUMBER_OF_REALS throws even though
                    // truncation would bring it within range.
                    if (value < 1)
                    {
                        // A stored index must be at least 1; smaller values throw.
                        throw new ArgumentOutOfRangeException(Resources.PropertyError_ValueGreaterThanZeroDataSource);
                    }
                    else if (value > Generator.NUMBER_OF_REALS)
                    {
                        throw new ArgumentOutOfRangeException(string.Format(Resources.PropertyError_ValueTooLargeDataSource, Generator.NUMBER_OF_REALS));
                    }
                    else
                    {
                        this.m_value = (int)value;
                    }
                }
                else
                {
                    this.m_value = value;
                }

                SetDirty();
            }
        }

        /// <summary>
        /// Gets or sets the data source.
        /// </summary>
        [DefaultValue(DataSource.Static)]
        [LocalizedDescription("SetAccumulatorValueCommandNode_DataSource")]
        public DataSource DataSource  
        {
            get
            {
                return m_dataSource;
            }

            set
            {
                // Switching to StoredWithStaticIndex coerces the existing value into a valid index
                // instead of throwing: 3.9 becomes 3, -2 becomes 1, and anything above
                // Generator.NUMBER_OF_REALS becomes that limit. Switching to any other source
                // leaves m_value unchanged.
                if (value == DataSource.StoredWithStaticIndex)
                {
                    this.m_value = (int)this.m_value;
                    if (this.m_value <= 0)
                    {
                        this.m_value = 1;
                    }

                    if (this.m_value > Generator.NUMBER_OF_REALS)
                    {                        
                        this.m_value = Generator.NUMBER_OF_REALS;
                    }
                }

                // The field is set after the coercion; since the Value setter reads m_dataSource,
                // values assigned before this point were not index-checked.
                m_dataSource = value;
                SetDirty();
            }
        }


        /// <summary>
        /// Gets the underlying set accumulator description
        /// </summary>
        [Browsable(false)]
        public override string ExtendedDescription
        {
            get
            {
                return Resources.ScalesSetAccumulatorValueExtendedDescription;
            }
        }
        #endregion
    }
}
