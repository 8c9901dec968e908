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
        /// Initializes a new instance of the GenerateCompletedEventArgs class
        /// </summary>
        /// <param name="generatedCode">The generated code</param>
        public GenerateCompletedEventArgs(string generatedCode)
        {
            m_generatedCode = generatedCode;
        }

        /// <summary>
        /// Gets the generated code
        /// </summary>
        public string GeneratedCode
        {
            get { return m_generatedCode; }
        }
    }

    /// <summary>
    /// Handles the GenerateCompleted event of a Generator.
    /// </summary>
    public delegate void GenerateCompletedEventHandler(object sender, GenerateCompletedEventArgs e);
}
