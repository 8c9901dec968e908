using System;
using System.Runtime.Serialization;
using System.Text;
using GarriVan.DataStructures;
using GarriVan.Properties;

namespace GarriVan.Commands.Math
{
    /// <summary>
    /// Represents an SquareRoot command
    /// </summary>
    [Serializable]
    public class SqrtCommandNode : DataOutputCommandNode, ISerializable
    {
        /// <summary>
        /// Stores where the operand to operate on will come from
        /// </summary>
        private DataSourceMath m_dataSource;

        /// <summary>
        /// Value of the operand, can be number or stored variable index
        /// </summary>
        private string m_operand;

        /// <summary>
        /// Initializes a new instance of the SqrtCommandNode class.
        /// </summary>
        /// <param name="parent"></param>
        public SqrtCommandNode(CommandNode parent) : base(null, parent)
        {
            // Fresh nodes start as a static real of "0", so Emit always has an operand to write
            // even before the user edits anything.
            LoadDefaults();
        }

        /// <summary>
        /// Initializes a new instance of the SqrtCommandNode class.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        private SqrtCommandNode(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // If any field is missing or fails to read, both fields fall back to defaults
            // together, so a half-read source/operand pair never survives.
            try
            {
                // The key "m_ds" must match GetObjectData; renaming either side makes every saved
                // file load with defaults.
                m_dataSource = (DataSourceMath)info.GetValue("m_ds", typeof(DataSourceMath));
                m_operand = info.GetString("m_operand");
            }
            catch (Exception)
            {
                LoadDefaults();
            }
        }

        /// <summary>
        /// Load default values
        /// </summary>
        private void LoadDefaults()
        {
            m_dataSource = DataSourceMath.StaticReal;
            m_operand = "0";
        }

        #region Serialization

        /// <summary>
        /// GetObjectData
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.
            SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("m_ds", m_dataSource);
            info.AddValue("m_operand", m_operand);
            base.GetObjectData(info, context);
        }

        #endregion

        #region Cloning

        /// <summary>
        /// Implements ICloneable Members
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // DataSource is assigned before Operand, so an index operand is checked against the
            // copied source rather than the default static real.
            return new SqrtCommandNode(null) { DataSource = DataSource, Operand = Operand, Comments = Comments };
        }

        #endregion

        #region Code Generation

        /// <summary>
        /// Emits the PBasic commands corresponding to this node and as specified by the current options.
        /// </summary>
        /// <returns>The PBasic commands corresponding to this node</returns>
        public override string Emit()
        {
            StringBuilder output = new StringBuilder();

            // The result always lands in R1, so any previous value in R1 is overwritten; a
            // LocalReal source reads R1 before the assignment takes effect.
            output.Append("R1:=Sqrt(");
            switch (m_dataSource)
            {
                case DataSourceMath.StoredRealWithStaticIndex:
                    output.Append("storedreals[" + m_operand + "]");
                    break;
                case DataSourceMath.StoredRealWithLocalIndex:
                    // With a local index the stored variable is picked by whatever I1 holds at run
                    // time, and m_operand is ignored.
                    output.Append("storedreals[I1]");
                    break;
                case DataSourceMath.StoredIntWithStaticIndex:
                    output.Append("storedintegers[" + m_operand + "]");
                    break;
                case DataSourceMath.StoredIntWithLocalIndex:
                    output.Append("storedintegers[I1]");
                    break;
                case DataSourceMath.LocalReal:
                    output.Append("R1");
                    break;
                case DataSourceMath.LocalInt:
                    output.Append("I1");
                    break;
                case DataSourceMath.StaticReal:
                // Unknown enum values fall through to the literal operand, so the emitted text is
                // always well formed.
                default:
                    output.Append(m_operand);
                    break;
            }
            output.Append(");");
            
            output.Append("\r\n");

            // The next node's text is emitted inline after this one, so the whole chain comes out
            // as one string in flow order.
            if (TrueNode != null)
                output.Append(((CommandNode)TrueNode).Emit());

            output.Append("\r\n");

            return output.ToString();
        }

        #endregion

        #region Properties

        [System.ComponentModel.Browsable(false)]
        public override string CommandName
        {
            get
            {
                return GarriVan.Properties.Resources.MathSquareRoot;
            }
        }

        /// <summary>
        /// Stores where the operand to operate on will come from
        /// </summary>
        [System.ComponentModel.DefaultValue(DataSourceMath.StaticReal)]
        [LocalizedDescription("SqrtCommandNode_DataSource")]
        public DataSourceMath DataSource
        {
            get
            {
                return m_dataSource;
            }
            set
            {
                // if the new data source type is a static  index (stored int or real)
                if((m_dataSource != DataSourceMath.StoredIntWithStaticIndex) &&
                    (m_dataSource != DataSourceMath.StoredRealWithStaticIndex) &&
                    ((value == DataSourceMath.StoredIntWithStaticIndex) ||
                    (value == DataSourceMath.StoredRealWithStaticIndex)))
                {
                    // make sure the operand is a number.
                    int index;
                    // Switching into a static-index source repairs the operand: a non-integer such
                    // as "2.5" or an index outside 1..1000 becomes "1". Switching between the two
                    // static-index kinds keeps the operand unchanged, since it was already
                    // checked.
                    if (!int.TryParse(m_operand, out index))
                    {
                        // if not, set it to 1
                        m_operand = "1";
                    }
                    else
                    {
                        // if the number is out of range,
                        if ((index <= 0) || (index > 1000))
                        {
                            // set it to 1
                            m_operand = "1";
                        }
                    }
                }

                // The source is assigned after the repair, so the operand is already valid when
                // the node is marked dirty.
                m_dataSource = value;
                
                // source has changed. mark this node dirty
                SetDirty();
            }
        }

        /// <summary>
        /// Value of the operand, can be number or stored variable index
        /// </summary>
        [System.ComponentModel.DefaultValue("0")]
        [LocalizedDescription("SqrtCommandNode_Operand")]
        public string Operand
        {
            get
            {
                return m_operand;
            }
            set
            {
                double temp;

                // make sure the value is a number
                if (double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out temp))
                {
                    // if index type data source
                    if ((m_dataSource == DataSourceMath.StoredIntWithStaticIndex) || (m_dataSource == DataSourceMath.StoredRealWithStaticIndex))
                    {
                        // try to parse as an integer
                        int index;

                        // With a static-index source only whole numbers from 1 to 1000 are
                        // accepted; "3.0" passes the double check but fails here and throws.
                        if (int.TryParse(value, out index))
                        {
                            // make sure value is greater than zero
                            if (index <= 0)
                            {
                                // throw new exception
                                throw new ArgumentOutOfRangeException(Resources.PropertyError_ValueGreaterThanZeroDataSource);
                            }
                            // make sure value is less than or equal to 1000
                            if (index > 1000)
                            {
                                // throw new exception
                                throw new ArgumentOutOfRangeException(string.Format(Resources.PropertyError_ValueTooLargeDataSource, 1000));
                            }

                            // The index is stored in invariant form, so " 7" is saved as "7" and
                            // Emit writes a plain index.
                            m_operand = index.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        }
                        else // not an integer
                        {
                            // throw new exception
                            throw new ArgumentException(Resources.PropertyError_InvalidValueDataSource);
                        }
                    }
                    else // any other type data source
                    {
                        // For other sources the text is kept exactly as typed, so it goes into the
                        // script verbatim.
                        m_operand = value;
                    }
                    
                    // value has changed, mark this node dirty
                    SetDirty();
                }
                else // invalid number.
                {
                    // throw new exception
                    throw new ArgumentException(Resources.PropertyError_InvalidNumber);
                }
            }
        }

        [System.ComponentModel.Browsable(false)]
        public override String ExtendedDescription
        {
            get
            {
                return GarriVan.Properties.Resources.MathSquareRootExtendedDescription;
            }
        }

        #endregion
    }
}
