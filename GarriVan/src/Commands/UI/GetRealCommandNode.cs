/*
 * Defines a flowchart step that prompts for a real number and emits script text assigning the
 * answer to r1. The prompt argument comes from one of four sources picked by DataSource: quoted
 * static text, the local s1, the stored-string table at a fixed index kept in the message, or that
 * table indexed by i1. The DataSource and Message setters share one rule: in static-index mode the
 * message must be a positive integer string. Each accepted change calls SetDirty. Emit appends the
 * next step's text after its own line, so emitting the first step yields the whole chain.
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
	/// <summary>
	/// Step that prompts for a real number and stores the answer in r1.
	/// </summary>
	[Serializable]
	public class GetRealCommandNode :
		DataOutputCommandNode,
		ISerializable
	{
		#region Members

		/// <summary>
		/// Holds the prompt text, or in StoredWithStaticIndex mode the table index as a decimal
		/// string.
		/// </summary>
		private string m_message;

		/// <summary>
		/// Chooses which Emit case builds the prompt argument; change it through DataSource so the
		/// message is checked on entry to index mode.
		/// </summary>
		private DataSource m_dataSource;

		#endregion // Members

		#region Construction

		public GetRealCommandNode(
			CommandNode parent)
			: base(null, parent)
		{
			LoadDefaults();
		}

		#endregion

		#region Construction For Serialization

		protected GetRealCommandNode(
			SerializationInfo info,
			StreamingContext context) :
			base(info, context)
		{
			// Older data without these fields loads with the defaults.
			try
			{
				m_message = (string)info.GetValue("m_message", typeof(string));
				// If this read fails, the catch also overwrites the message read on the line
				// before.
				m_dataSource = (DataSource)info.GetValue("m_dataSource", typeof(DataSource));
			}
			catch (Exception)
			{
				LoadDefaults();
			}
		}

		#endregion

		#region LoadDefaults

		private void LoadDefaults()
		{
			// Fields are written directly, bypassing the setters, so no index check runs and
			// SetDirty is not called.
			m_message = "Prompt User";
			m_dataSource = DataSource.Static;
		}

		#endregion

		#region ISerializable Methods

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// These names must match the reads in the serialization constructor; the base data is
			// written after them.
			info.AddValue("m_message", m_message);
			info.AddValue("m_dataSource", m_dataSource);

			base.GetObjectData(info, context);
		}

		#endregion ISerializable Methods

		#region ICloneable Members

		public override object Clone()
		{
			// Message is copied before DataSource; an index of 1000 is turned into "1" by the
			// DataSource setter.
			var copy =
				new GetRealCommandNode(null)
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

			// Only r1 is written; i1 and s1 keep their values for later steps.
			sb.Append("r1 := GetReal(");

			// A source value that matches none of the cases adds no argument, giving r1 :=
			// GetReal();.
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
					// The message is the index, e.g. "4" gives storedstrings[4].
					sb.AppendFormat("storedstrings[{0}]", m_message);
					break;

				case DataSource.StoredWithLocalIndex:
					sb.Append("storedstrings[i1]");
					break;
			}

			sb.Append(");");
			sb.Append("\r\n");

			// The successor's text is nested here, so emitting recurses once per step; with no
			// successor the output ends after this line.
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
			get { return Resources.UIPromptUserForReal; }
		}

		[DefaultValue(DataSource.Static)]
		[LocalizedDescription("GetRealCommandNode_DataSource")]
		public DataSource DataSource
		{
			get { return m_dataSource; }
			set
			{
				// Entering StoredWithStaticIndex resets a non-number or a value outside 1..999 to
				// "1".
				if (m_dataSource !=
					DataSource.StoredWithStaticIndex)
				{
					// Only the move into index mode is checked; staying in it or leaving it keeps
					// the message.
					if (value == DataSource.StoredWithStaticIndex)
					{
						int val;
						// For example, "abc" fails to parse and becomes "1"; "0" parses but is out
						// of range and also becomes "1".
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
		[LocalizedDescription("GetRealCommandNode_Message")]
		public string Message
		{
			get { return m_message; }
			set
			{
				// In index mode the value must be an integer from 1 to 1000, stored in invariant
				// form; otherwise it throws.
				if (m_dataSource ==
					DataSource.StoredWithStaticIndex)
				{
					int val;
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

						// Storing the parsed value normalises the text, so "042" is kept as "42".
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
					// Outside index mode any string, including null, is stored without a check.
					m_message = value;
					SetDirty();
				}
			}
		}

		[Browsable(false)]
		public override string ExtendedDescription
		{
			get { return Resources.UIPromptUserForRealExtendedDescription; }
		}

		#endregion // Properties
	}
}
