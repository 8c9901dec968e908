using System;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.ComponentModel;
using GarriVan.DataStructures;
using System.Globalization;
using GarriVan.Properties;
using System.Security.Permissions;

namespace GarriVan.Commands.Math
{
    /// <summary>
    /// A command node used to add two values and store the result as an integer.
    /// </summary>
    [Serializable]
    public class AddReturnIntCommandNode : DataOutputCommandNode, ISerializable
    {
        // Arguments
        #region Variables
        private DataSourceMath m_dataSourceMathLeft;
        private DataSourceMath m_dataSourceMathRight;
        private string m_operandLeft;
        private string m_operandRight;
        #endregion

        /// <summary>
        /// Constructs a new default AddReturnIntCommandNode instance. 
        /// </summary>
        public AddReturnIntCommandNode(CommandNode parent)
            : base(null, parent)
        {
            // Both sides start as static real constants "0", so a fresh node emits "I1:=0+0;".
            LoadDefaults();
        }

        /// <summary>
        /// Constructs a new AddReturnIntCommandNode instance from SerializationInfo.
        /// </summary>
        /// <param name="info">SerializationInfo used to construct the node</param>
        /// <param name="context">StreamingContext</param>
        protected AddReturnIntCommandNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Attempt to deserialize settings for forward and backward compatibility.
            // Settings not found shouldn't',t stop deserialization, so use loaddefaults.
            try
            {
                // The source keys are "m_dsLeft" and "m_dsRight", not the field names. Renaming
                // them breaks loading of existing files.
                m_dataSourceMathLeft = (DataSourceMath)info.GetValue("m_dsLeft", typeof(DataSourceMath));
                m_dataSourceMathRight = (DataSourceMath)info.GetValue("m_dsRight", typeof(DataSourceMath));
                m_operandLeft = info.GetString("m_operandLeft");
                m_operandRight = info.GetString("m_operandRight");
            }
            catch (Exception)
            {
                // If any one of the four values is missing, all four revert to defaults, so the
                // sides are never left half-restored.
                LoadDefaults();
            }
        }

        private void LoadDefaults()
        {
            m_dataSourceMathLeft = DataSourceMath.StaticReal;
            m_dataSourceMathRight = DataSourceMath.StaticReal;
            m_operandLeft = "0";
            m_operandRight = "0";
        }

        /// <summary>
        /// The attribute precedes the doc comment, so the summary is not attached to the method.
        /// </summary>
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        /// <summary>
        /// Sets the SerializationInfo object with all the data needed to recreate this node.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Add any variables of your own that you need to save here
            info.AddValue("m_dsLeft", m_dataSourceMathLeft);
            info.AddValue("m_dsRight", m_dataSourceMathRight);
            info.AddValue("m_operandLeft", m_operandLeft);
            // These four keys must match the strings read in the deserialization constructor
            // exactly.
            info.AddValue("m_operandRight", m_operandRight);

            // Now also give all inherited classes a chance to store their
            // information.
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Copies the relevant settings stored in this node to a new node.
        /// </summary>
        /// <returns>A valid copy of this node</returns>
        public override object Clone()
        {
            // The initializer runs the setters in order: both sources first, then both operands,
            // so each operand is checked against its copied source. An out-of-range static index
            // stored on the original makes Clone throw.
            return new AddReturnIntCommandNode(null)
            {
                DataSourceLeft = this.DataSourceLeft,
                DataSourceRight = this.DataSourceRight,
                OperandLeft = this.OperandLeft,
                OperandRight = this.OperandRight,
                Comments = this.Comments
            };
        }

        /// <summary>
        /// Emits the Pascal (Delphi) code for this command node.
        /// </summary>
        /// <returns>Pascal (Delphi) code.</returns>
        public override String Emit()
        {
            StringBuilder output = new StringBuilder();
            
            // The sum is always assigned to I1. Because the target is I1, an I1 operand reads the
            // value from before this statement. For a LocalInt left and static 5 on the right this
            // emits "I1:=I1+5;".
            output.Append( "I1:=");
            // left operand
            switch (m_dataSourceMathLeft)
            {
                case DataSourceMath.StoredRealWithStaticIndex:
                    {
                        // The index text is inserted unquoted. The setters keep it an integer from
                        // 1 to 1000 for the static-index sources.
                        output.Append("storedreals[" + m_operandLeft + "]");
                        break;
                    }
                case DataSourceMath.StoredRealWithLocalIndex:
                    {
                        output.Append("storedreals[I1]");
                        break;
                    }
                case DataSourceMath.StoredIntWithStaticIndex:
                    {
                        output.Append("storedintegers[" + m_operandLeft + "]");
                        break;
                    }
                case DataSourceMath.StoredIntWithLocalIndex:
                    {
                        output.Append("storedintegers[I1]");
                        break;
                    }
                case DataSourceMath.LocalReal:
                    {
                        output.Append("R1");
                        break;
                    }
                case DataSourceMath.LocalInt:
                    {
                        output.Append("I1");
                        break;
                    }
                case DataSourceMath.StaticReal:
                // Constants and unknown enum values emit the operand text literally, as it was
                // accepted by invariant-culture double parsing.
                default:
                    {
                        output.Append(m_operandLeft);
                        break;
                    }
            }

            // The right operand's cases each end the statement with ";", so the left side must
            // never add one.
            output.Append("+");

            // right operand
            switch (m_dataSourceMathRight)
            {
                case DataSourceMath.StoredRealWithStaticIndex:
                    {
                        output.Append("storedreals[" + m_operandRight + "];");
                        break;
                    }
                case DataSourceMath.StoredRealWithLocalIndex:
                    {
                        output.Append("storedreals[I1];");
                        break;
                    }
                case DataSourceMath.StoredIntWithStaticIndex:
                    {
                        output.Append("storedintegers[" + m_operandRight + "];");
                        break;
                    }
                case DataSourceMath.StoredIntWithLocalIndex:
                    {
                        output.Append("storedintegers[I1];");
                        break;
                    }
                case DataSourceMath.LocalReal:
                    {
                        output.Append("R1;");
                        break;
                    }
                case DataSourceMath.LocalInt:
                    {
                        output.Append("I1;");
                        break;
                    }
                case DataSourceMath.StaticReal:
                default:
                    {
                        output.Append(m_operandRight + ";");
                        break;
                    }
            }
            // The assignment comes first, then the code of the chain that follows through
            // TrueNode.
            output.Append("\r\n");
            if (TrueNode != null)
            {
                output.Append(((CommandNode)TrueNode).Emit());
            }
            output.Append("\r\n");
            return output.ToString();
        }


        #region Description properties
        /// <summary>
        /// Gets the command name used to present the command in the tree and 
        /// gaol viewer for all supported languages. This field should be unique
        /// as it is also used to identify command nodes.
        /// </summary>
        [Browsable(false)]
        public override string CommandName
        {
            // Names are used to uniquely identify each command type, thus they
            // should be defined in the same order across all language files.
            get
            {
                // The resource text is both the tree label and the command-type identity, so it
                // must stay unique across all language files.
                return Resources.MathAddInteger;
            }
        }
        #endregion


        /// <summary>
        /// Gets or sets the left hand side data source.
        /// </summary>
        [DefaultValue(DataSourceMath.StaticReal)]
        [LocalizedDescription("AddReturnIntCommandNode_DataSourceLeft")]
        public DataSourceMath DataSourceLeft
        {
            get
            {
                return m_dataSourceMathLeft;
            }
            set
            {
                // The left operand is forced into 1 to 1000 only when switching into a
                // static-index source. A move between the two static-index sources keeps the
                // existing index.
                if ((m_dataSourceMathLeft != DataSourceMath.StoredIntWithStaticIndex) && (m_dataSourceMathLeft != DataSourceMath.StoredRealWithStaticIndex))
                {
                    if ((value == DataSourceMath.StoredIntWithStaticIndex) || (value == DataSourceMath.StoredRealWithStaticIndex))
                    {
                        int ParsedStaticIndex;
                        if (int.TryParse(m_operandLeft, out ParsedStaticIndex))
                        {
                            // A constant operand like "0" or "-3" cannot serve as an array index,
                            // so it is reset to the first element, 1.
                            if ((ParsedStaticIndex <= 0) || (ParsedStaticIndex > 1000))
                            {
                                m_operandLeft = "1";
                            }
                        }
                        else
                        {
                            m_operandLeft = "1";
                        }
                    }
                }

                m_dataSourceMathLeft = value;
                SetDirty();
            }
        }

        /// <summary>
        /// Gets or sets the right hand side data source.
        /// </summary>
        [DefaultValue(DataSourceMath.StaticReal)]
        [LocalizedDescription("AddReturnIntCommandNode_DataSourceRight")]
        public DataSourceMath DataSourceRight
        {
            get
            {
                return m_dataSourceMathRight;
            }
            set
            {
                // The same rule applies to the right operand: it is checked only when entering a
                // static-index source from another source.
                if ((m_dataSourceMathRight != DataSourceMath.StoredIntWithStaticIndex) && (m_dataSourceMathRight != DataSourceMath.StoredRealWithStaticIndex))
                {
                    if ((value == DataSourceMath.StoredIntWithStaticIndex) || (value == DataSourceMath.StoredRealWithStaticIndex))
                    {
                        int ParsedStaticIndex;
                        if (int.TryParse(m_operandRight, out ParsedStaticIndex))
                        {
                            if ((ParsedStaticIndex <= 0) || (ParsedStaticIndex > 1000))
                            {
                                m_operandRight = "1";
                            }
                        }
                        else
                        {
                            m_operandRight = "1";
                        }
                    }
                }

                m_dataSourceMathRight = value;
                SetDirty();
            }
        }

        /// <summary>
        /// Gets or sets the left hand side operand.
        /// </summary>
        [DefaultValue("0")]
        [LocalizedDescription("AddReturnIntCommandNode_OperandLeft")]
        public string OperandLeft
        {
            get
            {
                return m_operandLeft;
            }
            set
            {
                // See if the value entered is a valid number.
                Double CompareValue;
                // Null, empty or non-numeric text throws, and the stored operand stays unchanged.
                if (Double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out CompareValue) == true
                    && !Double.IsInfinity(CompareValue) && !Double.IsNaN(CompareValue))
                {
                    if ((m_dataSourceMathLeft == DataSourceMath.StoredIntWithStaticIndex) || (m_dataSourceMathLeft == DataSourceMath.StoredRealWithStaticIndex))
                    {
                        int ParsedStaticIndex;
                        // "3.0" parses as a double but not as an int, so an index source rejects
                        // it with the data-source-specific error.
                        if (int.TryParse(value, out ParsedStaticIndex) == true)
                        {
                            if (ParsedStaticIndex <= 0)
                            {
                                throw new ArgumentOutOfRangeException(Resources.PropertyError_ValueGreaterThanZeroDataSource);
                            }
                            else if (ParsedStaticIndex > 1000)
                            {
                                throw new ArgumentOutOfRangeException(String.Format(Resources.PropertyError_ValueTooLargeDataSource, 1000));
                            }
                            // The index is stored in canonical invariant form, for example "007"
                            // becomes "7", before it is emitted into the script.
                            m_operandLeft = ParsedStaticIndex.ToString(CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            throw new ArgumentException(Resources.PropertyError_InvalidValueDataSource);
                        }
                    }
                    else
                    {
                        // Just store the number.
                        m_operandLeft = value;
                    }
                    SetDirty();
                }
                else
                {
                    throw new ArgumentException(Resources.PropertyError_InvalidNumber);
                }
            }
        }

        /// <summary>
        /// Gets or sets the right hand side operand.
        /// </summary>
        [DefaultValue("0")]
        [LocalizedDescription("AddReturnIntCommandNode_OperandRight")]
        public string OperandRight
        {
            get
            {
                return m_operandRight;
            }
            set
            {
                // See if the value entered is a valid number.
                Double CompareValue;
                // The right operand goes through the same validation as the left: it must be a
                // number, and for index sources an integer from 1 to 1000.
                if (Double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out CompareValue) == true
                    && !Double.IsInfinity(CompareValue) && !Double.IsNaN(CompareValue))
                {
                    if ((m_dataSourceMathRight == DataSourceMath.StoredIntWithStaticIndex) || (m_dataSourceMathRight == DataSourceMath.StoredRealWithStaticIndex))
                    {
                        int ParsedStaticIndex;
                        if (int.TryParse(value, out ParsedStaticIndex) == true)
                        {
                            if (ParsedStaticIndex <= 0)
                            {
                                throw new ArgumentOutOfRangeException(Resources.PropertyError_ValueGreaterThanZeroDataSource);
                            }
                            else if (ParsedStaticIndex > 1000)
                            {
                                throw new ArgumentOutOfRangeException(String.Format(Resources.PropertyError_ValueTooLargeDataSource, 1000));
                            }
                            // The index is stored normalised in invariant form.
                            m_operandRight = ParsedStaticIndex.ToString(CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            throw new ArgumentException(Resources.PropertyError_InvalidValueDataSource);
                        }
                    }
                    else
                    {
                        // Just store the number.
                        m_operandRight = value;
                    }
                    SetDirty();
                }
                else
                {
                    throw new ArgumentException(Resources.PropertyError_InvalidNumber);
                }
            }
        }

        /// <summary>
        /// Gets the extended description used to present advanced help cross all supported languages.
        /// </summary>
        [Browsable(false)]
        public override string ExtendedDescription
        {
            get
            {
                return Resources.MathAddIntegerExtendedDescription;
            }
        }

    }
}
