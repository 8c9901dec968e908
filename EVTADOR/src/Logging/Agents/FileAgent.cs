/*
 * Appends a logging message to the file named in the settings, creating the file if it is absent,
 * and reports success as a bool.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Globalization;

namespace EVTADOR.Logging.Agents
{
	public class FileAgent : IAgent
	{
		private bool WriteErrorToFile ( string message , string filename )
		{
			try
			{
				using ( StreamWriter writer = new StreamWriter ( filename , true ) )
				{
					// Each entry is one line: the local time formatted with the installed UI
					// culture, a tab, then the message.
					writer.WriteLine ( "{0}\t{1}" , DateTime.Now.ToString ( CultureInfo.InstalledUICulture ) , message );
					writer.Flush ( );
					return true;
				}
			}
			catch ( Exception ex )
			{
				Debug.WriteLine ( ex.ToString ( ) );
				return false;
			}
		}

		public bool Post ( string message , ILoggingSettings settings )
		{
			Debug.Assert ( message != null , "message can not be null." );
			Debug.Assert ( settings != null , "settings can not be null." );

			Debug.WriteLine ( "FileAgent Post" );

			// With no file name configured, nothing is written and false is returned.
			if ( settings.FileLog.Length > 0 )
			{
				return WriteErrorToFile ( message , settings.FileLog );
			}

			return false;
		}

	}
}
