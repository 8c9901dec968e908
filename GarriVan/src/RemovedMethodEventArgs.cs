using System;

namespace GarriVan
{
    /// <summary>
    /// Event arguments with more method related data related
    /// to the RemovedMethod event.
    /// </summary>
    public class RemovedMethodEventArgs : EventArgs
    {
        /// <summary>
        /// Name the method had at the time it was removed. It is stored as given and can be null.
        /// </summary>
        private string m_methodName;

        /// <summary>
        /// Initializes a new instance of the RemovedMethodEventArgs class
        /// </summary>
        /// <param name="methodName">The name of the removed method</param>
        public RemovedMethodEventArgs(string methodName)
        {
            m_methodName = methodName;
        }

        /// <summary>
        /// Gets the name of the removed method
        /// </summary>
        public string MethodName
        {
            get { return m_methodName; }
        }

    }

    /// <summary>
    /// Handles the RemovedMethod event of a Project.
    /// </summary>
    public delegate void RemovedMethodEventHandler(object sender, RemovedMethodEventArgs e);
}
