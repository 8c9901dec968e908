using System;
using System.ComponentModel;
using System.Globalization;

namespace GarriVan
{
    /// <summary>
    /// Calculates the generated code based upon the current state of the registered Project
    /// </summary>
    public class Generator
    {
        /// <summary>
        /// Lets Generate run through delegate BeginInvoke and EndInvoke for the BeginGenerate and
        /// EndGenerate pair.
        /// </summary>
        private delegate string GenerateInvoker();

        /// <summary>
        /// Default number of array elements for type string
        /// </summary>
        public const int NUMBER_OF_STRINGS = 1000;

        /// <summary>
        /// Default number of array elements for type integer
        /// </summary>
        public const int NUMBER_OF_INTEGERS = 1000;

        /// <summary>
        /// Default number of array elements for type real
        /// </summary>
        public const int NUMBER_OF_REALS = 1000;

        /// <summary>
        /// Default number of array elements for type date
        /// </summary>
        public const int NUMBER_OF_DATES = 1000;

        /// <summary>
        /// Maximum number of COM ports for RLCs
        /// </summary>
        public const int MAX_COMM_PORTS = 4;

        /// <summary>
        /// Minimum number of setpoints for RLCs
        /// </summary>
        public const int MIN_SETPOINTS = 1;

        /// <summary>
        /// Maximum number of setpoints for RLCs
        /// </summary>
        public const int MAX_SETPOINTS = 100;

        /// <summary>
        /// Minimum number of user keys for RLCs
        /// </summary>
        public const int MIN_USERKEYS = 1;

        /// <summary>
        /// Maximum number of user keys for RLCs
        /// </summary>
        public const int MAX_USERKEYS = 10;

        /// <summary>
        /// Maximum timer number for RLCs
        /// </summary>
        public const int MAX_TIMER_NUMBER = 32;

        private BackgroundWorker m_worker;
        private bool m_disposed;

        /// <summary>
        /// Initializes a new instance of the Generator class
        /// </summary>
        public Generator()
        {
            m_worker = new BackgroundWorker();
            // Generate never checks for cancellation, so a started run always completes.
            m_worker.WorkerSupportsCancellation = false;
            // Must stay true: BackgroundWorker.ReportProgress throws InvalidOperationException
            // otherwise.
            m_worker.WorkerReportsProgress = true;

            m_worker.DoWork += new DoWorkEventHandler(m_worker_DoWork);
            m_worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(m_worker_RunWorkerCompleted);
            m_worker.ProgressChanged += new ProgressChangedEventHandler(m_worker_ProgressChanged);
        }

        /// <summary>
        /// Secondary thread safe form of Dispose.
        /// </summary>
        ~Generator()
        {
            // From the finalizer only the flag is set. The worker is another managed object and is
            // not touched here.
            Dispose(false);
        }

        /// <summary>
        /// Releases resources used by the BackgroundWorker
        /// </summary>
        /// <param name="disposing">
        /// Specifies whether the Dispose is being call from a deterministic
        /// location (true) or not (false).
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls do nothing.
            if (m_disposed)
            {
                return;
            }

            if (disposing)
            {
                m_worker.DoWork -= new DoWorkEventHandler(m_worker_DoWork);
                m_worker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(m_worker_RunWorkerCompleted);
                m_worker.Dispose();

                // Called only on the deterministic path, after the worker has been disposed.
                GC.SuppressFinalize(this);
            }

            m_disposed = true;
        }

        /// <summary>
        /// Releases resources used by the BackgroundWorker
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Changes the registered project on every Generate call, whichever way it is started. With
        /// the flag set, BuildNumber 7 becomes 8 and 8 is written into the template.
        /// </summary>
        private void AutoIncrementBuild()
        {
            if (Registry.Project.AutoIncrementBuildNumber)
            {
                Registry.Project.BuildNumber++;
            }
        }

        /// <summary>
        /// Progress goes out only while the worker is running. When Generate is called directly or
        /// through BeginGenerate, no progress events are raised.
        /// </summary>
        private void ReportProgress(int percent)
        {
            if (m_worker.IsBusy)
            {
                m_worker.ReportProgress(percent);
            }
        }

        /// <summary>
        /// Event notifier to let all observers when the generate command has completed
        /// </summary>
        public event GenerateCompletedEventHandler GenerateCompleted;

        /// <summary>
        /// Event notification for entities registered to be notified when the generate
        /// command has completed
        /// </summary>
        /// <param name="e"></param>
        protected void OnGenerateCompleted(GenerateCompletedEventArgs e)
        {
            if (GenerateCompleted != null)
            {
                GenerateCompleted(this, e);
            }
        }

        /// <summary>
        /// Event notifier to let all observers when the generate command progress has changed
        /// </summary>
        public event ProgressChangedEventHandler GenerateProgressChanged;

        /// <summary>
        /// Event notification for entities registered to be notified when the generate
        /// command progress has changed
        /// </summary>
        /// <param name="e"></param>
        protected void OnGenerateProgressChanged(ProgressChangedEventArgs e)
        {
            if (GenerateProgressChanged != null)
            {
                GenerateProgressChanged(this, e);
            }
        }

        /// <summary>
        /// This is run in the background
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The returned string becomes e.Result for RunWorkerCompleted.
            e.Result = Generate();
        }

        /// <summary>
        /// Handles the RunWorkerCompleted event of the m_worker control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.RunWorkerCompletedEventArgs"/> instance containing the event data.</param>
        void m_worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Raised on the thread that called GenerateAsync, when that thread has a
            // synchronization context. If Generate threw, the subscribers get its error and no code.
            OnGenerateCompleted(e.Error != null ? new GenerateCompletedEventArgs(e.Error) : new GenerateCompletedEventArgs((string)e.Result));
        }

        /// <summary>
        /// Handles the ProgressChanged event of the m_worker control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.ProgressChangedEventArgs"/> instance containing the event data.</param>
        void m_worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Re-raised with this Generator as sender instead of the inner worker.
            OnGenerateProgressChanged(new ProgressChangedEventArgs(e.ProgressPercentage, e.UserState));
        }

        /// <summary>
        /// Starts by first loading the program template from the
        /// resource file. Then regexes and replaces the specified placeholder
        /// with the specified data. The returned value is the
        /// generated code.
        /// </summary>
        /// <returns>source code</returns>
        public string Generate()
        {
            // Percentages are fixed milestones, not measured work. The emit steps get the widest
            // gaps.
            ReportProgress(0);

            // Each step replaces every occurrence of its placeholder. A registered project is
            // required, or the first Registry.Project access throws NullReferenceException.
            string output = Properties.Resources.ProgramTemplate;

            System.Text.RegularExpressions.Regex regExProgramName = new System.Text.RegularExpressions.Regex(@"\$PROGRAM_NAME\$");
            output = regExProgramName.Replace(output, Registry.Project.CleanedProjectName);

            ReportProgress(5);

            System.Text.RegularExpressions.Regex regExStringArray = new System.Text.RegularExpressions.Regex(@"\$NUMBER_OF_STRINGS\$");
            // InvariantCulture keeps the numbers as plain digits, "1000", whatever the machine's
            // regional settings.
            output = regExStringArray.Replace(output, Generator.NUMBER_OF_STRINGS.ToString(CultureInfo.InvariantCulture));

            ReportProgress(10);

            System.Text.RegularExpressions.Regex regExRealArray = new System.Text.RegularExpressions.Regex(@"\$NUMBER_OF_REALS\$");
            output = regExRealArray.Replace(output, Generator.NUMBER_OF_REALS.ToString(CultureInfo.InvariantCulture));

            ReportProgress(15);

            System.Text.RegularExpressions.Regex regExIntegerArray = new System.Text.RegularExpressions.Regex(@"\$NUMBER_OF_INTEGERS\$");
            output = regExIntegerArray.Replace(output, Generator.NUMBER_OF_INTEGERS.ToString(CultureInfo.InvariantCulture));

            ReportProgress(20);

            System.Text.RegularExpressions.Regex regExDateArray = new System.Text.RegularExpressions.Regex(@"\$NUMBER_OF_DATES\$");
            output = regExDateArray.Replace(output, Generator.NUMBER_OF_DATES.ToString(CultureInfo.InvariantCulture));

            ReportProgress(25);

            System.Text.RegularExpressions.Regex regExProjectName = new System.Text.RegularExpressions.Regex(@"\$PROJECT_NAME\$");
            output = regExProjectName.Replace(output, match => Registry.Project.ProjectName);

            ReportProgress(30);

            System.Text.RegularExpressions.Regex regExMajor = new System.Text.RegularExpressions.Regex(@"\$MAJOR\$");
            output = regExMajor.Replace(output, Registry.Project.MajorVersion.ToString(CultureInfo.InvariantCulture));

            ReportProgress(35);

            System.Text.RegularExpressions.Regex regExRLXDesignerMinor = new System.Text.RegularExpressions.Regex(@"\$MINOR\$");
            output = regExRLXDesignerMinor.Replace(output, Registry.Project.MinorVersion.ToString(CultureInfo.InvariantCulture));

            ReportProgress(40);

            // Must run before $BUILD$ is filled so the template gets the incremented number.
            AutoIncrementBuild();

            System.Text.RegularExpressions.Regex regExRLXDesignerBuild = new System.Text.RegularExpressions.Regex(@"\$BUILD\$");
            output = regExRLXDesignerBuild.Replace(output, Registry.Project.BuildNumber.ToString(CultureInfo.InvariantCulture));

            ReportProgress(50);

            System.Text.RegularExpressions.Regex regExUserGlobals = new System.Text.RegularExpressions.Regex(@"\$USER_GLOBALS\$");
            // $USER_GLOBALS$ is always removed and left empty.
            output = regExUserGlobals.Replace(output, "");

            ReportProgress(60);

            System.Text.RegularExpressions.Regex regExUserProcedures = new System.Text.RegularExpressions.Regex(@"\$USER_PROCEDURES\$");
            // Emitted procedure and handler text is searched by the later steps too, so any
            // placeholder text it contains, such as $PORT_ONE_TERM$, is also replaced. It goes in
            // through an evaluator, so "$" sequences in user text stay as written.
            string procedures = Registry.Project.EmitProcedures();
            output = regExUserProcedures.Replace(output, match => procedures);

            ReportProgress(80);

            System.Text.RegularExpressions.Regex regExEventHandlers = new System.Text.RegularExpressions.Regex(@"\$EVENT_HANDLERS\$");
            string handlers = Registry.Project.EmitEventHandlers();
            output = regExEventHandlers.Replace(output, match => handlers);

            ReportProgress(90);

            System.Text.RegularExpressions.Regex regExPortOneTerminator = new System.Text.RegularExpressions.Regex(@"\$PORT_ONE_TERM\$");
            // Each terminator is written as its integer value.
            output = regExPortOneTerminator.Replace(output, ((int)Registry.Project.Port1Terminator).ToString(CultureInfo.InvariantCulture));

            System.Text.RegularExpressions.Regex regExPortTwoTerminator = new System.Text.RegularExpressions.Regex(@"\$PORT_TWO_TERM\$");
            output = regExPortTwoTerminator.Replace(output, ((int)Registry.Project.Port2Terminator).ToString(CultureInfo.InvariantCulture));

            System.Text.RegularExpressions.Regex regExPortThreeTerminator = new System.Text.RegularExpressions.Regex(@"\$PORT_THREE_TERM\$");
            output = regExPortThreeTerminator.Replace(output, ((int)Registry.Project.Port3Terminator).ToString(CultureInfo.InvariantCulture));

            System.Text.RegularExpressions.Regex regExPortFourTerminator = new System.Text.RegularExpressions.Regex(@"\$PORT_FOUR_TERM\$");
            output = regExPortFourTerminator.Replace(output, ((int)Registry.Project.Port4Terminator).ToString(CultureInfo.InvariantCulture));
            
            ReportProgress(95);

            System.Text.RegularExpressions.Regex regExCallStartup = new System.Text.RegularExpressions.Regex(@"\$CALL_START_UP\$");
            // The call is inserted only when the project has a method named exactly "Startup". The
            // CRLF ending matches the lines produced by Emit.
            output = regExCallStartup.Replace(output, Registry.Project.ContainsMethod("Startup") ? "Startup;\r\n" : "");

            ReportProgress(100);

            return output;
        }

        /// <summary>
        /// Invokes the Generate method asynchronously
        /// </summary>
        /// <param name="callback">An AsyncCallback delegate that references the method to invoke when the operation is complete.</param>
        /// <param name="state">A user-defined object that qualifies or contains information about an asynchronous operation.</param>
        /// <returns>An IAsyncResult that is the <see cref="GarriVan.Generator"/> asynchronous result</returns>
        public IAsyncResult BeginGenerate(AsyncCallback callback, Object state)
        {
            // Runs Generate on a thread pool thread instead of the worker, so IsBusy stays false
            // and GenerateAsync does not block it.
            GenerateInvoker invoker = new GenerateInvoker(Generate);
            return invoker.BeginInvoke(callback, state);
        }

        /// <summary>
        /// Ends an asynchronous generate call
        /// </summary>
        /// <param name="asyncResult">An object reference that was obtained by a call to <see cref="GarriVan.Generator.BeginGenerate"/></param>
        /// <returns>The source code</returns>
        public string EndGenerate(IAsyncResult asyncResult)
        {
            // Only an IAsyncResult returned by BeginGenerate works here. Anything else fails the
            // cast. EndInvoke blocks until done and rethrows any exception from Generate.
            System.Runtime.Remoting.Messaging.AsyncResult ar = (System.Runtime.Remoting.Messaging.AsyncResult)asyncResult;
            GenerateInvoker invoker = (GenerateInvoker)ar.AsyncDelegate;
            return invoker.EndInvoke(ar);
        }

        /// <summary>
        /// Invokes the generate method on a seperate thread
        /// </summary>
        public void GenerateAsync()
        {
            // A call made while a run is in progress is ignored, and no extra GenerateCompleted is
            // raised.
            if (!m_worker.IsBusy)
            {
                m_worker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Gets a value indicating whether we are busy generating code
        /// </summary>
        public bool IsBusy
        {
            get { return m_worker.IsBusy; }
        }
    }
}
