/*
 * Emits a statement that locks one keypad key, or a whole group of keys, chosen through the
 * TargetKey property. The key is saved and restored through ISerializable and copied by Clone.
 * Emit maps it to the matching LockKey argument or group statement and then appends the statements
 * of the node in TrueNode.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using GarriVan.Commands;

namespace GarriVan.Commands.SystemSupport
{
	[Serializable]
	public class LockKeyCommandNode:ProcessCommandNode, ISerializable
	{
		/// <summary>
		/// Keys.None, the default, means no lock statement is emitted.
		/// </summary>
		private Keys m_key;

		public LockKeyCommandNode (CommandNode parent):base(null,parent)
		{
			LoadDefaults();
		}

		protected LockKeyCommandNode(SerializationInfo info, StreamingContext context):base(info,context)
		{
			// A missing or mistyped key falls back to Keys.None, so the node emits no lock
			// statement.
			try
			{
				m_key = (Keys)info.GetValue("m_key", typeof(Keys));
			}
			catch (Exception)
			{
				LoadDefaults();
			}
		}

		private void LoadDefaults()
		{
			m_key = Keys.None;
		}

		#region ISerializable Members

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags=System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData (SerializationInfo info, StreamingContext context)
		{
			info.AddValue("m_key", m_key);
			base.GetObjectData (info, context);
		}

		#endregion

		#region override CommandNode Members

		public override object Clone()
		{
			LockKeyCommandNode nNode = new LockKeyCommandNode(null);
			nNode.Comments = Comments;
			nNode.TargetKey = TargetKey;
			return nNode;
		}

		public override string Emit()
		{
			StringBuilder sb = new StringBuilder();
			// Each single key maps to a LockKey call with its script key name, such as Keys.Enter
			// to LockKey(EnterKey). A value with no case here adds nothing, just like None, before
			// the following nodes.
			switch (m_key)
			{
				case Keys.UserSoftKey1:
					sb.Append("LockKey(Soft1Key);\r\n");
					break;

				case Keys.UserSoftKey2:
					sb.Append("LockKey(Soft2Key);\r\n");
					break;

				case Keys.UserSoftKey3:
					sb.Append("LockKey(Soft3Key);\r\n");
					break;

				case Keys.UserSoftKey4:
					sb.Append("LockKey(Soft4Key);\r\n");
					break;

				case Keys.UserSoftKey5:
					sb.Append("LockKey(Soft5Key);\r\n");
					break;

				case Keys.ScaleZero:
					sb.Append("LockKey(ZeroKey);\r\n");
					break;

				case Keys.ScaleGrossNet:
					sb.Append("LockKey(GrossNetKey);\r\n");
					break;

				case Keys.ScaleTare:
					sb.Append("LockKey(TareKey);\r\n");
					break;

				case Keys.ScaleUnits:
					sb.Append("LockKey(UnitsKey);\r\n");
					break;

				case Keys.ScalePrint:
					sb.Append("LockKey(PrintKey);\r\n");
					break;

				case Keys.NavUp:
					sb.Append("LockKey(NavUpKey);\r\n");
					break;

				case Keys.NavDown:
					sb.Append("LockKey(NavDownKey);\r\n");
					break;

				case Keys.NavRight:
					sb.Append("LockKey(NavRightKey);\r\n");
					break;

				case Keys.NavLeft:
					sb.Append("LockKey(NavLeftKey);\r\n");
					break;

				case Keys.Enter:
					sb.Append("LockKey(EnterKey);\r\n");
					break;

				case Keys.One:
					sb.Append("LockKey(N1Key);\r\n");
					break;

				case Keys.Two:
					sb.Append("LockKey(N2Key);\r\n");
					break;

				case Keys.Three:
					sb.Append("LockKey(N3Key);\r\n");
					break;

				case Keys.Four:
					sb.Append("LockKey(N4Key);\r\n");
					break;

				case Keys.Five:
					sb.Append("LockKey(N5Key);\r\n");
					break;

				case Keys.Six:
					sb.Append("LockKey(N6Key);\r\n");
					break;

				case Keys.Seven:
					sb.Append("LockKey(N7Key);\r\n");
					break;

				case Keys.Eight:
					sb.Append("LockKey(N8Key);\r\n");
					break;

				case Keys.Nine:
					sb.Append("LockKey(N9Key);\r\n");
					break;

				case Keys.Zero:
					sb.Append("LockKey(N0Key);\r\n");
					break;

				case Keys.DecimalPoint:
					sb.Append("LockKey(DecpntKey);\r\n");
					break;

				case Keys.Clear:
					sb.Append("LockKey(ClearKey);\r\n");
					break;

				// The All values emit one group statement instead of a LockKey call.
				case Keys.AllNumeric:
					sb.Append("LockNumericKeys;\r\n");
					break;

				case Keys.AllScale:
					sb.Append("LockScaleKeys;\r\n");
					break;

				case Keys.AllNavigation:
					sb.Append("LockNavigationKeys;\r\n");
					break;

				case Keys.AllSoftKeys:
					sb.Append("LockSoftKeys;\r\n");
					break;

				case Keys.None:
					break;
			}
			if (TrueNode != null)
			{
				sb.Append(((CommandNode)TrueNode).Emit());
			}
			sb.Append("\r\n");
			return sb.ToString();
		}

        [Browsable(false)]
		public override string CommandName
		{
			get{return GarriVan.Properties.Resources.SystemSupportLockKey;}
		}

        #endregion

        #region Properties

        [Browsable(false)]
        public override string ExtendedDescription
        {
            get { return GarriVan.Properties.Resources.SystemSupportLockKeyExtendedDescription; }
        }

        [DefaultValue(Keys.None)]
		[LocalizedDescription("LockKeyCommandNode_TargetKey")]
		public Keys TargetKey
		{
			get{return m_key;}
			// Any value is accepted; only the values handled in Emit produce output.
			set
			{
				m_key = value;
				SetDirty();
			}
		}

        #endregion
    }
}
