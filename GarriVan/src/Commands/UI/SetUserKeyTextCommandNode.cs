/*
 * Emits a SetSoftKeyText call that sets the label of one numbered key, then the TrueNode chain.
 * KeyNumber is held between 1 and 10 by its setter, while KeyText takes any text. Both fields are
 * saved and restored through ISerializable, with 1 and "Key Text" as fallbacks when an entry is
 * missing.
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
	public class SetUserKeyTextCommandNode :
		ProcessCommandNode,
		ISerializable
	{
		#region Members

		/// <summary>
		/// Key index, from 1 to 10 when set through KeyNumber; deserializing stores the saved
		/// number without that check.
		/// </summary>
		private int m_keyNumber;

		private string m_keyText;

		#endregion // Members

		#region Construction

		public SetUserKeyTextCommandNode(
			CommandNode parent)
			: base(null, parent)
		{
			LoadDefaults();
		}

		#endregion

		#region Construction For Serialization

		protected SetUserKeyTextCommandNode(
			SerializationInfo info,
			StreamingContext context) :
			base(info, context)
		{
			try
			{
				m_keyNumber = info.GetInt32("m_keyNumber");
				m_keyText = (string)info.GetValue("m_keyText", typeof(string));
			}
			catch (Exception)
			{
				// A missing entry resets both the number and the text.
				LoadDefaults();
			}
		}

		#endregion

		#region LoadDefaults

		private void LoadDefaults()
		{
			m_keyNumber = 1;
			m_keyText = "Key Text";
		}

		#endregion

		#region ISerializable Methods

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("m_keyNumber", m_keyNumber);
			info.AddValue("m_keyText", m_keyText);

			base.GetObjectData(info, context);
		}

		#endregion ISerializable Methods

		#region ICloneable Members

		public override object Clone()
		{
			// Copying through KeyNumber runs its range check, so an out-of-range source value
			// throws here.
			var copy =
				new SetUserKeyTextCommandNode(null)
				{
					KeyNumber = KeyNumber,
					KeyText = KeyText,
					Comments = Comments,
				};

			return copy;
		}

		#endregion // ICloneable Methods

		#region Emit

		public override string Emit()
		{
			var sb = new StringBuilder();

			// The defaults give SetSoftKeyText(1,"Key Text"); and the number is formatted with the
			// invariant culture.
			sb.Append("SetSoftKeyText("+
				m_keyNumber.ToString(CultureInfo.InvariantCulture)+
				",\""+
				m_keyText+
				"\");");
			sb.Append("\r\n");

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
			get { return Resources.UISetUserKeyText; }
		}

		[DefaultValue(1)]
		[LocalizedDescription("SetUserKeyText_KeyNumber")]
		public int KeyNumber
		{
			get { return m_keyNumber; }
			set 
			{ 
				// 0 throws with the low-limit message and 11 with the high-limit one; each limit
				// is passed in as the format argument.
				if (value < 1)
				{
					throw new ArgumentOutOfRangeException(
						String.Format(
							CultureInfo.InvariantCulture,
							Resources.PropertyError_KeyNumberLow,
							1));
				}

				if (value > 10)
				{
					throw new ArgumentOutOfRangeException(
						String.Format(
							CultureInfo.InvariantCulture,
							Resources.PropertyError_KeyNumberHigh,
							10));
				}

				m_keyNumber = value;
				SetDirty ();
			}
		}

		[DefaultValue("Key Text")]
		[LocalizedDescription("SetUserKeyText_KeyText")]
		public string KeyText
		{
			get { return m_keyText; }
			set 
			{ 
				// No check is made, and Emit places this text between quotes as given.
				m_keyText = value;
				SetDirty ();
			}
		}

		[Browsable(false)]
		public override string ExtendedDescription
		{
			get { return Resources.UISetUserKeyTextExtendedDescription; }
		}	
 
		#endregion // Properties
	}
}
