using System;

namespace EVTADOR.Support
{
	/// <summary>
	/// Facts about the running application.
	/// </summary>
	public sealed class AppUtility
	{
		private AppUtility() {}

		/// <summary>
		/// The folder the application was started from.
		/// </summary>
		public static string AppPath
		{
			get
			{
				return AppDomain.CurrentDomain.BaseDirectory;
			}
		}
	}
}
