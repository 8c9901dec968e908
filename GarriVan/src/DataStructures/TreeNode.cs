/*
 * Defines the abstract node of a binary decision tree: a key, a true child, an optional false
 * child, a link back to the parent and a change flag. The false slot accepts assignments only when
 * IsFalseNodeAvailable is set, which subclasses control through the protected setter. Setting a
 * child does not update that child's parent link, so callers pair the assignment with SetParent.
 * Equality and hashing use the key. Serialization writes both parent and child links, so
 * serializing one node reaches the whole connected tree.
 */
namespace GarriVan.DataStructures
{
    using System;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using System.Security.Permissions;

    [Serializable]
    public abstract class TreeNode:ISerializable
    {
        #region Member Variables

        /// <summary>
        /// Used by Equals and ==, so two nodes of the same type with the same key count as equal.
        /// </summary>
        private string m_key;
        private TreeNode m_falseNode;
        private TreeNode m_trueNode;
        private TreeNode m_parentNode;
        /// <summary>
        /// Starts false in the normal constructor, so FalseNode ignores assignments until a
        /// subclass sets IsFalseNodeAvailable; the deserialization fallback sets it to true.
        /// </summary>
        private bool m_isFalseNodeAvailable;
        /// <summary>
        /// Not serialized, and cleared both when a node is read from a stream and by GetObjectData.
        /// </summary>
        [NonSerialized]
        private bool m_isDirty;

        #endregion


        #region Constructors

        /// <summary>
        /// Only records parentNode and does not put this node in either of the parent's slots. A
        /// null key gets a new GUID string.
        /// </summary>
        public TreeNode(string key, TreeNode parentNode)
        {
            m_parentNode = parentNode;
            if (key == null)
                m_key = GenerateKey();
            else
                m_key = key;
        }

        /// <summary>
        /// If any field cannot be read, the node is rebuilt unlinked, with a fresh key and a false
        /// slot that accepts assignments.
        /// </summary>
        protected TreeNode(SerializationInfo info, StreamingContext context)
        {
            try
            {
                m_parentNode = (TreeNode)info.GetValue("parentNode", typeof(TreeNode));
                m_falseNode = (TreeNode)info.GetValue("falseNode", typeof(TreeNode));
                m_trueNode = (TreeNode)info.GetValue("trueNode", typeof(TreeNode));
                m_key = info.GetString("key");
                m_isFalseNodeAvailable = info.GetBoolean("m_isFalseNodeAvailable");
            }
            catch(Exception)
            {
                m_parentNode = null;
                m_falseNode = null;
                m_trueNode = null;
                m_key = GenerateKey();
                m_isFalseNodeAvailable = true;
            }
            m_isDirty = false;
        }

        #endregion

        #region Protected Methods

        protected void SetDirty()
        {
            m_isDirty = true;
        }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// Writes the parent, children, key and false-slot flag. The formatter follows these links
        /// both ways across the connected tree. Writing counts as saving, so the dirty flag is
        /// cleared.
        /// </summary>
        [SecurityPermissionAttribute(SecurityAction.LinkDemand,  Flags=SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("parentNode", this.m_parentNode);
            info.AddValue("falseNode", this.m_falseNode);
            info.AddValue("trueNode", this.m_trueNode);
            info.AddValue("key", this.m_key);
            info.AddValue("m_isFalseNodeAvailable", this.m_isFalseNodeAvailable);
            m_isDirty = false;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns a new GUID in its default string form.
        /// </summary>
        public static string GenerateKey()
        {
            return System.Guid.NewGuid().ToString();
        }

        public override string ToString()
        {
            return GetType().Name+ ":" + this.Key;
        }

        /// <summary>
        /// Changes only this node's back link; the parent's child slots are left to the caller.
        /// </summary>
        internal void SetParent(TreeNode newParent)
        {
            m_parentNode = newParent;
            m_isDirty = true;
        }

        #endregion

        #region Object Overrides

        /// <summary>
        /// Equal when obj has the same runtime type and an equal key string; position and children
        /// are not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (GetType() != obj.GetType())
                return false;

            TreeNode t = (TreeNode)obj;

            if (this.m_key != null && this.m_key.GetType().IsValueType)
            {
                if (!this.m_key.Equals(t.Key))
                    return false;
            }
            else if (!Object.Equals(m_key,t.Key))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A null key makes GetHashCode throw, and the catch then falls back to the reference-based
        /// hash.
        /// </summary>
        public override int GetHashCode()
        {
            try
            {
                return this.m_key.GetHashCode();
            }
            catch
            {
                return base.GetHashCode();
            }
        }

        #endregion

        #region Operator Overloads

        /// <summary>
        /// Two nulls are equal and one null is not; otherwise Equals decides, so == on nodes
        /// compares type and key, not references.
        /// </summary>
        public static bool operator ==(TreeNode obj1, TreeNode obj2)
        {
            if ( ((object)obj1) == null && ((object)obj2) == null )
                return true;
            else if ( ((object)obj1) == null)
                return false;
            else
                return obj1.Equals(obj2);
        }

        public static bool operator !=(TreeNode obj1, TreeNode obj2)
        {
            return !(obj1 == obj2);
        }
        #endregion

        #region Public Properties

		[Browsable(false)]
        public bool IsFalseNodeAvailable
        {
            get
            {
                return m_isFalseNodeAvailable;
            }
            protected set
            {
                m_isFalseNodeAvailable = value;
            }
        }

        [Browsable(false)]
        public string Key
        {
            get
            {
                return m_key;
            }
            set
            {
                m_key = value;
                m_isDirty = true;
            }
        }

        [Browsable(false)]
        public TreeNode FalseNode
        {
            get
            {
                return m_falseNode;
            }
            // The assignment is ignored without error when IsFalseNodeAvailable is false.
            set
            {
                if (m_isFalseNodeAvailable)
                {
                    m_falseNode = value;
                    m_isDirty = true;
                }
            }
        }

        /// <summary>
        /// Set to null to indicate no node exists
        /// </summary>
        [Browsable(false)]
        public TreeNode TrueNode
        {
            get
            {
                return m_trueNode;
            }
            set
            {
                m_trueNode = value;
                m_isDirty = true;
            }
        }

        [Browsable(false)]
        public TreeNode ParentNode
        {
            get
            {
                return m_parentNode;
            }
        }

        [Browsable(false)]
        public bool HasChildren
        {
            get
            {
                return (FalseNode != null) || (TrueNode != null);
            }
        }

        [Browsable(false)]
        public bool IsDirty
        {
            get
            {
                return m_isDirty;
            }
        }
        #endregion
    }
}
