/*
 * Tells a ProcessNodeInvoker whether a visited node is the root or sits on its parent's true or
 * false branch.
 */
namespace GarriVan.DataStructures
{
   public abstract class AbstractTraversalStrategy
   {
      protected AbstractTraversalStrategy()
      {
      }
      
      protected void FireInvoker(TreeNode current, ProcessNodeInvoker invoker)
      {
         if (current.ParentNode == null) // It is the root node
         {
            invoker(current, FlowPath.RootNode);
         }
         else if (current.ParentNode.TrueNode == current)
         {
            invoker(current, FlowPath.TruePath);
         }
         else
         {
            // Anything that is not its parent's TrueNode counts as the false branch.
            invoker(current, FlowPath.FalsePath);
         }
      }
   }  
}
