/*
 * Represents one multiplication step in a command tree and emits it as R1:=left*right;, followed
 * by the script of any attached TrueNode. Apart from the target R1 and the resource strings, it
 * matches the integer multiply node. Each factor is a DataSourceMath kind plus text that Emit
 * writes as a literal, an index into storedreals or storedintegers, or replaces with R1 or I1. The
 * kind setters adjust the text when a static-index kind is chosen, and the operand setters reject
 * non-numbers and indices outside 1..1000. Serialization writes and reads the same four keys.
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
    /// Multiply TreeNode.  Outputs a Real.
    /// </summary>
    [Serializable]
    public class MultReturnRealCommandNode : DataOutputCommandNode, ISerializable
    {
        /// <summary>
        /// Kind of the left factor. Emit branches on it, and OperandLeft uses it to choose between
        /// index and literal validation.
        /// </summary>
        private DataSourceMath m_dataSourceMathLeft;
        /// <summary>
        /// Kind of the right factor, used the same way by Emit and OperandRight.
        /// </summary>
        private DataSourceMath m_dataSourceMathRight;

        /// <summary>
        /// Left factor text: a literal for StaticReal and unlisted kinds, a 1..1000 index for
        /// static-index kinds, and ignored by Emit for local kinds.
        /// </summary>
        private string m_operandLeft;
        /// <summary>
        /// Right factor text. Zero is allowed and is the default.
        /// </summary>
        private string m_operandRight;

        /// <summary>
        /// Passes null and the parent to the base constructor. Default values make a new node emit
        /// R1:=0*0;.
        /// </summary>
        public MultReturnRealCommandNode(CommandNode parent)
            : base(null, parent) 
        {
            LoadDefaults();
        }

        /// <summary>
        /// The formatter calls this to rebuild a saved node. The base constructor restores the base
        /// state first.
        /// </summary>
        private MultReturnRealCommandNode(SerializationInfo info, StreamingContext context)
            : base(info, context) 
        {
            // If any one of the four reads throws, the catch resets every field, so a node is
            // never left part-restored.
            try
            {
                // These keys must match the ones GetObjectData writes.
                m_dataSourceMathLeft = (DataSourceMath)info.GetValue("m_dsLeft", typeof(DataSourceMath));
                m_dataSourceMathRight = (DataSourceMath)info.GetValue("m_dsRight", typeof(DataSourceMath));
                
                m_operandLeft = info.GetString("m_operandLeft");
                m_operandRight = info.GetString("m_operandRight");
            }
            catch (Exception)
            {
                // Any exception type triggers the reset, so a damaged entry yields a default
                // StaticReal 0*0 node instead of a failed load.
                LoadDefaults();
            }
        }

        /// <summary>
        /// Used by both the public constructor and the deserialization fallback.
        /// </summary>
        private void LoadDefaults()
        {
            m_dataSourceMathLeft = DataSourceMath.StaticReal;
            m_dataSourceMathRight = DataSourceMath.StaticReal;

            m_operandLeft = "0";
            m_operandRight = "0";
        }

        /// <summary>
        /// The LinkDemand requires the immediate caller to hold the serialization formatter
        /// permission.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Written into the same SerializationInfo that base.GetObjectData fills below.
            info.AddValue("m_dsLeft", m_dataSourceMathLeft);
            info.AddValue("m_dsRight", m_dataSourceMathRight);
            
            info.AddValue("m_operandLeft", m_operandLeft);
            info.AddValue("m_operandRight", m_operandRight);

            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Copies through the public setters so each value is checked again. Kinds come before
        /// operands because the operand setters read the stored kind. For example, kind
        /// StoredIntWithStaticIndex with "20": the kind setter turns "0" into "1", then OperandLeft
        /// accepts "20". Parent and TrueNode are not set.
        /// </summary>
        public override object Clone()
        {
            return new MultReturnRealCommandNode(null)
            {
                DataSourceLeft = DataSourceLeft,
                DataSourceRight = DataSourceRight,
                OperandLeft = OperandLeft,
                OperandRight = OperandRight,
                Comments = Comments
            };
        }

        /// <summary>
        /// Emits one statement, then the attached node's text. For example, left LocalInt with
        /// right StaticReal "2.5" gives "R1:=I1*2.5;" and CRLF.
        /// </summary>
        public override string Emit()
        {
            StringBuilder output = new StringBuilder();

            // input data...
            //   left operand
            output.Append("R1:=");
            // Static-index kinds put the operand in the brackets. Local-index kinds index with I1.
            // LocalReal reads R1, the same name this statement assigns, and LocalInt reads I1.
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
                // Unlisted kinds share the StaticReal branch and write the stored text as it is.
                default:
                    output.Append(m_operandLeft);
                    break;
            }

            //   right operand
            output.Append("*");
            // Same mapping as the left factor, with the statement's closing semicolon added in
            // each branch.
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
            // Closes this node's statement before any attached text.
            output.Append("\r\n");

            // An attached node is cast to CommandNode and its Emit text is inlined, so chains are
            // emitted through nested calls.
            if (TrueNode != null)
            {
                output.Append(((CommandNode)TrueNode).Emit());
            }
            // Appended even without a TrueNode, so a single node ends in two CRLFs.
            output.Append("\r\n");

            return output.ToString();
        }

        /// <summary>
        /// Hidden from a PropertyGrid. The name comes from the MathMultiplyReal resource.
        /// </summary>
        [Browsable(false)]
        public override string CommandName
        {
            get { return Properties.Resources.MathMultiplyReal; }
        }

        /// <summary>
        /// DefaultValue marks StaticReal as the default for a PropertyGrid. The description is
        /// loaded by resource key.
        /// </summary>
        [DefaultValue(DataSourceMath.StaticReal)]
        [LocalizedDescription("MultiplyReturnRealCommandNode_DataSourceLeft")]
        public DataSourceMath DataSourceLeft
        {
            get { return m_dataSourceMathLeft; }
            // Accepts every kind without throwing. It changes the operand only when entering a
            // static-index kind from another kind.
            set
            {
                // if BOTH were stored indices, then no problem.
                // if one was static, and the other local, then no problem.
                // only a problem if we're switching from static to a stored continuous.
                if (m_dataSourceMathLeft != DataSourceMath.StoredIntWithStaticIndex && m_dataSourceMathLeft != DataSourceMath.StoredRealWithStaticIndex)
                {
                    // The operand is reduced to a usable index: "42" stays, "0" and "1001" become
                    // "1", and "2.5" fails the int parse and becomes "1".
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
                // Stored after the operand adjustment. Returning later to a literal kind keeps the
                // index text, so "12" becomes the factor 12.
                m_dataSourceMathLeft = value;
                // Called on each assignment, including a repeat of the same kind.
                SetDirty();
            }
        }

        [DefaultValue(DataSourceMath.StaticReal)]
        [LocalizedDescription("MultiplyReturnRealCommandNode_DataSourceRight")]
        public DataSourceMath DataSourceRight
        {
            get { return m_dataSourceMathRight; }
            // Mirrors the left setter for the right factor.
            set
            {
                // if BOTH were stored indices, then no problem.
                // if one was static, and the other local, then no problem.
                // only a problem if we're switching from static to a stored continuous.
                if (m_dataSourceMathRight != DataSourceMath.StoredIntWithStaticIndex && m_dataSourceMathRight != DataSourceMath.StoredRealWithStaticIndex)
                {
                    // For example, a literal "1e2" is not an int, so it becomes index "1".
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
                // The kind is stored only once the right text fits it.
                m_dataSourceMathRight = value;
                SetDirty();
            }
        }

        [DefaultValue("0")]
        [LocalizedDescription("MultiplyReturnRealCommandNode_OperandLeft")]
        public string OperandLeft
        {
            get { return m_operandLeft; }
            set
            {
                double parseResult;
                // Double.TryParse uses the invariant culture, so the accepted text is the same on
                // every system and reaches the script as typed.
                if (Double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out parseResult))
                {
                    // routine differs, depending on type...
                    if (m_dataSourceMathLeft == DataSourceMath.StoredIntWithStaticIndex
                        || m_dataSourceMathLeft == DataSourceMath.StoredRealWithStaticIndex)
                    {
                        // Index kinds also require an int, so "4.0" passes the double check but
                        // throws InvalidValueDataSource.
                        int index;
                        if (Int32.TryParse(value, out index))
                        {
                            // Valid indices are 1..1000 inclusive. Out-of-range values throw
                            // ArgumentOutOfRangeException and leave the text unchanged.
                            if (index <= 0)
                            {
                                throw new ArgumentOutOfRangeException(Properties.Resources.PropertyError_ValueGreaterThanZeroDataSource);
                            }
                            if (index > 1000)
                            {
                                throw new ArgumentOutOfRangeException(String.Format(Properties.Resources.PropertyError_ValueTooLargeDataSource, 1000));
                            }
                            // Stores the invariant form of the parsed int, so "+7" becomes "7".
                            m_operandLeft = index.ToString(CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            throw new ArgumentException(Properties.Resources.PropertyError_InvalidValueDataSource);
                        }
                    }
                    else
                    {
                        // Literal kinds accept any value that passed the double check, including
                        // zero and negatives.
                        m_operandLeft = value;
                    }
                    // Reached only after a value is stored. Thrown rejections skip it.
                    SetDirty();
                }
                else
                {
                    // Null and empty input end here as well, since Double.TryParse returns false
                    // for them.
                    throw new ArgumentException(Properties.Resources.PropertyError_InvalidNumber);
                }
            }
        }
        [DefaultValue("0")]
        [LocalizedDescription("MultiplyReturnRealCommandNode_OperandRight")]
        public string OperandRight
        {
            get { return m_operandRight; }
            set
            {
                double parseResult;
                // Parses with the same invariant Float-style rules as the left factor.
                if (Double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out parseResult))
                {
                    // routine differs, depending on type...
                    if (m_dataSourceMathRight == DataSourceMath.StoredIntWithStaticIndex
                        || m_dataSourceMathRight == DataSourceMath.StoredRealWithStaticIndex)
                    {
                        int index;
                        if (Int32.TryParse(value, out index))
                        {
                            // Right indices have the same 1..1000 bounds.
                            if (index <= 0)
                            {
                                throw new ArgumentOutOfRangeException(Properties.Resources.PropertyError_ValueGreaterThanZeroDataSource);
                            }
                            if (index > 1000)
                            {
                                throw new ArgumentOutOfRangeException(String.Format(Properties.Resources.PropertyError_ValueTooLargeDataSource, 1000));
                            }
                            // Keeps the canonical invariant form of the index.
                            m_operandRight = index.ToString(CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            throw new ArgumentException(Properties.Resources.PropertyError_InvalidValueDataSource);
                        }
                    }
                    else
                    {
                        // Stored without a zero check, so "0" is emitted as a literal factor.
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
        /// Hidden from a PropertyGrid. It returns the MathMultiplyRealExtendedDescription resource
        /// text.
        /// </summary>
        [Browsable(false)]
        public override string ExtendedDescription
        {
            get { return Properties.Resources.MathMultiplyRealExtendedDescription; }
        }
    }
}
