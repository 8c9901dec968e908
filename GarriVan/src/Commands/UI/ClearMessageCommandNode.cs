/*
 * Emits two script statements that clear the status text and close the prompt, then the TrueNode
 * chain. It has no fields of its own, so serialization and Clone carry only the base data and the
 * comments.
 */
#region Using Directives

using System;
using System.Text;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Security.Permissions;

using GarriVan.Properties;

#endregion

namespace GarriVan.Commands.UI
{
	[Serializable]
	public class ClearMessageCommandNode :
		ProcessCommandNode,
		ISerializable
	{
		#region Construction

		public ClearMessageCommandNode(CommandNode parent)
			: base(null, parent)
		{
			LoadDefaults();
		}

		#endregion

		#region Construction For Serialization

		protected ClearMessageCommandNode(
			SerializationInfo info,
			StreamingContext context) :
			base(info, context)
		{
		}

		#endregion

		#region LoadDefaults

		private void LoadDefaults()
		{
		}

		#endregion

		#region ISerializable Methods

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Only the base fields are written, matching the serialization constructor, which
			// reads nothing extra.
			base.GetObjectData(info, context);
		}

		#endregion ISerializable Methods

		#region ICloneable Members

		public override object Clone()
		{
			var copy =
				new ClearMessageCommandNode(null)
				{
					Comments = Comments,
				};

			return copy;
		}

		#endregion // ICloneable Methods

		#region Emit

		public override string Emit()
		{
			var sb = new StringBuilder();

			// The output is always DisplayStatus(""); and ClosePrompt; on separate lines, then the
			// next command's text and a blank line.
			sb.Append("DisplayStatus(\"\");\r\n");
			sb.Append("ClosePrompt;\r\n");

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
			get { return Resources.UIClearMessage; }
		}

		[Browsable(false)]
		public override string ExtendedDescription
		{
			get { return Resources.UIClearMessageExtendedDescription; }
		}

		#endregion // Properties
	}
}
