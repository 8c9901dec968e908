using System;
using System.Threading;

namespace EVTADOR.Windows.Forms.AppUpdater
{
    /// <summary>
    /// Runs an AppUpdater's download on a thread of its own.
    /// </summary>
    public class Downloader
    {
        #region Class Variables
        private Thread m_thread;
        private volatile bool m_stopping;
        #endregion

        #region Internal Members
        internal bool Stopping
        {
            get { return m_stopping; }
        }

        internal void Start(ThreadStart download)
        {
            m_stopping = false;
            m_thread = new Thread(download);
            m_thread.Name = "AppUpdater Downloader";
            m_thread.Start();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Stops the download after the file in progress and waits for its thread to end.
        /// </summary>
        public void Stop()
        {
            m_stopping = true;
            if (m_thread != null && m_thread != Thread.CurrentThread)
            {
                m_thread.Join();
            }
        }
        #endregion
    }
}
