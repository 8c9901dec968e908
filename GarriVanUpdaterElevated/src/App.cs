#region License

using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

using EVTADOR.Windows.Forms.AppUpdater;

using GarriVan.Updater.Elevated.Properties;

#endregion

namespace GarriVan.Updater.Elevated
{
    /// <summary>
    /// This class provides a unified application context that enables EVTADOR.Windows.Forms.AppUpdater
    /// to function "headlessly" such that an updater won't be created for every app.
    /// 
    /// THIS CLASS IMPLEMENTS SINGLETON DESIGN PATTERN
    /// </summary>
    public sealed class App : ApplicationContext
    {
        #region Class Variables
        // Shared Instance
        private static App m_sharedInstance;

        // Class Mutex
        private static Mutex m_mutex = new Mutex();

        // Timer used to detect if updates are available
        private System.Windows.Forms.Timer m_updateTimer;

        // Updater object used to detect, download and install updates
        private AppUpdater m_updater;

        // Busy dialog shown during check for updates procdes
        private CheckingForUpdatesDialog m_checkingForUpdatesDialog;

        // TraceSource(s)
        private static TraceSource m_traceSource = new TraceSource("traceSource");
        #endregion

        #region Constructor
        /// <summary>
        /// Private so that only GetInstance creates the App.
        /// </summary>
        private App()
        {
            InitializeUpdater();

            // Cleanup runs through this handler and removes it again.
            Application.ApplicationExit += new EventHandler(OnApplicationExit);
        }
        #endregion

        #region Public Methods
        public static App GetInstance()
        {
            // The mutex makes the null check and the creation one step, so concurrent callers get
            // the same instance.
            m_mutex.WaitOne();
            if (m_sharedInstance == null)
            {
                m_sharedInstance = new App();
            }

            m_mutex.ReleaseMutex();

            return m_sharedInstance;
        }
        #endregion

        #region Private Methods
        private void Cleanup()
        {
            // If our AppUpdater object is not null we need to dispose of it, otherwise
            // it will remain active and cause the process to never exit.
            if (m_updater != null)
            {
                m_updater.Dispose();
                m_updater = null;
            }

            // Clearing the instance lets a later GetInstance build a new App.
            m_sharedInstance = null;

            // A new delegate with the same target and method compares equal, so this removes the
            // handler added in the constructor.
            Application.ApplicationExit -= new EventHandler(OnApplicationExit);
        }

        private void InitializeUpdater()
        {
            try
            {
                m_updater = new AppUpdater();
                m_updater.AutoFileLoad = false;
                // The library's default UI is off; this class shows its own dialogs and message
                // boxes.
                m_updater.ShowDefaultUI = false;
                m_updater.UpdateUrl = Settings.Default.UpdateURL;
                m_updater.ChangeDetectionMode = EVTADOR.Windows.Forms.AppUpdater.ChangeDetectionModes.CombinedFileHash;

                // The poller is not started here; the only check is the one the timer in Run
                // triggers. Intervals are in seconds, so 60 is one minute and 3600 is one hour.
                m_updater.Poller.AutoStart = false;
                m_updater.Poller.DownloadOnDetection = true;
                m_updater.Poller.InitialPollInterval = 60;	// One minute
                m_updater.Poller.PollInterval = 3600;		// One hour

                m_updater.Initialize();
            }
            catch (Exception ex)
            {
                // The error is logged, not rethrown, so the App is still created and a later check
                // reports any failure through its own catch.
                m_traceSource.TraceEvent(TraceEventType.Critical, 1, ex.ToString());

                if (m_updater != null)
                {
                    m_updater.Poller.Stop();
                    m_updater.Downloader.Stop();
                }
            }
        }

        /// <summary>
        /// Returns true only when the user accepts and the download starts; the process then stays
        /// up until AppUpdater_OnUpdateComplete exits it. A false result makes the caller exit with
        /// code 0.
        /// </summary>
        private bool CheckForUpdates()
        {
            ShowCheckingForUpdates();
            try
            {
                bool updateAvailable = false;
                // The inner finally closes the busy dialog even when the check throws, before any
                // message box appears.
                try
                {
                    updateAvailable = m_updater.CheckForUpdates();
                }
                finally
                {
                    HideCheckingForUpdates();
                }

                if (updateAvailable)
                {
                    if (MessageBox.Show(Resources.UpdateAvailableMessage, Resources.UpdateAvailableCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        // Subscribed before DownloadUpdate so the handler is attached before the
                        // download can finish.
                        m_updater.OnUpdateComplete += new EVTADOR.Windows.Forms.AppUpdater.AppUpdater.UpdateCompleteEventHandler(AppUpdater_OnUpdateComplete);
                        m_updater.DownloadUpdate();

                        return true;
                    }
                }
                else
                {
                    MessageBox.Show(Resources.NoUpdateAvailableMessage, Resources.NoUpdateAvailableCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }

            }
            catch (Exception ex)
            {
                m_traceSource.TraceEvent(TraceEventType.Warning, 1, ex.ToString());
                MessageBox.Show(Resources.UpdateErrorMessage, Resources.UpdateErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

            return false;
        }

        
        #endregion

        #region Accessors
        
        public AppUpdater AppUpdater
        {
            get { return m_updater; }
        }

        public static TraceSource TraceSource
        {
            get { return m_traceSource; }
        }
        #endregion

        #region EventHandler(s)
        private void AppUpdater_OnUpdateComplete(object sender, UpdateCompleteEventArgs e)
        {
            // The handler is detached first so it runs once; exit code 1 tells the caller an
            // update was installed.
            m_updater.OnUpdateComplete -= new EVTADOR.Windows.Forms.AppUpdater.AppUpdater.UpdateCompleteEventHandler(AppUpdater_OnUpdateComplete);

            Environment.ExitCode = 1; // Updated
            Application.Exit();
        }

        private void OnApplicationExit(object sender, EventArgs e)
        {
            Cleanup();
        }

        private void updateTimer_Elapsed(object sender, EventArgs e)
        {
            // The timer is stopped and disposed here, so this handler runs once.
            m_updateTimer.Stop();
            m_updateTimer.Dispose();
            m_updateTimer = null;

            if (!CheckForUpdates())
            {
                Environment.ExitCode = 0; // No update
                Application.Exit();
            }
        }

        private void ShowCheckingForUpdates()
        {
            m_checkingForUpdatesDialog = new CheckingForUpdatesDialog();
        m_checkingForUpdatesDialog.Show();
            // Refresh paints the dialog at once, because the check that follows blocks this
            // thread.
            m_checkingForUpdatesDialog.Refresh();
        }

        private void HideCheckingForUpdates()
        {
            // Only valid after ShowCheckingForUpdates; otherwise the field is null.
            m_checkingForUpdatesDialog.Close();
            m_checkingForUpdatesDialog.Dispose();
            m_checkingForUpdatesDialog = null;
        }
        #endregion

        #region Public Methods
        public void Run()
        {
            // A single one-second delay gives Application.Run time to start the message loop
            // before the check; a Windows Forms timer runs the check on the UI thread.
            m_updateTimer = new System.Windows.Forms.Timer();
            m_updateTimer.Tick += new EventHandler(updateTimer_Elapsed);
            m_updateTimer.Interval = 1000;
            m_updateTimer.Start();

            // Blocks until Application.Exit; the handlers set the exit code before calling it.
            Application.Run(this);
        }

        #endregion
    }
}
