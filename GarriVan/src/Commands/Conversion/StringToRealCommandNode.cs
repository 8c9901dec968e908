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
    /// A command node that represents a conversion from a string to a real.
    /// </summary>
    [Serializable]
    public class StringToRealCommandNode : DataOutputCommandNode, ISerializable
    {
        /// <summary>
        /// The constructor used by all methodologies.
        /// </summary>
        /// <param name="parent">The parent node of this node.</param>
        public StringToRealCommandNode(CommandNode parent) : base(null, parent)
        {
            // Sets both fields, so a new node emits "r1 := ConvertStringToReal(\"1\");".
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
        protected StringToRealCommandNode(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // If either key is missing or has the wrong type, both fields are reset to defaults
            // instead of being left half loaded.
            try
            {
                m_dataSource = (DataSource)(info.GetValue("m_dataSource", typeof(DataSource)));
                m_value = info.GetString("m_value");
            }
            catch (Exception)
            {
                LoadDefaults();
            }
        }

        /// <summary>
        /// The default text "1" is valid both as a static string and as a stored index.
        /// </summary>
        private void LoadDefaults()
        {
            m_dataSource = DataSource.Static;
            m_value = "1";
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
            info.AddValue("m_value", m_value);
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Creates a clone of this command node.
        /// </summary>
        /// <returns>Another CommandNode of the same type and properties.</returns>
        public override object Clone()
        {
            // DataSource is set before Value, so the Value setter checks the copied text against
            // the copied source.
            return new StringToRealCommandNode(null)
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

            // The result always goes into r1. The argument depends on the data source.
            buffer.Append("r1 := ConvertStringToReal(");

            switch (m_dataSource)
            {
                case DataSource.Local:
                    buffer.Append("s1");
                    break;
                // The stored text is placed directly between the brackets, so in this mode it has
                // to be an integer index.
                case DataSource.StoredWithStaticIndex:
                    buffer.Append("storedstrings[");
                    buffer.Append(m_value);
                    buffer.Append("]");
                    break;
                case DataSource.StoredWithLocalIndex:
                    buffer.Append("storedstrings[i1]");
                    break;
                // Static text is emitted between double quotes as a string literal. Unknown enum
                // values take this path too.
                case DataSource.Static:
                default:
                    buffer.Append("\"");
                    buffer.Append(m_value);
                    buffer.Append("\"");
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
                return Resources.ConvertStringToReal;
            }
        }

        /// <summary>
        /// The original value in which to convert.
        /// </summary>
        [DefaultValue(DataSource.Static)]
        [LocalizedDescription("StringToRealCommandNode_DataSource")]
        public DataSource DataSource
        {
            get
            {
                return m_dataSource;
            }
            set
            {
                // Only on switching into StoredWithStaticIndex: text that is not an integer, or is
                // outside 1..999, is replaced by "1". A real such as "2.5" fails Int32 parsing and
                // also becomes "1".
                if (m_dataSource != DataSource.StoredWithStaticIndex &&
                    value == DataSource.StoredWithStaticIndex)
                {
                    int index = 0;
                    if (Int32.TryParse(m_value, out index))
                    {
                        if (index <= 0 || index >= Generator.NUMBER_OF_STRINGS)
                        {
                            m_value = "1";
                        }
                    }
                    else
                    {
                        m_value = "1";
                    }
                }
                m_dataSource = value;
                SetDirty();
            }
        }

        /// <summary>
        /// The the original value in which to convert.
        /// </summary>
        [DefaultValue("1")]
        [LocalizedDescription("StringToRealCommandNode_Value")]
        public string Value
        {
            get
            {
                return m_value;
            }
            set
            {
                // In StoredWithStaticIndex mode the text must parse as an Int32 from 1 to 1000, or
                // the setter throws and the old value stays. Other modes accept any text.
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
                            if (index > Generator.NUMBER_OF_STRINGS)
                            {
                                throw new ArgumentOutOfRangeException(String.Format(Resources.PropertyError_ValueTooLargeDataSourceStatic, Generator.NUMBER_OF_STRINGS));
                            }
                            else
                            {
                                m_value = index.ToString(CultureInfo.InvariantCulture);
                            }
                        }
                    }
                    else
                    {
                        throw new ArgumentException(Resources.PropertyError_InvalidValueDataSourceStatic);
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
                return Resources.ConvertStringToRealExtendedDescription;
            }
        }

        #endregion

        #region Member Fields

        private DataSource m_dataSource;
        private string m_value;

        #endregion
    }
}
