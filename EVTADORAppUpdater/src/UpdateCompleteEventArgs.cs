using System;

namespace EVTADOR.Windows.Forms.AppUpdater
{
    /// <summary>
    /// Passed with AppUpdater.OnUpdateComplete once the downloaded files are in the application's
    /// folder.
    /// </summary>
    public class UpdateCompleteEventArgs : EventArgs
    {
    }
}
