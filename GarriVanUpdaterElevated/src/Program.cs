/*
 * Starts the elevated updater and routes every failure to a single handler. Main checks for full
 * trust, sets up the UI thread and visual styles, and attaches both the Windows Forms
 * thread-exception event and the app-domain unhandled-exception event before running the shared
 * App instance, so errors raised during the update check reach those handlers. The two events and
 * the catch around Run all lead to HandleUnhandledException, which traces the error, then either
 * asks the user what to do or exits with code 1. A SecurityException is reported by message box,
 * or on the console if that fails, and also exits with code 1.
 */
#region License

using System;
using System.Threading;
using System.Security;
using System.Security.Principal;
using System.Globalization;

using System.ComponentModel;
using System.Diagnostics;
using System.Security.Permissions;
using System.Windows.Forms;



using GarriVan.Updater.Elevated.Properties;
#endregion

namespace GarriVan.Updater.Elevated
{
    public class Program
    {
        #region Miscellaneous Methods
        private static void HandleUnhandledException(object o)
        {
            try
            {
                Exception ex = o as Exception;
                if (ex != null)
                {
                    // {0} is a carriage return, so a message "x" gives the header, two line
                    // breaks, "x", two more breaks, then the stack trace.
                    string traceMessage = string.Format(CultureInfo.InstalledUICulture, "An error has occurred: {0} {0} {1} {0} {0} {2}", "\r", ex.Message, ex.StackTrace);
                    // The resource format gets the carriage return as argument 0 and the exception
                    // message as argument 1.
                    string displayMessage = string.Format(CultureInfo.InstalledUICulture, Resources.ApplicationUserErrorMessage, "\r", ex.Message);

                    App.TraceSource.TraceEvent(TraceEventType.Critical, 1, traceMessage);

                    // Show our error dialog and see if the user wants to abort or retry (continue). Retrying will cause the app to never exit
                    // but will allow us to attach a debugger for troubleshooting.
                    if (MessageBox.Show(displayMessage, Resources.ApplicationErrorCaption, MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Error) == DialogResult.Abort)
                    {
                        // Only Abort ends the process; Retry and Ignore return and leave the app
                        // running.
                        Environment.Exit(1);
                    }
                }
                else
                {
                    // Objects that are not Exceptions are traced by type and text, and the process
                    // exits without asking the user.
                    string traceMessage = string.Format(CultureInfo.InstalledUICulture, "An error has occurred: {0} {0} {1} {0} {0} {2}", "\r", o.GetType(), o.ToString());
                    App.TraceSource.TraceEvent(TraceEventType.Critical, 1, traceMessage);

                    Environment.Exit(1);
                }
            }
            catch (Exception ex)
            {
                // Reached if tracing or the dialog above throws; the finally still exits with code
                // 1 even if this message box or trace throws as well.
                try
                {
                    // Show fatal error dialog then quit
                    MessageBox.Show(Resources.FatalApplicationErrorMessage, Resources.FatalApplicationErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);

                    App.TraceSource.TraceEvent(TraceEventType.Critical, 1, ex.ToString());
                }
                finally
                {
                    Environment.Exit(1);
                }
            }
        }

        private static void OnGuiUnhandledException(object sender, ThreadExceptionEventArgs e)
        {
            HandleUnhandledException(e.Exception);
        }

        private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            if (e.ExceptionObject is ThreadAbortException)
            {
                // Ignore these
                return;
            }
            HandleUnhandledException(e.ExceptionObject);
        }
        #endregion

        [STAThread]
        public static void Main()
        {
            try
            {
                PermissionSet permSet = new PermissionSet(PermissionState.Unrestricted);
                // Throws SecurityException when the process lacks unrestricted permissions, which
                // the outer catch handles.
                permSet.Demand();

                Thread.CurrentThread.Name = "Main UI Thread";

                // Set some application level things
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                // Hook up our unhandled exception handler
                Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(OnGuiUnhandledException);
                AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(OnUnhandledException);

                try
                {
                    // Blocks in Application.Run until App calls Application.Exit; the exit code
                    // App sets (1 after an update, 0 otherwise) becomes the process exit code.
                    App.GetInstance().Run();
                }
                catch (Exception ex)
                {
                    HandleUnhandledException(ex);
                }
            }
            catch (SecurityException ex)
            {
                try
                {
                    MessageBox.Show(Resources.SecurityErrorMessage, Resources.SecurityErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                catch
                {
                    // Since a managed messagebox can't be created we'll write the message to top level stdout
                    Console.WriteLine(Resources.SecurityErrorMessage);
                }

                Environment.Exit(1);
            }
        }
    }
}
