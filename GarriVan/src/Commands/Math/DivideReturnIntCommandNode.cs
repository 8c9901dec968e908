/*
 * Represents a division step whose result goes into the integer register I1, with a dividend and a
 * divisor that each have their own source kind and operand string. The two sides are handled
 * independently. Each DataSource setter coerces only its own operand when switching to a
 * static-index source, and each Operand setter validates against its own source. The right-hand
 * setter also refuses a zero literal divisor. The constructors, GetObjectData and Clone move all
 * four fields together. Emit writes I1:=left/right; followed by the TrueNode's output, so linked
 * nodes render in order.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;
using System.Text;
using GarriVan.Properties;

namespace GarriVan.Commands.Math
{
    /// <summary>
    /// The integer DIVIDE command node.
    /// </summary>
    [Serializable]
    public class DivideReturnIntCommandNode : DataOutputCommandNode, ISerializable
    {
        #region Class Data Members

        /// <summary>
        /// Source kinds for the dividend and divisor; each independently selects how Emit renders
        /// its side.
        /// </summary>
        private DataSourceMath m_dataSourceMathLeft;
        private DataSourceMath m_dataSourceMathRight;
        /// <summary>
        /// Literal text or fixed index for each side; Emit ignores a side's string when that side
        /// uses an I1-indexed or local source.
        /// </summary>
        private string m_operandLeft;
        private string m_operandRight;

        #endregion Class Data Members

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DivideReturnIntCommandNode"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public DivideReturnIntCommandNode(CommandNode parent) : base(null, parent)
        {
            // A fresh node computes 0 divided by 1 from static real literals.
            LoadDefaults();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DivideReturnIntCommandNode"/> class.
        /// </summary>
        /// <param name="info">The information.</param>
        /// <param name="context">The context.</param>
        private DivideReturnIntCommandNode(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            try
            {
                // The saved keys are "m_dsLeft" and "m_dsRight", not the field names, and they
                // must stay in step with GetObjectData.
                m_dataSourceMathLeft = (DataSourceMath)info.GetValue("m_dsLeft", typeof(DataSourceMath));
                m_dataSourceMathRight = (DataSourceMath)info.GetValue("m_dsRight", typeof(DataSourceMath));
                m_operandLeft = info.GetString("m_operandLeft");
                m_operandRight = info.GetString("m_operandRight");
            }
            catch (Exception)
            {
                // A failure on any of the four reads resets all four fields, so a partly restored
                // left/right mix is not kept.
                LoadDefaults();
            }
        }
        /// <summary>
        /// Sets the default values.
        /// </summary>
        private void LoadDefaults()
        {
            m_dataSourceMathLeft = DataSourceMath.StaticReal;
            m_dataSourceMathRight = DataSourceMath.StaticReal;
            m_operandLeft = "0";
            // The divisor defaults to "1" rather than "0", so a new node does not divide by zero.
            m_operandRight = "1";
        }

        #endregion Constructors

        #region ISerializable members

        /// <summary>
        /// Gets the object data.
        /// </summary>
        /// <param name="info">The information.</param>
        /// <param name="context">The context.</param>
        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // These four keys are exactly what the deserialization constructor reads; the base
            // class then adds its own data.
            info.AddValue("m_dsLeft", m_dataSourceMathLeft);
            info.AddValue("m_dsRight", m_dataSourceMathRight);
            info.AddValue("m_operandLeft", m_operandLeft);
            info.AddValue("m_operandRight", m_operandRight);
            base.GetObjectData(info, context);
        }

        #endregion

        /// <summary>
        /// Makes a new clone of this instance.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // Both sources are assigned before both operands, so each operand setter validates
            // against its copied source. Copying OperandRight re-runs the zero check for non-index
            // sources. The clone has a null parent, and the initializer does not set TrueNode.
            return new DivideReturnIntCommandNode(null)
            {
                DataSourceLeft = DataSourceLeft,
                DataSourceRight = DataSourceRight,
                OperandLeft = OperandLeft,
                OperandRight = OperandRight,
                Comments = Comments
            };
        }

        /// <summary>
        /// Emits this instance.
        /// </summary>
        /// <returns></returns>
        public override string Emit()
        {
            StringBuilder sb = new StringBuilder();

            // For example, a left StaticReal "7" with a right StoredIntWithStaticIndex "3" gives
            // I1:=7/storedintegers[3];.
            sb.Append("I1:=");
            switch (m_dataSourceMathLeft)
            {
                case DataSourceMath.StoredRealWithStaticIndex:
                    sb.Append("storedreals[" + m_operandLeft + "]");
                    break;
                case DataSourceMath.StoredRealWithLocalIndex:
                    sb.Append("storedreals[I1]");
                    break;
                case DataSourceMath.StoredIntWithStaticIndex:
                    sb.Append("storedintegers[" + m_operandLeft + "]");
                    break;
                case DataSourceMath.StoredIntWithLocalIndex:
                    sb.Append("storedintegers[I1]");
                    break;
                case DataSourceMath.LocalReal:
                    sb.Append("R1");
                    break;
                case DataSourceMath.LocalInt:
                    sb.Append("I1");
                    break;
                // StaticReal and any unlisted source insert the left operand text as is.
                default:
                    sb.Append(m_operandLeft);
                    break;
            }

            // Unlike the left side, every right-side case appends the closing semicolon itself.
            sb.Append("/");
            switch (m_dataSourceMathRight)
            {
                case DataSourceMath.StoredRealWithStaticIndex:
                    sb.Append("storedreals[" + m_operandRight + "];");
                    break;
                case DataSourceMath.StoredRealWithLocalIndex:
                    sb.Append("storedreals[I1];");
                    break;
                case DataSourceMath.StoredIntWithStaticIndex:
                    sb.Append("storedintegers[" + m_operandRight + "];");
                    break;
                case DataSourceMath.StoredIntWithLocalIndex:
                    sb.Append("storedintegers[I1];");
                    break;
                case DataSourceMath.LocalReal:
                    sb.Append("R1;");
                    break;
                case DataSourceMath.LocalInt:
                    sb.Append("I1;");
                    break;
                // The fallthrough case inserts the right operand text verbatim and then the
                // semicolon.
                default:
                    sb.Append(m_operandRight + ";");
                    break;
            }

            // CRLF ends this node's line, the TrueNode's text follows, and another CRLF closes the
            // block.
            sb.Append("\r\n");
            if (TrueNode != null)
            {
                sb.Append(((CommandNode)TrueNode).Emit());
            }
            sb.Append("\r\n");

            return sb.ToString();
        }



        #region Properties

        /// <summary>
        /// Gets the name of the command.
        /// </summary>
        /// <value>The name of the command.</value>
        [Browsable(false)]
        public override string CommandName
        {
            get
            {
                return Resources.MathDivideInteger;
            }
        }

        /// <summary>
        /// Gets or sets the source of the left operand.
        /// </summary>
        [DefaultValue(DataSourceMath.StaticReal)]
        [LocalizedDescription("DivideReturnIntCommandNode_DataSourceLeft")]
        public DataSourceMath DataSourceLeft
        {
            get
            {
                return m_dataSourceMathLeft;
            }
            set
            {
                // The left operand is coerced only when entering a static-index source from
                // another kind; the right operand is not touched.
                if (m_dataSourceMathLeft != DataSourceMath.StoredIntWithStaticIndex && m_dataSourceMathLeft != DataSourceMath.StoredRealWithStaticIndex)
                {
                    if (value == DataSourceMath.StoredIntWithStaticIndex || value == DataSourceMath.StoredRealWithStaticIndex)
                    {
                        int result;
                        // A left operand that is not an integer in 1 to 1000 becomes "1", so the
                        // default "0" turns into "1" while "15" is kept.
                        if (int.TryParse(m_operandLeft, out result))
                        {
                            if (result <= 0 || result > 1000)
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
        /// Gets or sets the source of the right operand.
        /// </summary>
        [DefaultValue(DataSourceMath.StaticReal)]
        [LocalizedDescription("DivideReturnIntCommandNode_DataSourceRight")]
        public DataSourceMath DataSourceRight
        {
            get
            {
                return m_dataSourceMathRight;
            }
            set
            {
                // Mirrors the left-side coercion for the divisor only; switching between the two
                // static-index kinds leaves the divisor as it is.
                if (m_dataSourceMathRight != DataSourceMath.StoredIntWithStaticIndex && m_dataSourceMathRight != DataSourceMath.StoredRealWithStaticIndex)
                {
                    if (value == DataSourceMath.StoredIntWithStaticIndex || value == DataSourceMath.StoredRealWithStaticIndex)
                    {
                        int result;
                        // The divisor is kept if it is an integer from 1 to 1000; "0.25" or "2000"
                        // becomes "1".
                        if (int.TryParse(m_operandRight, out result))
                        {
                            if (result <= 0 || result > 1000)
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
        /// Operand
        /// </summary>
        [DefaultValue("1")]
        [LocalizedDescription("DivideReturnIntCommandNode_OperandLeft")]
        public string OperandLeft
        {
            get
            {
                return m_operandLeft;
            }
            set
            {
                string tmp;
                Double result;
                // The text must parse as an invariant-culture double; null, empty or "x" throws
                // ArgumentException before the field changes.
                if (Double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                {
                    // With a static-index left source the value must be an Int32 from 1 to 1000;
                    // "4.0" is rejected, and "0" throws ArgumentOutOfRangeException.
                    if (m_dataSourceMathLeft == DataSourceMath.StoredIntWithStaticIndex || m_dataSourceMathLeft == DataSourceMath.StoredRealWithStaticIndex)
                    {
                        int localResult;
                        if (Int32.TryParse(value, out localResult))
                        {
                            if (localResult <= 0)
                            {
                                throw new ArgumentOutOfRangeException(Resources.PropertyError_ValueGreaterThanZeroDataSource);
                            }
                            if (localResult > 1000)
                            {
                                throw new ArgumentOutOfRangeException(String.Format(Resources.PropertyError_ValueTooLargeDataSource, 1000));
                            }
                            // Stores the normalized integer, so " 010" becomes "10".
                            tmp = localResult.ToString(CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            throw new ArgumentException(Resources.PropertyError_InvalidValueDataSource);
                        }
                    }
                    else
                    {
                        // Other sources keep the dividend text exactly as given; a zero dividend
                        // is allowed.
                        tmp = value;
                    }

                    m_operandLeft = tmp;
                    SetDirty();
                }
                else
                {
                    throw new ArgumentException(Resources.PropertyError_InvalidNumber);
                }
            }

        }

        /// <summary>
        /// Operand
        /// </summary>
        [DefaultValue("1")]
        [LocalizedDescription("DivideReturnIntCommandNode_OperandRight")]
        public string OperandRight
        {
            get
            {
                return m_operandRight;
            }
            set
            {
                string tmp;
                Double result;
                // The divisor follows the same numeric parse first; failing text throws
                // ArgumentException.
                if (Double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                {
                    // A static-index divisor source only needs a valid index in 1 to 1000, which
                    // already excludes zero.
                    if (m_dataSourceMathRight == DataSourceMath.StoredIntWithStaticIndex || m_dataSourceMathRight == DataSourceMath.StoredRealWithStaticIndex)
                    {
                        int localResult;
                        if (Int32.TryParse(value, out localResult))
                        {
                            if (localResult <= 0)
                            {
                                throw new ArgumentOutOfRangeException(Resources.PropertyError_ValueGreaterThanZeroDataSource);
                            }
                            if (localResult > 1000)
                            {
                                throw new ArgumentOutOfRangeException(String.Format(Resources.PropertyError_ValueTooLargeDataSource, 1000));
                            }
                            // Canonical integer text is stored, so "+3" becomes "3".
                            tmp = localResult.ToString(CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            throw new ArgumentException(Resources.PropertyError_InvalidValueDataSource);
                        }
                    }
                    else
                    {
                        // For all other sources, any value equal to zero, such as "0", "0.0", "-0"
                        // or "0e5", is rejected, because it would become a literal zero divisor in
                        // the emitted script.
                        if (result == 0)
                        {
                            throw new ArgumentException(Resources.PropertyError_InvalidZeroValue);
                        }
                        tmp = value;
                    }
                    m_operandRight = tmp;
                    SetDirty();
                }
                else
                {
                    throw new ArgumentException(Resources.PropertyError_InvalidNumber);
                }
            }

        }

        /// <summary>
        /// Gets the command extended description.
        /// </summary>
        /// <value>The extended description.</value>
        [Browsable(false)]
        public override string ExtendedDescription
        {
            // Read-only resource text, kept out of property browsing by Browsable(false).
            get { return Resources.MathDivideIntegerExtendedDescription; }
        }

        #endregion
    }
}
