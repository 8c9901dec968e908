/*
 * Builds a WriteDateTime statement that stores a date into a numbered slot. The slot comes from a
 * fixed index or from i1, and the date comes from d1, from a storeddates entry picked by a fixed
 * or i1 index, or from a literal date. m_data holds either date text in the installed UI culture
 * or an index number, depending on DataSource, and the DataSource setter rewrites it when its
 * meaning changes. The properties are edited in the designer, persisted through ISerializable and
 * duplicated by Clone, and Emit appends the output of the node in TrueNode after its own
 * statement.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Text;
using System.Globalization;

namespace GarriVan.Commands.Storage {
	[Serializable]
	public class WriteDateTimeCommandNode:ProcessCommandNode, ISerializable {

		private const int DEFAULT_INDEX = 1;

		private string m_data;
		private DataSource m_dataSource;
        private StorageIndexSource m_indexSource;
		private int m_index;

		public WriteDateTimeCommandNode (CommandNode parent):base(null,parent)
		{
			LoadDefaults();
		}

		protected WriteDateTimeCommandNode (SerializationInfo info, StreamingContext context): base(info, context)
		{
			// Any missing or mistyped value resets all four fields to their defaults, including
			// those already read.
			try
			{
				m_data = FromSavedDate(info.GetString("m_data"));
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
			// The default date is the current time written in the installed UI culture. Data and
			// Emit parse with that same culture; a saved project keeps it in the sortable form.
			m_data = DateTime.Now.ToString(CultureInfo.InstalledUICulture);
			m_dataSource = DataSource.Static;
			m_indexSource = StorageIndexSource.Static;
			m_index = DEFAULT_INDEX;
		}

		#region ISerializable Members

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags=System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData (SerializationInfo info, StreamingContext context)
		{
			// Only a Static date is converted to the saved form; for the other sources m_data is
			// stored as it is.
			info.AddValue("m_data", m_dataSource == DataSource.Static ? ToSavedDate(m_data) : m_data);
			info.AddValue("m_dataSource", m_dataSource);
            info.AddValue("m_indexSource", m_indexSource);
			info.AddValue("m_index", m_index);
			base.GetObjectData (info, context);
		}

		#endregion

		#region override CommandNodeBase Members

		/// <summary>
		/// DataSource is copied before Data so that Data is validated under the copied source. For
		/// StoredWithStaticIndex the setter first replaces the default date text with 1, and the
		/// index check then runs on the copied number.
		/// </summary>
		public override object Clone()
		{
			WriteDateTimeCommandNode nNode = new WriteDateTimeCommandNode(null);
            nNode.IndexSource = IndexSource;
            nNode.Index = Index;
            nNode.DataSource = DataSource;
            nNode.Data = Data;
			nNode.Comments = Comments;
			return nNode;
		}

		public override string Emit()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("WriteDateTime(");

            // A Local index source writes i1; otherwise the fixed slot number is written.
            switch (m_indexSource)
            {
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
					sb.Append("d1");
					break;

				// m_data here is the index number kept by the Data setter, so 3 gives
				// storeddates[3].
				case DataSource.StoredWithStaticIndex:
					sb.Append("storeddates[");
					sb.Append(m_data);
					sb.Append("]");
					break;

                case DataSource.StoredWithLocalIndex:
                    sb.Append("storeddates[i1]");
                    break;

                case DataSource.Static:
                default:
					// The literal date is parsed with the same culture and styles the Data setter
					// checks against. It is then written as ten digits, two each for hour, minute,
					// month, day and two-digit year.
					DateTime date = DateTime.Parse(m_data, CultureInfo.InstalledUICulture, DateTimeStyles.AllowWhiteSpaces|DateTimeStyles.AssumeLocal);
					sb.Append("StringToDateTime(\"");
					sb.Append(date.ToString("HHmmMMddyy"));
					sb.Append("\")");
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
			get{return GarriVan.Properties.Resources.StorageWriteDateTime;}
		}

		#endregion

		#region Properties

        [DefaultValue(DataSource.Static)]
        [LocalizedDescription("WriteDateTimeCommandNode_DataSource")]
        public DataSource DataSource
		{
			get{return m_dataSource;}
			set
			{
				// On entering StoredWithStaticIndex, m_data is kept only if it is already an
				// integer from 1 to one below Generator.NUMBER_OF_DATES; date text and
				// out-of-range numbers become 1.
				if (m_dataSource != DataSource.StoredWithStaticIndex && value == DataSource.StoredWithStaticIndex)
				{
					int nValue;
					if (int.TryParse(m_data, out nValue))
					{
						if (nValue <= 0 || nValue >= Generator.NUMBER_OF_DATES)
						{
							m_data = DEFAULT_INDEX.ToString();
						}
					}
					else
					{
						m_data = DEFAULT_INDEX.ToString();
					}
				}
				// When switching back to Static, an m_data that is not a date is reset to the
				// current time, written in the same culture as the default.
				if (m_dataSource != DataSource.Static && value == DataSource.Static)
				{
					DateTime dtTest;
					if (!DateTime.TryParse(m_data, CultureInfo.InstalledUICulture, DateTimeStyles.AllowWhiteSpaces|DateTimeStyles.AssumeLocal, out dtTest))
					{
						m_data = DateTime.Now.ToString(CultureInfo.InstalledUICulture);
					}
				}
				m_dataSource = value;
				SetDirty();
			}
		}

		[LocalizedDescription("WriteDateTimeCommandNode_Data")]
		public string Data
		{
			get{return m_data;}
			set
			{
				int nValue;
				// A stored-index value must parse as an integer from 1 to
				// Generator.NUMBER_OF_DATES and is kept in invariant digits, so "+7" is stored as
				// "7". Text that does not parse throws ArgumentException.
				if (m_dataSource == DataSource.StoredWithStaticIndex)
				{
					if (int.TryParse(value, out nValue))
					{
						if (nValue <= 0)
						{
							throw new ArgumentOutOfRangeException(GarriVan.Properties.Resources.PropertyError_ValueGreaterThanZeroDataSourceStatic);
						}
						if (nValue > Generator.NUMBER_OF_DATES)
						{
							throw new ArgumentOutOfRangeException(string.Format(GarriVan.Properties.Resources.PropertyError_ValueTooLargeDataSourceStatic, Generator.NUMBER_OF_DATES));
						}
						m_data = nValue.ToString(CultureInfo.InvariantCulture);
						SetDirty();
						return;
					}
					throw new ArgumentException(GarriVan.Properties.Resources.PropertyError_InvalidValueDataSourceStatic);
				}
				DateTime dtTest;
                // A Static value must parse as a date. Local and StoredWithLocalIndex accept any
                // text, since Emit does not use m_data for them.
                if (m_dataSource == DataSource.Static && !DateTime.TryParse(value, CultureInfo.InstalledUICulture, DateTimeStyles.AllowWhiteSpaces|DateTimeStyles.AssumeLocal, out dtTest))
				{
					throw new ArgumentException(GarriVan.Properties.Resources.PropertyError_InvalidDateTime);
				}
				m_data = value;
				SetDirty();
			}
		}

        [DefaultValue(StorageIndexSource.Static)]
        [LocalizedDescription("WriteDateTimeCommandNode_IndexSource")]
        public StorageIndexSource IndexSource
        {
            get { return m_indexSource; }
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
		[LocalizedDescription("WriteDateTimeCommandNode_Index")]
		public int Index
		{
			get{return m_index;}
			set
			{
                // The bounds of 1 to 1000 hold only for a Static index; Local keeps any integer,
                // because Emit writes i1.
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
            get { return GarriVan.Properties.Resources.StorageWriteDateTimeExtendedDescription; }
        }

        #endregion
    }
}
