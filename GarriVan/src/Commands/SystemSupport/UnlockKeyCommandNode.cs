/*
 * Emits the statement that unlocks one key or one group of keys in the generated code, chosen by a
 * single Keys value. Emit maps each single key to an UnlockKey call naming that key, and maps each
 * of the four group values to its own unlock procedure, then appends the code of the following
 * node. The key is serialized under "m_key". The serialization constructor restores it and falls
 * back to None, and Clone copies it through TargetKey.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Security.Permissions;

using GarriVan.Commands;
using GarriVan.Commands.SystemSupport;
using GarriVan.DataStructures;

namespace GarriVan.Commands.SystemSupport
{
    [Serializable]
	public class UnlockKeyCommandNode : ProcessCommandNode, ISerializable
	{
        #region Constructors
        public UnlockKeyCommandNode(CommandNode parent)
            : base(null, parent)
		{
            LoadDefaults();
		}

        // For serialization
        protected UnlockKeyCommandNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            try
            {
                // GetObjectData adds the key as an object, so it is read back with GetValue and a
                // cast.
                m_key = (Keys)info.GetValue("m_key", typeof(Keys));
            }
            catch (Exception)
            {
                // A failed read leaves None, which makes Emit write no unlock statement.
                LoadDefaults();
            }
        }
        #endregion
        #region Methods

        #region Utility Methods

        private void LoadDefaults()
        {
            // None emits nothing, so a new node has no effect on the generated code until
            // TargetKey is set.
            m_key = Keys.None;
        }

        #endregion

        // Serializable
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // This key name must match the one read in the serialization constructor.
            info.AddValue("m_key", m_key);
            base.GetObjectData(info, context);
        }

        // Common Methods
        public override object Clone()
        {
            // TargetKey has no checks, so any key value copies without an exception.
            return new UnlockKeyCommandNode(null)
            {
                Comments = this.Comments,
                TargetKey = this.TargetKey
            };
        }

        public override string Emit()
        {
            StringBuilder builder = new StringBuilder();

            // For example, Keys.Seven emits UnlockKey(N7Key); and Keys.DecimalPoint emits
            // UnlockKey(DecpntKey);. Each single key becomes an UnlockKey call with a key name
            // written in the generated language.
            switch (m_key)
            {
                case Keys.UserSoftKey1:
                    builder.Append("UnlockKey(Soft1Key);\r\n");
                    break;
                case Keys.UserSoftKey2:
                    builder.Append("UnlockKey(Soft2Key);\r\n");
                    break;
                case Keys.UserSoftKey3:
                    builder.Append("UnlockKey(Soft3Key);\r\n");
                    break;
                case Keys.UserSoftKey4:
                    builder.Append("UnlockKey(Soft4Key);\r\n");
                    break;
                case Keys.UserSoftKey5:
                    builder.Append("UnlockKey(Soft5Key);\r\n");
                    break;
                case Keys.ScaleZero:
                    builder.Append("UnlockKey(ZeroKey);\r\n");
                    break;
                case Keys.ScaleGrossNet:
                    builder.Append("UnlockKey(GrossNetKey);\r\n");
                    break;
                case Keys.ScaleTare:
                    builder.Append("UnlockKey(TareKey);\r\n");
                    break;
                case Keys.ScaleUnits:
                    builder.Append("UnlockKey(UnitsKey);\r\n");
                    break;
                case Keys.ScalePrint:
                    builder.Append("UnlockKey(PrintKey);\r\n");
                    break;
                case Keys.NavUp:
                    builder.Append("UnlockKey(NavUpKey);\r\n");
                    break;
                case Keys.NavDown:
                    builder.Append("UnlockKey(NavDownKey);\r\n");
                    break;
                case Keys.NavRight:
                    builder.Append("UnlockKey(NavRightKey);\r\n");
                    break;
                case Keys.NavLeft:
                    builder.Append("UnlockKey(NavLeftKey);\r\n");
                    break;
                case Keys.Enter:
                    builder.Append("UnlockKey(EnterKey);\r\n");
                    break;
                case Keys.One:
                    builder.Append("UnlockKey(N1Key);\r\n");
                    break;
                case Keys.Two:
                    builder.Append("UnlockKey(N2Key);\r\n");
                    break;
                case Keys.Three:
                    builder.Append("UnlockKey(N3Key);\r\n");
                    break;
                case Keys.Four:
                    builder.Append("UnlockKey(N4Key);\r\n");
                    break;
                case Keys.Five:
                    builder.Append("UnlockKey(N5Key);\r\n");
                    break;
                case Keys.Six:
                    builder.Append("UnlockKey(N6Key);\r\n");
                    break;
                case Keys.Seven:
                    builder.Append("UnlockKey(N7Key);\r\n");
                    break;
                case Keys.Eight:
                    builder.Append("UnlockKey(N8Key);\r\n");
                    break;
                case Keys.Nine:
                    builder.Append("UnlockKey(N9Key);\r\n");
                    break;
                case Keys.Zero:
                    builder.Append("UnlockKey(N0Key);\r\n");
                    break;
                case Keys.DecimalPoint:
                    builder.Append("UnlockKey(DecpntKey);\r\n");
                    break;
                case Keys.Clear:
                    builder.Append("UnlockKey(ClearKey);\r\n");
                    break;
                // The group values call a separate procedure with no argument instead of
                // UnlockKey.
                case Keys.AllNumeric:
                    builder.Append("UnlockNumericKeys;\r\n");
                    break;
                case Keys.AllScale:
                    builder.Append("UnlockScaleKeys;\r\n");
                    break;
                case Keys.AllNavigation:
                    builder.Append("UnlockNavigationKeys;\r\n");
                    break;
                case Keys.AllSoftKeys:
                    builder.Append("UnlockSoftKeys;\r\n");
                    break;
                // None, and any value without a case, emits no statement; only TrueNode's code and
                // the final line break are written.
                case Keys.None:
                default:
                    break;

            }
            // The following command's code is appended after the unlock statement.
            if (TrueNode != null)
            {
                builder.Append(((CommandNode)TrueNode).Emit());
            }
            
            builder.Append("\r\n");
            

            return builder.ToString();
        }
        
        #endregion
        #region Properties

        [Browsable(false)]
        public override string CommandName
        {
            get
            {
                return Properties.Resources.SystemSupportUnlockKey;
            }
        }

        [Browsable(false)]
        public override string ExtendedDescription
        {
            get
            {
                return Properties.Resources.SystemSupportUnlockKeyExtendedDescription;
            }
        }

        [DefaultValue(Keys.None)]
        [LocalizedDescription("UnlockKeyCommandNode_TargetKey")]
        public Keys TargetKey
        {
            get
            {
                return m_key;
            }
            // Any Keys value is accepted, including ones that Emit has no case for.
            set
            {
                m_key = value;
                this.SetDirty();
            }
        }
        #endregion
        #region Variables

        /// <summary>
        /// The key or key group that Emit switches on.
        /// </summary>
        private Keys m_key;

        #endregion
    }
}
