/*
 * Builds the script statement that reads a stored string into s1, taking the storage index either
 * from a fixed number or from the local i1. The index settings are edited as designer properties,
 * saved and restored through ISerializable, and copied by Clone. Emit turns them into one
 * statement and then appends the output of the node in TrueNode, so a chain of nodes renders as
 * consecutive statements.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;

namespace GarriVan.Commands.Storage {
	[Serializable]
	public class ReadStringCommandNode:DataOutputCommandNode, ISerializable {
		/// <summary>
		/// Fallback index for new nodes, for failed loads, and for switching back to a fixed index
		/// when the kept value is out of range.
		/// </summary>
		private const int DEFAULT_INDEX = 1;

		private StorageIndexSource m_indexSource;
		private int m_index;

		public ReadStringCommandNode (CommandNode parent):base(null,parent)
		{
			LoadDefaults();
		}

		protected ReadStringCommandNode (SerializationInfo info, StreamingContext context): base(info, context)
		{
			// If either value is missing or has the wrong type, both fields fall back to their
			// defaults, and any value already read is discarded.
			try
			{
                m_indexSource = (StorageIndexSource)info.GetValue("m_indexSource", typeof(StorageIndexSource));
				m_index = info.GetInt32("m_index");
			}
			catch (Exception)
			{
				LoadDefaults();
			}
		}

		private void LoadDefaults()
		{
            m_indexSource = StorageIndexSource.Static;
			m_index = DEFAULT_INDEX;
		}

		#region ISerializable Members

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags=System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData (SerializationInfo info, StreamingContext context)
		{
            info.AddValue("m_indexSource", m_indexSource);
			info.AddValue("m_index", m_index);
			base.GetObjectData (info, context);
		}

		#endregion

		#region override CommandNodeBase Members

		/// <summary>
		/// IndexSource is copied before Index so that Index is checked against the copied source;
		/// with a Local source an index of 0 is then accepted, instead of throwing under the new
		/// node's default Static source.
		/// </summary>
		public override object Clone()
		{
			ReadStringCommandNode nNode = new ReadStringCommandNode(null);
            nNode.IndexSource = IndexSource;
            nNode.Index = Index;
			nNode.Comments = Comments;
			return nNode;
		}

		public override string Emit()
		{
			StringBuilder sb = new StringBuilder();
            sb.Append("s1 := ReadString(");
            // A Local source writes the variable i1 and ignores m_index; otherwise the number is
            // written, so index 5 gives "s1 := ReadString(5);".
            switch (m_indexSource)
            {
                case StorageIndexSource.Local:
                    sb.Append("i1");
                    break;

                case StorageIndexSource.Static:
                default:
                    sb.AppendFormat("{0}", m_index);
                    break;
            }
            sb.Append(");\r\n");
			// The following node's statements come directly after this one, and each node ends
			// with a blank line.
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
			get{return GarriVan.Properties.Resources.StorageReadString;}
		}

		#endregion

		#region Properties

        [DefaultValue(StorageIndexSource.Static)]
        [LocalizedDescription("ReadStringCommandNode_IndexSource")]
        public StorageIndexSource IndexSource
        {
            get { return m_indexSource; }
            set
            {
                // The index is repaired only on a switch to Static: a value of 0 or less, or 1000
                // or more, left over from Local use becomes 1.
                if (value == StorageIndexSource.Static && m_indexSource != StorageIndexSource.Static)
                {
                    if (m_index <= 0 || m_index >= 1000)
                    {
                        m_index = DEFAULT_INDEX;
                    }
                }
                m_indexSource = value;
                SetDirty();
            }
        }

        [DefaultValue(DEFAULT_INDEX)]
		[LocalizedDescription("ReadStringCommandNode_Index")]
		public int Index
		{
			get{return m_index;}
			set
			{
				// Bounds apply only while the source is Static; with Local any integer is stored,
				// because Emit then writes i1.
				if (m_indexSource == StorageIndexSource.Static)
				{
					if (value <= 0)
					{
						throw new ArgumentOutOfRangeException(GarriVan.Properties.Resources.PropertyError_IndexSourceStatic);
					}
					if (value > 1000)
					{
						throw new ArgumentOutOfRangeException(string.Format(GarriVan.Properties.Resources.PropertyError_IndexSourceStaticHigh, 1000));
					}
				}
				m_index = value;
				SetDirty();
			}
		}

        [Browsable(false)]
        public override string ExtendedDescription
        {
            get { return GarriVan.Properties.Resources.StorageReadStringExtendedDescription; }
        }

        #endregion
    }
}
