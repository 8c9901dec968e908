/*
 * Base for classes that map UI items to Command objects and set the items' enabled and checked
 * state; subclasses register items through InstanceAdded.
 */
using System.Collections;

namespace EVTADOR.Windows.Forms.CommandManagement
{
	/// <summary>
	/// Command target class.
	/// </summary>
	public abstract class CommandExecutor
	{
		protected Hashtable hashInstances = new Hashtable();

		public abstract void Enable( object item, bool bEnable );

		public abstract void Check( object item, bool bCheck );

		/// <summary>
		/// Hashtable.Add throws if the same item is registered twice.
		/// </summary>
		public virtual void InstanceAdded( object item, Command cmd )
		{
			// Map these strings
			hashInstances.Add( item, cmd );
		}

		protected Command GetCommandForInstance( object item )
		{
			return hashInstances[item] as Command;
		}
	}
}
