/*
 * Holds the settings of one serial-write step and turns them into a sendchr(...) line of script
 * text. The character operand comes from one of four DataSource modes: a fixed code, the local i1,
 * or an entry of storedintegers chosen by a fixed index or by i1. m_asciiCharacter therefore means
 * a character code or an index, depending on the mode. The property setters check values against
 * the current mode, so when both change the mode must be set before the character, as Clone does.
 * Settings round-trip through ISerializable under fixed keys, and Emit appends the chained node's
 * text after its own line.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Security.Permissions;
using System.Globalization;
using GarriVan.Properties;
using System.Drawing.Design;

namespace GarriVan.Commands.Serial
{
    [Serializable]
    public class WriteSerialCharacterCommandNode : ProcessCommandNode, ISerializable
    {
        #region Private Members
        /// <summary>
        /// Port passed as the first sendchr argument; the PortNumber setter accepts 0 through 4.
        /// </summary>
        private int m_portNumber;
        private DataSource m_dataSource;
        /// <summary>
        /// Character code under Static, index into storedintegers under StoredWithStaticIndex; Emit
        /// does not read it in the two modes that use i1.
        /// </summary>
        private int m_asciiCharacter;

        #endregion // End of private members.

        #region Constructors

        /// <summary>
        /// The base receives null and the given parent; a new node starts from LoadDefaults with
        /// port 1, Static mode and code 32.
        /// </summary>
        public WriteSerialCharacterCommandNode(CommandNode parent)
            : base(null, parent)
        {
            LoadDefaults();
        }

        protected WriteSerialCharacterCommandNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            try
            {
                // Keys must match those written in GetObjectData; the mode is kept as an int under
                // "m_outputDataSource" and cast back to the enum.
                m_portNumber = info.GetInt32("m_portNumber");
                m_dataSource = (DataSource)info.GetInt32("m_outputDataSource");
                m_asciiCharacter = info.GetInt32("m_asciiCharacter");
            }
            catch (Exception)
            {
                // Any failed read, such as a missing key, resets all three fields, including ones
                // already read, so a record is never half loaded.
                LoadDefaults();
            }
        }

        private void LoadDefaults()
        {
            m_portNumber = 1;
            m_dataSource = DataSource.Static;
            m_asciiCharacter = (int)' '; // space char
        }

        #endregion // End of constructors

        #region Methods
        #region Explicit IDeserialization Implementation

        /// <summary>
        /// LinkDemand limits direct callers to code holding the serialization-formatter permission;
        /// this node's values are added before the base's.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("m_portNumber", this.PortNumber);
            info.AddValue("m_outputDataSource", (int)this.DataSource);
            info.AddValue("m_asciiCharacter", this.AsciiCharacter);
            base.GetObjectData(info, context);
        }

        #endregion

        #endregion // End of methods

        #region TreeNode Members
        public override object Clone()
        {
            // The clone has no parent, and only the three settings and Comments are copied.
            // DataSource is copied before AsciiCharacter because the character setter checks
            // against the current mode: a StoredWithStaticIndex node holding index 300 would throw
            // if the clone were still Static, which allows only 1..255.
            WriteSerialCharacterCommandNode clone = new WriteSerialCharacterCommandNode(null);
            clone.PortNumber = this.PortNumber;
            clone.DataSource = this.DataSource;
            clone.AsciiCharacter = this.AsciiCharacter;
            clone.Comments = this.Comments;
            return clone;
        }

        public override string Emit()
        {
            StringBuilder sb = new StringBuilder();

            // Example: port 2, Static, 65 gives "sendchr(2,65);", and StoredWithStaticIndex with 5
            // gives "sendchr(2,storedintegers[5]);". A mode not listed adds no call, only the line
            // breaks below.
            switch (m_dataSource)
            {
                case DataSource.Static:
                    sb.Append("sendchr(");
                    sb.Append(m_portNumber);
                    sb.Append(",");
                    sb.Append(m_asciiCharacter.ToString(CultureInfo.InvariantCulture));
                    sb.Append(");");
                    break;

                case DataSource.Local:
                    sb.Append("sendchr(");
                    sb.Append(m_portNumber);
                    sb.Append(",");
                    sb.Append("i1"); // Local 1
                    sb.Append(");");
                    break;

                case DataSource.StoredWithStaticIndex:
                    sb.Append("sendchr(");
                    sb.Append(m_portNumber);
                    sb.Append(",");
                    sb.Append("storedintegers[");
                    sb.Append(m_asciiCharacter);
                    sb.Append("]");
                    sb.Append(");");
                    break;

                case DataSource.StoredWithLocalIndex:
                    sb.Append("sendchr(");
                    sb.Append(m_portNumber);
                    sb.Append(",");
                    sb.Append("storedintegers[i1]);");
                    break;
            }

            // Ends this node's line before the chained node's text; another line break follows
            // that text.
            sb.Append("\r\n");

            // Emit any child nodes.
            if (this.TrueNode != null)
            {
                // The next step sits in TrueNode and is emitted recursively, so a chain of nodes
                // becomes consecutive script lines.
                sb.Append(((CommandNode)this.TrueNode).Emit());
            }

            sb.Append("\r\n");

            return sb.ToString();
        }


        #endregion

        #region CommandNode Members

        [Browsable(false)]
        public override string CommandName
        {
            get { return Resources.SerialIOWriteSerialCharacter; }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// PortNumber dictates which serial port will be written to.
        /// </summary>
        [LocalizedDescription("WriteSerialCharacterCommandNode_PortNumber")]
        [DefaultValue(1)]
        public int PortNumber
        {
            get { return m_portNumber; }
            set
            {
                // The accepted range is 0..4 inclusive. Both bounds throw the same message
                // formatted with 4, and a rejected value leaves the field unchanged.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException(String.Format(
                        CultureInfo.CurrentCulture, Resources.PropertyError_InvalidPortNumber, 4));
                }
                if (value > 4)
                {
                    throw new ArgumentOutOfRangeException(String.Format(
                        CultureInfo.CurrentCulture, Resources.PropertyError_InvalidPortNumber, 4));
                }

                m_portNumber = value;
                SetDirty();
            }
        }
        [LocalizedDescription("WriteSerialCharacterCommandNode_DataSource")]
        [DefaultValue(DataSource.Static)]
        public DataSource DataSource
        {
            get { return m_dataSource; }
            set
            {
                // Only a switch from StoredWithStaticIndex to Static adjusts the value. An index
                // outside the 1..255 code range, such as 300, becomes code 1, so the field holds a
                // value the Static setter would accept. Switching into StoredWithStaticIndex keeps
                // the value as it is.
                if (m_dataSource == DataSource.StoredWithStaticIndex 
                    && value == DataSource.Static)
                {
                    if (m_asciiCharacter <= 0 || m_asciiCharacter > 255)
                    {
                        m_asciiCharacter = 1;
                    }
                }

                m_dataSource = value;
                SetDirty();
            }
        }

        [LocalizedDescription("WriteSerialCharacterCommandNode_AsciiCharacter")]
        [DefaultValue(32)]
        public int AsciiCharacter
        {
            get { return m_asciiCharacter; }
            set
            {
                // The accepted range follows the mode. StoredWithStaticIndex takes
                // 1..Generator.NUMBER_OF_INTEGERS, Static takes 1..255, and Local or
                // StoredWithLocalIndex take any int because Emit ignores the value then. Example:
                // 0 throws in both checked modes, and 200 passes under Static.
                if (m_dataSource == DataSource.StoredWithStaticIndex)
                {
                    if (value <= 0)
                    {
                        throw new ArgumentOutOfRangeException(
                            Resources.PropertyError_ValueGreaterThanZeroDataSourceStatic);
                    }
                    if (value > Generator.NUMBER_OF_INTEGERS)
                    {
                        throw new ArgumentOutOfRangeException(
                            String.Format(CultureInfo.CurrentCulture,
                            Resources.PropertyError_ValueTooLargeDataSourceStatic, Generator.NUMBER_OF_INTEGERS));
                    }

                    m_asciiCharacter = value;
                    SetDirty();
                }
                else
                {
                    if (m_dataSource == DataSource.Static)
                    {
                        if (value <= 0 || value > 255)
                        {
                            throw new ArgumentOutOfRangeException(
                                Resources.PropertyError_InvalidAsciiValue);
                        }
                    }
                    m_asciiCharacter = value;
                    SetDirty();
                }
            }
        }

        #endregion // End of public properties

        #region CommandNode Members

        [Browsable(false)]
        public override string ExtendedDescription
        {
            get { return Resources.SerialIOWriteSerialCharacterExtendedDescription; }
        }

        #endregion
    }
}
