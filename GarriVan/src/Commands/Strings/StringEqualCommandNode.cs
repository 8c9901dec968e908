/*
 * Models a decision step that emits a script conditional comparing two string operands with = and
 * branching on the result. Each side has its own DataSource and text. For Static the text is
 * written as a quoted literal, for StoredWithStaticIndex it is the storedstrings index, and for
 * Local or StoredWithLocalIndex it is left out of the output in favour of s1 or storedstrings[i1].
 * The text setters validate against the side's current source, while the source setters coerce the
 * existing text to fit the new source. Setting text first and source second, as Clone does on a
 * new Static node, therefore never throws.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Globalization;
using System.Security.Permissions;

namespace GarriVan.Commands.Strings
{
    /// <summary>
    /// Saved through GetObjectData and loaded through the protected (info, context) constructor.
    /// </summary>
    [Serializable]
    public class StringEqualCommandNode : DecisionCommandNode, System.Runtime.Serialization.ISerializable
    {
        #region Serialization Members

        protected StringEqualCommandNode(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            // Any failing read resets all four fields, including those already read, to Static and
            // empty text. Restored text is not checked against its source.
            try
            {
                m_dsLeft = (DataSource)info.GetValue("m_dsLeft", typeof(DataSource));
                m_dsRight = (DataSource)info.GetValue("m_dsRight", typeof(DataSource));
                m_stringLeft = info.GetString("m_stringLeft");
                m_stringRight = info.GetString("m_stringRight");
            }
            catch (Exception)
            {
                LoadDefaults();
            }
        }
        #endregion

        #region Constructors
        public StringEqualCommandNode(CommandNode parent)
            : base(null, parent)
        {
            LoadDefaults();
        }
        #endregion

        #region Private Members

        /// <summary>
        /// Each side's source is independent. Emit and the setters handle left and right with
        /// identical rules.
        /// </summary>
        DataSource m_dsLeft;
        DataSource m_dsRight;
        /// <summary>
        /// For stored sources the setters keep this as the decimal digits of the index. Otherwise
        /// it holds any text, including null.
        /// </summary>
        string m_stringLeft;
        string m_stringRight;

        /// <summary>
        /// With these defaults, Emit produces if(""="")then.
        /// </summary>
        private void LoadDefaults()
        {
            m_dsLeft = DataSource.Static;
            m_dsRight = DataSource.Static;
            m_stringLeft = "";
            m_stringRight = "";
        }
        #endregion

        #region Overridden Members

        /// <summary>
        /// With new, this hides the base method, while the class's ISerializable listing maps
        /// formatters to it. Four fields are written, then the base data.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public new void GetObjectData(System.Runtime.Serialization.SerializationInfo info,
                                      System.Runtime.Serialization.StreamingContext context)
        {
            info.AddValue("m_dsLeft", m_dsLeft);
            info.AddValue("m_dsRight", m_dsRight);
            info.AddValue("m_stringLeft", m_stringLeft);
            info.AddValue("m_stringRight", m_stringRight);
            base.GetObjectData(info, context);
        }

        public override object Clone()
        {
            // Each string is assigned before its data source, while the new node is still Static and
            // takes any text. The data source setter then validates that text against the new source.
            return new StringEqualCommandNode(null)
            {
                StringLeft = this.StringLeft,
                StringRight = this.StringRight,
                DataSourceLeft = this.DataSourceLeft,
                DataSourceRight = this.DataSourceRight,
                Comments = this.Comments,
            };
        }

        /// <summary>
        /// With left Static "abc" and right StoredWithStaticIndex "7", the first line is
        /// if("abc"=storedstrings[7])then. Static text is placed between the quotes as stored.
        /// </summary>
        public override string Emit()
        {
            StringBuilder builder = new StringBuilder();

            builder.Append("if(");
            // Local and StoredWithLocalIndex ignore m_stringLeft, so two Local sides give s1=s1.
            // An undefined enum value is written like Static.
            switch (m_dsLeft)
            {
                case DataSource.StoredWithStaticIndex:
                    builder.Append("storedstrings[" + m_stringLeft + "]");
                    break;
                case DataSource.StoredWithLocalIndex:
                    builder.Append("storedstrings[i1]");
                    break;
                case DataSource.Local:
                    builder.Append("s1");
                    break;
                case DataSource.Static:
                default:
                    builder.Append("\"");
                    builder.Append(m_stringLeft);
                    builder.Append("\"");
                    break;
            }

            builder.Append("=");

            // The right operand uses the same mapping from source to text as the left.
            switch (m_dsRight)
            {
                case DataSource.StoredWithStaticIndex:
                    builder.Append("storedstrings[" + m_stringRight + "]");
                    break;
                case DataSource.StoredWithLocalIndex:
                    builder.Append("storedstrings[i1]");
                    break;
                case DataSource.Local:
                    builder.Append("s1");
                    break;
                case DataSource.Static:
                default:
                    builder.Append("\"");
                    builder.Append(m_stringRight);
                    builder.Append("\"");
                    break;
            }

            // then follows the closing parenthesis with no space between them.
            builder.Append(")then");
            builder.Append("\r\n");

            // Children are emitted recursively inside the block. A missing child becomes return;
            // so each arm has a statement.
            if (TrueNode != null)
            {
                builder.Append(((CommandNode)TrueNode).Emit());
            }
            else
            {
                builder.Append("return;\r\n");
            }

            builder.Append("else\r\n");

            if (FalseNode != null)
            {
                builder.Append(((CommandNode)FalseNode).Emit());
            }
            else
            {
                builder.Append("return;\r\n");
            }
            
            builder.Append("end if;\r\n");

            // The blank line separates this block from the next command.
            builder.Append("\r\n");

            return builder.ToString();
        }
        #endregion

        #region Properties
        [Browsable(false)]
        public override string CommandName
        {
            // The display name comes from resources and is hidden from the property grid.
            get { return GarriVan.Properties.Resources.StringEqual; }
        }

        [DefaultValue(DataSource.Static),
        LocalizedDescription("StringEqualCommandNode_DataSourceLeft")]
        public DataSource DataSourceLeft
        {
            get { return m_dsLeft; }
            set
            {
                // This checks the text against the new source being assigned: text that is not an
                // index in 1..1000 becomes "1", and an index is rewritten to its canonical form,
                // such as "007" becoming "7".
                if (value == DataSource.StoredWithStaticIndex ||
                    value == DataSource.StoredWithLocalIndex)
                {
                    // Make sure there is a valid number here
                    int n;
                    // When parsing fails, n is overwritten with 1. So "abc", "-3", "0" and null
                    // all become "1".
                    if (!Int32.TryParse(m_stringLeft, out n) || n <= 0 || n > Generator.NUMBER_OF_STRINGS)
                    {
                        n = 1;
                    }
                    // InvariantCulture makes the stored index plain digits, the form Emit inserts
                    // between the brackets.
                    m_stringLeft = n.ToString(CultureInfo.InvariantCulture);
                }
                // Switching back to Static does not restore earlier text. An index such as "7" is
                // then emitted as the literal "7".
                m_dsLeft = value;
                SetDirty();
            }
        }

        [DefaultValue(DataSource.Static),
        LocalizedDescription("StringEqualCommandNode_DataSourceRight")]
        public DataSource DataSourceRight
        {
            get { return m_dsRight; }
            set
            {
                // On entering either stored source the right text is coerced like the left. "xyz"
                // becomes "1", and an in-range index keeps its number in canonical digits.
                if (value == DataSource.StoredWithStaticIndex ||
                    value == DataSource.StoredWithLocalIndex)
                {
                    // Make sure there is a valid number here
                    int n;
                    if (!Int32.TryParse(m_stringRight, out n) || n <= 0 || n > Generator.NUMBER_OF_STRINGS)
                    {
                        n = 1;
                    }
                    m_stringRight = n.ToString(CultureInfo.InvariantCulture);
                }
                m_dsRight = value;
                SetDirty();
            }
        }
        
        /// <summary>
        /// DefaultValue only informs designers, and LoadDefaults sets the real empty text.
        /// </summary>
        [DefaultValue(""),
        LocalizedDescription("StringEqualCommandNode_StringLeft")]
        public string StringLeft
        {
            get { return m_stringLeft; }
            set
            {
                // Int32.TryParse allows surrounding whitespace and a leading sign, so " +12 " is
                // stored as "12" when 12 is within NUMBER_OF_STRINGS. Non-numeric text or null
                // throws ArgumentException, out-of-range numbers throw
                // ArgumentOutOfRangeException, and in both cases the field keeps its old text.
                if (m_dsLeft == DataSource.StoredWithStaticIndex || 
                    m_dsLeft == DataSource.StoredWithLocalIndex)
                {
                    // make sure this value is an integer and between 1 and 1000.
                    int n;
                    if (Int32.TryParse(value, out n))
                    {
                        if (n <= 0)
                        {
                            throw new ArgumentOutOfRangeException(
                                GarriVan.Properties.Resources.PropertyError_ValueGreaterThanZeroDataSource);
                        }
                        if (n > Generator.NUMBER_OF_STRINGS)
                        {
                            throw new ArgumentOutOfRangeException(
                                String.Format(GarriVan.Properties.Resources.PropertyError_ValueTooLargeDataSource, Generator.NUMBER_OF_STRINGS));
                        }

                        m_stringLeft = n.ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        throw new ArgumentException(
                            GarriVan.Properties.Resources.PropertyError_InvalidValueDataSource);
                    }
                }
                else
                {
                    // Under Static or Local any string, including null or one containing quotes,
                    // is stored unchanged.
                    m_stringLeft = value;
                }
                SetDirty();
            }
        }

        [DefaultValue(""),
        LocalizedDescription("StringEqualCommandNode_StringRight")]
        public string StringRight
        {
            get { return m_stringRight; }
            set
            {
                // The right text obeys the same rules as the left, judged by m_dsRight. For
                // example, "0" throws ArgumentOutOfRangeException and "abc" throws
                // ArgumentException.
                if (m_dsRight == DataSource.StoredWithStaticIndex ||
                    m_dsRight == DataSource.StoredWithLocalIndex)
                {
                    // make sure this value is an integer and between 1 and 1000.
                    int n;
                    if (Int32.TryParse(value, out n))
                    {
                        if (n <= 0)
                        {
                            throw new ArgumentOutOfRangeException(
                                GarriVan.Properties.Resources.PropertyError_ValueGreaterThanZeroDataSource);
                        }
                        if (n > Generator.NUMBER_OF_STRINGS)
                        {
                            throw new ArgumentOutOfRangeException(string.Format(
                                GarriVan.Properties.Resources.PropertyError_ValueTooLargeDataSource, Generator.NUMBER_OF_STRINGS));
                        }

                        m_stringRight = n.ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        throw new ArgumentException(
                            GarriVan.Properties.Resources.PropertyError_InvalidValueDataSource);
                    }
                }
                else
                {
                    // Under Static or Local the right text is stored exactly as given.
                    m_stringRight = value;
                }
                SetDirty();
            }
        }

        [Browsable(false)]
        public override string ExtendedDescription
        {
            // The longer description comes from resources and is hidden from the grid.
            get { return GarriVan.Properties.Resources.StringEqualExtendedDescription; }
        }

        #endregion
    }
}
