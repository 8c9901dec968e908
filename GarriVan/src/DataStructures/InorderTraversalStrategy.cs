/*
 * Walks a tree false subtree first, then the node, then the true subtree, either appending nodes
 * to a list or reporting each one to an invoker.
 */
using System.Collections.Generic;

namespace GarriVan.DataStructures
{
   public class InorderTraversalStrategy : AbstractTraversalStrategy, ITreeTraversal 
   {
      public InorderTraversalStrategy() : base() {}

      public void Traverse(TreeNode current, List<TreeNode> contents)
      {
         // Null children end the recursion, and a null root leaves the list unchanged.
         if (current != null)
         {
            Traverse(current.FalseNode, contents);
            contents.Add(current);
            Traverse(current.TrueNode, contents);
         }
      }
   
      public void Traverse(TreeNode current, ProcessNodeInvoker invoker)
      {
         if (current != null)
         {
            Traverse(current.FalseNode, invoker);
            this.FireInvoker(current, invoker);
            Traverse(current.TrueNode, invoker);
         }
      }

   }
}
