using System;
using System.Runtime.Serialization;

namespace EVTADOR.Security
{
	/// <summary>
	/// Thrown when the roles of an authenticated user can not be read.
	/// </summary>
	[Serializable]
	public class AuthorizationException : Exception, ISerializable
	{
		public AuthorizationException()
		{

		}

		public AuthorizationException(string message) : base(message)
		{

		}

		public AuthorizationException(string message, Exception e) : base(message, e)
		{

		}

		protected AuthorizationException(SerializationInfo info, StreamingContext context) : base(info, context)
		{

		}
	}
}
