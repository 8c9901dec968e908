using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using GarriVan.Properties;

namespace GarriVan
{
    /// <summary>
    /// The compiler helper.
    /// </summary>
    public class CompilerHelper
    {
        /// <summary>
        /// Member holding our generator instance.
        /// </summary>
        private Generator m_generator;

        /// <summary>
        /// The filename of the code file that was generated, if any.
        /// </summary>
        private string m_codFilename;

        /// <summary>
        /// Constructor.
        /// </summary>
        public CompilerHelper()
        {
            m_generator = new Generator();
            m_generator.GenerateCompleted += m_generator_GenerateCompleted;
            m_codFilename = string.Empty;
        }

        /// <summary>
        /// Saves the source code to disk and returns the filename.
        /// </summary>
        /// <param name="sourceCode">The source code to save.</param>
        /// <returns>The saved filename.</returns>
        private string SaveSourceToDisk(string sourceCode)
        {
            // The source file takes its name from the cleaned project name with a ".src"
            // extension, and the COD name is later derived from it.
            string sourceFilename = Registry.Project.CleanedProjectName + ".src";

            string projectPath = Application.StartupPath;

            // An unsaved project has no folder, so its source goes to the temp directory.
            if (Registry.Project.IsNew)
            {
                projectPath = Path.GetTempPath();
            }
            else
            {
                projectPath = Path.GetDirectoryName(Registry.Project.Filename);
            }

            string fullPath = Path.Combine(projectPath, sourceFilename);

            // Any existing file of the same name is overwritten.
            using (var sw = new StreamWriter(fullPath))
            {
                sw.WriteLine(sourceCode);
                sw.Flush();
                sw.Close();
            }

            return fullPath;
        }

        /// <summary>
        /// Evaluates whether the compile was successful by evaluating the error file.
        /// </summary>
        /// <param name="errorFilePath">The error file path.</param>
        /// <returns>Returns True if the compile was successful, otherwise it returns False.</returns>
        private bool WasCompileSuccessful(string errorFilePath)
        {
            // A missing errors.txt is treated as a compiler failure, while an empty one means
            // success.
            if (File.Exists(errorFilePath))
            {
                var fi = new FileInfo(errorFilePath);

                // if there's no length, then all is well.
                if (fi.Length == 0)
                {
                    OnCompileProgressChanged(
                        new CompileProgressChangedEventArgs(Resources.CompileSuccessful, 100));

                    return true;
                }

                // we have a problem here.
                using (var sr = new StreamReader(errorFilePath))
                {
                    var str = sr.ReadToEnd();

                    OnCompileProgressChanged(
                        new CompileProgressChangedEventArgs(Resources.CompileErrorsEncountered, 100));

                    // The raw compiler errors are forwarded as a progress message at 100 percent.
                    OnCompileProgressChanged(new CompileProgressChangedEventArgs(str, 100));
                }
            }
            else
            {
                OnCompileProgressChanged(
                    new CompileProgressChangedEventArgs(Resources.CompilerError, 100));
            }

            return false;
        }

        /// <summary>
        /// After the source code is generated, compile it.
        /// </summary>
        /// <param name="sourceCode">The source code to compile.</param>
        private void CompileAfterGenerate(string sourceCode)
        {
            OnCompileProgressChanged(
                new CompileProgressChangedEventArgs(Resources.CompileProcessingIntermediateFile, 40));

            string fullPath = SaveSourceToDisk(sourceCode);

            OnCompileProgressChanged(new CompileProgressChangedEventArgs(Resources.CompileInvokingCompiler, 50));

            m_codFilename = string.Empty;

            Process p = null;

            try
            {
                // switch to the compiler's directory
                Directory.SetCurrentDirectory(Path.GetDirectoryName(CompilerPath));

                // start the compiler
                p = new Process();

                p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                p.StartInfo.UseShellExecute = true;
                // Short 8.3 paths are passed, presumably so that the compiler accepts paths with
                // spaces or long names.
                p.StartInfo.FileName = FileHelper.ToShortPathName(CompilerPath);

                string shortFilename = FileHelper.ToShortPathName(fullPath);

                // Device920 omits the "-x -E" switches that other targets receive.
                if ( Registry.Project.TargetDevice == TargetDevice.Device920) 
                {
                    p.StartInfo.Arguments = "-V2.00 -I " + shortFilename;
                }
                else
                {
                    p.StartInfo.Arguments = "-V2.00 -I -x -E " + shortFilename;
                }

                // start the compiler
                p.Start();

                // wait for exit
                p.WaitForExit();
                p.Close();

                // check for success
                if (WasCompileSuccessful(Path.Combine(Path.GetDirectoryName(fullPath), "errors.txt")))
                {
                    // build the name of the COD file (here we are working with short filenames.)
                    string codFilename = shortFilename.Replace(".src", ".cod").Replace(".SRC", ".COD");

                    // build the long filename version of code.
                    string longCodFilename = fullPath.Replace(".src", ".cod").Replace(".SRC", ".COD");

                    // rename the file from the short filename to the long file name.
                    try
                    {
                        if (File.Exists(codFilename))
                        {
                            // The output is renamed to the long name. If it is missing,
                            // m_codFilename stays empty.
                            File.Move(codFilename, longCodFilename);
                            m_codFilename = longCodFilename;
                        }
                    }
                    catch (Exception ex)
                    {
                        string message =
                            "Unable to rename the code file from the short filename to the long filename :" +
                            ex.ToString();

                        App.TraceSource.TraceEvent(TraceEventType.Critical, 1, message);

                        // When the rename fails, the short-name output is reported instead.
                        m_codFilename = codFilename;
                    }
                }
            }
            finally
            {
                // CompileComplete always fires, even when the compile throws, so listeners can
                // reset their UI.
                OnCompileProgressChanged(
                    new CompileProgressChangedEventArgs(Resources.CompilePerformingCleanup, 100));

                if (p != null)
                {
                    p.Dispose();
                }

                // restore the current directory
                Directory.SetCurrentDirectory(Application.StartupPath);
                OnCompileComplete(EventArgs.Empty);
            }
        }
        
        /// <summary>
        /// Event handler for our compile progress changed event.
        /// </summary>
        public event CompileProgressChangedEventHandler CompileProgressChanged;

        /// <summary>
        /// Invokes the compile progress changed event
        /// </summary>
        /// <param name="e"></param>
        protected void OnCompileProgressChanged(CompileProgressChangedEventArgs e)
        {
            if (CompileProgressChanged != null)
            {
                CompileProgressChanged(this, e);
            }
        }

        /// <summary>
        /// Compile event handler - fires on a complete.
        /// </summary>
        public event EventHandler CompileComplete;

        /// <summary>
        /// Called when compile is complete.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        protected void OnCompileComplete(EventArgs e)
        {
            if (CompileComplete != null)
            {
                CompileComplete(this, e);
            }
        }

        /// <summary>
        /// Called by the generator when it completes it's job.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The GenerateCompletedEventArgs.</param>
        private void m_generator_GenerateCompleted(object sender, GenerateCompletedEventArgs e)
        {
            // A failed Generate is reported like a failed compile, and nothing is compiled.
            if (e.Error != null)
            {
                App.TraceSource.TraceEvent(TraceEventType.Critical, 1, e.Error.ToString());
                OnCompileProgressChanged(new CompileProgressChangedEventArgs(e.Error.Message, 100));
                OnCompileComplete(EventArgs.Empty);
                return;
            }
            string sourceCode = e.GeneratedCode;
            CompileAfterGenerate(sourceCode);
        }

        /// <summary>
        /// Compiles the program asynchronously.
        /// </summary>
        public void CompileAsync()
        {
            OnCompileProgressChanged(
                new CompileProgressChangedEventArgs(Resources.CompileGeneratingCode, 0));

            m_generator.GenerateAsync();
        }

        /// <summary>
        /// Compiles the program synchronously.
        /// </summary>
        public void Compile()
        {
            OnCompileProgressChanged(
                new CompileProgressChangedEventArgs(Resources.CompileGeneratingCode, 0));

            string sourceCode = m_generator.Generate();

            CompileAfterGenerate(sourceCode);
        }

        /// <summary>
        /// Retursn the full path to the current compiler.
        /// </summary>
        public string CompilerPath
        {
            get
            {
                string compiler = Path.Combine(Application.StartupPath, "compilers");

                switch (Registry.Project.TargetDevice)
                {
                    case TargetDevice.Device820:
                        compiler = Path.Combine(compiler, "820compiler");
                        break;
                    case TargetDevice.Device920:
                        compiler = Path.Combine(compiler, "920compiler");
                        break;
                    // Unknown targets fall back to the 820 compiler.
                    default:
                        compiler = Path.Combine(compiler, "820compiler");
                        break;
                }

                // add our compiler.
                return Path.Combine(compiler, "compile.exe");
            }
        }

        /// <summary>
        /// Returns the filename of the compiled COD file, with the original directory
        /// path.
        /// </summary>
        public string CompiledOutputFilename
        {
            get
            {
                return m_codFilename;
            }
        }
    }
}
