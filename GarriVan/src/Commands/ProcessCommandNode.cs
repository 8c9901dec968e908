/*
 * Base for commands that run one step and continue. The false branch is disabled, so only TrueNode
 * follows, and the node is drawn as a ProcessUINode. Each subclass's Emit writes its statement and
 * then the TrueNode chain.
 */
#region Using Directives

using System;
using System.Runtime.Serialization;

using GarriVan.UI.UINodes;

#endregion

namespace GarriVan.Commands
{
	#region ProcessCommandNode

	[Serializable]
	public abstract class ProcessCommandNode :
		CommandNode,
		ISerializable
	{
		#region Construction

		public ProcessCommandNode(
			string key,
			CommandNode parentNode) :
			base(key, parentNode)
		{
			IsFalseNodeAvailable = false;
		}

		#endregion

		#region Serialization Construction

		protected ProcessCommandNode(
			SerializationInfo info,
			StreamingContext context) :
			base(info, context)
		{
		}

		#endregion

		#region CreateUINode

		protected override UINode UINodeFactory()
		{
			return new ProcessUINode();
		}

		#endregion
	}

	#endregion // ProcessCommandNode

}
