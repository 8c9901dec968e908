/*
 * Emits a statement that assigns the result of GetInteger to the script variable i1, prompting
 * with text chosen by DataSource, then the TrueNode chain. Message holds literal prompt text or,
 * for StoredWithStaticIndex, a stored-string index kept in range by the DataSource and Message
 * setters. The i1 it assigns is the index that StoredWithLocalIndex sources read in the other
 * commands.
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
	public class GetIntegerCommandNode :
		DataOutputCommandNode,
		ISerializable
	{
		#region Members

		/// <summary>
		/// Prompt text for Static, or index digits for StoredWithStaticIndex.
		/// </summary>
		private string m_message;

		private DataSource m_dataSource;

		#endregion // Members

		#region Construction

		public GetIntegerCommandNode(
			CommandNode parent)
			: base(null, parent)
		{
			LoadDefaults();
		}

		#endregion

		#region Construction For Serialization

		protected GetIntegerCommandNode(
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
				// A missing entry resets both the prompt and the source to their defaults.
				LoadDefaults();
			}
		}

		#endregion

		#region LoadDefaults

		private void LoadDefaults()
		{
			m_message = "Prompt User";
			m_dataSource = DataSource.Static;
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
			// Message is copied while the new node is still Static, so any text is accepted; the
			// DataSource setter then checks it when the copied source is StoredWithStaticIndex.
			var copy =
				new GetIntegerCommandNode(null)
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

			// With StoredWithLocalIndex this becomes i1 := GetInteger(storedstrings[i1]);, which
			// reads the old i1 before the result overwrites it.
			sb.Append("i1 := GetInteger(");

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

			// The following command's text comes straight after this statement.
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
			get { return Resources.UIPromptUserForInteger; }
		}

		[DefaultValue(DataSource.Static)]
		[LocalizedDescription("GetIntegerCommandNode_DataSource")]
		public DataSource DataSource
		{
			get { return m_dataSource; }
			set
			{
				// On entering StoredWithStaticIndex, the default "Prompt User" fails TryParse and
				// becomes "1", as do zero, negatives and values from Generator.NUMBER_OF_STRINGS
				// upward.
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
		[LocalizedDescription("GetIntegerCommandNode_Message")]
		public string Message
		{
			get { return m_message; }
			set
			{
				if (m_dataSource ==
					DataSource.StoredWithStaticIndex)
				{
					int val;
					// Only whole numbers from 1 to Generator.NUMBER_OF_STRINGS are kept, written
					// back in invariant form; anything else throws and the field stays as it was.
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
					// Under every other source the text is stored exactly as given.
					m_message = value;
					SetDirty();
				}
			}
		}

		[Browsable(false)]
		public override string ExtendedDescription
		{
			get { return Resources.UIPromptUserForIntegerExtendedDescription; }
		}

		#endregion // Properties
	}
}
