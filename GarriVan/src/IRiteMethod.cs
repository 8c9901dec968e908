using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using GarriVan.DataStructures;
using GarriVan.Commands;

namespace GarriVan
{
    /// <summary>
    /// The superclass to the IRiteEvent and IRiteProcedure classes
    /// </summary>
    [Serializable()]
    public abstract class IRiteMethod : ISerializable
    {
        /// <summary>
        /// Enumerates all the possible method types (IRiteMethod superclass)
        /// </summary>
        public enum MethodType
        {
            /// <summary>
            /// Performs an operation when the event associated with the event handler occurs. (subclass)
            /// </summary>
            IRiteEvent,

            /// <summary>
            /// Performs an operation when called by another section of code. (subclass)
            /// </summary>
            IRiteProcedure,

            /// <summary>
            /// Not known to be either; GetMethod treats it as an event.
            /// </summary>
            UnknownMethod
        }

        /// <summary>
        /// The abstract method name
        /// </summary>
        protected string m_methodName;

        /// <summary>
        /// The node tree to represent the action
        /// </summary>
        protected Commands.CommandTree m_commandTree;

        /// <summary>
        /// Generates the associated code
        /// </summary>
        /// <returns></returns>
        public abstract string Emit();

        /// <summary>
        /// Initializes a new instance of the IRiteMethod class
        /// </summary>
        /// <param name="methodName">The name of the method</param>
        public IRiteMethod(string methodName)
        {
            // A new method always starts with an empty command tree and no root.
            m_methodName = methodName;
            LoadDefaults();
        }

        /// <summary>
        /// The deserialization constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected IRiteMethod(SerializationInfo info, StreamingContext context)
        {
            // If either value cannot be read, the tree falls back to an empty one. A name that
            // failed to read stays null.
            try
            {
                m_methodName = (string)info.GetValue("m_methodName", typeof(string));
                m_commandTree = (CommandTree)info.GetValue("m_commandTree", typeof(CommandTree));
            }
            catch (Exception)
            {
                this.LoadDefaults();
            }
        }

        private void LoadDefaults()
        {
            m_commandTree = new CommandTree();
        }

        /// <summary>
        /// Populates a SerializationInfo with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The SerializationInfo to populate with data.</param>
        /// <param name="context">The destination (see StreamingContext) for this serialization.</param>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Keys must match those read in the deserialization constructor, or loading falls back
            // to defaults.
            info.AddValue("m_methodName", MethodName);
            info.AddValue("m_commandTree", m_commandTree);
        }

        /// <summary>
        /// Encodes the current object into into a string using preorder traversal
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Preorder traversal, so the root comes before its children.
            return this.m_commandTree.ToString(TraversalMethod.Preorder);
        }

        /// <summary>
        /// Adds the node to our command tree as the root
        /// </summary>
        /// <param name="commandNode">The command node root</param>
        /// <returns></returns>
        public string AddCommandNode(CommandNode commandNode)
        {
            // The key-free overload works only on an empty tree. The returned key is what later
            // calls use as parentKey.
            if (m_commandTree.Root != null)
            {
                throw new Exceptions.CodeGenException("Can not add a second root node.");
            }

            m_commandTree.Add(commandNode, FlowPath.RootNode);
            return commandNode.Key;
        }

        /// <summary>
        /// Adds the provided command node
        /// </summary>
        /// <param name="commandNode">The command node to add</param>
        /// <param name="parentKey">The parent command node that the new node will add to</param>
        /// <param name="flowPath">The location in the parent method to add the new node</param>
        public void AddCommandNode(CommandNode commandNode, string parentKey, FlowPath flowPath)
        {
            // On an empty tree, parentKey and flowPath are ignored and the node becomes the root.
            if (m_commandTree.Root == null)
            {
                m_commandTree.Add(commandNode, FlowPath.RootNode);
            }
            else
            {
                TreeNode parentNode = this.m_commandTree.Search(parentKey);

                // An unknown parentKey throws instead of adding a detached node.
                if (parentNode == null)
                {
                    throw new Exceptions.CodeGenException("Parent Node Not Found");
                }

                // Once a root exists, FlowPath.RootNode is rejected. Use the Root setter or
                // Replace to change it.
                if (m_commandTree.Root != null && flowPath == FlowPath.RootNode)
                {
                    throw new Exceptions.CodeGenException("Can not specify a root node path while a root node is present.");
                }

                // Add receives only the node and path, so the parent link has to be set on the
                // node first.
                commandNode.SetParent(parentNode);
                m_commandTree.Add(commandNode, flowPath);
            }
        }

        /// <summary>
        /// Deletes the command node
        /// </summary>
        /// <param name="nodeKey">The node key</param>
        public void DeleteCommandNode(string nodeKey)
        {
            // An unknown key throws CodeGenException before the tree is touched.
            if (m_commandTree.Search(nodeKey) == null)
            {
                throw new Exceptions.CodeGenException("Command Node Not Found");
            }

            m_commandTree.Delete(nodeKey);
        }

        /// <summary>
        /// Deletes the command node
        /// </summary>
        /// <param name="nodeKey">The node key</param>
        /// <param name="deleteNodeMethod">The delete method type</param>
        public void DeleteCommandNode(string nodeKey, DeleteNodeMethod deleteNodeMethod)
        {
            if (m_commandTree.Search(nodeKey) == null)
            {
                throw new Exceptions.CodeGenException("Command Node Not Found");
            }

            m_commandTree.Delete(nodeKey, deleteNodeMethod);
        }

        /// <summary>
        /// Replaces the target node with the one provided. Can subsitute, insert, or append based on the replace method.
        /// </summary>
        /// <param name="newNode">The node to replace the target node with</param>
        /// <param name="targetKey">The target key</param>
        /// <param name="replaceNodeMethod">The replace method</param>
        public void ReplaceCommandNode(CommandNode newNode, string targetKey, ReplaceNodeMethod replaceNodeMethod)
        {
            // Unlike the delete methods, no existence check is made here. Handling of an unknown
            // key is left to the tree.
            this.m_commandTree.Replace(newNode, targetKey, replaceNodeMethod);
        }

        /// <summary>
        /// Inserts the provided command node before the target command node
        /// </summary>
        /// <param name="newNode">The new command node</param>
        /// <param name="targetKey">The target command node key</param>
        public void InsertCommandNode(CommandNode newNode, string targetKey)
        {
            this.m_commandTree.Insert(newNode, targetKey);
        }

        /// <summary>
        /// Searches the associated command tree for the specified node
        /// </summary>
        /// <param name="nodeKey">The node key</param>
        /// <returns></returns>
        public CommandNode Search(string nodeKey)
        {
            // Returns null when no node has this key.
            return (CommandNode)m_commandTree.Search(nodeKey);
        }

        /// <summary>
        /// Traverses this method's command tree with the specified traversal strategy
        /// </summary>
        /// <param name="traversalStrategy">The tree traversal strategy</param>
        /// <returns></returns>
        public List<TreeNode> TraverseTree(ITreeTraversal traversalStrategy)
        {
            return m_commandTree.TraverseTree(traversalStrategy);
        }

        /// <summary>
        /// Traverses this method's command tree with the specified traversal startegy
        /// </summary>
        /// <param name="traversalStrategy">the type of traversal</param>
        /// <param name="invoker">the delegate of the method that should be invoked for each node</param>
        public void TraverseTree(ITreeTraversal traversalStrategy, ProcessNodeInvoker invoker)
        {
            this.m_commandTree.TraverseTree(traversalStrategy, invoker);
        }

        /// <summary>
        /// Performs an undo
        /// </summary>
        public void Undo()
        {
            // Undo and redo history belongs to this method's tree, so each method is undone
            // independently.
            m_commandTree.Undo();
        }

        /// <summary>
        /// Performs a redo
        /// </summary>
        public void Redo()
        {
            m_commandTree.Redo();
        }

        /// <summary>
        /// The method name
        /// </summary>
        public string MethodName
        {
            get
            {
                return m_methodName;
            }
        }

        /// <summary>
        /// Determines whether this method's command tree is dirty
        /// </summary>
        public bool IsDirty
        {
            get
            {
                // Reflects only the command tree. The method name is not tracked.
                return m_commandTree.IsDirty;
            }
        }

        /// <summary>
        /// The command tree node count
        /// </summary>
        public int NodeCount
        {
            get
            {
                return m_commandTree.Count;
            }
        }

        /// <summary>
        /// The command tree root node
        /// </summary>
        public TreeNode Root
        {
            get
            {
                return m_commandTree.Root;
            }
            set
            {
                // Sets the root directly and skips the checks made by AddCommandNode.
                m_commandTree.Root = value;
            }
        }
        /// <summary>
        /// Gets whether or not we can undo
        /// </summary>
        public bool CanUndo
        {
            get
            {
                return m_commandTree.CanUndo;
            }
        }

        /// <summary>
        /// Gets whether or not we can redo
        /// </summary>
        public bool CanRedo
        {
            get
            {
                return m_commandTree.CanRedo;
            }
        }
    }
}
