using System;
using System.ComponentModel;
using GarriVan.Commands;
using GarriVan.DataStructures;
using System.Runtime.Serialization;
using GarriVan.Properties;
using System.Diagnostics.CodeAnalysis;
using System.Security.Permissions;
using System.Text;

namespace GarriVan.Commands.Storage
{
	/// <summary>
	/// Command node representing a Find Integer command.
	/// </summary>
	[Serializable]
	public class FindIntegerCommandNode : DecisionCommandNode, ISerializable
	{
		#region Private Fields

		/// <summary>
		/// Interpreted by DataSource: a literal to search for when Static, or a slot number in
		/// storedintegers when StoredWithStaticIndex; ignored by Local and StoredWithLocalIndex.
		/// </summary>
		private DataSource m_dataSource;
		private int m_searchData;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="FindIntegerCommandNode"/> class.
		/// </summary>
		public FindIntegerCommandNode(CommandNode parent) : base(null, parent)
		{
			// Starts as a Static search for 0.
			LoadDefaults();
		}

		#endregion

		#region ISerializable Members

		/// <summary>
		/// Initializes a new instance of the <see cref="FindIntegerCommandNode"/> class.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param>
		/// <param name="context">The destination (see <see cref="StreamingContext"/>) for this serialization.</param>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods",
			Justification = "Only called from deserializing constructor.")]
		protected FindIntegerCommandNode(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// Both fields are read together, so if either key is missing or cannot be converted,
			// both fall back to defaults instead of keeping a half-loaded state.
			try
			{
				m_searchData = info.GetInt32("m_searchData");
				m_dataSource = (GarriVan.Commands.DataSource)info.GetValue("m_dataSource", typeof(GarriVan.Commands.DataSource));
			}
			catch (Exception)
			{
				LoadDefaults();
			}
		}

		/// <summary>
		/// Shared by the normal constructor and the deserialization fallback, so both start from
		/// the same state.
		/// </summary>
		private void LoadDefaults()
		{
			m_searchData = 0;
			m_dataSource = GarriVan.Commands.DataSource.Static;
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
			// These key names must match the ones read in the deserializing constructor, or old
			// files load with defaults.
			info.AddValue("m_searchData", m_searchData);
			info.AddValue("m_dataSource", m_dataSource);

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
			get { return Resources.StorageFindInteger; }
		}

		/// <summary>
		/// Gets or sets the search datas data source.
		/// </summary>
		/// <value>The search datas data source.</value>
		[DefaultValue(GarriVan.Commands.DataSource.Static)]
		[LocalizedDescription("FindIntegerCommandNode_DataSource")]
		public DataSource DataSource
		{
			get
			{
				return m_dataSource;
			}
			set
			{
				// Runs only on entering StoredWithStaticIndex, because the value kept from another
				// source may not be a valid slot. For example, a Static search for 0 becomes slot
				// 1. A value of 1000 is also reset here, even though the SearchData setter accepts
				// it.
				if (m_dataSource != GarriVan.Commands.DataSource.StoredWithStaticIndex
					&& value == GarriVan.Commands.DataSource.StoredWithStaticIndex)
				{
					// limit to between (greater than) 0 and 1000
					if (m_searchData <= 0
						|| m_searchData >= Generator.NUMBER_OF_INTEGERS)
					{
						m_searchData = 1;
					}
				}

				m_dataSource = value;
				SetDirty();
			}
		}

		/// <summary>
		/// Gets or sets the search data.
		/// </summary>
		/// <value>The search data.</value>
		[DefaultValue("Search Data")]
		[LocalizedDescription("FindIntegerCommandNode_SearchData")]
		public int SearchData
		{
			get
			{
				return m_searchData;
			}
			set
			{
				// Other sources accept any integer; only a static slot number is range checked.
				if (m_dataSource == GarriVan.Commands.DataSource.StoredWithStaticIndex)
				{
					// limit to between (greater than) 0 and 1000
					if (value <= 0)
					{
						throw new ArgumentOutOfRangeException(Resources.PropertyError_ValueGreaterThanZeroDataSourceStatic);
					}

					if (value > Generator.NUMBER_OF_INTEGERS)
					{
						throw new ArgumentOutOfRangeException(string.Format(Resources.PropertyError_ValueTooLargeDataSourceStatic, Generator.NUMBER_OF_INTEGERS));
					}
				}

				// The range is only checked on assignment, so a value loaded from a file is stored
				// without this check.
				m_searchData = value;
				SetDirty();
			}
		}

		/// <summary>
		/// Gets the extended description of the Command.
		/// </summary>
		[Browsable(false)]
		public override string ExtendedDescription
		{
			get { return Resources.StorageFindIntegerExtendedDescription; }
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
			// DataSource is copied before SearchData so the setter validates against the copied
			// source. Switching the new node to StoredWithStaticIndex first clamps its default 0
			// to 1.
			CommandNode newNode = new FindIntegerCommandNode(null);

			((FindIntegerCommandNode)newNode).DataSource = DataSource;
			((FindIntegerCommandNode)newNode).SearchData = SearchData;
			((FindIntegerCommandNode)newNode).Comments = Comments;

			return newNode;
		}

		/// <summary>
		/// Emits actionscript code for current node and its descendents.
		/// </summary>
		/// <returns>Actionscript text.</returns>
		public override string Emit()
		{
			StringBuilder sb = new StringBuilder();

			// Generated form: if FindInteger(<value>,i1) = 1 then ... else ... end if; with i1
			// always passed as the second argument.
			sb.Append("if FindInteger(");

			// An unrecognised enum value appends no first argument.
			switch (m_dataSource)
			{
				case GarriVan.Commands.DataSource.Static:
					sb.Append(m_searchData);
					sb.Append(",i1");
					break;
				case GarriVan.Commands.DataSource.Local:
					sb.Append("i1,i1");
					break;
				case GarriVan.Commands.DataSource.StoredWithStaticIndex:
					sb.AppendFormat("storedintegers[{0}],i1", m_searchData);
					break;
				case GarriVan.Commands.DataSource.StoredWithLocalIndex:
					sb.Append("storedintegers[i1],i1");
					break;
			}

			sb.Append(") = 1 then\r\n");

			// A missing branch becomes an explicit return, so both branches always emit a
			// statement.
			if (TrueNode != null)
			{
				sb.Append(((CommandNode)TrueNode).Emit());
			}
			else
			{
				sb.Append("return;\r\n");
			}

			sb.Append("else\r\n");

			if (FalseNode != null)
			{
				sb.Append(((CommandNode)FalseNode).Emit());
			}
			else
			{
				sb.Append("return;\r\n");
			}

			sb.Append("end if;\r\n");
			sb.Append("\r\n");

			return sb.ToString();
		}
		#endregion
	}
}
