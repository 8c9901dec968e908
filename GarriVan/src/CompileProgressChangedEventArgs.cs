using System;

namespace GarriVan
{
    /// <summary>
    /// Encapsulates Event Data associated on a progress change event.
    /// </summary>
    public class CompileProgressChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Message passed by our progress event.
        /// </summary>
        private string m_message;

        /// <summary>
        /// Percent complete passed by our event.
        /// </summary>
        private int m_percentComplete;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">The event message.</param>
        /// <param name="percentComplete">The event percent complete.</param>
        public CompileProgressChangedEventArgs(string message, int percentComplete)
        {
            m_message = message;
            m_percentComplete = percentComplete;
        }

        /// <summary>
        /// A read-only property that returns the percentage complete.
        /// </summary>
        public int PercentComplete
        {
            get
            {
                return m_percentComplete;
            }
        }

        /// <summary>
        /// A read-only property that returns the progress message.
        /// </summary>
        public string Message
        {
            get
            {
                return m_message;
            }
        }
    }

    /// <summary>
    /// Handles the CompileProgressChanged event of a CompilerHelper.
    /// </summary>
    public delegate void CompileProgressChangedEventHandler(object sender, CompileProgressChangedEventArgs e);
}
