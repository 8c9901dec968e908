using System.Collections.Generic;

namespace GarriVan.DataStructures
{
   /// <summary>
   /// Called for each node a traversal visits, with the slot of its parent that it hangs in.
   /// </summary>
   public delegate void ProcessNodeInvoker(TreeNode node, FlowPath flowPath);

   /// <summary>
   /// A walk over a tree from a start node, in the order the strategy defines.
   /// </summary>
   public interface ITreeTraversal
   {
      void Traverse(TreeNode current, List<TreeNode> contents);

      void Traverse(TreeNode current, ProcessNodeInvoker invoker);
   }
}
