/*
 * Builds one string-concatenation statement for the generated code. Each operand comes from a
 * DataSource choice paired with a text field, and Emit turns each pair into literal text, a
 * storedstrings element or the local s1, then assigns the sum back to s1. The DataSource and
 * string setters keep each text field in step with its source, so a stored source always holds a
 * decimal index while Static and Local hold free text. GetObjectData and the serialization
 * constructor use matching keys for the four fields. Clone rebuilds a node through the public
 * setters, so their checks run again.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Globalization;

using GarriVan.Commands;
using GarriVan.Commands.Strings;
using GarriVan.DataStructures;

namespace GarriVan.Commands.Strings
{
    [Serializable]
	public class StrCatCommandNode : DataOutputCommandNode, ISerializable
	{
        #region Constructors
        /// <summary>
        /// A new node starts with both operands as empty static strings, which Emit turns into
        /// s1:=""+"";.
        /// </summary>
        public StrCatCommandNode(CommandNode parent)
            : base(null, parent)
		{
            LoadDefaults();
		}

        // For serialization
        protected StrCatCommandNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Any failure while reading, such as a missing key, resets all four fields to their
            // defaults, including any that were already read, so read and default values are never
            // mixed.
            try
            {
                // GetObjectData adds the sources as objects, so they are read back with GetValue
                // and a cast.
                m_dsLeft = (DataSource)info.GetValue("m_dsLeft", typeof(DataSource));
                m_dsRight = (DataSource)info.GetValue("m_dsRight", typeof(DataSource));
                // The strings are restored as written, without the index checks the setters apply.
                m_stringLeft = info.GetString("m_stringLeft");
                m_stringRight = info.GetString("m_stringRight");
            }
            catch (Exception)
            {
                LoadDefaults();
            }
        }
        #endregion
        #region Methods

        #region Utility Methods

        /// <summary>
        /// Used by the normal constructor and as the fallback after a failed read; Static sources
        /// accept empty text, so no index rule applies to these values.
        /// </summary>
        private void LoadDefaults()
        {
            m_dsLeft = DataSource.Static;
            m_dsRight = DataSource.Static;
            m_stringLeft = "";
            m_stringRight = "";
        }

        #endregion

        // Serializable
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // These keys must match the ones read in the serialization constructor; the base class
            // then adds its own values.
            info.AddValue("m_dsLeft", m_dsLeft);
            info.AddValue("m_dsRight", m_dsRight);
            info.AddValue("m_stringLeft", m_stringLeft);
            info.AddValue("m_stringRight", m_stringRight);
            base.GetObjectData(info, context);
        }

        // Common Methods
        public override object Clone()
        {
            // Each string is copied before its data source, so the string is checked when the
            // copied source is set. For example, a stored source with "5" passes the range 1..1000, but
            // the order must be kept.
            return new StrCatCommandNode(null)
            {
                StringLeft = this.StringLeft,
                StringRight = this.StringRight,
                DataSourceLeft = this.DataSourceLeft,
                DataSourceRight = this.DataSourceRight,
                Comments = this.Comments
            };
        }

        public override string Emit()
        {
            // Output is "s1:=", the left operand, "+", the right operand and ";", then a line
            // break, TrueNode's code if there is one, and a closing line break. For example, a
            // Static left "ab" and a right StoredWithStaticIndex "3" give
            // s1:="ab"+storedstrings[3];.
            StringBuilder builder = new StringBuilder();

            builder.Append("s1:=");

            // StoredWithStaticIndex uses the stored index text directly as the subscript,
            // StoredWithLocalIndex subscripts with i1, Local reads the current s1, and Static or
            // any other value puts the text as stored between quotes.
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

            builder.Append("+");

            // Uses the same mapping as the left operand, but every branch also ends the statement
            // with a semicolon.
            switch (m_dsRight)
            {
                case DataSource.StoredWithStaticIndex:
                    builder.Append("storedstrings[" + m_stringRight + "];");
                    break;
                case DataSource.StoredWithLocalIndex:
                    builder.Append("storedstrings[i1];");
                    break;
                case DataSource.Local:
                    builder.Append("s1;");
                    break;
                case DataSource.Static:
                default:
                    builder.Append("\"");
                    builder.Append(m_stringRight);
                    builder.Append("\";");
                    break;
            }
            builder.Append("\r\n");
            
            // TrueNode is the following command. Its code is appended after this statement, so a
            // chain of nodes emits in order.
            if (TrueNode != null)
            {
                builder.Append(((CommandNode)TrueNode).Emit());
            }
            
            builder.Append("\r\n");
            

            return builder.ToString();
        }
        
        #endregion
        #region Properties

        /// <summary>
        /// The name comes from resources, and Browsable(false) keeps it out of the property grid.
        /// </summary>
        [Browsable(false)]
        public override string CommandName
        {
            get
            {
                return Properties.Resources.StringAdd;
            }
        }

        [DefaultValue(DataSource.Static)]
        [LocalizedDescription("StrCatCommandNode_DataSourceLeft")]
        public DataSource DataSourceLeft
        {
            get
            {
                return m_dsLeft;
            }
            set
            {
                // On entering a stored source, text that is not an index in 1..1000 becomes "1",
                // and an index is turned into invariant form. For example, "+07" becomes "7".
                if (value == DataSource.StoredWithStaticIndex || value == DataSource.StoredWithLocalIndex)
                {
                    int result;
                    if (!Int32.TryParse(m_stringLeft, out result) || result <= 0 || result > Generator.NUMBER_OF_STRINGS)
                    {
                        result = 1;
                    }
                    m_stringLeft = result.ToString(CultureInfo.InvariantCulture);
                }
                m_dsLeft = value;
                this.SetDirty();
            }
        }

        [DefaultValue(DataSource.Static)]
        [LocalizedDescription("StrCatCommandNode_DataSourceRight")]
        public DataSource DataSourceRight
        {
            get
            {
                return m_dsRight;
            }
            set
            {
                // Follows the same rule as the left source: text such as "abc" or "0" becomes "1",
                // while "12" stays "12" if it is within Generator.NUMBER_OF_STRINGS. Static and
                // Local leave the text as it is.
                if (value == DataSource.StoredWithStaticIndex || value == DataSource.StoredWithLocalIndex)
                {
                    int result;
                    if (!Int32.TryParse(m_stringRight, out result) || result <= 0 || result > Generator.NUMBER_OF_STRINGS)
                    {
                        result = 1;
                    }
                    m_stringRight = result.ToString(CultureInfo.InvariantCulture);
                }
                m_dsRight = value;
                this.SetDirty();
            }
        }

        [DefaultValue("")]
        [LocalizedDescription("StrCatCommandNode_StringLeft")]
        public string StringLeft
        {
            get
            {
                return m_stringLeft;
            }
            set
            {
                // Under a stored source the value must parse as an integer from 1 to
                // Generator.NUMBER_OF_STRINGS. Null or non-numeric text throws ArgumentException,
                // and zero, negative or too-large numbers throw ArgumentOutOfRangeException. On a
                // throw, neither the field nor SetDirty is reached.
                if (m_dsLeft == DataSource.StoredWithStaticIndex || m_dsLeft == DataSource.StoredWithLocalIndex)
                {
                    int result;
                    if (Int32.TryParse(value, out result))
                    {
                        if (result <= 0)
                        {
                            throw new ArgumentOutOfRangeException(Properties.Resources.PropertyError_ValueGreaterThanZeroDataSource);
                        }
                        if (result > Generator.NUMBER_OF_STRINGS)
                        {
                            throw new ArgumentOutOfRangeException(String.Format(Properties.Resources.PropertyError_ValueTooLargeDataSource, Generator.NUMBER_OF_STRINGS));
                        }
                        // An accepted index is rewritten in invariant form; Int32.TryParse allows
                        // surrounding white space, so " 7" is stored as "7".
                        m_stringLeft = result.ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        throw new ArgumentException(Properties.Resources.PropertyError_InvalidValueDataSource);
                    }
                }
                else
                {
                    // Static and Local keep the value exactly, including null or text that looks
                    // like a number.
                    m_stringLeft = value;
                }
                this.SetDirty();
            }
        }

        [DefaultValue("")]
        [LocalizedDescription("StrCatCommandNode_StringRight")]
        public string StringRight
        {
            get
            {
                return m_stringRight;
            }
            set
            {
                // Mirrors StringLeft for the right operand: under a stored source, "0" throws
                // ArgumentOutOfRangeException and "x" throws ArgumentException.
                if (m_dsRight == DataSource.StoredWithStaticIndex || m_dsRight == DataSource.StoredWithLocalIndex)
                {
                    int result;
                    if (Int32.TryParse(value, out result))
                    {
                        if (result <= 0)
                        {
                            throw new ArgumentOutOfRangeException(Properties.Resources.PropertyError_ValueGreaterThanZeroDataSource);
                        }
                        if (result > Generator.NUMBER_OF_STRINGS)
                        {
                            throw new ArgumentOutOfRangeException(String.Format(Properties.Resources.PropertyError_ValueTooLargeDataSource, Generator.NUMBER_OF_STRINGS));
                        }
                        m_stringRight = result.ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        throw new ArgumentException(Properties.Resources.PropertyError_InvalidValueDataSource);
                    }
                }
                else
                {
                    m_stringRight = value;
                }
                this.SetDirty();
            }
        }

        [Browsable(false)]
        public override string ExtendedDescription
        {
            get
            {
                return Properties.Resources.StringAddExtendedDescription;
            }
        }
        #endregion
        #region Variables

        /// <summary>
        /// Emit and the setters switch on these to decide how each operand is written.
        /// </summary>
        private DataSource m_dsLeft;
        private DataSource m_dsRight;
        /// <summary>
        /// Holds literal text for Static or a decimal index for stored sources; Emit ignores it for
        /// Local and StoredWithLocalIndex.
        /// </summary>
        private string m_stringLeft;
        private string m_stringRight;

        #endregion
    }
}
