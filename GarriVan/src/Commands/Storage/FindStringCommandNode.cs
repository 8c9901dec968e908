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
	/// Command node representing a Find String command.
	/// </summary>
	[Serializable]
	public class FindStringCommandNode : DecisionCommandNode, ISerializable
	{
		#region Private Fields

		/// <summary>
		/// Interpreted by DataSource: literal text when Static, or a slot number held as text when
		/// StoredWithStaticIndex.
		/// </summary>
		private DataSource m_dataSource;
		private string m_searchData;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="FindStringCommandNode"/> class.
		/// </summary>
		public FindStringCommandNode(CommandNode parent) : base(null, parent)
		{
			// Starts as a Static search for the text "Search Data".
			LoadDefaults();
		}

		#endregion

		#region ISerializable Members

		/// <summary>
		/// Initializes a new instance of the <see cref="FindStringCommandNode"/> class.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param>
		/// <param name="context">The destination (see <see cref="StreamingContext"/>) for this serialization.</param>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods",
			Justification = "Only called from deserializing constructor.")]
		protected FindStringCommandNode(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// If either key is missing or invalid, both fields revert to defaults together.
			try
			{
				m_searchData = info.GetString("m_searchData");
				m_dataSource = (GarriVan.Commands.DataSource)info.GetValue("m_dataSource", typeof(GarriVan.Commands.DataSource));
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
			m_searchData = "Search Data";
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
			get { return Resources.StorageFindString; }
		}

		/// <summary>
		/// Gets or sets the search datas data source.
		/// </summary>
		/// <value>The search datas data source.</value>
		[DefaultValue(GarriVan.Commands.DataSource.Static)]
		[LocalizedDescription("FindStringCommandNode_DataSource")]
		public DataSource DataSource
		{
			get
			{
				return m_dataSource;
			}
			set
			{
				// On entering StoredWithStaticIndex, text that is not an integer, or lies outside
				// 1..999, becomes "1". For example, "Search Data" becomes "1" and "42" stays "42".
				if (m_dataSource != GarriVan.Commands.DataSource.StoredWithStaticIndex
					&& value == GarriVan.Commands.DataSource.StoredWithStaticIndex)
				{
					// limit to between (greater than) 0 and 1000
					int searchDataParsed;
					if (int.TryParse(m_searchData, out searchDataParsed))
					{
						if (searchDataParsed <= 0
							|| searchDataParsed >= Generator.NUMBER_OF_STRINGS)
						{
							m_searchData = "1";
						}
					}
					else
					{
						m_searchData = "1";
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
		[LocalizedDescription("FindStringCommandNode_SearchData")]
		public string SearchData
		{
			get
			{
				return m_searchData;
			}
			set
			{
				// In StoredWithStaticIndex mode, the text must parse as an integer in 1..1000.
				// Anything else throws and leaves the old value in place.
				if (m_dataSource == GarriVan.Commands.DataSource.StoredWithStaticIndex)
				{
					// limit to between (greater than) 0 and 1000
					int searchDataParsed;
					if (int.TryParse(value, out searchDataParsed))
					{
						if (searchDataParsed <= 0)
						{
							throw new ArgumentOutOfRangeException(Resources.PropertyError_ValueGreaterThanZeroDataSourceStatic);
						}

						if (searchDataParsed > Generator.NUMBER_OF_STRINGS)
						{
							throw new ArgumentOutOfRangeException(string.Format(Resources.PropertyError_ValueTooLargeDataSourceStatic, Generator.NUMBER_OF_STRINGS));
						}

						// The stored text is rewritten in invariant form, so for example "007" or
						// " 7" is stored as "7". This keeps the emitted index a plain number.
						m_searchData = searchDataParsed.ToString(CultureInfo.InvariantCulture);
						SetDirty();
					}
					else
					{
						throw new ArgumentException(Resources.PropertyError_InvalidValueDataSourceStatic);
					}
				}
				else
				{
					// Any text, including null, is accepted as-is for the other sources.
					m_searchData = value;
					SetDirty();
				}
			}
		}

		/// <summary>
		/// Gets the extended description of the Command.
		/// </summary>
		[Browsable(false)]
		public override string ExtendedDescription
		{
			get { return Resources.StorageFindStringExtendedDescription; }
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
			// DataSource is copied before SearchData so the copied text is validated against the
			// copied source. The switch first turns the default "Search Data" into "1", so a valid
			// slot is then accepted.
			CommandNode newNode = new FindStringCommandNode(null);

			((FindStringCommandNode)newNode).DataSource = DataSource;
			((FindStringCommandNode)newNode).SearchData = SearchData;
			((FindStringCommandNode)newNode).Comments = Comments;

			return newNode;
		}

		/// <summary>
		/// Emits actionscript code for current node and its descendents.
		/// </summary>
		/// <returns>Actionscript text.</returns>
		public override string Emit()
		{
			StringBuilder sb = new StringBuilder();

			// Generated form: if FindString(<value>,i1) = 1 then ... else ... end if; with i1
			// always passed as the second argument.
			sb.Append("if FindString(");

			switch (m_dataSource)
			{
				case GarriVan.Commands.DataSource.Static:
					// Static text is wrapped in double quotes and inserted exactly as stored.
					sb.Append("\"");
					sb.Append(m_searchData);
					sb.Append("\"");
					sb.Append(",i1");
					break;
				case GarriVan.Commands.DataSource.Local:
					// The Local source searches the string local s1, not i1.
					sb.Append("s1,i1");
					break;
				case GarriVan.Commands.DataSource.StoredWithStaticIndex:
					sb.AppendFormat("storedstrings[{0}],i1", m_searchData);
					break;
				case GarriVan.Commands.DataSource.StoredWithLocalIndex:
					sb.Append("storedstrings[i1],i1");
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
