/*
 * Exception type for authentication failures, with message, inner-exception and serialization
 * constructors so it can be raised, wrapped and serialized like other exceptions.
 */
using System;
using System.Runtime.Serialization;

namespace EVTADOR.Security
{
	[Serializable]
	public class AuthenticationException : Exception, ISerializable
	{
		public AuthenticationException()
		{

		}

		public AuthenticationException(string message) : base(message)
		{

		}

		public AuthenticationException(string message, Exception e) : base(message, e)
		{

		}

		protected AuthenticationException(SerializationInfo info, StreamingContext context) : base(info, context)
		{

		}
	}
}
