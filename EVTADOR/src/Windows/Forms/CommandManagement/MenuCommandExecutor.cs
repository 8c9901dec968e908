/*
 * Connects MenuItem clicks to Command execution: InstanceAdded hooks the item's Click event and
 * records the mapping, and the click handler looks up the sender to run its command.
 */
using System;
using System.Windows.Forms;

namespace EVTADOR.Windows.Forms.CommandManagement
{
	/// <summary>
	/// Command target class for a MenuItem.
	/// </summary>
	public class MenuCommandExecutor : CommandExecutor
	{
		public override void InstanceAdded( object item, Command cmd )
		{
			// Add the click event
			MenuItem mItem = (MenuItem) item;
			mItem.Click += new EventHandler( menuItem_Click );
			base.InstanceAdded( item, cmd );
		}

		public override void Enable( object item, bool bEnable )
		{
			// The item must be a MenuItem; any other type throws InvalidCastException on this
			// cast.
			MenuItem mItem = (MenuItem) item;
			mItem.Enabled = bEnable;
		}

		public override void Check( object item, bool bCheck )
		{
			MenuItem mItem = (MenuItem) item;
			mItem.Checked = bCheck;
		}

		private void menuItem_Click( object sender, EventArgs e )
		{
			// sender is the MenuItem registered in InstanceAdded, which is the key for this
			// lookup.
			Command cmd = GetCommandForInstance( sender );
			cmd.Execute();
		}
	}
}
