/*
 * Walks both subtrees of a node, false before true, before the node itself, so each child reaches
 * the list or invoker ahead of its parent and the root comes last.
 */
using System.Collections.Generic;

namespace GarriVan.DataStructures
{
   public class PostorderTraversalStrategy : AbstractTraversalStrategy, ITreeTraversal 
   {
      public PostorderTraversalStrategy() : base() {}

      public void Traverse(TreeNode current, List<TreeNode> contents)
      {
         if (current != null)
         {
            Traverse(current.FalseNode, contents);
            Traverse(current.TrueNode, contents);
            contents.Add(current);
         }
      }
   
      public void Traverse(TreeNode current, ProcessNodeInvoker invoker)
      {
         if (current != null)
         {
            // Recursion depth equals the height of the tree.
            Traverse(current.FalseNode, invoker);
            Traverse(current.TrueNode, invoker);
            this.FireInvoker(current, invoker);
         }
      }

   }
}
