/*
 * Builds a call statement for a procedure of the current project, chosen by name in the designer.
 * The name is checked against Registry.Project when it is set, stored trimmed, persisted through
 * ISerializable and copied by Clone. Emit writes the call, when a name is set, followed by the
 * statements of the node in TrueNode.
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
    public class CallUserProcedureCommandNode:ProcessCommandNode, ISerializable
    {
        /// <summary>
        /// Empty means no procedure is chosen; the setter rejects null.
        /// </summary>
        private string m_procedureName;

        public CallUserProcedureCommandNode (CommandNode parent):base(null,parent)
        {
            LoadDefaults();
        }

        protected CallUserProcedureCommandNode (SerializationInfo info, StreamingContext context): base(info, context)
        {
            // A missing value leaves the name empty instead of failing the load.
            try
            {
            	m_procedureName = info.GetString("m_procedureName");
            }
            catch (Exception)
            {
                LoadDefaults();
            }
        }

        private void LoadDefaults()
        {
            m_procedureName = string.Empty;
        }

        #region ISerializable Members

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags=System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData (SerializationInfo info, StreamingContext context)
        {
            info.AddValue("m_procedureName", m_procedureName);
            base.GetObjectData (info, context);
        }

        #endregion

        #region override CommandNode Members

        /// <summary>
        /// The name is copied through the setter, so Clone throws ArgumentException if
        /// Registry.Project no longer contains that name.
        /// </summary>
        public override object Clone()
		{
			CallUserProcedureCommandNode nNode = new CallUserProcedureCommandNode(null);
            nNode.ProcedureName = ProcedureName;
            nNode.Comments = Comments;
            return nNode;
        }

        public override string Emit()
        {
            StringBuilder sb = new StringBuilder();
            // An empty name emits no call and leaves only the following nodes and the blank line;
            // a name such as DoWork becomes "DoWork;".
            if (m_procedureName != null && m_procedureName != string.Empty)
            {
                sb.AppendFormat("{0};\r\n", m_procedureName);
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
            get{return GarriVan.Properties.Resources.SystemSupportCallUserProcedure;}
        }

        #endregion

        #region Properties

        [Browsable(false)]
        public override string ExtendedDescription
        {
            get { return GarriVan.Properties.Resources.SystemSupportCallUserProcedureExtendedDescription; }
        }

        [DefaultValue("")]
        [LocalizedDescription("CallUserProcedureCommandNode_ProcedureName")]
        [Editor(typeof(GarriVan.UI.ProcedureNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string ProcedureName
        {
            get { return m_procedureName; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(GarriVan.Properties.Resources.PropertyError_InvalidUserProcedureName);
                }
				// The lookup uses the value before trimming, while the stored name is trimmed. The
				// empty string skips the lookup and clears the choice.
				if (value != string.Empty && !Registry.Project.ContainsMethod(value))
				{
					throw new ArgumentException(GarriVan.Properties.Resources.PropertyError_InvalidUserProcedureName);
				}
                m_procedureName = value.Trim();
                SetDirty();
            }
        }

        #endregion
    }
}
