/*
 * Emits a DisplayStatus call whose argument is chosen by DataSource, followed by the TrueNode
 * chain. Message holds either literal text or, for StoredWithStaticIndex, a stored-string index
 * that the DataSource and Message setters keep in range. Fields are saved and restored through
 * ISerializable, with defaults used when an entry is missing.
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
	public class DisplayMessageCommandNode :
		ProcessCommandNode,
		ISerializable
	{
		#region Members

		private DataSource m_dataSource;

		/// <summary>
		/// Literal text for Static and the digits of an index for StoredWithStaticIndex; Emit
		/// ignores it for the Local and StoredWithLocalIndex sources.
		/// </summary>
		private string m_message;
 
		#endregion // Members

		#region Construction

		public DisplayMessageCommandNode(
			CommandNode parent)
			: base(null, parent)
		{
			LoadDefaults();
		}

		#endregion

		#region Construction For Serialization

		protected DisplayMessageCommandNode(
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
				// Any missing entry resets both fields to their defaults.
				LoadDefaults();
			}
		}

		#endregion

		#region LoadDefaults

		private void LoadDefaults()
		{
			m_dataSource = DataSource.Static;
			m_message = "Display Message";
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
			// DataSource is set first: from the default "Display Message", a switch to
			// StoredWithStaticIndex sets "1", and the Message setter then checks the copied value
			// against the new source.
			var copy =
				new DisplayMessageCommandNode(null)
				{
					DataSource = DataSource,
					Message = Message,
					Comments = Comments,
				};

			return copy;
		}

		#endregion // ICloneable Methods

		#region Emit

		public override string Emit()
		{
			var sb = new StringBuilder();

			sb.Append("DisplayStatus(");

			// Static "Hello" gives DisplayStatus("Hello");. Local reads s1, the variable
			// GetStringCommandNode assigns. StoredWithStaticIndex with "3" gives storedstrings[3],
			// and StoredWithLocalIndex indexes with the i1 that GetIntegerCommandNode assigns.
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

			// The next process step is emitted inline, so calling Emit on the first node yields
			// the whole chain.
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
			get { return Resources.UIDisplayMessage; }
		}

		[DefaultValue(DataSource.Static)]
		[LocalizedDescription("DisplayMessageCommandNode_DataSource")]
		public DataSource DataSource
		{
			get { return m_dataSource; }
			set
			{
				// Message is rechecked only on entering StoredWithStaticIndex; non-numeric text,
				// zero, negatives and values from Generator.NUMBER_OF_STRINGS upward become "1".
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

		[DefaultValue("")]
		[LocalizedDescription("DisplayMessageCommandNode_Message")]
		public string Message
		{
			get { return m_message; }
			set
			{
				if (m_dataSource ==
					DataSource.StoredWithStaticIndex)
				{
					int val;
					// Accepted numbers are rewritten in invariant form, so "+4" is stored as "4";
					// invalid text throws before anything changes.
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
					m_message = value;
					SetDirty();
				}
			}
		}

		[Browsable(false)]
		public override string ExtendedDescription
		{
			get { return Resources.UIDisplayMessageExtendedDescription; }
		}

		#endregion // Properties
	}
}
