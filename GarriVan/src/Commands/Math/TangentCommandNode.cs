using System;
using System.Runtime.Serialization;
using System.Text;
using GarriVan.DataStructures;
using GarriVan.Properties;

namespace GarriVan.Commands.Math
{
    /// <summary>
    /// Represents an Tangent command
    /// </summary>
    [Serializable]
    public class TangentCommandNode : DataOutputCommandNode, ISerializable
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
        /// Initializes a new instance of the TangentCommandNode class.
        /// </summary>
        /// <param name="parent"></param>
        public TangentCommandNode(CommandNode parent) : base(null, parent)
        {
            // Defaults give a static real of "0", so a new node emits "R1:=Tan(0);".
            LoadDefaults();
        }

        /// <summary>
        /// Initializes a new instance of the TangentCommandNode class.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected TangentCommandNode(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // If either field fails to read, both are reset to defaults.
            try
            {
                // This key is "m_dataSource", unlike the "m_ds" key used by the square-root node;
                // it must match GetObjectData in this class.
                m_dataSource = (DataSourceMath)info.GetValue("m_dataSource", typeof(DataSourceMath));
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
            info.AddValue("m_dataSource", m_dataSource);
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
            // DataSource is set before Operand so that the operand is checked against the copied
            // source.
            return new TangentCommandNode(null) { DataSource = DataSource, Operand = Operand, Comments = Comments };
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

            // The tangent result overwrites R1; a LocalReal source reads R1 before the assignment.
            output.Append("R1:=Tan(");
            switch (m_dataSource)
            {
                case DataSourceMath.StoredRealWithStaticIndex:
                    output.Append("storedreals[" + m_operand + "]");
                    break;
                case DataSourceMath.StoredRealWithLocalIndex:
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
                default:
                    output.Append(m_operand);
                    break;
            }
            output.Append(");");
            
            output.Append("\r\n");

            // The following node's text is appended inline after this statement.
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
                return GarriVan.Properties.Resources.MathTan;
            }
        }

        /// <summary>
        /// Stores where the operand to operate on will come from
        /// </summary>
        [System.ComponentModel.DefaultValue(DataSourceMath.StaticReal)]
        [LocalizedDescription("TanCommandNode_DataSource")]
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
                    // Entering a static-index source resets a non-integer or out-of-range operand
                    // to "1".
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

                m_dataSource = value;
                
                // source has changed. mark this node dirty
                SetDirty();
            }
        }

        /// <summary>
        /// Value of the operand, can be number or stored variable index
        /// </summary>
        [System.ComponentModel.DefaultValue("0")]
        [LocalizedDescription("TanCommandNode_Operand")]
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

                        // Static-index sources accept only whole numbers from 1 to 1000.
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

                            // The index is stored in invariant form.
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
                        // Other sources keep the text as typed.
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
                return GarriVan.Properties.Resources.MathTanExtendedDescription;
            }
        }

        #endregion
    }
}
