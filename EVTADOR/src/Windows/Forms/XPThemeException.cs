/*
 * Exception type for the XP theme code, offering the usual message and inner-exception
 * constructors.
 */
using System;
using System.Runtime.Serialization;

namespace EVTADOR.Windows.Forms
{
	[Serializable]
	public class XPThemeException : ApplicationException
	{
		public XPThemeException() {}
		
		public XPThemeException(string message)
			: base(message) {}
		
		public XPThemeException(string message, Exception innerException) :
			base(message, innerException) {}
			
		/// <summary>
		/// Needed alongside the Serializable attribute so a serialized instance can be rebuilt from
		/// its stored data.
		/// </summary>
		protected XPThemeException(SerializationInfo info,
		                            StreamingContext context) :
			base(info, context)
		{
		}

	}
}
