using System;

namespace EVTADOR.AppUpdater
{
    /// <summary>
    /// An exception that indicates the config file does not exist.
    /// </summary>
    [Serializable]
    public class ConfigFileMissingException : ApplicationException
    {
        /// <summary>
        /// Passes the underlying failure through as InnerException, so its cause stays visible.
        /// </summary>
        public ConfigFileMissingException(String message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
