namespace GarriVan.UI
{
	/// <summary>
	/// Trace event ids, passed as the id of App.TraceSource.TraceEvent.
	/// </summary>
	public enum TraceDataType
	{
		/// <summary>
		/// An exception was caught and handled.
		/// </summary>
		ExceptionCaught = 1
	}
}
