using NUnit.Framework;
using EVTADOR.Security;
using EVTADOR.Windows.Forms;
using EVTADOR.Windows.Forms.Security;


namespace EVTADOR.Tests
{
	/// <summary>
	/// Opens the user manager as a modal dialog for a person to close, so it runs only on
	/// request (category Manual); it needs an existing users file c:\user.xml.
	/// </summary>
	[TestFixture]
	[Category("Manual")]
	public class GenericXMLUserManagerFormTest
	{

		[SetUp]
		public void Init ()
		{
		}


		[TearDown]
		public void Destroy ()
		{
		}

		[Test]
		public void TestFormManually ()
		{
			// Shows the form with the default Roles list.
			using ( GenericXMLUserManagerForm form = new GenericXMLUserManagerForm ( "c:\\user.xml" , new Roles ( ) ) )
			{
				form.ShowDialog ( );
			}
		}

		[Test]
		public void TestNewRolesManually ()
		{
			using ( GenericXMLUserManagerForm form = new GenericXMLUserManagerForm ( "c:\\user.xml" , new MyRoles ( ) ) )
			{
				form.ShowDialog ( );
			}
		}

		#region Private Members
		/// <summary>
		/// Replaces the default role list through SetRolesList, so the form can be checked with
		/// custom roles.
		/// </summary>
		private class MyRoles : Roles
		{
			public MyRoles ()
			{
				this.SetRolesList ( new string [] { "Administrator" , "Dealer" , "Operator" } );
			}
		}

		#endregion
	}
}
