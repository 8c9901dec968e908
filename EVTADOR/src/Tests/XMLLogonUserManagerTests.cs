/*
 * Exercises XMLLogonUserManager against real XML files on the C: drive. Each test deletes its
 * file, drives the manager or writes the file by hand, then loads the file into a fresh
 * XmlDocument and checks attributes and child nodes. The manager is built here without caching, so
 * each of its calls reads the file from disk again and sees what an earlier call saved. The user
 * tests and the add and update resource tests delete their file again at the end.
 */
using System.IO;
using System.Xml;

using NUnit.Framework;

namespace EVTADOR.Tests
{
	/// <summary>
	/// Summary description for XMLLogonUserManagerTests.
	/// </summary>
	[TestFixture]
	public class XMLLogonUserManagerTests
	{
		[SetUp]
		public void Init() 
		{
		}

		[TearDown]
		public void Destroy() 
		{
		}

		[Test]
		public void TestAddUser() 
		{
			try
			{
				// Starts from no file, so AddUser must build the file from its empty permissions
				// skeleton; any exception from the delete is ignored so the test goes on.
				File.Delete(@"c:\user.xml");
			}
			catch
			{
			}

			EVTADOR.Security.XMLLogonUserManager usermgr = new EVTADOR.Security.XMLLogonUserManager(@"c:\user.xml");

			// The manager finds no file, loads its built-in skeleton, appends the user element
			// under users and saves, which creates the file.
			usermgr.AddUser("bob","password",new string[]{"administrator","manager","user"});
			XmlDocument doc = new XmlDocument();
			doc.Load(@"c:\user.xml");
			XmlNode node = doc.SelectSingleNode("//permissions/users/user[@name='bob']");

			Assert.IsNotNull(node, "user not found");
			// The file holds the hash rather than the plain text, so the expected value comes from
			// the same XMLLogon.Hash call.
			Assert.AreEqual(node.Attributes["password"].InnerText, Security.XMLLogon.Hash("password"), "password is not correct");
			// The role array is joined with commas and no spaces, so these three roles give
			// exactly this string.
			Assert.AreEqual(node.Attributes["roles"].InnerText, "administrator,manager,user", "Roles are incorrect");
			try
			{
				File.Delete(@"c:\user.xml");
			}
			catch
			{
			}
		}

		[Test]
		public void TestRemoveUser() 
		{
			try
			{
				File.Delete(@"c:\user.xml");
			}
			catch
			{
			}

			EVTADOR.Security.XMLLogonUserManager usermgr = new EVTADOR.Security.XMLLogonUserManager(@"c:\user.xml");
			usermgr.AddUser("steve","password",new string[]{"administrator","manager","user"});
			// RemoveUser reloads the file saved by AddUser, finds steve by his name attribute,
			// removes him and saves again.
			usermgr.RemoveUser("steve");
			XmlDocument doc = new XmlDocument();
			doc.Load(@"c:\user.xml");
			XmlNode node = doc.SelectSingleNode("//permissions/users/user[@name='steve']");

			Assert.IsNull(node, "user was not deleted");
		
			try
			{
				File.Delete(@"c:\user.xml");
			}
			catch
			{
			}
		}
		

		[Test]
		public void TestUpdateUser() 
		{ 
			try
			{
				File.Delete(@"c:\user.xml");
			}
			catch
			{
			}

			EVTADOR.Security.XMLLogonUserManager usermgr = new EVTADOR.Security.XMLLogonUserManager(@"c:\user.xml");
			usermgr.AddUser("george","password",new string[]{"administrator","manager","user"});
			// The three-argument overload replaces both the password hash and the roles; the
			// one-element array joins to just "user".
			usermgr.UpdateUser("george","newPassword",new string[]{"user"});

			XmlDocument doc = new XmlDocument();
			doc.Load(@"c:\user.xml");
			XmlNode node = doc.SelectSingleNode("//permissions/users/user[@name='george']");

			Assert.IsNotNull(node, "user not found");
			Assert.AreEqual(node.Attributes["password"].InnerText, Security.XMLLogon.Hash("newPassword"), "password is not correct");
			Assert.AreEqual(node.Attributes["roles"].InnerText, "user", "Roles are incorrect");
			try
			{
				File.Delete(@"c:\user.xml");
			}
			catch
			{
			}
		}

		[Test]
		public void TestGetRolesForResource()
		{
			try
			{
				File.Delete(@"c:\roles.xml");
			}
			catch
			{
			}
			// Builds the resource file by hand with the same skeleton the manager uses, so the
			// read path is tested apart from AddRolesForResource; after the delete the Load fails,
			// the empty catch leaves the document empty and the skeleton is loaded below.
			XmlDocument doc = new XmlDocument();
			try 
			{
				doc.Load(@"c:\roles.xml");
			}
			catch {}

			if (doc.DocumentElement==null)
			{
				// the document doesn't exists, create it
				try 
				{
					doc.LoadXml("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n<permissions>\r\n<users>\r\n</users>\r\n<resources>\r\n</resources>\r\n</permissions>");
				}
				catch (XmlException)
				{}
			}
			XmlElement resElem = doc.CreateElement("resource");
			resElem.SetAttribute("id","A1");
			resElem.SetAttribute("roles","Administrator,Dealer");
			XmlElement resName = doc.CreateElement("name");
			resName.InnerText = "Test Name";
			resElem.AppendChild(resName);
			XmlNode node = doc.SelectSingleNode("//permissions/resources");
			node.AppendChild(resElem);

			doc.Save(@"c:\roles.xml");

			EVTADOR.Security.XMLLogonUserManager mgr = new EVTADOR.Security.XMLLogonUserManager(@"c:\roles.xml");
			// Splitting "Administrator,Dealer" on commas gives two elements in file order, which
			// the next asserts check.
			string[] roles = mgr.GetRolesForResource("A1");
			Assert.IsNotNull(roles, "roles is null");
			Assert.AreEqual(2,roles.Length,"Roles count is incorrect");
			Assert.AreEqual("Administrator",roles[0],"First element is incorrect");
			Assert.AreEqual("Dealer",roles[1],"Second element is incorrect");

		}

		[Test]
		public void TestGetRolesForResourceWithName()
		{
			try
			{
				File.Delete(@"c:\roles.xml");
			}
			catch
			{
			}
			XmlDocument doc = new XmlDocument();
			try 
			{
				doc.Load(@"c:\roles.xml");
			}
			catch {}

			if (doc.DocumentElement==null)
			{
				// the document doesn't exists, create it
				try 
				{
					doc.LoadXml("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n<permissions>\r\n<users>\r\n</users>\r\n<resources>\r\n</resources>\r\n</permissions>");
				}
				catch (XmlException)
				{}
			}
			XmlElement resElem = doc.CreateElement("resource");
			resElem.SetAttribute("id","A1");
			resElem.SetAttribute("roles","Administrator,Dealer");
			XmlElement resName = doc.CreateElement("name");
			resName.InnerText = "Test Name";
			resElem.AppendChild(resName);
			XmlNode node = doc.SelectSingleNode("//permissions/resources");
			node.AppendChild(resElem);

			doc.Save(@"c:\roles.xml");

			EVTADOR.Security.XMLLogonUserManager mgr = new EVTADOR.Security.XMLLogonUserManager(@"c:\roles.xml");
			string name;
			// The out name is the inner text of the resource's first child, the name element
			// appended above.
			string[] roles = mgr.GetRolesForResource("A1",out name);
			Assert.IsNotNull(roles, "roles is null");
			Assert.AreEqual(2,roles.Length,"Roles count is incorrect");
			Assert.AreEqual("Administrator",roles[0],"First element is incorrect");
			Assert.AreEqual("Dealer",roles[1],"Second element is incorrect");
			Assert.AreEqual("Test Name",name,"Resource Name is incorrect.");
		}

		[Test]
		public void TestAddRoleResource()
		{
			try
			{
				File.Delete(@"c:\roles.xml");
			}
			catch
			{
			}
			EVTADOR.Security.XMLLogonUserManager mgr = new EVTADOR.Security.XMLLogonUserManager(@"c:\roles.xml");
			// Creates the file from the skeleton and adds resource B4 with a name child holding
			// "Test B4".
			mgr.AddRolesForResource("B4","Test B4",new string[]{"Boo","Hoo"});
			
			XmlDocument doc = new XmlDocument();
			doc.Load(@"c:\roles.xml");
			XmlNode node = doc.SelectSingleNode("//permissions/resources/resource[@id='B4']");

			Assert.IsNotNull(node, "added node not found");
			Assert.AreEqual("Boo,Hoo", node.Attributes["roles"].InnerText, "Roles are incorrect");
			Assert.IsTrue(node.HasChildNodes,"No child nodes found");
			Assert.AreEqual("Test B4",node.ChildNodes[0].InnerText,"Name node value not correct");

			try
			{
				File.Delete(@"c:\roles.xml");
			}
			catch
			{
			}
		}

		[Test]
		public void TestUpdateRoles()
		{
			try
			{
				File.Delete(@"c:\roles.xml");
			}
			catch
			{
			}
			EVTADOR.Security.XMLLogonUserManager mgr = new EVTADOR.Security.XMLLogonUserManager(@"c:\roles.xml");
			mgr.AddRolesForResource("U1","Test U1",new string[]{"Boo","Hoo"});
			
			XmlDocument doc = new XmlDocument();
			doc.Load(@"c:\roles.xml");
			XmlNode node = doc.SelectSingleNode("//permissions/resources/resource[@id='U1']");

			Assert.IsNotNull(node, "added node not found");
			Assert.AreEqual("Boo,Hoo", node.Attributes["roles"].InnerText, "Roles are incorrect");
			Assert.IsTrue(node.HasChildNodes,"No child nodes found");
			Assert.AreEqual("Test U1",node.ChildNodes[0].InnerText,"Name node value not correct");

			// Works on the file saved by AddRolesForResource, because this manager reloads the
			// file on each call; the same XmlDocument is then loaded again, and Load replaces its
			// earlier contents.
			mgr.UpdateRolesForResource("U1",new string[]{"Alpha","Bravo"});
			doc.Load(@"c:\roles.xml");
			node = doc.SelectSingleNode("//permissions/resources/resource[@id='U1']");

			Assert.IsNotNull(node, "changed node not found");
			Assert.AreEqual("Alpha,Bravo", node.Attributes["roles"].InnerText, "updated roles are incorrect");
			try
			{
				File.Delete(@"c:\roles.xml");
			}
			catch
			{
			}
		}

	}
}
