/*
 * Authenticates and authorizes users against an XML users file that is loaded again on each call.
 * Authenticate hashes the password, rejects user names that contain a double quote, and runs an
 * XPath query that matches a user element by name and password hash. GetPrincipal runs a second
 * query for that user's roles attribute and builds a GenericPrincipal from the comma-separated
 * list. The two files may be the same file or different ones.
 */
using System;
using System.Xml;
using System.Text;
using System.Security.Principal;
using System.Security.Cryptography;

namespace EVTADOR.Security
{
	public class XMLLogon : ILogonAuthenticator , ILogonAuthorizer
	{
		private string authenticationURL;
		private string authorizationURL;

		/// <summary>
		/// The templates are filled by plain text replacement of {USERNAME} and {PASSWORD}, so the
		/// values end up inside double-quoted XPath literals.
		/// </summary>
		protected string authenticationQuery = @"//permissions/users/user[@name=""{USERNAME}"" and @password=""{PASSWORD}""]";
		protected string authorizationQuery = @"//permissions/users/user[@name=""{USERNAME}""]/@roles";

		public XMLLogon ( string userFileURL )
		{
			if ( userFileURL == null || userFileURL == String.Empty )
				throw new ArgumentNullException ( );

			authenticationURL = userFileURL;
			authorizationURL = userFileURL;
		}

		public XMLLogon ( string authenticationURL , string authorizationURL )
		{
			if ( authenticationURL == null || authenticationURL == String.Empty )
				throw new ArgumentNullException ( );

			if ( authorizationURL == null || authorizationURL == String.Empty )
				throw new ArgumentNullException ( );

			this.authenticationURL = authenticationURL;
			this.authorizationURL = authorizationURL;
		}

		/// <summary>
		/// A value containing a double quote would end the literal early and alter the query; null
		/// passes.
		/// </summary>
		private static bool IsSafeQueryValue ( string value )
		{
			return value == null || value.IndexOf ( '"' ) < 0;
		}

		private string CreateAuthenticationQuery ( string userName , string password )
		{
			StringBuilder authenticationQuerybBuilder = new StringBuilder ( authenticationQuery );

			authenticationQuerybBuilder.Replace ( "{USERNAME}" , userName );
			authenticationQuerybBuilder.Replace ( "{PASSWORD}" , password );

			return authenticationQuerybBuilder.ToString ( );
		}

		private String CreateAuthorizationQuery ( string userName )
		{
			StringBuilder authorizationQueryBuilder = new StringBuilder ( authorizationQuery );

			authorizationQueryBuilder.Replace ( "{USERNAME}" , userName );

			return authorizationQueryBuilder.ToString ( );
        }

		/// <summary>
		/// The data is converted to UTF-16 bytes, hashed with MD5, then encoded as Base64, giving
		/// 24 characters with no double quote among them, so the hashed password needs no quote
		/// check.
		/// </summary>
		public static string Hash ( string data )
		{
			byte [ ] bytes = Encoding.Unicode.GetBytes ( data );

			byte [ ] hashedBytes = new MD5CryptoServiceProvider ( ).ComputeHash ( bytes );

			return Convert.ToBase64String ( hashedBytes );
		}

		public IIdentity Authenticate ( string userName , string password )
		{
            password = Hash ( password );

			XmlDocument userFile = new XmlDocument ( );
			// With no resolver, external DTDs and entities referenced by the file are not fetched.
			userFile.XmlResolver = null;

			try
			{
				userFile.Load ( authenticationURL );
			}
			catch ( Exception e )
			{
				// Only the message of the load error is kept.
				throw new AuthenticationException ( e.Message );
			}

			if ( !IsSafeQueryValue ( userName ) )
			{
				throw new AuthenticationException ( "Authentication failed" );
			}

			string authenticationQuery = CreateAuthenticationQuery ( userName , password );
			XmlNode userNode = userFile.SelectSingleNode ( authenticationQuery );

			// An unknown user and a wrong password produce the same message.
			if ( userNode == null )
			{
				throw new AuthenticationException ( "Authentication failed" );
			}

			return new GenericIdentity ( userName , "XML" );
		}

		public IPrincipal GetPrincipal ( IIdentity identity )
		{
			XmlDocument userFile = new XmlDocument ( );
			userFile.XmlResolver = null;

			try
			{
				userFile.Load ( authorizationURL );
			}
			catch ( Exception e )
			{
				throw new AuthorizationException ( e.Message );
			}

			if ( !IsSafeQueryValue ( identity.Name ) )
			{
				throw new AuthorizationException ( "Authorization Failed" );
			}

			string authorizationQuery = CreateAuthorizationQuery ( identity.Name );

			XmlNode rolesNode = userFile.SelectSingleNode ( authorizationQuery );

			if ( rolesNode == null )
			{
				throw new AuthorizationException ( "Authorization Failed" );
			}

			// For example, roles="Admin, Dealer" yields Admin and Dealer after trimming.
			string [ ] roles = rolesNode.Value.Split ( ',' );

			for ( int i = 0 ; i < roles.Length ; i++ )
				roles [ i ] = roles [ i ].Trim ( );

			return new GenericPrincipal ( identity , roles );
		}
	}
}
