using System.Security.Principal;

namespace EVTADOR.Security
{
	/// <summary>
	/// Gives an authenticated identity its principal, that is the identity with its roles.
	/// </summary>
	public interface ILogonAuthorizer
	{
		/// <summary>
		/// Returns the principal of the identity, or throws AuthorizationException when its roles
		/// can not be found.
		/// </summary>
		IPrincipal GetPrincipal ( IIdentity identity );
	}
}
