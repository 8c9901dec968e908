/*
 * Checks XMLLogon against a users file that setup writes through XMLLogonUserManager, holding one
 * user bob with password secret and roles Manager and User, and that teardown deletes.
 */
using System.IO;
using System.Security.Principal;
using EVTADOR.Security;
using NUnit.Framework;

namespace EVTADOR.Tests
{
	/// <summary>
	/// Logon against an XML users file written by XMLLogonUserManager.
	/// </summary>
	[TestFixture]
	public class XMLLogonTests
	{
		private string m_file;

		[SetUp]
		public void Init()
		{
			m_file = Path.GetFullPath( "evtador-logon-users.xml" );
			File.Delete( m_file );
			new XMLLogonUserManager( m_file ).AddUser( "bob", "secret", new string[] { "Manager", "User" } );
		}

		[TearDown]
		public void Destroy()
		{
			File.Delete( m_file );
		}

		[Test]
		public void AuthenticatedUserGetsThePrincipalWithItsRoles()
		{
			XMLLogon logon = new XMLLogon( m_file );
			IIdentity identity = logon.Authenticate( "bob", "secret" );
			Assert.AreEqual( "bob", identity.Name );
			IPrincipal principal = logon.GetPrincipal( identity );
			Assert.IsTrue( principal.IsInRole( "Manager" ) );
			Assert.IsTrue( principal.IsInRole( "User" ) );
			Assert.IsFalse( principal.IsInRole( "Administrator" ) );
		}

		[Test]
		public void LogonRefusesWrongPasswordsUnknownUsersAndUnreadableFiles()
		{
			XMLLogon logon = new XMLLogon( m_file );
			// Passwords compare case-sensitively, so Secret is refused.
			Assert.Throws<AuthenticationException>( delegate { logon.Authenticate( "bob", "Secret" ); } );
			// A name carrying quotes and an or clause is refused like any unknown name.
			Assert.Throws<AuthenticationException>( delegate { logon.Authenticate( "bob\" or \"1\"=\"1", "secret" ); } );
			// An unknown user in GetPrincipal gives AuthorizationException, not
			// AuthenticationException.
			Assert.Throws<AuthorizationException>( delegate { logon.GetPrincipal( new GenericIdentity( "alice" ) ); } );
			// A missing file also ends in AuthenticationException rather than a file error.
			Assert.Throws<AuthenticationException>( delegate { new XMLLogon( m_file + ".missing" ).Authenticate( "bob", "secret" ); } );
		}
	}
}
