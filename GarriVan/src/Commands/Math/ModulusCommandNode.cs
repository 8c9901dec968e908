/*
 * Represents one modulo step in a command tree and turns it into a line of script of the form
 * I1:=left mod right;, followed by the script of any attached TrueNode. Each operand is a pair
 * made of a DataSourceMath kind and a text operand. In Emit, the kind decides whether the text is
 * written as a literal, used as an index into storedreals or storedintegers, or ignored in favour
 * of R1 or I1. The property setters keep each pair consistent: switching a kind to a static-index
 * source pulls the text into 1..1000, and the operand setters reject non-numbers, out-of-range
 * indices and a zero right operand. GetObjectData writes the four fields, and the serialization
 * constructor reads them back under the same keys.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;
using System.Windows.Forms;
using GarriVan.DataStructures;

namespace GarriVan.Commands.Math
{
    /// <summary>
    /// Modulo TreeNode.
    /// </summary>
    [Serializable]
    public class ModulusCommandNode : DataOutputCommandNode, ISerializable
    { 
        /// <summary>
        /// Kind of the left operand. Emit switches on it, and the OperandLeft setter reads it to
        /// decide whether the text must be an index, so when both change the kind has to be set
        /// first.
        /// </summary>
        private DataSourceMath m_dataSourceMathLeft;
        /// <summary>
        /// Kind of the right operand. It also decides whether OperandRight may be zero, because the
        /// zero check applies only outside the two static-index kinds.
        /// </summary>
        private DataSourceMath m_dataSourceMathRight;

        /// <summary>
        /// Text of the left operand. For StaticReal and unlisted kinds it is a literal number; for
        /// the two static-index kinds it is a 1..1000 index. Emit does not read it for the local
        /// and local-index kinds.
        /// </summary>
        private string m_operandLeft;
        /// <summary>
        /// Text of the right operand, with the same meaning as the left. Its default of "1" makes a
        /// new node emit I1:=0 mod 1; rather than a modulo by 0.
        /// </summary>
        private string m_operandRight;

        /// <summary>
        /// Passes null and the parent to the base constructor. All four fields come from
        /// LoadDefaults, so a new node starts as StaticReal 0 mod 1.
        /// </summary>
        public ModulusCommandNode(CommandNode parent)
            : base(null, parent) 
        {
            LoadDefaults();
        }

        /// <summary>
        /// Called by the formatter to rebuild a node written by GetObjectData. The base part is
        /// restored by the base constructor before this body runs.
        /// </summary>
        private ModulusCommandNode(SerializationInfo info, StreamingContext context)
            : base(info, context) 
        {
            // If any read fails, the catch overwrites all four fields, so values read before the
            // failure are discarded rather than mixed with defaults.
            try
            {
                // These keys must match the ones written in GetObjectData. The kinds are stored
                // under the short names m_dsLeft and m_dsRight.
                m_dataSourceMathLeft = (DataSourceMath)info.GetValue("m_dsLeft", typeof(DataSourceMath));
                m_dataSourceMathRight = (DataSourceMath)info.GetValue("m_dsRight", typeof(DataSourceMath));
                
                m_operandLeft = info.GetString("m_operandLeft");
                m_operandRight = info.GetString("m_operandRight");
            }
            catch (Exception)
            {
                // Catches every exception, not just a missing entry. The node then loads as
                // StaticReal 0 mod 1 instead of stopping the load.
                LoadDefaults();
            }
        }

        /// <summary>
        /// Shared by the public constructor and the failed-read fallback, so both end in the same
        /// starting state.
        /// </summary>
        private void LoadDefaults()
        {
            m_dataSourceMathLeft = DataSourceMath.StaticReal;
            m_dataSourceMathRight = DataSourceMath.StaticReal;

            m_operandLeft = "0";
            m_operandRight = "1";
        }

        /// <summary>
        /// The LinkDemand requires the immediate caller to hold the serialization formatter
        /// permission.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // This class's four values and the base values go into one SerializationInfo, so their
            // key names must not collide with the base's keys.
            info.AddValue("m_dsLeft", m_dataSourceMathLeft);
            info.AddValue("m_dsRight", m_dataSourceMathRight);
            
            info.AddValue("m_operandLeft", m_operandLeft);
            info.AddValue("m_operandRight", m_operandRight);

            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Builds the copy through the public setters, so every value is validated again. The kinds
        /// are assigned before the operands because each operand setter checks the kind already
        /// stored. For example, with StoredIntWithStaticIndex and "5", the kind setter first turns
        /// the new node's "0" into "1", then OperandLeft accepts "5". The initializer sets no
        /// parent and no TrueNode.
        /// </summary>
        public override object Clone()
        {
            return new ModulusCommandNode(null)
            {
                DataSourceLeft = DataSourceLeft,
                DataSourceRight = DataSourceRight,
                OperandLeft = OperandLeft,
                OperandRight = OperandRight,
                Comments = Comments
            };
        }

        /// <summary>
        /// Builds one statement and then appends the attached node's text. For example, left
        /// StaticReal "7" with right StoredIntWithStaticIndex "3" gives "I1:=7 mod
        /// storedintegers[3];" plus CRLF.
        /// </summary>
        public override string Emit()
        {
            StringBuilder output = new StringBuilder();
            //   modulo
            output.Append("I1:=");
            // Static-index kinds place the operand text inside the brackets. Local-index kinds
            // always index with I1. LocalReal and LocalInt read R1 or I1 directly and ignore the
            // operand text.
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
                // StaticReal and any value not listed write the operand text exactly as stored, so
                // a form such as "1e3" reaches the script unchanged.
                default:
                    output.Append(m_operandLeft);
                    break;
            }

            output.Append(" mod ");
            // Uses the same mapping as the left side, but each branch also closes the statement
            // with a semicolon.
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
            // Ends this node's statement before any following node's text is added.
            output.Append("\r\n");

            // An attached TrueNode is cast to CommandNode and its Emit output is placed inline, so
            // a chain of nodes is emitted by nested calls, one level per node.
            if (TrueNode != null)
            {
                output.Append(((CommandNode)TrueNode).Emit());
            }
            // Appended even when there is no TrueNode. A node with nothing attached therefore ends
            // with two CRLFs.
            output.Append("\r\n");
            
            return output.ToString();
        }

        /// <summary>
        /// Browsable(false) hides this from a PropertyGrid. The name shown elsewhere comes from the
        /// MathModulo resource string.
        /// </summary>
        [Browsable(false)]
        public override string CommandName
        {
            get { return Properties.Resources.MathModulo; }
        }

        /// <summary>
        /// DefaultValue lets a PropertyGrid tell whether the kind differs from StaticReal. The
        /// description is looked up under the given resource key.
        /// </summary>
        [DefaultValue(DataSourceMath.StaticReal)]
        [LocalizedDescription("ModuloCommandNode_DataSourceLeft")]
        public DataSourceMath DataSourceLeft
        {
            get { return m_dataSourceMathLeft; }
            // Any kind is accepted and nothing is thrown here. Only a move from a kind without a
            // static index into one with a static index touches the operand text.
            set
            {
                // if BOTH were stored indices, then no problem.
                // if one was static, and the other local, then no problem.
                // only a problem if we're switching from static to a stored continuous.
                if (m_dataSourceMathLeft != DataSourceMath.StoredIntWithStaticIndex && m_dataSourceMathLeft != DataSourceMath.StoredRealWithStaticIndex)
                {
                    // Coerces the current text into a valid index. "42" is kept. "0", "-3" and
                    // "1001" become "1". "2.5" and "abc" fail the integer parse and also become
                    // "1".
                    if (value == DataSourceMath.StoredIntWithStaticIndex || value == DataSourceMath.StoredRealWithStaticIndex)
                    {
                        // just reset it to one
                        int tempInt;
                        if (Int32.TryParse(m_operandLeft, out tempInt))
                        {
                            if (tempInt <= 0 || tempInt > 1000)
                            {
                                // original < zero, so just reset it to 1.
                                m_operandLeft = "1";
                            }
                        }
                        else
                        {
                            // original not a number, so just reset it to 1.
                            m_operandLeft = "1";
                        }
                    }
                }
                // The kind is stored after the text adjustment. Moving back from a static index to
                // a literal kind keeps the index text, so "12" becomes the literal 12.
                m_dataSourceMathLeft = value;
                // Called on every assignment, even when the same kind is stored again.
                SetDirty();
            }
        }

        [DefaultValue(DataSourceMath.StaticReal)]
        [LocalizedDescription("ModuloCommandNode_DataSourceRight")]
        public DataSourceMath DataSourceRight
        {
            get { return m_dataSourceMathRight; }
            // Works like the left setter. A right index that came through OperandRight or this
            // adjustment is at least 1, so turning it back into a literal keeps the divisor
            // non-zero.
            set
            {
                // if BOTH were stored indices, then no problem.
                // if one was static, and the other local, then no problem.
                // only a problem if we're switching from static to a stored continuous.
                if (m_dataSourceMathRight != DataSourceMath.StoredIntWithStaticIndex && m_dataSourceMathRight != DataSourceMath.StoredRealWithStaticIndex)
                {
                    // For example, a literal "0.5" fails Int32.TryParse and becomes index "1".
                    if (value == DataSourceMath.StoredIntWithStaticIndex || value == DataSourceMath.StoredRealWithStaticIndex)
                    {
                        // just reset it to one
                        int tempInt;
                        if (Int32.TryParse(m_operandRight, out tempInt))
                        {
                            if (tempInt <= 0 || tempInt > 1000)
                            {
                                // original < zero, so just reset it to 1.
                                m_operandRight = "1";
                            }
                        }
                        else
                        {
                            // original not a number, so just reset it to 1.
                            m_operandRight = "1";
                        }
                    }
                }
                // The kind is stored only after the operand text has been made consistent with it.
                m_dataSourceMathRight = value;
                SetDirty();
            }
        }

        [DefaultValue("0")]
        [LocalizedDescription("ModuloCommandNode_OperandLeft")]
        public string OperandLeft
        {
            get { return m_operandLeft; }
            set
            {
                double parseResult;
                // Double.TryParse uses the invariant culture, so a value such as "1,5" is refused
                // on every system and never emitted into the script.
                if (Double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out parseResult))
                {
                    // routine differs, depending on type...
                    if (m_dataSourceMathLeft == DataSourceMath.StoredIntWithStaticIndex
                        || m_dataSourceMathLeft == DataSourceMath.StoredRealWithStaticIndex)
                    {
                        // In a static-index kind the text must also be a whole number. "12.0"
                        // passes the double check but fails here with InvalidValueDataSource.
                        int index;
                        if (Int32.TryParse(value, out index))
                        {
                            // The accepted range is 1..1000 inclusive. Both 0 and 1001 throw
                            // ArgumentOutOfRangeException and leave the stored text unchanged.
                            if (index <= 0)
                            {
                                throw new ArgumentOutOfRangeException(Properties.Resources.PropertyError_ValueGreaterThanZeroDataSource);
                            }
                            if (index > 1000)
                            {
                                throw new ArgumentOutOfRangeException(String.Format(Properties.Resources.PropertyError_ValueTooLargeDataSource, 1000));
                            }
                            // Formatting the parsed int with the invariant culture stores a
                            // canonical index, so "+7" or " 7" is kept as "7".
                            m_operandLeft = index.ToString(CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            throw new ArgumentException(Properties.Resources.PropertyError_InvalidValueDataSource);
                        }
                    }
                    else
                    {
                        // Literal kinds keep the text as typed, so "1E2" is emitted as 1E2 rather
                        // than 100.
                        m_operandLeft = value;
                    }
                    // Reached only after a value was stored. Every rejection above throws first,
                    // so a failed set neither changes the field nor calls SetDirty.
                    SetDirty();
                }
                else
                {
                    // Null or empty text also ends here, because Double.TryParse returns false for
                    // both.
                    throw new ArgumentException(Properties.Resources.PropertyError_InvalidNumber);
                }
            }
        }
        [DefaultValue("0")]
        [LocalizedDescription("ModuloCommandNode_OperandRight")]
        public string OperandRight
        {
            get { return m_operandRight; }
            set
            {
                double parseResult;
                // Parses with the same invariant, Float-style rules as the left operand, so both
                // sides accept the same number formats.
                if (Double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out parseResult))
                {
                    // routine differs, depending on type...
                    if (m_dataSourceMathRight == DataSourceMath.StoredIntWithStaticIndex
                        || m_dataSourceMathRight == DataSourceMath.StoredRealWithStaticIndex)
                    {
                        int index;
                        if (Int32.TryParse(value, out index))
                        {
                            // Same 1..1000 bounds as the left index. A rejected index keeps the
                            // previous right text.
                            if (index <= 0)
                            {
                                throw new ArgumentOutOfRangeException(Properties.Resources.PropertyError_ValueGreaterThanZeroDataSource);
                            }
                            if (index > 1000)
                            {
                                throw new ArgumentOutOfRangeException(String.Format(Properties.Resources.PropertyError_ValueTooLargeDataSource, 1000));
                            }
                            m_operandRight = index.ToString(CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            throw new ArgumentException(Properties.Resources.PropertyError_InvalidValueDataSource);
                        }
                    }
                    else
                    {
                        // Only the literal kinds forbid zero. "0", "-0" and "0.0e3" all equal 0.0
                        // and are rejected, so this setter cannot produce "mod 0".
                        if (parseResult == 0.0)
                        {
                            throw new ArgumentException(Properties.Resources.PropertyError_InvalidZeroValue);
                        }
                        // A non-zero literal is stored exactly as typed.
                        m_operandRight = value;
                    }
                    SetDirty();
                }
                else
                {
                    throw new ArgumentException(Properties.Resources.PropertyError_InvalidNumber);
                }
            }
        }

        /// <summary>
        /// Hidden from a PropertyGrid. It returns the fixed MathModuloExtendedDescription resource
        /// text.
        /// </summary>
        [Browsable(false)]
        public override string ExtendedDescription
        {
            get { return Properties.Resources.MathModuloExtendedDescription; }
        }
    }
}
