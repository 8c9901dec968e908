using System;
using System.ComponentModel;
using GarriVan.Commands;
using GarriVan.DataStructures;
using System.Runtime.Serialization;
using GarriVan.Properties;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Security.Permissions;
using System.Text;

namespace GarriVan.Commands.Storage
{
	/// <summary>
	/// Command node representing a Write Real command.
	/// </summary>
	[Serializable]
	public class WriteRealCommandNode : ProcessCommandNode, ISerializable
	{
		#region Private Constants

		/// <summary>
		/// The default index.
		/// </summary>
		private const int DEFAULT_INDEX = 1;

		#endregion

		#region Private Fields

		/// <summary>
		/// Holds a literal real when Static, or a slot number stored as a whole double when
		/// StoredWithStaticIndex.
		/// </summary>
		private double m_data;
		private DataSource m_dataSource;

		private StorageIndexSource m_indexSource;
		private int m_index;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="WriteRealCommandNode"/> class.
		/// </summary>
		public WriteRealCommandNode(CommandNode parent) : base(null, parent)
		{
			// Starts writing the literal 0.0 into static slot 1.
			LoadDefaults();
		}

		#endregion

		#region ISerializable Members

		/// <summary>
		/// Initializes a new instance of the <see cref="WriteRealCommandNode"/> class.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param>
		/// <param name="context">The destination (see <see cref="StreamingContext"/>) for this serialization.</param>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods",
			Justification = "Only called from deserializing constructor.")]
		protected WriteRealCommandNode(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// All four fields are read together; any missing or invalid key resets every one of
			// them to defaults.
			try
			{
				m_data = info.GetDouble("m_data");
				m_dataSource = (GarriVan.Commands.DataSource)info.GetValue("m_dataSource", typeof(GarriVan.Commands.DataSource));

				m_indexSource = (StorageIndexSource)info.GetValue("m_indexSource", typeof(StorageIndexSource));
				m_index = info.GetInt32("m_index");
			}
			catch (Exception)
			{
				LoadDefaults();
			}
		}

		/// <summary>
		/// Shared by the normal constructor and the deserialization fallback.
		/// </summary>
		private void LoadDefaults()
		{
			m_data = 0.0;
			m_dataSource = GarriVan.Commands.DataSource.Static;

			m_indexSource = StorageIndexSource.Static;
			m_index = DEFAULT_INDEX;
		}

		/// <summary>
		/// Populates a <see cref="SerializationInfo"/> with the data needed to serialize the target object.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param>
		/// <param name="context">The destination (see <see cref="StreamingContext"/>) for this serialization.</param>
		[SuppressMessage("Microsoft.Usage", "CA2102:CatchNonClsCompliantExceptionsInGeneralHandlers")]
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods",
			Justification = "Interface method so can't throw ArgumentNullException.")]
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("m_data", m_data);
			info.AddValue("m_dataSource", m_dataSource);

			info.AddValue("m_indexSource", m_indexSource);
			info.AddValue("m_index", m_index);

			base.GetObjectData(info, context);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the name of the Command.
		/// </summary>
		[Browsable(false)]
		public override string CommandName
		{
			get { return Resources.StorageWriteReal; }
		}

		/// <summary>
		/// Gets or sets the data data source.
		/// </summary>
		/// <value>The data data source.</value>
		[DefaultValue(GarriVan.Commands.DataSource.Static)]
		[LocalizedDescription("WriteRealCommandNode_DataSource")]
		public DataSource DataSource
		{
			get
			{
				return m_dataSource;
			}
			set
			{
				if (m_dataSource != GarriVan.Commands.DataSource.StoredWithStaticIndex
					&& value == GarriVan.Commands.DataSource.StoredWithStaticIndex)
				{
					// limit to between (greater than) 0 and 1000
					if (!(m_data > 0.0)
						|| !(m_data < Generator.NUMBER_OF_REALS))
					{
						m_data = DEFAULT_INDEX;
					}
				}

				m_dataSource = value;
				SetDirty();
			}
		}

		/// <summary>
		/// Gets or sets the data to write.
		/// </summary>
		/// <value>The data to write.</value>
		[DefaultValue(0.0)]
		[LocalizedDescription("WriteRealCommandNode_Data")]
		public double Data
		{
			get
			{
				return m_data;
			}
			set
			{
				if (m_dataSource == GarriVan.Commands.DataSource.StoredWithStaticIndex)
				{
					// limit to between (greater than) 0 and 1000
					if (value <= 0.0)
					{
						throw new ArgumentOutOfRangeException(Resources.PropertyError_ValueGreaterThanZeroDataSourceStatic);
					}

					if (value > Generator.NUMBER_OF_REALS)
					{
						throw new ArgumentOutOfRangeException(string.Format(Resources.PropertyError_ValueTooLargeDataSourceStatic, Generator.NUMBER_OF_REALS));
					}

					// A slot number is truncated to a whole value, so 3.7 is stored as 3.0.
					m_data = (int)value;
				}
				else
				{
					// The literal is kept with full precision.
					m_data = value;
				}

				SetDirty();
			}
		}

		/// <summary>
		/// Gets or sets the index source.
		/// </summary>
		/// <value>The index source.</value>
		[DefaultValue(StorageIndexSource.Static)]
		[LocalizedDescription("WriteRealCommandNode_IndexSource")]
		public StorageIndexSource IndexSource
		{
			get
			{
				return m_indexSource;
			}
			set
			{
				// Runs only when switching to Static from another source. An index outside 1..999
				// becomes DEFAULT_INDEX.
				if (value == StorageIndexSource.Static
					&& m_indexSource != StorageIndexSource.Static)
				{
					// limit to between (greater than) 0 and 1000
					if (m_index <= 0
						|| m_index >= 1000)
					{
						m_index = DEFAULT_INDEX;
					}
				}
				m_indexSource = value;
				SetDirty();
			}
		}

		/// <summary>
		/// Gets or sets the index.
		/// </summary>
		/// <value>The index.</value>
		[DefaultValue(DEFAULT_INDEX)]
		[LocalizedDescription("WriteRealCommandNode_Index")]
		public int Index
		{
			get
			{
				return m_index;
			}
			set
			{
				// While the source is Local, any integer is stored unchecked.
				if (m_indexSource == StorageIndexSource.Static)
				{
					// limit to between (greater than) 0 and 1000
					if (value <= 0)
					{
						throw new ArgumentOutOfRangeException(Resources.PropertyError_IndexSourceStatic);
					}

					if (value > 1000)
					{
						throw new ArgumentOutOfRangeException(string.Format(Resources.PropertyError_IndexSourceStaticHigh, 1000));
					}
				}

				m_index = value;
				SetDirty();
			}
		}

		/// <summary>
		/// Gets the extended description of the Command.
		/// </summary>
		[Browsable(false)]
		public override string ExtendedDescription
		{
			get { return Resources.StorageWriteRealExtendedDescription; }
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <returns>
		/// A new object that is a copy of this instance.
		/// </returns>
		public override object Clone()
		{
			// The sources are copied first, so Index and Data are checked against the copied
			// sources and keep their values.
			CommandNode newNode = new WriteRealCommandNode(null);

			((WriteRealCommandNode)newNode).IndexSource = IndexSource;
			((WriteRealCommandNode)newNode).Index = Index;

			((WriteRealCommandNode)newNode).DataSource = DataSource;
			((WriteRealCommandNode)newNode).Data = Data;

			((WriteRealCommandNode)newNode).Comments = Comments;

			return newNode;
		}

		/// <summary>
		/// Emits actionscript code for current node and its descendents.
		/// </summary>
		/// <returns>Actionscript text.</returns>
		public override string Emit()
		{
			StringBuilder sb = new StringBuilder();

			// Generated form: WriteReal(<slot>,<value>); the Local value comes from r1, while a
			// Local slot comes from i1.
			sb.Append("WriteReal(");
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
			switch (m_dataSource)
			{
				case GarriVan.Commands.DataSource.Local:
					sb.Append("r1");
					break;
				case GarriVan.Commands.DataSource.StoredWithStaticIndex:
					sb.Append("storedreals[");
					// The cast truncates any fraction kept from before the switch, so 2.5 is
					// emitted as storedreals[2].
					sb.Append((int)m_data);
					sb.Append("]");
					break;
				case GarriVan.Commands.DataSource.StoredWithLocalIndex:
					sb.Append("storedreals[i1]");
					break;
				case GarriVan.Commands.DataSource.Static:
				default:
					// Invariant culture keeps a dot decimal separator whatever the machine locale,
					// so 1.5 is written as 1.5, not 1,5.
					sb.Append(m_data.ToString(CultureInfo.InvariantCulture));
					break;
			}
			sb.Append(");\r\n");

			// A missing next node emits nothing, so no return is generated.
			if (TrueNode != null)
			{
				sb.Append(((CommandNode)TrueNode).Emit());
			}

			sb.Append("\r\n");

			return sb.ToString();
		}

		#endregion
	}
}
