/*
 * Produces a statement that sets s1 to the character for a code. The code is a literal, the local
 * i1, or a storedintegers element picked either by a literal index or by i1. One integer field
 * holds either the literal code or the literal index, and the DataSource and AsciiCharacter
 * setters check it against the range of the current source. The source is serialized as an integer
 * under "m_outputDataSource" and read back the same way. The constructor falls back to defaults if
 * either value cannot be read.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Globalization;

using GarriVan.Commands;
using GarriVan.Commands.Strings;
using GarriVan.DataStructures;

namespace GarriVan.Commands.Strings
{
    [Serializable]
	public class StringChrCommandNode : DataOutputCommandNode, ISerializable
	{
        #region Constructors
        public StringChrCommandNode(CommandNode parent)
            : base(null, parent)
		{
            LoadDefaults();
		}

        // For serialization
        protected StringChrCommandNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            try
            {
                // GetObjectData writes the source as an int, so it is read with GetInt32 and cast
                // back to DataSource.
                m_dataSource = (DataSource)info.GetInt32("m_outputDataSource");
                m_asciiCharacter = info.GetInt32("m_asciiCharacter");
             }
            catch (Exception)
            {
                // Both fields are reset, even if the source had already been read.
                LoadDefaults();
            }
        }
        #endregion
        #region Methods

        #region Utility Methods

        private void LoadDefaults()
        {
            m_dataSource = DataSource.Static;
            // 32 lies within the Static range of 1 to 255, so a new node passes the setter checks.
            m_asciiCharacter = 32;
        }

        #endregion

        // Serializable
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The source is cast to int here to match the GetInt32 read in the serialization
            // constructor.
            info.AddValue("m_outputDataSource", (int)this.DataSource);
            info.AddValue("m_asciiCharacter", AsciiCharacter);
            base.GetObjectData(info, context);
        }

        // Common Methods
        public override object Clone()
        {
            // DataSource is set before AsciiCharacter so the value is checked against the copied
            // source rather than the default Static one. In the reverse order, a Local source
            // holding 500 would fail the 1 to 255 check and throw.
            return new StringChrCommandNode(null)
            {
                DataSource = this.DataSource,
                AsciiCharacter = AsciiCharacter,
                Comments = this.Comments
            };
        }

        public override string Emit()
        {
            StringBuilder builder = new StringBuilder();

            // For example, Static with 65 gives s1 := chr$(65); and StoredWithStaticIndex with 4
            // gives s1 := chr$(storedintegers[4]);. A source with no case emits no statement, only
            // the line breaks and TrueNode's code.
            switch(m_dataSource)
            {
                case DataSource.Static:
                    builder.Append("s1 := chr$(");
                    builder.Append(m_asciiCharacter.ToString(CultureInfo.InvariantCulture));
                    builder.Append(");");
                    break;
                case DataSource.Local:
                    builder.Append("s1 := chr$(");
                    builder.Append("i1");
                    builder.Append(");");
                    break;
                case DataSource.StoredWithStaticIndex:
                    builder.Append("s1 := chr$(");
                    builder.Append("storedintegers[");
                    builder.Append(m_asciiCharacter);
                    builder.Append("]");
                    builder.Append(");");
                    break;
                case DataSource.StoredWithLocalIndex:
                    builder.Append("s1 := chr$(");
                    builder.Append("storedintegers[i1]);");
                    break;
            }
            
            builder.Append("\r\n");
            
            if (TrueNode != null)
            {
                builder.Append(((CommandNode)TrueNode).Emit());
            }
            
            builder.Append("\r\n");
            

            return builder.ToString();
        }
        
        #endregion
        #region Properties

        [Browsable(false)]
        public override string CommandName
        {
            get
            {
                return Properties.Resources.StringChr;
            }
        }

        [DefaultValue(DataSource.Static)]
        [LocalizedDescription("StringChrCommandNode_DataSource")]
        public DataSource DataSource
        {
            get
            {
                return m_dataSource;
            }
            set
            {
                // A change to a source that reads the field is adjusted. A value outside the new
                // source's range is reset to 1. For example, index 300 becomes code 1.
                if (value == DataSource.Static)
                {
                    if (m_asciiCharacter <= 0 || m_asciiCharacter > 255)
                    {
                        m_asciiCharacter = 1;
                    }
                }
                else if (value == DataSource.StoredWithStaticIndex)
                {
                    if (m_asciiCharacter <= 0 || m_asciiCharacter > Generator.NUMBER_OF_INTEGERS)
                    {
                        m_asciiCharacter = 1;
                    }
                }
                // Local and StoredWithLocalIndex leave the value unchanged, since Emit writes i1
                // for both and never reads it.
                m_dataSource = value;
                this.SetDirty();
            }
        }

        [DefaultValue(32)]
        [LocalizedDescription("StringChrCommandNode_AsciiCharacter")]
        public int AsciiCharacter
        {
            get
            {
                return m_asciiCharacter;
            }
            set
            {
                // The accepted range depends on the current source: 1 to
                // Generator.NUMBER_OF_INTEGERS for StoredWithStaticIndex, 1 to 255 for Static, and
                // any integer for the two i1-based sources. A rejected value throws and leaves the
                // field and dirty state unchanged.
                if (m_dataSource == DataSource.StoredWithStaticIndex)
                {
                    if (value <= 0)
                    {
                        throw new ArgumentOutOfRangeException(Properties.Resources.PropertyError_ValueGreaterThanZeroDataSourceStatic);

                    }
                    if (value > Generator.NUMBER_OF_INTEGERS)
                    {
                        throw new ArgumentOutOfRangeException(String.Format(Properties.Resources.PropertyError_ValueTooLargeDataSourceStatic, Generator.NUMBER_OF_INTEGERS)) ;
                    }
                    m_asciiCharacter = value;
                    this.SetDirty();
                    // Returns early so the Static check below never applies to an index.
                    return;
                }
                if (m_dataSource == DataSource.Static)
                {
                    if (value <= 0 || value > 255)
                    {
                        throw new ArgumentOutOfRangeException(Properties.Resources.PropertyError_InvalidAsciiValue);
                    }
                }
                m_asciiCharacter = value;
                this.SetDirty();
            }
        }

        [Browsable(false)]
        public override string ExtendedDescription
        {
            get
            {
                return Properties.Resources.StringChrExtendedDescription;
            }
        }
        #endregion
        #region Variables

        private DataSource m_dataSource;
        private int m_asciiCharacter;

        #endregion
    }
}
