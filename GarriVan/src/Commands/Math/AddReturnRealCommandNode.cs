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
    /// A command node used to add two values and store the result as a real.
    /// </summary>
    [Serializable]
    public class AddReturnRealCommandNode : DataOutputCommandNode, ISerializable
    {
        // Arguments
        #region Variables
        private DataSourceMath m_dataSourceMathLeft;
        private DataSourceMath m_dataSourceMathRight;
        private string m_operandLeft;
        private string m_operandRight;
        #endregion

        /// <summary>
        /// Constructs a new default AddReturnRealCommandNode instance. 
        /// </summary>
        public AddReturnRealCommandNode(CommandNode parent): base(null,parent)
        {
            // Both sides start as static real "0", so a fresh node emits "R1:=0+0;".
            LoadDefaults();
        }

        /// <summary>
        /// The constructor is private, unlike the integer variant's protected one, so a subclass
        /// cannot chain to it for its own deserialization.
        /// </summary>
        private AddReturnRealCommandNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Attempt to deserialize settings for forward and backward compatibility.
            // Settings not found shouldn't',t stop deserialization, so use loaddefaults.
            try
            {
                // The keys match the integer add node's keys, so the stored layout of both nodes
                // is the same.
                m_dataSourceMathLeft = (DataSourceMath)info.GetValue("m_dsLeft", typeof(DataSourceMath));
                m_dataSourceMathRight = (DataSourceMath)info.GetValue("m_dsRight", typeof(DataSourceMath));
                m_operandLeft = info.GetString("m_operandLeft");
                m_operandRight = info.GetString("m_operandRight");
            }
            catch (Exception)
            {
                // A missing or mistyped key resets all four values to the static "0" defaults.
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
            // Sources are copied before operands so each operand setter validates against the
            // right source. An out-of-range static index on the original makes this throw.
            return new AddReturnRealCommandNode(null)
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

            // The sum is always assigned to R1. An R1 operand reads the value from before this
            // statement, so LocalReal plus static 1 emits "R1:=R1+1;".
            output.Append("R1:=");
            // left operand
            switch (m_dataSourceMathLeft)
            {
                case DataSourceMath.StoredRealWithStaticIndex:
                    {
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
                default:
                    {
                        output.Append(m_operandLeft);
                        break;
                    }
            }

            // The statement terminator ";" comes from the right-hand cases, never from the left.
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
                // An unknown right source falls back to emitting the operand text as a constant.
                default:
                    {
                        output.Append(m_operandRight + ";");
                        break;
                    }
            }
            // This statement comes first, then the code of the node chained through TrueNode.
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
                // The resource text is both the display name and the command-type identity.
                return Resources.MathAddReal;
            }
        }
        #endregion


        /// <summary>
        /// Gets or sets the left hand side data source.
        /// </summary>
        [DefaultValue(DataSourceMath.StaticReal)]
        [LocalizedDescription("AddReturnRealCommandNode_DataSourceLeft")]
        public DataSourceMath DataSourceLeft
        {
            get
            {
                return m_dataSourceMathLeft;
            }
            set
            {
                // The left operand is coerced only when entering a static-index source from a
                // non-index one. Values outside 1 to 1000 become "1".
                if ((m_dataSourceMathLeft != DataSourceMath.StoredIntWithStaticIndex) && (m_dataSourceMathLeft != DataSourceMath.StoredRealWithStaticIndex))
                {
                    if ((value == DataSourceMath.StoredIntWithStaticIndex) || (value == DataSourceMath.StoredRealWithStaticIndex))
                    {
                        int ParsedStaticIndex;
                        if (int.TryParse(m_operandLeft, out ParsedStaticIndex))
                        {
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
        [LocalizedDescription("AddReturnRealCommandNode_DataSourceRight")]
        public DataSourceMath DataSourceRight
        {
            get
            {
                return m_dataSourceMathRight;
            }
            set
            {
                // The same entry-only coercion applies to the right operand, and an unparsable
                // constant becomes index 1.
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
        [LocalizedDescription("AddReturnRealCommandNode_OperandLeft")]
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
                // Validation uses the invariant culture, so the same text is valid on every machine
                // and is emitted as typed.
                if (Double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out CompareValue) == true)
                {
                    if ((m_dataSourceMathLeft == DataSourceMath.StoredIntWithStaticIndex) || (m_dataSourceMathLeft == DataSourceMath.StoredRealWithStaticIndex))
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
                            // The index is stored in invariant digits so the emitted array
                            // subscript does not depend on culture.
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
        /// Gets or sets the right hand operand.
        /// </summary>
        [DefaultValue("0")]
        [LocalizedDescription("AddReturnRealCommandNode_OperandRight")]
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
                // The right operand follows the same rules: it must be numeric, and for index
                // sources an integer from 1 to 1000, otherwise it throws.
                if (Double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out CompareValue) == true)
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
                            // The index is stored in canonical invariant form before it is
                            // emitted.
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
                return Resources.MathAddRealExtendedDescription;
            }
        }
    }
}
