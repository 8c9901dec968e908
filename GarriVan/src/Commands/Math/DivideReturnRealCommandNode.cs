using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;
using GarriVan.Properties;

namespace GarriVan.Commands.Math
{
    /// <summary>
    /// Divides two values and stores the real result in the internal operator register R1.
    /// </summary>
    [Serializable] // Note that the data structure is serializable
    public class DivideReturnRealCommandNode : DataOutputCommandNode, ISerializable
    {
        /// <summary>
        /// Creates a DivideReturnRealCommandNode with the specified parent.
        /// </summary>
        /// <param name="parent">The parent of this CommandNode.</param>
        public DivideReturnRealCommandNode(CommandNode parent)
            : base(null, parent) /* Passing null name initializes this node with the default class name */
        {
            // Every new node starts from the same defaults as a failed load, so a new node and an
            // unreadable saved node look alike.
            LoadDefaults();
        }

        /// <summary>
        /// Deserialization constructor for DivideReturnRealCommandNode. This constructor is called
        /// automatically when the object graph is being reconstructed from its serialized form.
        /// </summary>
        /// <param name="info">Serialization information specified by the framework.</param>
        /// <param name="context">Streaming context specified by the framework.</param>
        private DivideReturnRealCommandNode(SerializationInfo info, StreamingContext context)
            : base(info, context) /* Pass information handling to base class */
        {
            // If any key is missing or a value has the wrong type, all four fields fall back to
            // the defaults, including any that were already read.
            try
            {
                // These key names must stay equal to the ones written in GetObjectData, or saved
                // trees will no longer load and will come back with defaults.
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
        /// Loads the default values of all command properties.
        /// </summary>
        private void LoadDefaults()
        {
            m_dataSourceMathLeft = DataSourceMath.StaticReal;
            m_dataSourceMathRight = DataSourceMath.StaticReal;
            // The right operand defaults to "1" because the OperandRight setter rejects a literal
            // zero divisor.
            m_operandLeft = "0";
            m_operandRight = "1";
        }

        #region Command property variables

        DataSourceMath m_dataSourceMathLeft;
        DataSourceMath m_dataSourceMathRight;
        String m_operandLeft;
        String m_operandRight;

        #endregion

        #region Serialization methods

        /// <summary>
        /// Serialization method that is implicitly called by .NET framework when the object
        /// is about to be serialized.
        /// </summary>
        /// <param name="info">Serialization information specified by the framework.</param>
        /// <param name="context">Streaming context specified by the framework.</param>
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
        {
            // The keys written here are the ones the deserialization constructor reads back.
            info.AddValue("m_dsLeft", m_dataSourceMathLeft);
            info.AddValue("m_dsRight", m_dataSourceMathRight);
            info.AddValue("m_operandLeft", m_operandLeft);
            info.AddValue("m_operandRight", m_operandRight);
            base.GetObjectData(info, context); /* Pass information handling to base class */
        }

        #endregion

        #region IGarriVanCommandNode members

        /// <summary>
        /// Creates a duplicate of this CommandNode and returns it.
        /// </summary>
        public override object Clone()
        {
            /* Create a duplicate CommandNode of the same type */
            DivideReturnRealCommandNode divideReturnRealCommandNode = new DivideReturnRealCommandNode(null);

            /* Copy every data member to the duplicate node */
            divideReturnRealCommandNode.DataSourceLeft = this.DataSourceLeft;
            // The data sources are copied before the operands because the operand setters validate
            // against the current data source. Setting a source also coerces the clone's default
            // operand to "1" when that source uses a static index.
            divideReturnRealCommandNode.DataSourceRight = this.DataSourceRight;
            divideReturnRealCommandNode.OperandLeft = this.OperandLeft;
            // A saved literal zero divisor would make this setter throw, because the operand goes
            // through the same validation as user input.
            divideReturnRealCommandNode.OperandRight = this.OperandRight;
            divideReturnRealCommandNode.Comments = this.Comments;

            /* Return the new CommandNode */
            return divideReturnRealCommandNode;
        }

        /// <summary>
        /// Emits C code for the current node and (optionally) for all children.
        /// </summary>
        /// <remarks>
        /// R1 := storedreals[2]/storedreals[3] would be emitted when DataSourceLeft = StoredRealWithStaticIndex,
        /// OperandLeft = 2, DataSourceRight = StoredRealWithStaticIndex, and OperandRight = 3.
        /// </remarks>
        public override string Emit()
        {
            StringBuilder sb = new StringBuilder();
            // The result always goes to the real register R1. A LocalReal operand therefore reads
            // R1's value from before this assignment.
            sb.Append("R1:=");

            /* Handle the left operand */
            switch (m_dataSourceMathLeft)
            {
                case DataSourceMath.StoredRealWithStaticIndex:
                    sb.Append("storedreals[" + m_operandLeft + "]");
                    break;
                case DataSourceMath.StoredRealWithLocalIndex:
                    // With a local index, the array index comes from the I1 register and the
                    // operand text is ignored.
                    sb.Append("storedreals[I1]");
                    break;
                case DataSourceMath.StoredIntWithStaticIndex:
                    // Integers are multiplied by 1.0 so the division is real. For example,
                    // storedintegers[7]=7 and storedintegers[2]=2 give 3.5, not 3.
                    sb.Append("(storedintegers[" + m_operandLeft + "]*1.0)");
                    break;
                case DataSourceMath.StoredIntWithLocalIndex:
                    sb.Append("(storedintegers[I1]*1.0)");
                    break;
                case DataSourceMath.LocalReal:
                    sb.Append("R1");
                    break;
                case DataSourceMath.LocalInt:
                    sb.Append("(I1*1.0)");
                    break;
                default: // StaticReal
                    // A literal is emitted exactly as it was typed, because the setter stores it
                    // without normalizing it.
                    sb.Append(m_operandLeft);
                    break;
            }

            sb.Append("/");

            /* Handle the right operand */
            switch (m_dataSourceMathRight)
            {
                case DataSourceMath.StoredRealWithStaticIndex:
                    // The statement's closing semicolon is added by each right-operand branch, so
                    // every new branch must add it too.
                    sb.Append("storedreals[" + m_operandRight + "];");
                    break;
                case DataSourceMath.StoredRealWithLocalIndex:
                    sb.Append("storedreals[I1];");
                    break;
                case DataSourceMath.StoredIntWithStaticIndex:
                    sb.Append("(storedintegers[" + m_operandRight + "]*1.0);");
                    break;
                case DataSourceMath.StoredIntWithLocalIndex:
                    sb.Append("(storedintegers[I1]*1.0);");
                    break;
                case DataSourceMath.LocalReal:
                    sb.Append("R1;");
                    break;
                case DataSourceMath.LocalInt:
                    sb.Append("(I1*1.0);");
                    break;
                default: // StaticReal
                    sb.Append(m_operandRight + ";");
                    break;
            }

            // This line break ends the node's own statement. The one below follows any child
            // output.
            sb.Append("\r\n");

            /* Recursively call all child nodes when present */
            if (TrueNode != null)
                sb.Append(((CommandNode)TrueNode).Emit());

            sb.Append("\r\n");

            return sb.ToString();
        }

        #endregion

        #region IGarriVanDataOutputNode members

        /// <summary>
        /// Gets the name of the command.
        /// </summary>
        [Browsable(false)]
        public override string CommandName
        {
            // This name comes from the localized resources.
            get { return Resources.MathDivideReal; }
        }

        #endregion

        #region Properties


        /// <summary>
        /// Gets or sets whether the left operand specified for this command should be interpreted as a literal constant,
        /// or as an element at the specified index of the real or int data store arrays.
        /// </summary>
        [LocalizedDescription("DivideReturnRealCommandNode_DataSourceLeft")]
        [DefaultValue(DataSourceMath.StaticReal)]
        public DataSourceMath DataSourceLeft
        {
            get { return m_dataSourceMathLeft; }
            set
            {
                // validate the existing operand if the type is changing to *WithStaticIndex
                if (m_dataSourceMathLeft != DataSourceMath.StoredIntWithStaticIndex && m_dataSourceMathLeft != DataSourceMath.StoredRealWithStaticIndex)
                {
                    // was not a *WithStaticIndex value
                    if (value == DataSourceMath.StoredIntWithStaticIndex || value == DataSourceMath.StoredRealWithStaticIndex)
                    {
                        // it is changing to a *WithStaticIndex, so validate the existing value to make sure it is
                        // in range.
                        int storedRealOrIntIndex;
                        if (Int32.TryParse(m_operandLeft, out storedRealOrIntIndex))
                        {
                            // Only the range 1..1000 is kept. For example, "0", "1001" and "2.5"
                            // all become "1".
                            if (storedRealOrIntIndex <= 0 ||
                                storedRealOrIntIndex > 1000)
                            {
                                // out of range, fix it
                                m_operandLeft = "1"; /* Must be >= 1 & <=1000 */
                            }
                        }
                        else
                        {
                            m_operandLeft = "1";
                        }
                    }
                }
                // just assign the value, in-range or not (actually, in a perfect world we would validate in all cases but
                // that could prevent legitimate use cases so we'll just allow it.)
                m_dataSourceMathLeft = value;
                // The source is assigned even when the operand was not changed, so a LocalIndex or
                // literal source accepts any operand already stored.
                SetDirty();
            }
        }

        /// <summary>
        /// Gets or sets whether the right operand specified for this command should be interpreted as a literal constant,
        /// or as an element at the specified index of the real or int data store arrays.
        /// </summary>
        [LocalizedDescription("DivideReturnRealCommandNode_DataSourceRight")]
        [DefaultValue(DataSourceMath.StaticReal)]
        public DataSourceMath DataSourceRight
        {
            get { return m_dataSourceMathRight; }
            set
            {
                /* validate the existing operand if the type is changing to *WithStaticIndex */
                if (m_dataSourceMathRight != DataSourceMath.StoredIntWithStaticIndex && m_dataSourceMathRight != DataSourceMath.StoredRealWithStaticIndex)
                {
                    /* was not a *WithStaticIndex value */
                    if (value == DataSourceMath.StoredIntWithStaticIndex || value == DataSourceMath.StoredRealWithStaticIndex)
                    {
                        /* It is changing to a *WithStaticIndex, so validate the existing value to make sure it is
                         * in range. */
                        int storedRealOrIntIndex;
                        if (Int32.TryParse(m_operandRight, out storedRealOrIntIndex))
                        {
                            if (storedRealOrIntIndex <= 0 ||
                                storedRealOrIntIndex > 1000)
                            {
                                /* Out of range, fix it */
                                m_operandRight = "1"; /* Must be >= 1 & <=1000 */
                            }
                        }
                        else
                        {
                            m_operandRight = "1";
                        }
                    }
                }
                /* Just assign the value, in-range or not (actually, in a perfect world we would validate in all cases but
				 * that could prevent legitimate use cases so we'll just allow it.) */
                m_dataSourceMathRight = value;
                SetDirty();
            }
        }

        /// <summary>
        /// Gets or sets the left operand of the DivideReturnReal command.
        /// </summary>
        [LocalizedDescription("DivideReturnRealCommandNode_OperandLeft")]
        [DefaultValue("1")]
        public String OperandLeft
        {
            get { return m_operandLeft; }
            set
            {
                /* Make sure it is parses as a number */
                double value_as_double;
                // A value must first parse as a number. A value such as "1e3" passes this check
                // but then fails the integer parse below when a static index is used.
                if (Double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out value_as_double))
                {
                    /* If the data source is a *WithStaticIndex then the value has limits */
                    if (m_dataSourceMathLeft == DataSourceMath.StoredIntWithStaticIndex || m_dataSourceMathLeft == DataSourceMath.StoredRealWithStaticIndex)
                    {
                        /* Range validation for Array Index */
                        int new_value_as_int;
                        if (Int32.TryParse(value, out new_value_as_int))
                        {
                            if (new_value_as_int <= 0)
                            {
                                throw new ArgumentOutOfRangeException(Resources.PropertyError_ValueGreaterThanZeroDataSource);
                            }
                            else if (new_value_as_int > 1000)
                            {
                                throw new ArgumentOutOfRangeException(string.Format(CultureInfo.CurrentCulture, Resources.PropertyError_ValueTooLargeDataSource, 1000));
                            }
                            else
                            {
                                // The index is stored in its integer form, so "007" is stored as
                                // "7".
                                m_operandLeft = new_value_as_int.ToString(CultureInfo.InvariantCulture); // normalize it
                            }
                        }
                        else
                        {
                            throw new ArgumentException(Resources.PropertyError_InvalidValueDataSource);
                        }
                    }
                    else
                    {
                        m_operandLeft = value;
                    }
                    // Every rejected value throws before this line, so the field and the dirty
                    // flag stay unchanged.
                    SetDirty();
                }
                else
                {
                    throw new ArgumentException(Resources.PropertyError_InvalidNumber);
                }
            }
        }

        /// <summary>
        /// Gets or sets the right operand of the DivideReturnReal command.
        /// </summary>
        [LocalizedDescription("DivideReturnRealCommandNode_OperandRight")]
        [DefaultValue("1")]
        public String OperandRight
        {
            get { return m_operandRight; }
            set
            {
                /* Make sure it is parses as a number */
                double value_as_double;
                if (Double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out value_as_double))
                {
                    // The left and right setters differ only in this branch. Only the divisor gets
                    // a zero check.
                    if (m_dataSourceMathRight == DataSourceMath.StoredIntWithStaticIndex || m_dataSourceMathRight == DataSourceMath.StoredRealWithStaticIndex)
                    {
                        /* If the data source is a *WithStaticIndex then the value has limits */
                        int new_value_as_int;
                        if (Int32.TryParse(value, out new_value_as_int))
                        {
                            if (new_value_as_int <= 0)
                            {
                                throw new ArgumentOutOfRangeException(Resources.PropertyError_ValueGreaterThanZeroDataSource);
                            }
                            else if (new_value_as_int > 1000)
                            {
                                throw new ArgumentOutOfRangeException(string.Format(CultureInfo.CurrentCulture, Resources.PropertyError_ValueTooLargeDataSource, 1000));
                            }
                            else
                            {
                                m_operandRight = new_value_as_int.ToString(CultureInfo.InvariantCulture); /* Normalize it */
                            }
                        }
                        else
                        {
                            throw new ArgumentException(Resources.PropertyError_InvalidValueDataSource);
                        }
                    }
                    else
                    {
                        /* Stored op must not be zero */
                        /* (actually we don't know, it is just handled as a literal) */
                        if (value_as_double == 0.0)
                        {
                            throw new ArgumentException(Resources.PropertyError_InvalidZeroValue);
                        }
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
        /// A long description of this CommandNode class and its layout and usage.
        /// </summary>
        [Browsable(false)]
        public override String ExtendedDescription
        {
            get { return Resources.MathDivideRealExtendedDescription; }
        }

        #endregion
    }
}
