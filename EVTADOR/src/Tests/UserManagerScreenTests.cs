/*
 * Drives the user manager form end to end against a users file on disk, then checks each outcome
 * by logging on through XMLLogon against that same file rather than by what the form shows. Each
 * test starts from a fresh file holding only an admin user with the Administrator role, written in
 * setup and deleted in teardown. Menu clicks that open dialogs are made inside DialogDriver.Run,
 * with delegates that fill in and save the dialogs or answer message boxes.
 */
using System.IO;
using System.Windows.Forms;
using EVTADOR.Security;
using EVTADOR.Windows.Forms.Security;
using NUnit.Framework;

namespace EVTADOR.Tests
{
	/// <summary>
	/// The user manager screen on a users file, driven through its menus and dialogs.
	/// </summary>
	[TestFixture]
	public class UserManagerScreenTests
	{
		private string m_file;

		[SetUp]
		public void Init()
		{
			// A full path, so the form and each XMLLogon opened in a test all read the same file.
			m_file = Path.GetFullPath( "evtador-screen-users.xml" );
			// Clears anything an earlier run left behind, so each test starts from the single
			// admin user added next; File.Delete does not throw when the file is absent.
			File.Delete( m_file );
			new XMLLogonUserManager( m_file ).AddUser( "admin", "secret", new string[] { "Administrator" } );
		}

		[TearDown]
		public void Destroy()
		{
			File.Delete( m_file );
		}

		/// <summary>
		/// Selects exactly the named item and deselects every other one, then pumps messages and
		/// raises Idle so that commands depending on a selection, such as Edit User, take their new
		/// state before the next click.
		/// </summary>
		private static void SelectUser( ListView details, string name )
		{
			foreach ( ListViewItem item in details.Items )
			{
				item.Selected = item.Text == name;
			}
			Application.DoEvents();
			// The command manager updates its commands while the application is idle.
			Application.RaiseIdle( System.EventArgs.Empty );
		}

		[Test]
		public void AddEditChangePasswordAndRemoveAUser()
		{
			using ( GenericXMLUserManagerForm form = new GenericXMLUserManagerForm( m_file, new Roles() ) )
			{
				form.Show();
				Application.DoEvents();
				// Without an idle pass the commands would keep the state they were created with,
				// and the check that Edit User starts disabled would read that instead.
				Application.RaiseIdle( System.EventArgs.Empty );
				ListView details = DialogDriver.Find<ListView>( form, "userDetails" );
				MenuItem editUser = DialogDriver.FindMenu( form.Menu, "&Edit User..." );
				Assert.IsFalse( editUser.Enabled, "Edit User needs a selected user." );

				DialogDriver.Run( DialogDriver.FindMenu( form.Menu, "&Add User..." ).PerformClick,
					delegate( Form dialog )
					{
						DialogDriver.Find<TextBox>( dialog, "userName" ).Text = "carol";
						DialogDriver.Find<TextBox>( dialog, "newPassword" ).Text = "first";
						DialogDriver.Find<TextBox>( dialog, "confirmPassword" ).Text = "first";
						DialogDriver.Find<Button>( dialog, "saveButton" ).PerformClick();
					},
					DialogDriver.Answer( DialogResult.OK ) );
				// Authenticate throws on failure, so reaching the next line is the check that the
				// dialog saved carol with the password first.
				new XMLLogon( m_file ).Authenticate( "carol", "first" );

				SelectUser( details, "carol" );
				Assert.IsTrue( editUser.Enabled );
				DialogDriver.Run( editUser.PerformClick,
					delegate( Form dialog )
					{
						DialogDriver.Find<ListBox>( dialog, "availableRolesList" ).SelectedItem = "Manager";
						DialogDriver.Find<Button>( dialog, "addRoleButton" ).PerformClick();
						DialogDriver.Find<Button>( dialog, "saveButton" ).PerformClick();
					},
					DialogDriver.Answer( DialogResult.OK ) );
				// A new XMLLogon reads the file afresh, showing that the role added in the dialog
				// reached the disk.
				Assert.IsTrue( new XMLLogon( m_file ).GetPrincipal( new System.Security.Principal.GenericIdentity( "carol" ) ).IsInRole( "Manager" ) );

				SelectUser( details, "carol" );
				// Change Password is on the context menu that a selected user brings.
				DialogDriver.Run( DialogDriver.FindMenu( details.ContextMenu, "Change &Password..." ).PerformClick,
					delegate( Form dialog )
					{
						DialogDriver.Find<TextBox>( dialog, "newPassword" ).Text = "second";
						DialogDriver.Find<TextBox>( dialog, "confirmPassword" ).Text = "second";
						DialogDriver.Find<Button>( dialog, "saveButton" ).PerformClick();
					},
					DialogDriver.Answer( DialogResult.OK ) );
				new XMLLogon( m_file ).Authenticate( "carol", "second" );

				SelectUser( details, "carol" );
				// Two answers follow the click: Yes for the removal question and OK for the box
				// after it.
				DialogDriver.Run( DialogDriver.FindMenu( form.Menu, "&Remove User" ).PerformClick,
					DialogDriver.Answer( DialogResult.Yes ),
					DialogDriver.Answer( DialogResult.OK ) );
				Assert.Throws<AuthenticationException>( delegate { new XMLLogon( m_file ).Authenticate( "carol", "second" ); } );
				// Only admin is left in the list.
				Assert.AreEqual( 1, details.Items.Count );
			}
		}

		[Test]
		public void RemovingTheLastUserLeavesNoUserListed()
		{
			using ( GenericXMLUserManagerForm form = new GenericXMLUserManagerForm( m_file, new Roles() ) )
			{
				form.Show();
				ListView details = DialogDriver.Find<ListView>( form, "userDetails" );
				SelectUser( details, "admin" );
				DialogDriver.Run( DialogDriver.FindMenu( form.Menu, "&Remove User" ).PerformClick,
					DialogDriver.Answer( DialogResult.Yes ),
					DialogDriver.Answer( DialogResult.OK ) );
				// Removing the only user empties the list instead of failing.
				Assert.AreEqual( 0, details.Items.Count );
			}
		}

		[Test]
		public void AUsersFileThatIsNotXmlGivesAnErrorNotACrash()
		{
			// Overwrites the file from setup with text that is not XML.
			File.WriteAllText( m_file, "not xml" );
			GenericXMLUserManagerForm form = null;
			// The constructor runs inside DialogDriver.Run because reading the bad file brings up
			// an error box, answered with OK; the form still opens, with an empty list.
			DialogDriver.Run( delegate { form = new GenericXMLUserManagerForm( m_file, new Roles() ); },
				DialogDriver.Answer( DialogResult.OK ) );
			using ( form )
			{
				Assert.AreEqual( 0, DialogDriver.Find<ListView>( form, "userDetails" ).Items.Count );
			}
		}
	}
}
