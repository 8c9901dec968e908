namespace EVTADOR.Windows.Forms.AppUpdater
{
    /// <summary>
    /// How the AppUpdater decides that an update is available.
    /// </summary>
    public enum ChangeDetectionModes
    {
        /// <summary>
        /// One hash over the hashes of every file the manifest lists, taken once from the manifest
        /// and once from the installed files; the two differ when any file differs.
        /// </summary>
        CombinedFileHash
    }
}
