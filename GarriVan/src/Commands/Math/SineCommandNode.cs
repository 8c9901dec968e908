/*
 * Represents a sine step in a command tree and emits it as R1:=Sin(x);, followed by the script of
 * any attached TrueNode. The argument x is one DataSourceMath kind plus one text operand: a
 * literal, a 1..1000 index into storedreals or storedintegers, or R1 or I1. The DataSource setter
 * adjusts the text when a static-index kind is chosen, and the Operand setter validates the text
 * against the current kind. GetObjectData and the private constructor share the keys m_dataSource
 * and m_operand.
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
    /// Sine TreeNode.
    /// </summary>
    [Serializable]
    public class SineCommandNode : DataOutputCommandNode, ISerializable
    {
        /// <summary>
        /// Selects how Emit writes the argument and whether Operand validates its text as an index.
        /// </summary>
        private DataSourceMath m_dataSource;
        /// <summary>
        /// Argument text: a literal for StaticReal and unlisted kinds, an index for static-index
        /// kinds, and unused for local kinds.
        /// </summary>
        private string m_operand;

        public SineCommandNode(CommandNode parent)
            : base(null, parent) 
        {
            LoadDefaults();
        }

        /// <summary>
        /// If either read throws, both fields revert to defaults, giving Sin(0).
        /// </summary>
        private SineCommandNode(SerializationInfo info, StreamingContext context)
            : base(info, context) 
        {
            try
            {
                m_dataSource = (DataSourceMath)info.GetValue("m_dataSource", typeof(DataSourceMath));
                m_operand = info.GetString("m_operand");
            }
            catch (Exception)
            {
                LoadDefaults();
            }
        }

        private void LoadDefaults()
        {
            m_dataSource = DataSourceMath.StaticReal;
            m_operand = "0";
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("m_dataSource", m_dataSource);
            info.AddValue("m_operand", m_operand);

            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Sets DataSource before Operand so the operand is checked against the copied kind. Parent
        /// and TrueNode are not set.
        /// </summary>
        public override object Clone()
        {
            return new SineCommandNode(null) { DataSource = this.DataSource, Operand = Operand, Comments = Comments };
        }

        /// <summary>
        /// For example, kind StoredRealWithStaticIndex with operand "3" gives
        /// "R1:=Sin(storedreals[3]);" and CRLF, then the attached node's text.
        /// </summary>
        public override string Emit()
        {
            StringBuilder output = new StringBuilder();

            // input data...
            //	 sin
            output.Append("R1:=Sin(");
            // Static-index kinds bracket the text, local-index kinds index with I1, and LocalReal
            // and LocalInt read R1 or I1 without the text.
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
            // Closes the Sin call and the statement. Every switch branch relies on this instead of
            // writing its own semicolon.
            output.Append(");");
            output.Append("\r\n");
            // An attached node is emitted inline, so a chain produces nested Emit calls. Without
            // one, the output ends in two CRLFs.
            if (TrueNode != null)
            {
                output.Append(((CommandNode)TrueNode).Emit());
            }
            output.Append("\r\n");

            return output.ToString();
        }

        [Browsable(false)]
        public override string CommandName
        {
            get { return GarriVan.Properties.Resources.MathSin; }
        }

        [DefaultValue(DataSourceMath.StaticReal)]
        [LocalizedDescription("SineCommandNode_DataSource")]
        public DataSourceMath DataSource
        {
            get { return m_dataSource; }
            // Never throws. The text changes only when moving into a static-index kind from
            // another kind.
            set
            {
                // if BOTH were stored indices, then no problem.
                // if one was static, and the other local, then no problem.
                // only a problem if we're switching from static to a stored continuous.
                if (m_dataSource != DataSourceMath.StoredIntWithStaticIndex && m_dataSource != DataSourceMath.StoredRealWithStaticIndex)
                {
                    if (value == DataSourceMath.StoredIntWithStaticIndex || value == DataSourceMath.StoredRealWithStaticIndex)
                    {
                        // just reset it to one
                        int tempInt;
                        // For example, "42" is kept, "0" or "1001" becomes "1", and "0.5" fails
                        // the int parse and becomes "1".
                        if (Int32.TryParse(m_operand, out tempInt))
                        {
                            if (tempInt <= 0 || tempInt > 1000)
                            {
                                // original < zero, so just reset it to 1.
                                m_operand = "1";
                            }
                        }
                        else
                        {
                            // original not a number, so just reset it to 1.
                            m_operand = "1";
                        }
                    }
                }
                // Stored after the adjustment. Switching back to a literal kind keeps the index
                // text as the argument.
                m_dataSource = value;
                SetDirty();
            }
        }

        [DefaultValue("0")]
        [LocalizedDescription("SineCommandNode_Operand")]
        public string Operand
        {
            get { return m_operand; }
            set
            {
                double parseResult;
                // Invariant Float-style parsing means "1.5" is accepted and "1,5" is refused. Null
                // and empty text also fail and throw InvalidNumber.
                if (Double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out parseResult))
                {
                    // routine differs, depending on type...
                    if (m_dataSource == DataSourceMath.StoredIntWithStaticIndex
                        || m_dataSource == DataSourceMath.StoredRealWithStaticIndex)
                    {
                        int index;
                        // Index kinds also require an int in 1..1000. "2.0" throws
                        // InvalidValueDataSource, and 0 or 1001 throw ArgumentOutOfRangeException.
                        if (Int32.TryParse(value, out index))
                        {
                            if (index <= 0)
                            {
                                throw new ArgumentOutOfRangeException(Properties.Resources.PropertyError_ValueGreaterThanZeroDataSource);
                            }
                            if (index > 1000)
                            {
                                throw new ArgumentOutOfRangeException(String.Format(Properties.Resources.PropertyError_ValueTooLargeDataSource, 1000));
                            }
                            // Stores the invariant form of the index, so "+7" becomes "7".
                            m_operand = index.ToString(CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            throw new ArgumentException(Properties.Resources.PropertyError_InvalidValueDataSource);
                        }
                    }
                    else
                    {
                        // Literal kinds store the text as typed, including zero and negative
                        // values.
                        m_operand = value;
                    }
                    // Reached only when a value was stored, since every rejection throws first.
                    SetDirty();
                }
                else
                {
                    throw new ArgumentException(Properties.Resources.PropertyError_InvalidNumber);
                }
            }
        }

        [Browsable(false)]
        public override string ExtendedDescription
        {
            get { return Properties.Resources.MathSinExtendedDescription; }
        }
    }
}
