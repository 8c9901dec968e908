using System.Security.Principal;

namespace EVTADOR.Security
{
	/// <summary>
	/// Checks a user's name and password and gives the user's identity.
	/// </summary>
	public interface ILogonAuthenticator
	{
		/// <summary>
		/// Returns the identity of the user, or throws AuthenticationException when the name and
		/// password do not match.
		/// </summary>
		IIdentity Authenticate ( string userName , string password );
	}
}
