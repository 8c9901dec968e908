using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Security;
using System.Security.Permissions;
using System.Threading;
using System.Windows.Forms;
using GarriVan.Properties;
using GarriVan.UI;
using EVTADOR.Windows.Forms;

namespace GarriVan
{
    /// <summary>
    /// The main application.
    /// </summary>
    public sealed class App
    {
        /// <summary>
        /// Holds a reference to our shared instance.
        /// </summary>
        private static App _sharedInstance;

        /// <summary>
        /// A mutex so we do not create an instance accidentally referenced on another thread as we create.
        /// </summary>
        private static readonly Mutex m_mutex = new Mutex();

        /// <summary>
        /// The trace source.
        /// </summary>
        private static readonly TraceSource m_traceSource = new TraceSource("traceSource");

        /// <summary>
        /// A file system watcher we use to trap when the config gets changed.
        /// </summary>
        private FileSystemWatcher m_fileSystemWatcher;
        
        /// <summary>
        /// Constructor for our singleton class.
        /// </summary>
        private App()
        {
        }

        /// <summary>
        /// Gets the global trace source
        /// </summary>
        public static TraceSource TraceSource
        {
            get
            {
                return m_traceSource;
            }
        }

        /// <summary>
        /// Returns a reference to our singleton instance
        /// </summary>
        /// <returns>An A reference to our lone singleton.instance.</returns>
        public static App GetInstance()
        {
            // tie up our thread to make sure we are thread safe.
            m_mutex.WaitOne();

            // check to see if we made one.  if not, create it.
            if (_sharedInstance == null)
            {
                _sharedInstance = new App();
            }
            
            m_mutex.ReleaseMutex();

            // return our reference.
            return _sharedInstance;
        }

        /// <summary>
        /// Cleans up resources
        /// </summary>
        private void Cleanup()
        {
            if (m_fileSystemWatcher != null)
            {
                // The handler is detached before disposal so that no Changed event can arrive
                // during shutdown.
                m_fileSystemWatcher.Changed -= m_fileSystemWatcher_Changed;
                m_fileSystemWatcher.Dispose();
            }

            // clean up our shared instance so items like files are cleaned up
            // before we call application exit.
            _sharedInstance = null;

            // make sure we clean up.
            Application.Exit();
        }

        /// <summary>
        /// Initializes the splash screen
        /// </summary>
        private static void InitializeSplashScreen()
        {
            var time = Settings.Default.SplashTime;

            // if we have a splash screen, create one.
            // we set a limit on this.
            if (time > 0)
            {
                // we don't allow a timeout greater than ten seconds.. come on!
                if (time > 10)
                {
                    time = 10;
                }

                // show a splash form for some time.
                SplashScreenController.Show(
                    new SplashForm
                        {
                            StatusLocation = new Rectangle(new Point(25, 300), new Size(320, 24)),
                            Copyright = Resources.CopyrightStatement,
                            CopyrightColor = Color.Black,
                            CopyrightLocation = new Rectangle(new Point(25, 280), new Size(320, 24)),
                            BackgroundPicture = Resources.Splash,
                            RoundedCorners = true
                        },
                        time);
            }
        }

        /// <summary>
        /// Handles when we have an unhandled exception.
        /// </summary>
        /// <param name="o">The unhandled exception.</param>
        private static void HandleUnhandledException(object o)
        {
            try
            {
                // Non-Exception objects can arrive from AppDomain.UnhandledException, which is why
                // the branch below handles them by logging and exiting.
                var exception = o as Exception;

                // if we have an exception....
                if ( exception != null )
                {
                    // build messages to the user.
                    var traceMessage = string.Format(CultureInfo.InstalledUICulture,
                                                     @"An error has occurred: {0} {0} {1} {0} {0} {2}",
                                                     "\r", exception.Message, exception.StackTrace);

                    var userMessage = string.Format(CultureInfo.InstalledUICulture,
                                                    Resources.ApplicationUserErrorMessage, "\r",
                                                    exception.Message);

                    // log it
                    TraceSource.TraceEvent(TraceEventType.Critical, 1,
                                           traceMessage);
                
                    // Only Abort terminates the process, while Retry and Ignore both return and
                    // let the application continue.
                    if (MessageBox.Show(userMessage, Resources.ApplicationErrorCaption,
                                        MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Hand) ==
                        DialogResult.Abort)
                    {
                        Environment.Exit(1);
                    }
                }
                else
                {
                    var traceMessage = string.Format(CultureInfo.InstalledUICulture,
                                                     @"An error has occurred: {0} {0} {1} {0} {0} {2}",
                                                     "\r",
                                                     o.GetType(), o);

                    TraceSource.TraceEvent(TraceEventType.Critical, 1,
                                           traceMessage);

                    Environment.Exit(1);
                }
            }
            catch (Exception ex)
            {
                // do some error handling here....
                try
                {
                    MessageBox.Show(Resources.FatalApplicationErrorMessage,
                                    Resources.FatalApplicationErrorCaption, MessageBoxButtons.OK,
                                    MessageBoxIcon.Hand);

                    TraceSource.TraceEvent(TraceEventType.Critical, 1, ex.ToString());
                }
                finally
                {
                    Environment.Exit(1);
                }
            }
        }

        /// <summary>
        /// Initializes the file system watcher.
        /// </summary>
        private void InitializeFileSystemWatcher()
        {
            SplashScreenController.SetStatusMessage(Resources.InitializingFileMonitor);

            // configure the file system watcher to look for changes to the config file.
            m_fileSystemWatcher = new FileSystemWatcher(Application.StartupPath) {Filter = "garrivan.exe.config"};

            m_fileSystemWatcher.Changed += m_fileSystemWatcher_Changed;

            // enable it.
            m_fileSystemWatcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// Handles when the configuration file changes
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.IO.FileSystemEventArgs"/> instance containing the event data.</param>
        private void m_fileSystemWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            // refresh the trace sources.
            TraceSource.TraceEvent(TraceEventType.Verbose, 2,
                                   "Refreshing Tracing Configuration...");

            // This reloads the trace configuration from the changed config file.
            Trace.Refresh();
        }

        /// <summary>
        /// Handles when we have an exception that is unhanded in our GUI thread.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Threading.ThreadExceptionEventArgs"/> instance containing the event data.</param>
        private static void OnGuiUnhandledException(object sender, ThreadExceptionEventArgs e)
        {
            HandleUnhandledException(e.Exception);
        }

        /// <summary>
        /// Handles when we have an exception that is unhanded in our request thread.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.UnhandledExceptionEventArgs"/> instance containing the event data.</param>
        private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ignore a thread abort exception
            if ( e.ExceptionObject is ThreadAbortException) 
            {
                return;
            }

            HandleUnhandledException(e.ExceptionObject);
        }

        /// <summary>
        /// Start the application.
        /// </summary>
        public void Run()
        {
            InitializeSplashScreen();
            InitializeFileSystemWatcher();

            // The splash screen must already be initialized before this status update and the one
            // in InitializeFileSystemWatcher are shown.
            SplashScreenController.SetStatusMessage(Resources.LoadingMainModule);

            // show the main form, which is not yet loaded.  when it is done, the splash form
            // will be closed and disposed of. then, run the app.
            MainForm mainForm = new MainForm();
            if (Settings.Default.SplashTime > 0)
            {
                mainForm.Load += delegate { SplashScreenController.Hide(); };
            }
            Application.Run(mainForm);

            // This runs only after the main form's message loop ends.
            Cleanup();
        }

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            // demand full trust - without this, we may not have file access.
            try
            {
                var permissions = new PermissionSet(PermissionState.Unrestricted);

               // Demand throws SecurityException when not fully trusted, which is handled by the
               // outer catch.
               permissions.Demand();

                // set the thread name
                Thread.CurrentThread.Name = "Main UI Thread";

                // ensure visual styles are on
                Application.EnableVisualStyles();

                // enable compatible text rendering
                Application.SetCompatibleTextRenderingDefault(false);

                // set up for unhandled exceptions
                Application.ThreadException += OnGuiUnhandledException;
                // Both handlers are attached before Run, so errors during startup are also
                // reported.
                AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;

                // handle exceptions at the top level...
                try
                {
                    // create our single shared instance and run until done.
                    GetInstance().Run();
                }
                catch (Exception ex)
                {
                    // handles all unhandled exceptions
                    HandleUnhandledException(ex);
                }
            }
            catch (SecurityException)
            {
                // show a message.
                try
                {
                    MessageBox.Show(Resources.SecurityErrorMessage, Resources.SecurityErrorCaption,
                                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                catch
                {
                    // Console output is the fallback when no message box can be shown.
                    Console.WriteLine(Resources.SecurityErrorMessage);
                }

                Environment.Exit(1);
            }
        }
    }
}
