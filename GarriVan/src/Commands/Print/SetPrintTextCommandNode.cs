/*
 * Builds a script node that sets the text of one print format and is emitted as
 * SetPrintFormatText(index,text);. Each argument can come from a fixed value, a local variable or
 * a stored array, chosen by IndexDataSource and DataSource, and the Value and Index setters
 * validate against whichever source is current. When a source setter switches into or out of
 * StoredWithStaticIndex, it repairs the paired value, so the order in which properties are
 * assigned matters, as Clone shows. All four fields are serialized by name and fall back together
 * to defaults if any of them cannot be read.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.Globalization;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Security.Permissions;

using GarriVan.Properties;
using GarriVan.DataStructures;

namespace GarriVan.Commands.Print
{
    /// <summary>
    /// SetPrintTextCommandNode
    /// </summary>
    [Serializable]
    public class SetPrintTextCommandNode : ProcessCommandNode, ISerializable
    {
        #region Constants

        /// <summary>
        /// Range for a static index: print formats 1 through 99, enforced by Index and by the
        /// IndexDataSource repair.
        /// </summary>
        private const int MIN_PRINT_FORMAT_INDEX = 1;
        private const int MAX_PRINT_FORMAT_INDEX = 99;
        /// <summary>
        /// Upper bound for a slot in the stored arrays when the slot number is fixed in the node.
        /// </summary>
        private const int MAX_STORED_INDEX = 1000;

        #endregion

        #region Member Variables

        /// <summary>
        /// Holds either literal text or, for StoredWithStaticIndex, the decimal digits of the
        /// storedstrings slot.
        /// </summary>
        private string m_value;
        private DataSource m_dataSource;
        /// <summary>
        /// Either the print format number (Static) or the storedintegers slot
        /// (StoredWithStaticIndex); Emit ignores it for Local and StoredWithLocalIndex.
        /// </summary>
        private int m_index;
        private DataSource m_indexDataSource;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SetPrintTextCommandNode"/> class
        /// </summary>
        /// <param name="parent">Parent.</param>
        public SetPrintTextCommandNode(CommandNode parent)
            : base(null, parent)
        {
            LoadDefaults();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SetPrintTextCommandNode"/> class
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected SetPrintTextCommandNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // All fields are read in one block, so a failure on any key resets all four to
            // defaults, including those already read.
            try
            {
                m_value = info.GetString("m_value");
                m_dataSource = (DataSource)info.GetValue("m_dataSource", typeof(DataSource));
                m_index = info.GetInt32("m_index");
                m_indexDataSource = (DataSource)info.GetValue("m_indexDataSource", typeof(DataSource));
            }
            catch (Exception)
            {
                LoadDefaults();
            }
        }

        private void LoadDefaults()
        {
            // New nodes start with empty text and a static index of 1; 1 lies inside both the
            // print-format range and the stored range.
            m_value = "";
            m_dataSource = DataSource.Static;
            m_index = 1;
            m_indexDataSource = DataSource.Static;
        }

        #endregion

        #region ISerializable Members
        /// <summary>
        /// Data for serialization.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("m_value", m_value);
            info.AddValue("m_dataSource", m_dataSource);
            info.AddValue("m_index", m_index);
            info.AddValue("m_indexDataSource", m_indexDataSource);
            base.GetObjectData(info, context);
        }

        #endregion

        #region Member Methods
        /// <summary>
        /// Clone this instance.
        /// </summary>
        public override object Clone()
        {
            // DataSource and IndexDataSource are set before Value and Index, so Value and Index
            // are checked against the copied sources and the copied pair equals the original.
            SetPrintTextCommandNode cloned = new SetPrintTextCommandNode(null) 
            { 
                DataSource = DataSource,
                Value = Value,
                IndexDataSource = IndexDataSource,
                Index = Index,
                Comments = Comments 
            };
            return cloned;
        }

        /// <summary>
        /// Emit the ContainerScript.
        /// </summary>
        public override string Emit()
        {
            StringBuilder sb = new StringBuilder();
            
            sb.Append("SetPrintFormatText(");
            // First argument: Static with index 7 gives 7, StoredWithStaticIndex with index 7
            // gives storedintegers[7], and Local gives i1.
            switch (m_indexDataSource)
            {
                case DataSource.Local:
                    sb.Append("i1");
                    break;
                case DataSource.StoredWithStaticIndex:
                    sb.Append("storedintegers[");
                    sb.Append(m_index);
                    sb.Append("]");
                    break;
                // The slot comes from the local i1 at run time, so m_index is not written.
                case DataSource.StoredWithLocalIndex:
                    sb.Append("storedintegers[i1]");
                    break;
                case DataSource.Static:
                default:
                    sb.Append(m_index);
                    break;
            }
            sb.Append(",");
            // Second argument: Static with Value hello gives the quoted literal "hello", and Local
            // gives s1.
            switch (m_dataSource)
            {
                case DataSource.Local:
                    sb.Append("s1");
                    break;
                // Here m_value holds the slot digits, so Value 3 gives storedstrings[3].
                case DataSource.StoredWithStaticIndex:
                    sb.Append("storedstrings[");
                    sb.Append(m_value);
                    sb.Append("]");
                    break;
                case DataSource.StoredWithLocalIndex:
                    // Local index, StoredWithLocalIndex index and this form all use i1, so a
                    // single local can pick both the format and the string slot.
                    sb.Append("storedstrings[i1]");
                    break;
                case DataSource.Static:
                default:
                    sb.Append("\"");
                    sb.Append(m_value);
                    sb.Append("\"");
                    break;
            }
            sb.Append(@");");
            sb.Append(@"
");
            // A missing next node is replaced by return; in the output.
            if (TrueNode != null)
            {
                sb.Append(((CommandNode)TrueNode).Emit());
            }
            else
            {
                sb.Append(@"return;
");
            }
            sb.Append(@"
");
            return sb.ToString();
        }

        #endregion

        #region Member Properties
        /// <summary>
        /// Value representing CommandName.
        /// </summary>
        [Browsable(false)]
        public override string CommandName
        {
            get { return Resources.SetPrintText; }
        }

        /// <summary>
        /// Value representing ExtendedDescription.
        /// </summary>
        [Browsable(false)]
        public override string ExtendedDescription
        {
            get { return Resources.SetPrintTextCommandNodeExtendedDescription; }
        }

        /// <summary>
        /// Value indicating data source type.
        /// </summary>
        [DefaultValue(DataSource.Static)]
        [LocalizedDescription("SetPrintTextCommandNode_DataSource")]
        public DataSource DataSource
        {
            get { return m_dataSource; }
            set 
            {
                // This runs only on entry into StoredWithStaticIndex, where the current text must
                // become a slot number. Non-numeric text, or a number outside 1 to 999, is
                // replaced by "1": "Total" becomes "1" and "42" is kept.
                if (m_dataSource != DataSource.StoredWithStaticIndex &&
                    value == DataSource.StoredWithStaticIndex)
                {
                    int tempIndex;
                    if (Int32.TryParse(m_value, out tempIndex))
                    {
                        if ((tempIndex <= 0) ||
                            (tempIndex >= MAX_STORED_INDEX))
                        {
                            m_value = "1";
                        }
                    }
                    else
                    {
                        m_value = "1";
                    }
                }
                // Leaving the stored source keeps the digit string as ordinary text.
                m_dataSource = value; 
                SetDirty();
            }
        }

        /// <summary>
        /// Text to set, or stored index when the data source is stored with a static index.
        /// </summary>
        [DefaultValue("")]
        [LocalizedDescription("SetPrintTextCommandNode_Value")]
        public string Value
        {
            get { return m_value; }
            set 
            { 
                // For the stored source the text must parse as an integer from 1 to
                // MAX_STORED_INDEX. It is stored normalised with the invariant culture, so "007"
                // becomes "7"; any other text throws and leaves the old value in place.
                if (m_dataSource == DataSource.StoredWithStaticIndex)
                {
                    int tempIndex;
                    if (Int32.TryParse(value, out tempIndex))
                    {
                        if (tempIndex <= 0)
                        {
                            throw new ArgumentOutOfRangeException(Resources.PropertyError_ValueGreaterThanZeroDataSource);
                        }
                        if (tempIndex > MAX_STORED_INDEX)
                        {
                            throw new ArgumentOutOfRangeException(string.Format(Resources.PropertyError_ValueTooLargeDataSource, MAX_STORED_INDEX));
                        }
                        m_value = tempIndex.ToString(CultureInfo.InvariantCulture);
                        SetDirty();
                    }
                    else
                    {
                        throw new ArgumentException(Resources.PropertyError_InvalidValueDataSource);
                    }
                }
                else
                {
                    // Other sources take any string without checks.
                    m_value = value;
                    SetDirty();
                }
            }
        }

        /// <summary>
        /// Index of the print format text.
        /// </summary>
        [DefaultValue(1)]
        [LocalizedDescription("SetPrintTextCommandNode_Index")]
        public int Index
        {
            get { return m_index; }
            set
            {
                // The range depends on the index source: stored slots run from 1 to
                // MAX_STORED_INDEX, static formats from MIN_PRINT_FORMAT_INDEX to
                // MAX_PRINT_FORMAT_INDEX. Local and StoredWithLocalIndex accept any integer, since
                // Emit does not use the number then.
                if (m_indexDataSource == DataSource.StoredWithStaticIndex)
                {
                    if (value <= 0)
                    {
                        throw new ArgumentOutOfRangeException(Resources.PropertyError_ValueGreaterThanZeroDataSourceStatic);
                    }
                    if (value > MAX_STORED_INDEX)
                    {
                        throw new ArgumentOutOfRangeException(String.Format(Resources.PropertyError_ValueTooLargeDataSourceStatic, MAX_STORED_INDEX));
                    }
                }
                else if (m_indexDataSource == DataSource.Static)
                {
                    if (value < MIN_PRINT_FORMAT_INDEX)
                    {
                        throw new ArgumentOutOfRangeException(String.Format(Resources.PropertyError_IndexOutOfRange, MIN_PRINT_FORMAT_INDEX));
                    }
                    if (value > MAX_PRINT_FORMAT_INDEX)
                    {
                        throw new ArgumentOutOfRangeException(String.Format(Resources.PropertyError_IndexOutOfRange, MAX_PRINT_FORMAT_INDEX + 1));
                    }
                }
                m_index = value;
                SetDirty();
            }
        }

        /// <summary>
        /// Value indicating data source type.
        /// </summary>
        [DefaultValue(DataSource.Static)]
        [LocalizedDescription("SetPrintTextCommandNode_IndexDataSource")]
        public DataSource IndexDataSource
        {
            get { return m_indexDataSource; }
            set
            {
                // Switching into the stored source resets an index outside 1 to 1000 to 1, and
                // switching out of it resets an index outside 1 to 99 to 1, so slot 250 becomes
                // format 1.
                if (m_indexDataSource != DataSource.StoredWithStaticIndex &&
                    value == DataSource.StoredWithStaticIndex)
                {
                    if ((m_index <= 0) ||
                        (m_index > MAX_STORED_INDEX))
                    {
                        m_index = 1;
                    }
                }
                else if (m_indexDataSource == DataSource.StoredWithStaticIndex &&
                    value != DataSource.StoredWithStaticIndex)
                {
                    if ((m_index < MIN_PRINT_FORMAT_INDEX) ||
                        (m_index > MAX_PRINT_FORMAT_INDEX))
                    {
                        m_index = 1;
                    }
                }
                // Moves between the other sources, such as Local to Static, do no range repair, so
                // the index keeps whatever value it had.
                m_indexDataSource = value;
                SetDirty();
            }
        }

        #endregion
    }
}
