/*
 * Builds a WriteString statement that stores text into a numbered slot. The slot comes from a
 * fixed index or from i1, and the text comes from s1, from a storedstrings entry picked by a fixed
 * or i1 index, or from a quoted literal. m_data holds either the literal text or an index number,
 * depending on DataSource, and the setters keep it in a form Emit writes directly. Settings are
 * edited as designer properties, persisted through ISerializable and duplicated by Clone, and Emit
 * then appends the statements of the node in TrueNode.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Text;
using System.Globalization;

namespace GarriVan.Commands.Storage {
	[Serializable]
	public class  WriteStringCommandNode:ProcessCommandNode, ISerializable {

		private const int DEFAULT_INDEX = 1;

		private string m_data;
		private DataSource m_dataSource;
		private StorageIndexSource m_indexSource;
		private int m_index;

		public WriteStringCommandNode (CommandNode parent):base(null,parent)
		{
			LoadDefaults();
		}

		protected WriteStringCommandNode (SerializationInfo info, StreamingContext context): base(info, context)
		{
			// A missing or mistyped value resets all four fields to their defaults.
			try
			{
				m_data = info.GetString("m_data");
				m_dataSource = (DataSource)info.GetValue("m_dataSource", typeof(DataSource));
                m_indexSource = (StorageIndexSource)info.GetValue("m_indexSource", typeof(StorageIndexSource));
				m_index = info.GetInt32("m_index");
			}
			catch (Exception)
			{
				LoadDefaults();
			}
		}

		private void LoadDefaults()
		{
			// Matches the DefaultValue attribute on Data, so the property grid treats this text as
			// unchanged.
			m_data = "String Data";
			m_dataSource = DataSource.Static;
			m_indexSource = StorageIndexSource.Static;
			m_index = DEFAULT_INDEX;
		}

		#region ISerializable Members

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags=System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData (SerializationInfo info, StreamingContext context)
		{
			info.AddValue("m_data", m_data);
			info.AddValue("m_dataSource", m_dataSource);
            info.AddValue("m_indexSource", m_indexSource);
			info.AddValue("m_index", m_index);
			base.GetObjectData (info, context);
		}

		#endregion

		#region override CommandNodeBase Members

		/// <summary>
		/// Data is copied before DataSource. The fresh node is Static, so any text is accepted, and
		/// the DataSource setter then keeps a valid index or replaces it with 1.
		/// </summary>
		public override object Clone()
		{
			WriteStringCommandNode nNode = new WriteStringCommandNode(null);
            nNode.IndexSource = IndexSource;
            nNode.Index = Index;
            nNode.Data = Data;
            nNode.DataSource = DataSource;
			nNode.Comments = Comments;
			return nNode;
		}

		public override string Emit()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("WriteString(");

            // A Local index source writes i1; otherwise the fixed slot number is written.
            switch (m_indexSource) {
                case StorageIndexSource.Local:
                    sb.Append("i1");
                    break;

                case StorageIndexSource.Static:
                default:
                    sb.Append(m_index);
                    break;
            }
            sb.Append(",");

			switch (m_dataSource) {
				case DataSource.Local:
					sb.Append("s1");
					break;

				// m_data is the index number here, so 2 gives storedstrings[2].
				case DataSource.StoredWithStaticIndex:
					sb.Append("storedstrings[");
					sb.Append(m_data);
					sb.Append("]");
					break;

                case DataSource.StoredWithLocalIndex:
                    sb.Append("storedstrings[i1]");
                    break;

                case DataSource.Static:
                default:
					// The text is written between double quotes exactly as stored, so String Data
					// becomes "String Data".
					sb.Append("\"");
					sb.Append(m_data);
					sb.Append("\"");
					break;
			}
			sb.Append(");\r\n");
			if (TrueNode != null)
			{
				sb.Append(((CommandNode)TrueNode).Emit());
			}
			sb.Append("\r\n");
			return sb.ToString();
		}

		[Browsable(false)]
		public override string CommandName
		{
			get{return GarriVan.Properties.Resources.StorageWriteString;}
		}

		#endregion

		#region Properties

        [DefaultValue(DataSource.Static)]
        [LocalizedDescription("WriteStringCommandNode_DataSource")]
        public DataSource DataSource
		{
			get{return m_dataSource;}
			set
			{
				// On entering StoredWithStaticIndex, m_data is kept only when it is an integer
				// from 1 to one below Generator.NUMBER_OF_STRINGS; the default text and any other
				// value become 1.
				if (m_dataSource != DataSource.StoredWithStaticIndex && value == DataSource.StoredWithStaticIndex)
				{
					int nValue;
					if (int.TryParse(m_data, out nValue))
					{
						if (nValue <= 0 || nValue >= Generator.NUMBER_OF_STRINGS)
						{
							m_data = DEFAULT_INDEX.ToString();
						}
					}
					else
					{
						m_data = DEFAULT_INDEX.ToString();
					}
				}
				m_dataSource = value;
				SetDirty();
			}
		}

        [DefaultValue("String Data")]
		[LocalizedDescription("WriteStringCommandNode_Data")]
		public string Data
		{
			get{return m_data;}
			set
			{
				// A stored-index value must be an integer from 1 to Generator.NUMBER_OF_STRINGS
				// and is normalised to invariant digits. Text that does not parse throws
				// ArgumentException.
				if (m_dataSource == DataSource.StoredWithStaticIndex)
				{
					int nValue;
					if (int.TryParse(value, out nValue))
					{
						if (nValue <= 0)
						{
                            throw new ArgumentOutOfRangeException(GarriVan.Properties.Resources.PropertyError_ValueGreaterThanZeroDataSourceStatic);
						}
						if (nValue > Generator.NUMBER_OF_STRINGS)
						{
							throw new ArgumentOutOfRangeException(string.Format(GarriVan.Properties.Resources.PropertyError_ValueTooLargeDataSourceStatic, Generator.NUMBER_OF_STRINGS));
						}
						m_data = nValue.ToString(CultureInfo.InvariantCulture);
						SetDirty();
						return;
					}
					throw new ArgumentException(GarriVan.Properties.Resources.PropertyError_InvalidValueDataSourceStatic);
				}
				// For the other sources any text is kept unchecked.
				m_data = value;
				SetDirty();
			}
		}

        [DefaultValue(StorageIndexSource.Static)]
		[LocalizedDescription("WriteStringCommandNode_IndexSource")]
		public StorageIndexSource IndexSource
		{
			get{return m_indexSource;}
			set
			{
				// Returning to a Static index resets a value of 0 or less, or 1000 or more, to 1.
				if (value == StorageIndexSource.Static && m_indexSource != StorageIndexSource.Static)
				{
					if (m_index <= 0 || m_index >= 1000)
					{
						m_index = DEFAULT_INDEX;
					}
				}
                m_indexSource = value;
				SetDirty();
			}
		}

        [DefaultValue(DEFAULT_INDEX)]
		[LocalizedDescription("WriteStringCommandNode_Index")]
		public int Index
		{
			get{return m_index;}
			set
			{
				// Range checks apply only to a Static index; with Local the value is stored as
				// given, because Emit writes i1.
				if (m_indexSource == StorageIndexSource.Static)
				{
					if (value <= 0)
					{
						throw new ArgumentOutOfRangeException(GarriVan.Properties.Resources.PropertyError_IndexSourceStatic);
					}
					if (value > 1000)
					{
						throw new ArgumentOutOfRangeException(string.Format(GarriVan.Properties.Resources.PropertyError_IndexSourceStaticHigh, 1000));
					}
				}
				m_index = value;
				SetDirty();
			}
		}

        [Browsable(false)]
        public override string ExtendedDescription
        {
            get { return GarriVan.Properties.Resources.StorageWriteStringExtendedDescription; }
        }

        #endregion
    }
}
