/*
 * Abstract command node that clears IsFalseNodeAvailable on construction and supplies a
 * DataOutputUINode as its user interface node.
 */
using System;
using System.Runtime.Serialization;
using GarriVan.UI.UINodes;

namespace GarriVan.Commands
{
	[Serializable]
	public abstract class DataOutputCommandNode : CommandNode, ISerializable
	{
		public DataOutputCommandNode(string key, CommandNode parentNode)
			: base(key, parentNode)
		{
			IsFalseNodeAvailable = false;
		}
		
		/// <summary>
		/// State is restored through the base constructor alone, since this class adds no fields.
		/// </summary>
		protected DataOutputCommandNode(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		protected override UINode UINodeFactory()
		{
			return new DataOutputUINode();
		}
	}
}
