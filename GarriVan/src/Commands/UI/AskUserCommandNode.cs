/*
 * Emits a yes/no question as an if statement whose arms are the emitted TrueNode and FalseNode
 * chains. The question comes from one of four DataSource kinds: literal Message text, the s1
 * variable, a stored string at the index held in Message, or a stored string at index i1. The
 * DataSource and Message setters work together so that Message holds an index whenever the source
 * is StoredWithStaticIndex.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Runtime.Serialization;
using System.Security.Permissions;

using GarriVan.Properties;


#endregion

namespace GarriVan.Commands.UI
{
	[Serializable]
	public class AskUserCommandNode : DecisionCommandNode, ISerializable
	{
		#region Members

		/// <summary>
		/// Literal question text, or an index written as digits when the source is
		/// StoredWithStaticIndex.
		/// </summary>
		private string m_message;

		private DataSource m_dataSource;

		#endregion // Members

		#region Construction

		public AskUserCommandNode(CommandNode parent)
			: base(null, parent)
		{
			LoadDefaults();
		}

		#endregion

		#region Construction For Serialization

		protected AskUserCommandNode(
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
				// If either entry is missing, both fields go back to defaults, even when m_message
				// was read.
				LoadDefaults();
			}
		}

		#endregion

		#region LoadDefaults

		private void LoadDefaults()
		{
			m_message = "Ask a Yes/No Question";
			m_dataSource = DataSource.Static;
		}

		#endregion

		#region ISerializable Methods

		/// <summary>
		/// Listing ISerializable again on this class makes the interface call land on this method,
		/// which adds its own fields and then the base fields.
		/// </summary>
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
			// Message is set while the new node still has its Static default, so any text is
			// accepted; the DataSource setter then checks it when the source is
			// StoredWithStaticIndex.
			var copy =
				new AskUserCommandNode(null)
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
			// With the defaults the first line reads: if AskUser("Ask a Yes/No Question") = 1 then
			sb.Append("if AskUser(");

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

			sb.Append(") = 1 then\r\n");


			// A missing branch emits return; in that arm.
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

		#endregion // Emit

		#region Properties

		[Browsable(false)]
		public override string CommandName
		{
			get { return Resources.UIAskUser; }
		}

		[DefaultValue(DataSource.Static)]
		[LocalizedDescription("AskUserCommandNode_DataSource")]
		public DataSource DataSource
		{
			get { return m_dataSource; }
			set
			{
				// Message is checked only on switching into StoredWithStaticIndex: text that is
				// not an integer, or is zero, negative, or at least Generator.NUMBER_OF_STRINGS,
				// becomes "1", so the default question text turns into "1". Switching away keeps
				// the current text.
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
		[LocalizedDescription("AskUserCommandNode_Message")]
		public string Message
		{
			get { return m_message; }
			set
			{
				if (m_dataSource ==
					DataSource.StoredWithStaticIndex)
				{
					int val;
					// TryParse accepts surrounding spaces and a sign, so " 07" is stored as "7";
					// zero, negative, too large or non-numeric text throws and leaves Message
					// unchanged.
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
					// Other sources take any text as given.
					m_message = value;
					SetDirty();
				}
			}
		}

		[Browsable(false)]
		public override string ExtendedDescription
		{
			get { return Resources.UIAskUserExtendedDescription; }
		}

		#endregion // Properties
	}
}
