using NUnit.Framework;
using EVTADOR.Security;
using EVTADOR.Windows.Forms;
using EVTADOR.Windows.Forms.Security;


namespace EVTADOR.Tests
{
	[TestFixture]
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
			using ( GenericXMLUserManagerForm form = new GenericXMLUserManagerForm ( "c:\\user.xml" , new Roles ( ) ) )
			{
				form.ShowDialog ( );
			}
		}

		[Test]
		public void TestNewRolesManaually ()
		{
			using ( GenericXMLUserManagerForm form = new GenericXMLUserManagerForm ( "c:\\user.xml" , new MyRoles ( ) ) )
			{
				form.ShowDialog ( );
			}
		}

		#region Private Members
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
