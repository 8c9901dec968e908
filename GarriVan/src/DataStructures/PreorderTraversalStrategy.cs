/*
 * Reports each node before its false subtree and then its true subtree, so the starting node comes
 * first and every parent precedes its children, in a list or through an invoker.
 */
using System.Collections.Generic;

namespace GarriVan.DataStructures
{
   public class PreorderTraversalStrategy : AbstractTraversalStrategy, ITreeTraversal 
   {
      public PreorderTraversalStrategy() : base() {}

      public void Traverse(TreeNode current, List<TreeNode> contents)
      {
         if (current != null)
         {
            contents.Add(current);
            Traverse(current.FalseNode, contents);
            Traverse(current.TrueNode, contents);
         }
      }
   
      public void Traverse(TreeNode current, ProcessNodeInvoker invoker)
      {
         if (current != null)
         {
            // The branch flag comes from the node's parent, not from where the traversal started.
            this.FireInvoker(current, invoker);
            Traverse(current.FalseNode, invoker);
            Traverse(current.TrueNode, invoker);
         }
      }

   }
}
