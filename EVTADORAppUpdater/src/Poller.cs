using System;
using System.Diagnostics;
using System.Net;
using System.Threading;

namespace EVTADOR.Windows.Forms.AppUpdater
{
    /// <summary>
    /// Checks for updates on a timer once started (by AppUpdater.Initialize when AutoStart is
    /// set): first after InitialPollInterval seconds, then every PollInterval seconds.
    /// </summary>
    public class Poller
    {
        #region Class Variables
        private AppUpdater m_updater;
        private Timer m_timer;
        private bool m_autoStart;
        private bool m_downloadOnDetection;
        private int m_initialPollInterval;
        private int m_pollInterval;
        #endregion

        #region Constructor
        internal Poller(AppUpdater updater)
        {
            m_updater = updater;
        }
        #endregion

        #region Accessors
        public bool AutoStart
        {
            get { return m_autoStart; }
            set { m_autoStart = value; }
        }

        /// <summary>
        /// When true, a poll that finds an update starts its download.
        /// </summary>
        public bool DownloadOnDetection
        {
            get { return m_downloadOnDetection; }
            set { m_downloadOnDetection = value; }
        }

        /// <summary>Seconds before the first poll.</summary>
        public int InitialPollInterval
        {
            get { return m_initialPollInterval; }
            set { m_initialPollInterval = value; }
        }

        /// <summary>Seconds between polls.</summary>
        public int PollInterval
        {
            get { return m_pollInterval; }
            set { m_pollInterval = value; }
        }
        #endregion

        #region Methods
        internal void Start()
        {
            m_timer = new Timer(new TimerCallback(Poll), null, m_initialPollInterval * 1000, m_pollInterval * 1000);
        }

        public void Stop()
        {
            if (m_timer != null)
            {
                m_timer.Dispose();
                m_timer = null;
            }
        }

        private void Poll(object state)
        {
            // While the update source is unreachable the check throws; the next poll tries again.
            try
            {
                if (m_updater.CheckForUpdates() && m_downloadOnDetection)
                {
                    m_updater.DownloadUpdate();
                }
            }
            catch (WebException ex)
            {
                Trace.WriteLine(ex.Message);
            }
        }
        #endregion
    }
}
