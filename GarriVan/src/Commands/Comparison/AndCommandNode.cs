/*
 * Builds one node of a script tree that emits an if-then-else block testing two integer operands
 * joined by "and", then appends the emitted code of its true and false child nodes. Each operand
 * pairs a DataSource with a text value, and Emit uses the DataSource to choose how that text is
 * written: as an index into storedintegers, as I1 used for indexing or on its own, or as the
 * literal text itself. The DataSource and operand setters keep a stored operand's text an integer
 * in the range 1 to Generator.NUMBER_OF_INTEGERS and mark the node dirty after each accepted
 * change. Serialization writes the four fields and then the base data, and loading falls back to
 * the defaults if any field cannot be read.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;
using GarriVan.DataStructures;
using GarriVan.Properties;

namespace GarriVan.Commands.Comparison
{
    /// <summary>
    /// And comparison between two fields.
    /// </summary>
    [Serializable]
    public class AndCommandNode : DecisionCommandNode, ISerializable
    {
        /// <summary>
        /// The constructor used by all methodologies.
        /// </summary>
        /// <param name="parent">The parent node of this node.</param>
        public AndCommandNode(CommandNode parent) : base(null, parent)
        {
            // Both sources start as Static with operand "0", so a new node emits "if(0 and 0)then"
            // until it is edited.
            LoadDefaults();
        }

        /// <summary>
        /// Serialization constructor for when the nodes are loaded.
        /// </summary>
        /// <param name="info">
        /// The <see cref="SerializationInfo"/> passed to the constructor.
        /// </param>
        /// <param name="context">
        /// The <see cref="StreamingContext"/> passed to the constructor.
        /// </param>
        private AndCommandNode(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Any failed read resets all four fields through LoadDefaults, including fields
            // already read, so saved and default values are never mixed.
            try
            {
                // These keys must match the ones written by GetObjectData, or every load falls
                // into the catch block.
                m_dataSourceLeft = (DataSource)(info.GetValue("m_dsLeft", typeof(DataSource)));
                m_dataSourceRight = (DataSource)(info.GetValue("m_dsRight", typeof(DataSource)));
                // Operand strings are restored exactly as saved and do not pass through the
                // property setters, so their range checks are not applied here.
                m_operandLeft = info.GetString("m_operandLeft");
                m_operandRight = info.GetString("m_operandRight");
            }
            catch (Exception)
            {
                LoadDefaults();
            }
        }

        /// <summary>
        /// Shared by the public constructor and the failure path of the serialization constructor,
        /// so both start from the same state.
        /// </summary>
        private void LoadDefaults()
        {
            m_dataSourceLeft = DataSource.Static;
            m_dataSourceRight = DataSource.Static;
            m_operandLeft = "0";
            m_operandRight = "0";
        }

        #region Interface Implementation

        /// <summary>
        /// Populates the specified <see cref="SerializationInfo"/> instance with
        /// all the data required to serialize this instance.
        /// </summary>
        /// <param name="info">
        /// Holds the persisted data used to reconstruct this instance.
        /// </param>
        /// <param name="context">
        /// The <see cref="StreamingContext"/>
        /// </param>
        [SecurityPermission(SecurityAction.LinkDemand,
            Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The key names here and in the serialization constructor must stay identical, and the
            // base data is added after this node's fields.
            info.AddValue("m_dsLeft", m_dataSourceLeft);
            info.AddValue("m_dsRight", m_dataSourceRight);
            info.AddValue("m_operandLeft", m_operandLeft);
            info.AddValue("m_operandRight", m_operandRight);
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Creates a clone of this command node.
        /// </summary>
        /// <returns>Another CommandNode of the same type and properties.</returns>
        public override object Clone()
        {
            // Both sources are set before both operands. The operands are copied as stored,
            // without passing through the operand setters.
            return new AndCommandNode(null)
            {
                DataSourceLeft = DataSourceLeft,
                DataSourceRight = DataSourceRight,
                m_operandLeft = m_operandLeft,
                m_operandRight = m_operandRight,
                Comments = Comments
            };
        }

        #endregion

        #region Overrides from CommandNode

        /// <summary>
        /// Emits the script code that this command node actually represents.
        /// </summary>
        /// <returns>A string with the code emitted for this node.</returns>
        public override string Emit()
        {
            // Example: left StoredWithStaticIndex "3", right Static "5", no children gives
            // "if(storedintegers[3] and 5)then\r\nreturn;\r\nelse\r\nreturn;\r\nend if;\r\n\r\n".
            StringBuilder buffer = new StringBuilder();

            buffer.Append("if(");

            // Only StoredWithStaticIndex and the default case read the operand text;
            // StoredWithLocalIndex and Local use I1 and ignore it, and Static or any other value
            // writes the operand verbatim.
            switch (m_dataSourceLeft)
            {
                case DataSource.StoredWithStaticIndex:
                    buffer.Append("storedintegers[" + m_operandLeft + "]");
                    break;
                case DataSource.StoredWithLocalIndex:
                    buffer.Append("storedintegers[I1]");
                    break;
                case DataSource.Local:
                    buffer.Append("I1");
                    break;
                default:
                    buffer.Append(m_operandLeft);
                    break;
            }

            buffer.Append(" and ");

            // Each branch on the right side also closes the condition with ")then", so a new case
            // must append it too.
            switch (m_dataSourceRight)
            {
                case DataSource.StoredWithStaticIndex:
                    buffer.Append("storedintegers[" + m_operandRight + "])then");
                    break;
                case DataSource.StoredWithLocalIndex:
                    buffer.Append("storedintegers[I1])then");
                    break;
                case DataSource.Local:
                    buffer.Append("I1)then");
                    break;
                default:
                    buffer.Append(m_operandRight + ")then");
                    break;
            }

            buffer.Append("\r\n");

            // A child is emitted inline by calling its own Emit, and a missing branch is replaced
            // by "return;" so the block stays complete.
            if (TrueNode != null)
            {
                buffer.Append((TrueNode as CommandNode).Emit());
            }
            else
            {
                buffer.Append("return;\r\n");
            }

            // The else part is written even when both children are null, giving a block whose
            // branches both return.
            buffer.Append("else\r\n");

            if (FalseNode != null)
            {
                buffer.Append((FalseNode as CommandNode).Emit());
            }
            else
            {
                buffer.Append("return;\r\n");
            }

            buffer.Append("end if;\r\n");
            buffer.Append("\r\n");

            return buffer.ToString();
        }
        #endregion
        #region Properties

        /// <summary>
        /// The command's identifying string for identification, like in
        /// the node tree.
        /// </summary>
        [Browsable(false)]
        public override string CommandName
        {
            get
            {
                // The display name comes from the localized resources.
                return Resources.CompareAnd;
            }
        }

        /// <summary>
        /// The source of the left operand.
        /// </summary>
        [DefaultValue(DataSource.Static)]
        [LocalizedDescription("AndCommandNode_DataSourceLeft")]
        public DataSource DataSourceLeft
        {
            get
            {
                return m_dataSourceLeft;
            }
            set
            {
                // The check runs only when switching into StoredWithStaticIndex from another
                // source. An operand that is not an integer, or lies outside 1 to
                // NUMBER_OF_INTEGERS, becomes "1". For example, "2.5" fails the integer parse and
                // "0" is below the range, so both end as "1", while "4" is kept. Switching into
                // StoredWithLocalIndex runs no check.
                if (m_dataSourceLeft != DataSource.StoredWithStaticIndex &&
                    value == DataSource.StoredWithStaticIndex)
                {
                    int index = 0;
                    if (Int32.TryParse(m_operandLeft, out index))
                    {
                        if (index <= 0 || index > Generator.NUMBER_OF_INTEGERS)
                        {
                            m_operandLeft = "1";
                        }
                    }
                    else
                    {
                        m_operandLeft = "1";
                    }
                }
                m_dataSourceLeft = value;
                // The node is marked dirty on every assignment, even when the new source equals
                // the old one.
                SetDirty();
            }
        }

        /// <summary>
        /// The source of the right operand.
        /// </summary>
        [DefaultValue(DataSource.Static)]
        [LocalizedDescription("AndCommandNode_DataSourceRight")]
        public DataSource DataSourceRight
        {
            get
            {
                return m_dataSourceRight;
            }
            set
            {
                // Same rule as the left source, applied to the right operand: only a switch into
                // StoredWithStaticIndex replaces an invalid or out-of-range operand with "1".
                if (m_dataSourceRight != DataSource.StoredWithStaticIndex &&
                    value == DataSource.StoredWithStaticIndex)
                {
                    int index = 0;
                    if (Int32.TryParse(m_operandRight, out index))
                    {
                        if (index <= 0 || index > Generator.NUMBER_OF_INTEGERS)
                        {
                            m_operandRight = "1";
                        }
                    }
                    else
                    {
                        m_operandRight = "1";
                    }
                }
                m_dataSourceRight = value;
                SetDirty();
            }
        }

        /// <summary>
        /// The left operand.
        /// </summary>
        [DefaultValue("0")]
        [LocalizedDescription("AndCommandNode_OperandLeft")]
        public string OperandLeft
        {
            get
            {
                return m_operandLeft;
            }
            set
            {
                // The operand must first parse as a double, using the invariant culture. Any other
                // text throws InvalidNumber and leaves the old value in place.
                double temp;

                // Just to be sure the value is a number...
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out temp))
                {
                    // Both stored sources require the text to be a whole number as well. For
                    // example, "3.0" passes the double parse but fails Int32.TryParse and throws
                    // an ArgumentException, while "0" throws ArgumentOutOfRangeException.
                    if (m_dataSourceLeft == DataSource.StoredWithStaticIndex ||
                        m_dataSourceLeft == DataSource.StoredWithLocalIndex)
                    {
                        int index = 0;
                        if (Int32.TryParse(value, out index))
                        {
                            if (index <= 0)
                            {
                                throw new ArgumentOutOfRangeException(Resources.PropertyError_ValueGreaterThanZeroDataSource);
                            }
                            else
                            {
                                if (index > Generator.NUMBER_OF_INTEGERS)
                                {
                                    throw new ArgumentOutOfRangeException(String.Format(Resources.PropertyError_ValueTooLargeDataSource, Generator.NUMBER_OF_INTEGERS));
                                }
                                else
                                {
                                    // The parsed index is stored in normalized invariant form, so
                                    // "07" is saved as "7".
                                    m_operandLeft = index.ToString(CultureInfo.InvariantCulture);
                                }
                            }
                        }
                        else
                        {
                            throw new ArgumentException(Resources.PropertyError_InvalidValueDataSource);
                        }
                    }
                    else
                    {
                        // For Static and Local, the text is kept as typed, for example "1e3", and
                        // Static emits that text verbatim.
                        m_operandLeft = value;
                    }
                    SetDirty();
                    return;
                }
                throw new ArgumentException(Resources.PropertyError_InvalidNumber);
            }
        }

        /// <summary>
        /// The right operand.
        /// </summary>
        [DefaultValue("0")]
        [LocalizedDescription("AndCommandNode_OperandRight")]
        public string OperandRight
        {
            get
            {
                return m_operandRight;
            }
            set
            {
                // Same validation as the left operand: the text must parse as a double with the
                // invariant culture, or InvalidNumber is thrown and the old value is kept.
                double temp;

                // Just to be sure the value is a number...
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out temp))
                {
                    // For either stored source the right operand must be an integer from 1 to
                    // NUMBER_OF_INTEGERS, and it is saved in normalized form.
                    if (m_dataSourceRight == DataSource.StoredWithStaticIndex ||
                        m_dataSourceRight == DataSource.StoredWithLocalIndex)
                    {
                        int index = 0;
                        if (Int32.TryParse(value, out index))
                        {
                            if (index <= 0)
                            {
                                throw new ArgumentOutOfRangeException(Resources.PropertyError_ValueGreaterThanZeroDataSource);
                            }
                            else
                            {
                                if (index > Generator.NUMBER_OF_INTEGERS)
                                {
                                    throw new ArgumentOutOfRangeException(String.Format(Resources.PropertyError_ValueTooLargeDataSource, Generator.NUMBER_OF_INTEGERS));
                                }
                                else
                                {
                                    m_operandRight = index.ToString(CultureInfo.InvariantCulture);
                                }
                            }
                        }
                        else
                        {
                            throw new ArgumentException(Resources.PropertyError_InvalidValueDataSource);
                        }
                    }
                    else
                    {
                        m_operandRight = value;
                    }
                    // SetDirty is reached only after a successful assignment; every rejected value
                    // throws before the field changes.
                    SetDirty();
                    return;
                }
                throw new ArgumentException(Resources.PropertyError_InvalidNumber);
            }
        }

        /// <summary>
        /// The extended description of the command itself.
        /// </summary>
        [Browsable(false)]
        public override string ExtendedDescription
        {
            get
            {
                // The extended description is also a localized resource string.
                return Resources.CompareAndExtendedDescription;
            }
        }
        #endregion
        #region Member Fields

        /// <summary>
        /// Selects how Emit writes the left operand, and it decides which checks the operand
        /// setters apply.
        /// </summary>
        private DataSource m_dataSourceLeft;
        private DataSource m_dataSourceRight;
        /// <summary>
        /// Holds either literal text or a stored index as text, and Emit ignores it for Local and
        /// StoredWithLocalIndex.
        /// </summary>
        private string m_operandLeft;
        private string m_operandRight;
        #endregion
    }
}
