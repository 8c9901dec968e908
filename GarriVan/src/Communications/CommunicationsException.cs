/*
 * Exception type for communication failures, with the usual constructors plus the protected
 * serialization constructor that the Serializable attribute needs for round-tripping.
 */
using System;
using System.Runtime.Serialization;

namespace GarriVan.Communications
{	
	[ Serializable ]
	public class CommunicationsException : Exception
	{
		public CommunicationsException() : 
			base ()
		{}

		public CommunicationsException (string message) : 
			base (message)
		{}

		public CommunicationsException (string message, Exception e) : 
			base (message, e)
		{}

		/// <summary>
		/// Rebuilds the exception when it is deserialized.
		/// </summary>
		protected CommunicationsException (SerializationInfo info, StreamingContext context) : 
			base (info, context)
		{}
    }
}
