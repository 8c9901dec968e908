/*
 * Binds commands to ToolBarButton items. Enabling sets the button's Enabled state, and checking
 * turns it into a toggle button that is pushed or released. A click on the owning toolbar runs the
 * command registered for the clicked button.
 */
using System.Windows.Forms;

namespace EVTADOR.Windows.Forms.CommandManagement
{
    public class ToolbarCommandExecutor : CommandExecutor
    {
        public override void InstanceAdded(object item, Command cmd)
        {
            ToolBarButton button = (ToolBarButton)item;

            ToolBarButtonClickEventHandler handler =
                new ToolBarButtonClickEventHandler(toolbar_ButtonClick);

            // remove the event from the parent just in case it was added already
            button.Parent.ButtonClick -= handler;
            // Removing first works because delegates for the same method and instance compare
            // equal, so several buttons on one toolbar attach a single handler and a click runs
            // its command once.
            button.Parent.ButtonClick += handler;

            base.InstanceAdded (item, cmd);
        }

        public override void Enable(object item, bool bEnable)
        {
            ToolBarButton button = (ToolBarButton)item;
            button.Enabled = bEnable;
        }
        public override void Check(object item, bool bCheck)
        {
            ToolBarButton button = (ToolBarButton)item;
            button.Style = ToolBarButtonStyle.ToggleButton;
            button.Pushed = bCheck;
        }
        private void toolbar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            // Get the command for this instance
            Command cmd = GetCommandForInstance(e.Button);
            cmd.Execute();
        }
    }
}
