using System;
using System.Runtime.Serialization;
using System.Text;
using GarriVan.DataStructures;
using GarriVan.Properties;

namespace GarriVan.Commands.Math
{
    /// <summary>
    /// Represents an Subtraction command
    /// </summary>
    [Serializable]
    public class SubReturnRealCommandNode : DataOutputCommandNode, ISerializable
    {
        /// <summary>
        /// Stores where the left operand to operate on will come from
        /// </summary>
        private DataSourceMath m_dataSourceMathLeft;

        /// <summary>
        /// Stores where the right operand to operate on will come from
        /// </summary>
        private DataSourceMath m_dataSourceMathRight;
        
        /// <summary>
        /// Value of left operand, can be number, stored variable value, or register value
        /// </summary>
        private string m_operandLeft;

        /// <summary>
        /// value of right operand, can be number, stored variable value, or register value
        /// </summary>
        private string m_operandRight;

        /// <summary>
        /// Initializes a new instance of the <see cref="SubReturnRealCommandNode"/> class.
        /// </summary>
        /// <param name="parent">The parent node of this node.  Although this node is serializable, the parent is not serialized to avoid circular references.  So all nodes are initially created without parents, and the parents are set later to allow the entire structure to be reassembled.</param>
        public SubReturnRealCommandNode(CommandNode parent)
            : base(null, parent)
        {
            // Defaults are two static reals of "0", so a new node emits "R1:=0-0;".
            LoadDefaults();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SubReturnRealCommandNode"/> class.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        private SubReturnRealCommandNode(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Any missing key resets all four fields together.
            try
            {
                m_dataSourceMathLeft = (DataSourceMath)info.GetValue("m_dsLeft", typeof(DataSourceMath));
                m_dataSourceMathRight = (DataSourceMath)info.GetValue("m_dsRight", typeof(DataSourceMath));
                m_operandLeft = info.GetString("m_operandLeft");
                m_operandRight = info.GetString("m_operandRight");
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
            m_dataSourceMathLeft = DataSourceMath.StaticReal;
            m_dataSourceMathRight = DataSourceMath.StaticReal;
            m_operandLeft = "0";
            m_operandRight = "0";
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
            info.AddValue("m_dsLeft", m_dataSourceMathLeft);
            info.AddValue("m_dsRight", m_dataSourceMathRight);
            info.AddValue("m_operandLeft", m_operandLeft);
            info.AddValue("m_operandRight", m_operandRight);
            base.GetObjectData(info, context);
        }

        #endregion

        #region Cloning

        /// <summary>
        /// Implements the ICloneable interface
        /// </summary>  
        public override object Clone()
        {
            // Sources are copied before operands so that the operand setters validate against the
            // copied sources.
            return new SubReturnRealCommandNode(null) { DataSourceLeft = DataSourceLeft, DataSourceRight = DataSourceRight, OperandLeft = OperandLeft, OperandRight = OperandRight, Comments = Comments };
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

            // The result goes to R1. A LocalReal operand reads R1 before the assignment, and
            // local-index operands use I1 as it stands at run time.
            output.Append("R1:=");
            switch (m_dataSourceMathLeft)
            {
                case DataSourceMath.StoredRealWithStaticIndex:
                    output.Append("storedreals[" + m_operandLeft + "]");
                    break;
                case DataSourceMath.StoredRealWithLocalIndex:
                    output.Append("storedreals[I1]");
                    break;
                case DataSourceMath.StoredIntWithStaticIndex:
                    output.Append("storedintegers[" + m_operandLeft + "]");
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
                    output.Append(m_operandLeft);
                    break;
            }
            // Each right-hand branch supplies its own trailing semicolon.
            output.Append("-");
            switch (m_dataSourceMathRight)
            {
                case DataSourceMath.StoredRealWithStaticIndex:
                    output.Append("storedreals[" + m_operandRight + "];");
                    break;
                case DataSourceMath.StoredRealWithLocalIndex:
                    output.Append("storedreals[I1];");
                    break;
                case DataSourceMath.StoredIntWithStaticIndex:
                    output.Append("storedintegers[" + m_operandRight + "];");
                    break;
                case DataSourceMath.StoredIntWithLocalIndex:
                    output.Append("storedintegers[I1];");
                    break;
                case DataSourceMath.LocalReal:
                    output.Append("R1;");
                    break;
                case DataSourceMath.LocalInt:
                    output.Append("I1;");
                    break;
                case DataSourceMath.StaticReal:
                default:
                    output.Append(m_operandRight + ";");
                    break;
            }
            
            output.Append("\r\n");

            // The next node's text is appended inline after this statement.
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
                return GarriVan.Properties.Resources.MathSubtractReal;
            }
        }

        /// <summary>
        /// Stores where the left operand to operate on will come from
        /// </summary>
        [System.ComponentModel.DefaultValue(DataSourceMath.StaticReal)]
        [LocalizedDescription("SubtractReturnRealCommandNode_DataSourceLeft")]
        public DataSourceMath DataSourceLeft
        {
            get
            {
                return m_dataSourceMathLeft;
            }
            set
            {
                // if the new data source type is a static  index (stored int or real)
                if((m_dataSourceMathLeft != DataSourceMath.StoredIntWithStaticIndex) &&
                    (m_dataSourceMathLeft != DataSourceMath.StoredRealWithStaticIndex) &&
                    ((value == DataSourceMath.StoredIntWithStaticIndex) ||
                    (value == DataSourceMath.StoredRealWithStaticIndex)))
                {
                    // make sure the operand is a number.
                    int index;
                    // Entering a static-index source resets a non-integer or out-of-range left
                    // operand to "1".
                    if (!int.TryParse(m_operandLeft, out index))
                    {
                        // if not, set it to 1
                        m_operandLeft = "1";
                    }
                    else
                    {
                        // if the number is out of range,
                        if ((index <= 0) || (index > 1000))
                        {
                            // set it to 1
                            m_operandLeft = "1";
                        }
                    }
                }

                // The source is assigned after the repair.
                m_dataSourceMathLeft = value;
                
                // source has changed. mark this node dirty
                SetDirty();
            }
        }

        /// <summary>
        /// Stores where the right operand to operate on will come from
        /// </summary>
        [System.ComponentModel.DefaultValue(DataSourceMath.StaticReal)]
        [LocalizedDescription("SubtractReturnRealCommandNode_DataSourceRight")]
        public DataSourceMath DataSourceRight
        {
            get
            {
                return m_dataSourceMathRight;
            }
            set
            {
                // if the new data source type is a static  index (stored int or real)
                if((m_dataSourceMathRight != DataSourceMath.StoredIntWithStaticIndex) &&
                    (m_dataSourceMathRight != DataSourceMath.StoredRealWithStaticIndex) &&
                    ((value == DataSourceMath.StoredIntWithStaticIndex) ||
                    (value == DataSourceMath.StoredRealWithStaticIndex)))
                {
                    // make sure the operand is a number.
                    int index;
                    // Entering a static-index source resets a non-integer or out-of-range right
                    // operand to "1".
                    if (!int.TryParse(m_operandRight, out index))
                    {
                        // if not, set it to 1
                        m_operandRight = "1";
                    }
                    else
                    {
                        // if the number is out of range,
                        if ((index <= 0) || (index > 1000))
                        {
                            // set it to 1
                            m_operandRight = "1";
                        }
                    }
                }

                // The source is assigned after the repair.
                m_dataSourceMathRight = value;
                
                // source has changed. mark this node dirty
                SetDirty();
            }
        }

        /// <summary>
        /// Value of left operand, can be number, stored variable value, or register value
        /// </summary>
        [System.ComponentModel.DefaultValue("0")]
        [LocalizedDescription("SubtractReturnRealCommandNode_OperandLeft")]
        public string OperandLeft
        {
            get
            {
                return m_operandLeft;
            }
            set
            {
                double temp;

                // make sure the value is a number
                if (double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out temp))
                {
                    // if index type data source
                    if ((m_dataSourceMathLeft == DataSourceMath.StoredIntWithStaticIndex) || (m_dataSourceMathLeft == DataSourceMath.StoredRealWithStaticIndex))
                    {
                        // try to parse as an integer
                        int index;

                        // Static-index left operands must be whole numbers from 1 to 1000.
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
                            m_operandLeft = index.ToString(System.Globalization.CultureInfo.InvariantCulture);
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
                        m_operandLeft = value;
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

        /// <summary>
        /// value of right operand, can be number, stored variable value, or register value
        /// </summary>
        [System.ComponentModel.DefaultValue("0")]
        [LocalizedDescription("SubtractReturnRealCommandNode_OperandRight")]
        public string OperandRight
        {
            get
            {
                return m_operandRight;
            }
            set
            {
                double temp;

                // make sure the value is a number
                if (double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out temp))
                {
                    // if index type data source
                    if ((m_dataSourceMathRight == DataSourceMath.StoredIntWithStaticIndex) || (m_dataSourceMathRight == DataSourceMath.StoredRealWithStaticIndex))
                    {
                        // try to parse as an integer
                        int index;

                        // Static-index right operands must be whole numbers from 1 to 1000.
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
                            m_operandRight = index.ToString(System.Globalization.CultureInfo.InvariantCulture);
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
                        m_operandRight = value;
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
                return GarriVan.Properties.Resources.MathSubtractRealExtendedDescription;
            }
        }

        #endregion
    }
}
