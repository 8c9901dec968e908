/*
 * Holds a binary decision tree of TreeNode objects, where each node has a true child and a false
 * child, and edits it with single-step undo and redo. Keyed edits find nodes through Search, which
 * walks the tree with TreeEnumerator. Every edit first copies the root into m_undo by a deep
 * serialization copy, then relinks child slots and parent links. Undo and Redo swap whole-tree
 * copies between m_root, m_undo and m_redo, so only one step back or forward is held. Dirty state
 * combines the tree's own flag with the node flags, and serializing the tree writes only the root
 * and clears the flag and both snapshots.
 */
namespace GarriVan.DataStructures
{
    using GarriVan.Exceptions;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Text;

    #region Enums

    /// <summary>
    /// Selects the visiting order used by ToString(TraversalMethod, string); each of these orders
    /// visits the false child before the true child.
    /// </summary>
    public enum TraversalMethod
    {
        Preorder,
        Inorder,
        Postorder
    }

    /// <summary>
    /// Chooses which child subtree of a deleted node takes its place in the parent's slot; the
    /// other subtree, or both for DeleteBothPaths, is dropped from the tree.
    /// </summary>
    public enum DeleteNodeMethod
    {
        KeepTrueFlowPath,
        KeepFalseFlowPath,
        DeleteBothPaths
    }

    /// <summary>
    /// Chooses which child subtrees of a replaced node move under the replacement; KeepBothPaths is
    /// what the two-argument Replace passes, and it is handled by the final else branch.
    /// </summary>
    public enum ReplaceNodeMethod
    {
        KeepBothPaths,
        KeepFalseFlowPath,
        DeleteBothPaths,
        KeepTrueFlowPath
    }

    /// <summary>
    /// Which slot of its parent a node hangs in: none for the root, else the parent's true or
    /// false output.
    /// </summary>
    public enum FlowPath
    {
        /// <summary>
        /// Add treats RootNode like FalsePath when a root already exists, because it only tests for
        /// TruePath; the overloads that take a parent reject RootNode in that case.
        /// </summary>
        RootNode,
        TruePath,
        FalsePath
    }
    #endregion

    /// <summary>
    /// Because the class implements ISerializable, the deserialization constructor and
    /// GetObjectData decide the stored form, which holds only m_root.
    /// </summary>
    [Serializable]
    public class Tree: IEnumerable, ISerializable
    {
        #region Protected Classes

        /// <summary>
        /// Walks a subtree in this order: the true subtree, then the node, then the false subtree.
        /// It keeps an explicit stack of ancestors whose true side is still being visited. Example:
        /// root A with true child B and false child C yields B, A, C.
        /// </summary>
        protected class TreeEnumerator : IEnumerator
        {

            TreeNode m_root;
            TreeNode m_current;
            /// <summary>
            /// Ancestors still to be returned, with a null sentinel at the bottom; popping the
            /// sentinel sets m_current to null, which ends the walk.
            /// </summary>
            Stack m_stack;

            /// <summary>
            /// The stack is created only in Reset, which the first MoveNext calls because m_current
            /// starts out null.
            /// </summary>
            public TreeEnumerator(TreeNode node)
            {
                this.m_root = node;
                this.m_current = null;
            }

            /// <summary>
            /// Descends the chain of true children from node, pushing each node it passes so that
            /// node is returned after its true subtree, and stops at the first node without a true
            /// child.
            /// </summary>
            private void SetCurrent(TreeNode node)
            {
                if (node.TrueNode == null)
                {
                    this.m_current = node;
                    return;
                }
                this.m_stack.Push(node);
                this.SetCurrent(node.TrueNode);
            }

            #region IEnumerator Members

            /// <summary>
            /// A null m_current sends control to Reset, which is how the first call starts the
            /// walk. A node with no false child is finished, so the next node is the nearest
            /// pending ancestor; otherwise the walk moves to the deepest true descendant of its
            /// false child.
            /// </summary>
            public bool MoveNext()
            {
                if (m_current == null)
                    this.Reset();
                else if (m_current.FalseNode == null)
                    m_current = (TreeNode) this.m_stack.Pop();
                else 
                    this.SetCurrent(this.m_current.FalseNode);
                return (m_current != null);

            }

            public void Reset()
            {
                // An empty subtree leaves m_stack unset and m_current null, so MoveNext returns
                // false at once.
                if (m_root == null)
                {
                    m_current = null;
                    return;
                }

                this.m_stack = new Stack();
                // The sentinel makes the final Pop return null, so MoveNext reports the end
                // without popping an empty stack.
                this.m_stack.Push(null);
                this.SetCurrent(this.m_root);
            }

            public object Current
            {
                get
                {
                    // The stack is empty only after the sentinel has been popped, that is once the
                    // walk has ended.
                    if (this.m_stack.Count == 0)
                        throw new InvalidOperationException();

                    return m_current;
                }
            }

            #endregion

        }
        #endregion

        #region Member Variables
        /// <summary>
        /// Static, so every Tree instance shares it. Once any tree stores an undo snapshot it stays
        /// true for all of them, and CanUndo then depends on m_undo alone.
        /// </summary>
        [NonSerialized]
        static bool m_undoInitialized;
        /// <summary>
        /// Deep copy of the root taken before the latest edit; null when no undo step is held.
        /// </summary>
        [NonSerialized]
        TreeNode m_undo;
        /// <summary>
        /// Deep copy of the root taken by Undo; any later edit clears it.
        /// </summary>
        [NonSerialized]
        TreeNode m_redo;
        /// <summary>
        /// Tree-level change flag; each node tracks its own changes in its IsDirty.
        /// </summary>
        [NonSerialized]
        bool m_isDirty;
        protected TreeNode m_root;
        #endregion

        #region Constructors

        /// <summary>
        /// LoadDefaults goes through the Root setter, which marks the tree dirty, so the flag is
        /// reset afterwards.
        /// </summary>
        public Tree()
        {
            LoadDefaults();
            m_isDirty = false;
        }

        /// <summary>
        /// If m_root is missing or cannot be read, the tree starts empty instead of failing to
        /// deserialize.
        /// </summary>
        protected Tree(SerializationInfo info, StreamingContext context)
        {
            try
            {
                m_root = (TreeNode)info.GetValue("m_root", typeof(TreeNode));
            }
            catch(Exception)
            {
                LoadDefaults();
            }
            m_isDirty = false;
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Builds the false subtree first, then the node, then the true subtree, putting separator
        /// after every node; the trailing separator is trimmed by ToString.
        /// </summary>
        protected virtual string InorderTraversalToString(TreeNode current, string separator)
        {
            if (current != null)
            {
                StringBuilder builder = new StringBuilder();
                builder.Append(InorderTraversalToString(current.FalseNode, separator));
                builder.Append(current.ToString());
                builder.Append( separator );
                builder.Append(InorderTraversalToString(current.TrueNode, separator));
                return builder.ToString();
            }
            else
                return String.Empty;
        }

        /// <summary>
        /// Children first, false side before true side, then the node followed by separator.
        /// </summary>
        protected virtual string PostorderTraversalToString(TreeNode current, string separator)
        {
            if (current != null)
            {
                StringBuilder builder = new StringBuilder();
                builder.Append(PostorderTraversalToString(current.FalseNode, separator));
                builder.Append(PostorderTraversalToString(current.TrueNode, separator));
                builder.Append(current.ToString());
                builder.Append(separator);
                return builder.ToString();
            }
            else
                return String.Empty;
        }
        
        /// <summary>
        /// Node and separator first, then the false subtree and then the true subtree.
        /// </summary>
        protected virtual string PreorderTraversalToString(TreeNode current, string separator)
        {
            if (current != null)
            {
                StringBuilder builder = new StringBuilder();
                builder.Append(current.ToString());
                builder.Append(separator);
                builder.Append(PreorderTraversalToString(current.FalseNode, separator));
                builder.Append(PreorderTraversalToString(current.TrueNode, separator));
                return builder.ToString();
            }
            else
                return String.Empty;
        }

        /// <summary>
        /// Returns the first node in TreeEnumerator order whose key compares equal, or null when
        /// none matches or current is null; the scan is linear. key.CompareTo receives the node's
        /// string key, and built-in types such as Int32 throw ArgumentException when given a
        /// string.
        /// </summary>
        protected virtual TreeNode SearchHelper(TreeNode current, IComparable key)
        {

            Tree.TreeEnumerator tenum = new TreeEnumerator(current);
            while (tenum.MoveNext())
            {
                TreeNode node = (TreeNode)tenum.Current;
                if (key.CompareTo(node.Key) == 0)
                    return node;
            }
            return null;
        }

        #endregion    

        #region Private Methods

        private void LoadDefaults()
        {
            this.Root = null;
        }

        /// <summary>
        /// Deep copies source by a BinaryFormatter round trip through memory, so the copy shares no
        /// node objects with the original. TreeNode writes its parent link too, so the copy holds
        /// every node reachable through parent and child links. A null source sets destination to
        /// null.
        /// </summary>
        private void CopyTreeNode(ref TreeNode source, ref TreeNode destination)
        {
            if (source != null)
            {
                MemoryStream stream = new MemoryStream();
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                binaryFormatter.Serialize(stream, source); //Deep Copy
                stream.Seek(0,SeekOrigin.Begin);
                destination = (TreeNode)binaryFormatter.Deserialize(stream);
            }
            else
            {
                destination = null;
            }   
        }

        /// <summary>
        /// Overwrites the single undo snapshot, so only the state before the latest edit can be
        /// restored.
        /// </summary>
        private void StoreUndoState()
        {
            m_undoInitialized = true;
            CopyTreeNode(ref m_root, ref m_undo);
        }

        private void StoreRedoState()
        {
            CopyTreeNode(ref m_root, ref m_redo);
        }

        private void ClearRedoState()
        {
            m_redo = null;
        }

        private void ClearUndoState()
        {
            m_undo = null;
        } 
        #endregion

        #region Public Methods

        #region IEnumerable Members

        /// <summary>
        /// Enumerates with the true subtree first, unlike the false-first order of the ToString
        /// helpers.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return new TreeEnumerator(this.Root);
        }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// Writes only the root, and the nodes write their own links. Saving counts as a
        /// checkpoint, so the dirty flag and both the undo and redo snapshots are cleared.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("m_root", this.m_root);
            m_isDirty = false;
            ClearUndoState();
            ClearRedoState();
        } 
        #endregion

        /// <summary>
        /// Attaches newNode under newNode.ParentNode, which callers must set first; the other
        /// overloads do this through SetParent. On an empty tree newNode becomes the root whatever
        /// flowPath says. TruePath fills the parent's true slot and any other value fills the false
        /// slot, and the FalseNode setter ignores the assignment if the parent does not accept a
        /// false child. A node already in that slot is replaced.
        /// </summary>
        public virtual void Add(TreeNode newNode, FlowPath flowPath)
        {
            StoreUndoState();
            ClearRedoState();
            m_isDirty = true;
            if (Root == null)
            {
                Root = newNode;
            }
            else
            {
                if (flowPath == FlowPath.TruePath)
                    newNode.ParentNode.TrueNode = newNode;
                else
                    newNode.ParentNode.FalseNode = newNode;
            }
        }

        /// <summary>
        /// Search finds nothing in an empty tree, so this overload throws there and cannot create a
        /// root.
        /// </summary>
        public virtual void Add(TreeNode newNode, string parentKey, FlowPath flowPath)
        {
            TreeNode parent = Search(parentKey);
            if (parent == null)
                throw new CodeGenException("Parent Node Not Found");

            if (this.Root != null && flowPath == FlowPath.RootNode)
                throw new CodeGenException("Can not specify a root node path while a root node is present.");

            // The snapshot is taken before SetParent changes newNode; the inner Add stores it
            // again and also clears the redo snapshot.
            StoreUndoState();
            m_isDirty = true;
            newNode.SetParent(parent);
            Add(  newNode, flowPath);
        }

        /// <summary>
        /// Only a null parent is rejected. On an empty tree newNode still becomes the root and
        /// keeps parent as its ParentNode.
        /// </summary>
        public virtual void Add(TreeNode newNode, TreeNode parent, FlowPath flowPath)
        {
            if (parent == null)
                throw new CodeGenException("Parent Node can not be null");

            if (this.Root != null && flowPath == FlowPath.RootNode)
                throw new CodeGenException("Can not specify a root node path while a root node is present.");

            StoreUndoState();
            m_isDirty = true;
            newNode.SetParent(parent);
            Add(newNode, flowPath);
        }

        /// <summary>
        /// Can be undone, because the old root is kept in the undo snapshot.
        /// </summary>
        public virtual void Clear()
        {
            StoreUndoState();
            ClearRedoState();
            m_isDirty = true;
            this.Root = null;
        }

        public virtual bool Contains(IComparable key)
        {
            return this.Search(key) != null;
        }

        /// <summary>
        /// Keeps the true subtree in the deleted node's place.
        /// </summary>
        public virtual void Delete(IComparable key)
        {
            Delete(key, DeleteNodeMethod.KeepTrueFlowPath);
        }

        /// <summary>
        /// An unknown key does nothing and leaves the undo and redo snapshots untouched.
        /// </summary>
        public virtual void Delete(IComparable key, DeleteNodeMethod deleteNodeMethod)
        {
            
            TreeNode deleted = Search(key);
            if (deleted != null)
            {
                StoreUndoState();
                ClearRedoState();
                m_isDirty = true;

                // A leaf is cut from its parent's slot, or it empties the tree when it is the
                // root.
                if (!deleted.HasChildren)
                {
                    if (deleted.ParentNode == null)
                    {
                        m_root = null;
                        return;
                    }
                    else if (deleted.ParentNode.TrueNode == deleted)
                    {
                        deleted.ParentNode.TrueNode = null;
                        return;
                    }
                    else if (deleted.ParentNode.FalseNode == deleted)
                    {
                        deleted.ParentNode.FalseNode = null;
                        return;
                    }
                }
                else
                {
                    // For a root with children, the kept child becomes the new root and loses its
                    // parent link; DeleteBothPaths empties the tree.
                    if (deleted.ParentNode == null)
                    {
                        if (deleteNodeMethod == DeleteNodeMethod.KeepFalseFlowPath)
                        {
                            m_root = deleted.FalseNode;
                            if (m_root != null)
                                m_root.SetParent(null);
                            return;
                        }
                        else if (deleteNodeMethod == DeleteNodeMethod.KeepTrueFlowPath)
                        {
                            m_root = deleted.TrueNode;
                            if (m_root != null)
                                m_root.SetParent(null);
                            return;
                        }
                        else
                        {
                            m_root = null;
                            return;
                        }
                    }        
                    else if (deleted.ParentNode.TrueNode == deleted)
                    {
                        if (deleteNodeMethod == DeleteNodeMethod.KeepFalseFlowPath)
                        {
                            deleted.ParentNode.TrueNode = deleted.FalseNode;
                            if (deleted.ParentNode.TrueNode != null)
                                deleted.ParentNode.TrueNode.SetParent(deleted.ParentNode);
                            return;
                        }
                        else if (deleteNodeMethod == DeleteNodeMethod.KeepTrueFlowPath)
                        {
                            deleted.ParentNode.TrueNode = deleted.TrueNode;
                            if (deleted.ParentNode.TrueNode != null)
                                deleted.ParentNode.TrueNode.SetParent(deleted.ParentNode);
                            return;
                        }
                        else
                        {
                            // DeleteBothPaths removes D together with both of its subtrees.
                            deleted.ParentNode.TrueNode = null;
                            return;
                        }
                    }
                    else if (deleted.ParentNode.FalseNode == deleted)
                    {
                        if (deleteNodeMethod == DeleteNodeMethod.KeepFalseFlowPath)
                        {
                            deleted.ParentNode.FalseNode = deleted.FalseNode;
                            if (deleted.ParentNode.FalseNode != null)
                                deleted.ParentNode.FalseNode.SetParent(deleted.ParentNode);
                            return;
                        }
                        else if (deleteNodeMethod == DeleteNodeMethod.KeepTrueFlowPath)
                        {
                            deleted.ParentNode.FalseNode = deleted.TrueNode;
                            if (deleted.ParentNode.FalseNode != null)
                                deleted.ParentNode.FalseNode.SetParent(deleted.ParentNode);
                            return;
                        }
                        else
                        {
                            deleted.ParentNode.FalseNode = null;
                            return;
                        }
                    }
                }
            }
        }

        public void Replace(TreeNode newNode, IComparable targetKey)
        {
            Replace(newNode, targetKey, ReplaceNodeMethod.KeepBothPaths);
        }

        /// <summary>
        /// Puts newNode in target's slot and gives it target's children as replaceNodeMethod
        /// chooses; target leaves the tree. newNode's key is overwritten with a fresh GUID, so it
        /// differs from target's key and the key-based == checks below can tell the two apart.
        /// </summary>
        public void Replace(TreeNode newNode, IComparable targetKey, ReplaceNodeMethod replaceNodeMethod)
        {
            
            TreeNode target = Search(targetKey);
            if (target == null)
                throw new CodeGenException("Target Node Not Found.");

            //force key to be unique
            newNode.Key = TreeNode.GenerateKey();
            StoreUndoState();
            m_isDirty = true;
             
            ClearRedoState();
            // newNode takes target's parent; the parent's slot is pointed at newNode at the end.
            newNode.SetParent(target.ParentNode);

            // set up path for new node
            if (replaceNodeMethod == ReplaceNodeMethod.KeepTrueFlowPath)
            {
                newNode.TrueNode = target.TrueNode;
                newNode.FalseNode = null;
                if (newNode.TrueNode != null)
                    newNode.TrueNode.SetParent(newNode);
            }
            else if (replaceNodeMethod == ReplaceNodeMethod.KeepFalseFlowPath)
            {
                // When newNode cannot hold a false child, target's false subtree goes on newNode's
                // true side instead.
                if (newNode.IsFalseNodeAvailable)
                {
                    newNode.TrueNode = null;
                    newNode.FalseNode = target.FalseNode;
                    if (newNode.FalseNode != null)
                        newNode.FalseNode.SetParent(newNode);
                }
                else
                {
                    newNode.TrueNode = target.FalseNode;
                    if (newNode.TrueNode != null)
                    newNode.TrueNode.SetParent(newNode);
                }
            }
            else if (replaceNodeMethod == ReplaceNodeMethod.DeleteBothPaths)
            {
                newNode.TrueNode = null;
                newNode.FalseNode = null;
            }
            else
            {
                // With KeepBothPaths both subtrees move. The FalseNode assignment is ignored by
                // the setter if newNode does not accept a false child.
                newNode.TrueNode = target.TrueNode;
                newNode.FalseNode = target.FalseNode;
                if (newNode.TrueNode != null)
                    newNode.TrueNode.SetParent(newNode);
                if (newNode.FalseNode != null)
                    newNode.FalseNode.SetParent(newNode);
            }
           
            // set up new node as the new parents path
            if (this.m_root == target)
                this.m_root = newNode;
            else if (newNode.ParentNode.TrueNode == target)
                newNode.ParentNode.TrueNode = newNode;
            else
                newNode.ParentNode.FalseNode = newNode;
        }

        /// <summary>
        /// Splices newNode between target and target's parent. newNode takes target's slot and
        /// target becomes newNode's true child, so any existing true child of newNode is replaced
        /// while its false child stays. newNode's key is replaced with a fresh GUID.
        /// </summary>
        public void Insert(TreeNode newNode, IComparable targetKey)
        {
            
            TreeNode target = Search(targetKey);
            if (target == null)
                throw new CodeGenException("Target Node Not Found.");
             
            //force key to be unique
            newNode.Key = TreeNode.GenerateKey();
            StoreUndoState();
            m_isDirty = true;
            
            ClearRedoState();
            TreeNode parent = target.ParentNode;

            // set up new node as the new parents path
            if (parent == null)
                this.m_root = newNode;
            else if (parent.TrueNode == target)
                parent.TrueNode = newNode;
            else
                parent.FalseNode = newNode;

            // reset the the target parents
            newNode.TrueNode = target;
            newNode.SetParent(parent);
            target.SetParent(newNode);

        }

        /// <summary>
        /// Searches the whole tree from m_root and returns null on an empty tree.
        /// </summary>
        public virtual TreeNode Search(IComparable key)
        {
            return SearchHelper(m_root, key);
        }

        public override string ToString()
        {
            return ToString(TraversalMethod.Inorder);
        }

        public virtual string ToString(TraversalMethod traversalMethod)
        {
            return ToString(traversalMethod, " ");
        }

        /// <summary>
        /// Each traversal helper ends its output with separator, which is trimmed here. Example:
        /// two nodes of type Step with keys 1 and 2 and separator ", " give "Step:1, Step:2, ",
        /// which becomes "Step:1, Step:2". An empty tree, or a traversalMethod outside the three
        /// values, returns an empty string.
        /// </summary>
        public virtual string ToString(TraversalMethod traversalMethod, string separator)
        {
            string value = string.Empty;
            switch (traversalMethod)  
            {
                case TraversalMethod.Preorder:
                    value = PreorderTraversalToString(m_root, separator);
                    break;
                case TraversalMethod.Inorder:
                    value = InorderTraversalToString(m_root, separator);
                    break;
                case TraversalMethod.Postorder:
                    value = PostorderTraversalToString(m_root, separator);
                    break;
            }
            if (value.Length == 0)
                return string.Empty;
            else
                return value.Substring(0, value.Length-separator.Length);
        }

        /// <summary>
        /// Traverse the tree in a predefined fashion.
        /// </summary>
        /// <param name="traversalStrategy">The strategy to employ when traversing the tree</param>
        /// <returns>List of Nodes in tree with the order being defined by the strategy</returns>
        public virtual List<TreeNode> TraverseTree(ITreeTraversal traversalStrategy)
        {
            List<TreeNode> nodeList = new List<TreeNode>();
            traversalStrategy.Traverse(m_root, nodeList);
            return nodeList;
        }

        /// <summary>
        /// Traverse the tree in a predefined fashion while calling a process code method for each node.
        /// </summary>
        /// <param name="traversalStrategy">The strategy to employ when traversing the tree</param>
        /// <param name="invoker">invokes the process code method for each node to complete a task</param>
        public virtual void TraverseTree(ITreeTraversal traversalStrategy, ProcessNodeInvoker invoker)
        {
            traversalStrategy.Traverse(m_root, invoker);
        }

        /// <summary>
        /// The static form works from any start node, including nodes that no Tree holds.
        /// </summary>
        public static List<TreeNode> TraverseTree(TreeNode startNode, ITreeTraversal traversalStrategy)
        {
            List<TreeNode> nodeList = new List<TreeNode>();
            traversalStrategy.Traverse(startNode, nodeList);
            return nodeList;
        }

        public static void TraverseTree(TreeNode startNode, ITreeTraversal traversalStrategy, ProcessNodeInvoker invoker)
        {
            traversalStrategy.Traverse(startNode, invoker);
        }

        /// <summary>
        /// Copies the current root into the redo snapshot, restores a copy of the undo snapshot as
        /// the root, then discards the undo snapshot, so a second Undo does nothing until a new
        /// edit or a Redo.
        /// </summary>
        public void Undo()
        {
            if (CanUndo)
            {
                this.StoreRedoState();
                this.CopyTreeNode(ref this.m_undo, ref this.m_root);
                this.ClearUndoState();
                this.m_isDirty = true;
            }
        }

        /// <summary>
        /// Mirrors Undo. StoreUndoState replaces the undo snapshot with the current root, so an
        /// Undo after Redo returns to the state that Redo replaced.
        /// </summary>
        public void Redo()
        {
            if (CanRedo)
            {
                this.StoreUndoState();
                this.CopyTreeNode(ref this.m_redo, ref this.m_root);
                this.ClearRedoState();
                this.m_isDirty = true;
            }
        }

        #endregion

        #region Public Proporties

        public TreeNode Root
        {
            get
            {
                return m_root;
            }
            // Assigning Root marks the tree dirty but takes no undo snapshot and sets no parent
            // links.
            set
            {
                m_root = value;
                m_isDirty = true;
            }
        }

        /// <summary>
        /// Recounted by a full preorder traversal on every read.
        /// </summary>
        public int Count
        {
            get
            {
                return TraverseTree(new PreorderTraversalStrategy()).Count;
            }
        }

        /// <summary>
        /// True when the tree flag is set or any node in the postorder list reports IsDirty; each
        /// node's flag is cleared when that node is serialized.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                if (m_isDirty)
                    return true;

                List<TreeNode> nodeList = this.TraverseTree(new PostorderTraversalStrategy());
                foreach (TreeNode node in nodeList)
                    if (node.IsDirty)
                        return true;
                return false;
            }
        }

        public bool CanUndo
        {
            get
            {
                // Needs both the shared static flag and a held snapshot.
                return m_undoInitialized && (m_undo != null);
            }
        }

        public bool CanRedo
        {
            get
            {
                return m_redo != null;
            }
        }

        #endregion
    }
}
