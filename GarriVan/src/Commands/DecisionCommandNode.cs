/*
 * Base for commands with two outcomes. It enables the false branch in the tree and draws the node
 * as a DecisionUINode. AskUserCommandNode emits TrueNode and FalseNode as the two arms of an if.
 */
#region Using Directives

using System;
using System.Runtime.Serialization;

using GarriVan.UI.UINodes;

#endregion

namespace GarriVan.Commands
{
	#region DecisionCommandNode

	[Serializable]
	public abstract class DecisionCommandNode :
		CommandNode,
		ISerializable
	{
		#region Construction

		public DecisionCommandNode(
			string key,
			CommandNode parentNode) :
			base(key, parentNode)
		{
			IsFalseNodeAvailable = true;
		}

		#endregion

		#region Construction For Serialization

		protected DecisionCommandNode(
			SerializationInfo info,
			StreamingContext context) :
			base(info, context)
		{
		}

		#endregion

		#region CreateUINode

		protected override UINode UINodeFactory()
		{
			return new DecisionUINode();
		}

		#endregion
	}

	#endregion // DecisionCommandNode
}
