using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;
using GarriVan.DataStructures;
using GarriVan.Properties;

namespace GarriVan.Commands.Conversion
{
    /// <summary>
    /// A command node that represents a conversion from a date and time to a time string.
    /// </summary>
    [Serializable]
    public class DateTimeToTimeStringCommandNode : DataOutputCommandNode, ISerializable
    {
        /// <summary>
        /// The constructor used by all methodologies.
        /// </summary>
        /// <param name="parent">The parent node of this node.</param>
        public DateTimeToTimeStringCommandNode(CommandNode parent) : base(null, parent)
        {
            // Sets both fields, so a new node starts as a Static source holding the current date
            // and time.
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
        protected DateTimeToTimeStringCommandNode(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // If either key is missing or has the wrong type, both fields are reset. That includes
            // the date, which becomes the time of loading.
            try
            {
                m_dataSource = (DataSource)(info.GetValue("m_dataSource", typeof(DataSource)));
                m_value = FromSavedDate(info.GetString("m_value"));
            }
            catch (Exception)
            {
                LoadDefaults();
            }
        }

        private void LoadDefaults()
        {
            m_dataSource = DataSource.Static;
            // The date is formatted with the installed UI culture. The Value setter and Emit parse
            // it with the same culture, so this default text always parses back.
            m_value = DateTime.Now.ToString(CultureInfo.InstalledUICulture);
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
            // These keys must match the names read in the serialization constructor.
            info.AddValue("m_dataSource", m_dataSource);
            info.AddValue("m_value", m_dataSource == DataSource.Static ? ToSavedDate(m_value) : m_value);
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Creates a clone of this command node.
        /// </summary>
        /// <returns>Another CommandNode of the same type and properties.</returns>
        public override object Clone()
        {
            // DataSource is set before Value. In Static mode the copied text must therefore parse
            // as a date, and in StoredWithStaticIndex mode as an index from 1 to 1000.
            return new DateTimeToTimeStringCommandNode(null)
            {
                DataSource = DataSource,
                Value = Value,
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
            StringBuilder buffer = new StringBuilder();

            // The result always goes into s1. The argument depends on the data source.
            buffer.Append("s1 := DateTimeToTimeString(");

            switch (m_dataSource)
            {
                case DataSource.Local:
                    buffer.Append("d1");
                    break;
                // The stored text is placed directly between the brackets, so in this mode it has
                // to be an integer index.
                case DataSource.StoredWithStaticIndex:
                    buffer.Append("storeddates[");
                    buffer.Append(m_value);
                    buffer.Append("]");
                    break;
                case DataSource.StoredWithLocalIndex:
                    buffer.Append("storeddates[i1]");
                    break;
                case DataSource.Static:
                default:
                    // Static text is parsed and re-emitted in the fixed form HHmmMMddyy. For
                    // example, 14:05 on 3 January 2024 becomes "1405010324". DateTime.Parse throws
                    // FormatException if the stored text is not a date in the installed UI
                    // culture.
                    DateTime dt = DateTime.Parse(m_value, CultureInfo.InstalledUICulture, DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.AssumeLocal);
                    buffer.Append("StringToDateTime(\"");
                    buffer.Append(dt.ToString("HHmmMMddyy"));
                    buffer.Append("\")");
                    break;
            }


            buffer.Append(");\r\n");

            // The rest of the chain is emitted inline after this statement.
            if (TrueNode != null)
            {
                buffer.Append((TrueNode as CommandNode).Emit());
            }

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
                return Resources.DateTimeToTimeString;
            }
        }

        /// <summary>
        /// The original value in which to convert.
        /// </summary>
        [DefaultValue(DataSource.Static)]
        [LocalizedDescription("DateTimeToTimeString_DataSource")]
        public DataSource DataSource
        {
            get
            {
                return m_dataSource;
            }
            set
            {
                // Only on switching into StoredWithStaticIndex: a date, or an integer outside
                // 1..999, is replaced by "1". On switching into Static, text that does not parse
                // as a date is replaced by the current date and time.
                if (m_dataSource != DataSource.StoredWithStaticIndex &&
                    value == DataSource.StoredWithStaticIndex)
                {
                    int index = 0;
                    if (Int32.TryParse(m_value, out index))
                    {
                        if (index <= 0 || index >= Generator.NUMBER_OF_DATES)
                        {
                            m_value = "1";
                        }
                    }
                    else
                    {
                        m_value = "1";
                    }
                }
                if (m_dataSource != DataSource.Static &&
                    value == DataSource.Static)
                {
                    DateTime dt;
                    if (!DateTime.TryParse(m_value, CultureInfo.InstalledUICulture, DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.AssumeLocal, out dt))
                    {
                        m_value = DateTime.Now.ToString(CultureInfo.InstalledUICulture);
                    }
                }
                m_dataSource = value;
                SetDirty();
            }
        }

        /// <summary>
        /// The the original value in which to convert.
        /// </summary>
        [LocalizedDescription("DateTimeToTimeString_Value")]
        public string Value
        {
            get
            {
                return m_value;
            }
            set
            {
                // In StoredWithStaticIndex mode the text must be an integer from 1 to 1000. It is
                // stored in invariant form and the setter returns early. Anything else throws and
                // keeps the old value.
                if (m_dataSource == DataSource.StoredWithStaticIndex)
                {
                    int index = 0;
                    if (Int32.TryParse(value, out index))
                    {
                        if (index <= 0)
                        {
                            throw new ArgumentOutOfRangeException(Resources.PropertyError_ValueGreaterThanZeroDataSourceStatic);
                        }
                        else
                        {
                            if (index > Generator.NUMBER_OF_DATES)
                            {
                                throw new ArgumentOutOfRangeException(String.Format(Resources.PropertyError_ValueTooLargeDataSourceStatic, Generator.NUMBER_OF_DATES));
                            }
                            else
                            {
                                m_value = index.ToString(CultureInfo.InvariantCulture);
                            }
                        }
                        SetDirty();
                        return;
                    }
                    else
                    {
                        throw new ArgumentException(Resources.PropertyError_InvalidValueDataSourceStatic);
                    }
                }
                else
                {
                    // In Static mode the text must parse as a date in the installed UI culture,
                    // matching what Emit parses. Local and StoredWithLocalIndex accept any text,
                    // since Emit does not use it in those modes.
                    if (m_dataSource == DataSource.Static)
                    {
                        DateTime dt;
                        if (!DateTime.TryParse(value, CultureInfo.InstalledUICulture, DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.AssumeLocal, out dt))
                        {
                            throw new ArgumentException(Resources.PropertyError_InvalidDateTime);
                        }
                    }
                }

                m_value = value;
                SetDirty();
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
                return Resources.DateTimeToTimeStringExtendedDescription;
            }
        }

        #endregion

        #region Member Fields

        private DataSource m_dataSource;
        private string m_value;

        #endregion
    }
}
