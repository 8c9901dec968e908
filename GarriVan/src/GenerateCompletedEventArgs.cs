namespace GarriVan
{
    /// <summary>
    /// Event arguments with information related to the GenerateCompleted event
    /// </summary>
    public class GenerateCompletedEventArgs
    {
        /// <summary>
        /// Filled-in template from Generate, passed on unchanged from the worker's result.
        /// </summary>
        private string m_generatedCode;

        /// <summary>
        /// The error that stopped Generate, or null.
        /// </summary>
        private System.Exception m_error;

        /// <summary>
        /// Initializes a new instance of the GenerateCompletedEventArgs class
        /// </summary>
        /// <param name="generatedCode">The generated code</param>
        public GenerateCompletedEventArgs(string generatedCode)
        {
            m_generatedCode = generatedCode;
        }

        /// <summary>
        /// Initializes a new instance of the GenerateCompletedEventArgs class for a Generate that failed
        /// </summary>
        /// <param name="error">The error that stopped Generate</param>
        public GenerateCompletedEventArgs(System.Exception error)
        {
            m_error = error;
        }

        /// <summary>
        /// Gets the generated code
        /// </summary>
        public string GeneratedCode
        {
            get { return m_generatedCode; }
        }

        /// <summary>
        /// Gets the error that stopped Generate, or null when the code was generated
        /// </summary>
        public System.Exception Error
        {
            get { return m_error; }
        }
    }

    /// <summary>
    /// Handles the GenerateCompleted event of a Generator.
    /// </summary>
    public delegate void GenerateCompletedEventHandler(object sender, GenerateCompletedEventArgs e);
}
