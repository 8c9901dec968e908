/*
 * Emits a statement that assigns the result of GetString to the script variable s1, prompting with
 * text chosen by DataSource, then the TrueNode chain. Message holds literal prompt text or, for
 * StoredWithStaticIndex, a stored-string index kept in range by the DataSource and Message
 * setters. The s1 it assigns is what Local sources read in the other commands.
 */
#region Using Directives

using System;
using System.Text;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;

using GarriVan.Properties;


#endregion

namespace GarriVan.Commands.UI
{
	[Serializable]
	public class GetStringCommandNode :
		DataOutputCommandNode,
		ISerializable
	{
		#region Members

		private DataSource m_dataSource;

		/// <summary>
		/// Prompt text for Static, or index digits for StoredWithStaticIndex.
		/// </summary>
		private string m_message;
 
		#endregion // Members

		#region Construction

		public GetStringCommandNode(
			CommandNode parent)
			: base(null, parent)
		{
			LoadDefaults();
		}

		#endregion

		#region Construction For Serialization

		protected GetStringCommandNode(
			SerializationInfo info,
			StreamingContext context) :
			base(info, context)
		{
			try
			{
				m_message = (string)info.GetValue("m_message", typeof(string));
				m_dataSource = (DataSource)info.GetValue("m_dataSource", typeof(DataSource));
			}
			catch (Exception)
			{
				// A missing entry resets both fields, not only the one that failed.
				LoadDefaults();
			}
		}

		#endregion

		#region LoadDefaults

		private void LoadDefaults()
		{
			m_dataSource = DataSource.Static;
			m_message = "Prompt User";
		}

		#endregion

		#region ISerializable Methods

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("m_message", m_message);
			info.AddValue("m_dataSource", m_dataSource);

			base.GetObjectData(info, context);
		}

		#endregion ISerializable Methods

		#region ICloneable Members

		public override object Clone()
		{
			// Message goes first while the copy is still Static, so the text is taken as is; the
			// DataSource setter then checks it for StoredWithStaticIndex.
			var copy =
				new GetStringCommandNode(null)
				{
					Message = Message,
					DataSource = DataSource,
					Comments = Comments,
				};

			return copy;
		}

		#endregion // ICloneable Methods

		#region Emit

		public override string Emit()
		{
			var sb = new StringBuilder();

			// With a Local source this becomes s1 := GetString(s1);, prompting with the previous
			// value of s1.
			sb.Append("s1 := GetString(");

			switch(m_dataSource)
			{
				case DataSource.Static:
					sb.Append("\"");
					sb.Append(m_message);
					sb.Append("\"");
					break;

				case DataSource.Local:
					sb.Append("s1");
					break;

				case DataSource.StoredWithStaticIndex:
					sb.AppendFormat("storedstrings[{0}]", m_message);
					break;

				case DataSource.StoredWithLocalIndex:
					sb.Append("storedstrings[i1]");
					break;
			}

			sb.Append(");");
			sb.Append("\r\n");

			// The next command's text follows directly, so the chain is emitted in order.
			if (TrueNode != null)
			{
				sb.Append(((CommandNode)TrueNode).Emit());
			}

			sb.Append("\r\n");

			return sb.ToString();
		}

		#endregion // Emit

		#region Properties

		[Browsable(false)]
		public override string CommandName
		{
			get { return Resources.UIPromptUserForString; }
		}

		[DefaultValue(DataSource.Static)]
		[LocalizedDescription("GetStringCommandNode_DataSource")]
		public DataSource DataSource
		{
			get { return m_dataSource; }
			set
			{
				// Entering StoredWithStaticIndex replaces non-numeric text such as "Prompt User",
				// or an out-of-range number, with "1"; leaving it keeps the digits as plain text.
				if (m_dataSource !=
					DataSource.StoredWithStaticIndex)
				{
					if (value == DataSource.StoredWithStaticIndex)
					{
						int val;
						if (int.TryParse(m_message, out val))
						{
							if (val <= 0 ||
								val >= Generator.NUMBER_OF_STRINGS)
							{
								m_message = "1";
							}
						}
						else
						{
							m_message = "1";
						}
					}
				}

				m_dataSource = value;
				SetDirty();
			}
		}

		[DefaultValue("Prompt User")]
		[LocalizedDescription("GetStringCommandNode_Message")]
		public string Message
		{
			get { return m_message; }
			set
			{
				if (m_dataSource ==
					DataSource.StoredWithStaticIndex)
				{
					int val;
					// " 12" parses to 12 and is stored as "12"; "abc" throws ArgumentException,
					// and zero or too large values throw ArgumentOutOfRangeException.
					if (int.TryParse(value, out val))
					{
						if (val <= 0)
						{
							throw new ArgumentOutOfRangeException(
								Resources.PropertyError_ValueGreaterThanZeroDataSource);
						}

						if (val > Generator.NUMBER_OF_STRINGS)
						{
							throw new ArgumentOutOfRangeException(
								string.Format(
									CultureInfo.InvariantCulture,
									Resources.PropertyError_ValueTooLargeDataSource,
									Generator.NUMBER_OF_STRINGS));
						}

						m_message = val.ToString(CultureInfo.InvariantCulture);
						SetDirty();
					}
					else
					{
						throw new ArgumentException(Resources.PropertyError_InvalidValueDataSource);
					}
				}
				else
				{
					// Any text is accepted when the source is not a static index.
					m_message = value;
					SetDirty();
				}
			}
		}

		[Browsable(false)]
		public override string ExtendedDescription
		{
			get { return Resources.UIPromptUserForStringExtendedDescription; }
		}

		#endregion // Properties
	}
}
