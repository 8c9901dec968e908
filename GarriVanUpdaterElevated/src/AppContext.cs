#region License

using System;

#endregion

namespace GarriVan.Updater.Elevated
{
    /// <summary>
    /// This class provides a "healthy" blank application context for the ApplicationContext.
    /// It exists to raise the ApplicationExit Event(s).
    /// </summary>
    public class AppContext : System.Windows.Forms.ApplicationContext
    {
        #region Constructor(s)

        /// <summary>
        /// Adds nothing to the base class; all exit behaviour comes from ApplicationContext.
        /// </summary>
        public AppContext()
        {

        }
        #endregion
    }
}
