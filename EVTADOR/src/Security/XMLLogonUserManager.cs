using System;
using System.Xml;


namespace EVTADOR.Security
{
    /// <summary>
    /// XMLLogonUserManager manages the XML file that performs the user
    /// and role functions.
    /// </summary>
    public class XMLLogonUserManager
    {
        #region Constructors and Destructors
        /// <summary>
        /// Default Ctor with no parameters
        /// </summary>
        public XMLLogonUserManager()
        {}

        /// <summary>
        /// Creates a manager for the XML file describing the users and roles.
        /// </summary>
        /// <param name="userFileURL">The location of the XML file.</param>
        public XMLLogonUserManager(string userFileURL)
        {
            m_userFileURL = userFileURL;
        }

        /// <summary>
        /// Creates a manager for the XML file describing the users and roles.
        /// </summary>
        /// <param name="userFileURL">The location of the XML file.</param>
        /// <param name="cacheDocument">True to keep the loaded document in memory.</param>
        public XMLLogonUserManager(string userFileURL, bool cacheDocument)
        {
            m_userFileURL = userFileURL;
            m_cacheDocument = cacheDocument;
        }

        #endregion

        /// <summary>
        /// Opens and reads the XML file describing the users and roles if it has
        /// not already been loaded into the cached variable.
        /// </summary>
        /// <returns>An XmlDocument.  May also return a blank document if
        /// there were errors reading the document.</returns>
        private XmlDocument GetLoadedXmlDocument()
        {
            // The path is checked before the cached document is returned, so an empty path throws
            // even when a document is cached.
            if (m_userFileURL==null || m_userFileURL == string.Empty)
            {
                throw new ArgumentNullException("UserFileURL can not be null or empty.");
            }

            // Verify that the document is already loaded, if it is return it.
            if (m_cachedDocument != null)
            {
                return m_cachedDocument;
            }

            XmlDocument doc = new XmlDocument();
            // With no resolver, loading does not fetch external DTDs or entities that the file
            // refers to.
            doc.XmlResolver = null;
            try
            {
                // A missing file is not an error; it falls through to the blank skeleton below.
                // Only FileNotFoundException is caught, so malformed XML still throws from Load.
                if (System.IO.File.Exists(m_userFileURL))
                {
                    doc.Load(m_userFileURL);
                }
            }
            catch (System.IO.FileNotFoundException)
            {}
            // The skeleton supplies permissions/users and permissions/resources, which the add
            // methods need as parents. Nothing is written to disk until a method calls Save.
            if (doc.DocumentElement == null)
            {
                // the document doesn't exists, create it
                try 
                {
                    doc.LoadXml("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n<permissions>\r\n<users>\r\n</users>\r\n<resources>\r\n</resources>\r\n</permissions>");
                }
                catch (XmlException)
                {}
            }
            if (m_cacheDocument)
            {
                m_cachedDocument = doc;
            }
            return doc;
        }

        /// <summary>
        /// Finds the first node on the given path whose attribute has the given value.
        /// </summary>
        private static XmlNode FindNodeByAttribute(XmlDocument doc, string xpath, string attributeName, string attributeValue)
        {
            // A null value is matched as an empty string. Values are compared in code rather than
            // placed in the XPath text, so quotes in a name need no escaping. The comparison is
            // case-sensitive.
            string expected = attributeValue == null ? string.Empty : attributeValue;
            foreach (XmlNode candidate in doc.SelectNodes(xpath))
            {
                // Attributes is null for nodes that are not elements.
                XmlAttribute attribute = candidate.Attributes == null ? null : candidate.Attributes[attributeName];
                if (attribute != null && attribute.Value == expected)
                {
                    // Only the first match is returned. Duplicates can exist, since the add
                    // methods append without looking for an existing entry.
                    return candidate;
                }
            }
            return null;
        }

        #region User Resource Manipulation

        /// <summary>
        /// Adds a user to the users file.
        /// </summary>
        /// <param name="userName">User's login name.</param>
        /// <param name="password">The password for the user.</param>
        /// <param name="roles">The roles to grant the user.</param> 
        public void AddUser(string userName, string password, string[] roles)
        {
            XmlDocument doc = GetLoadedXmlDocument();
             
            XmlElement elem = doc.CreateElement("user");
            elem.SetAttribute("name",userName);
            elem.SetAttribute("password",XMLLogon.Hash(password));
            // Roles are stored comma-joined with no spaces, e.g. {"a","b"} becomes "a,b". A null
            // roles array makes String.Join throw before anything is saved.
            elem.SetAttribute("roles",String.Join(",",roles));
            XmlNode node = doc.SelectSingleNode("//permissions/users");

            node.AppendChild(elem);
            doc.Save(m_userFileURL);
        }


        /// <summary>
        /// Removes a user from the users file.
        /// </summary>
        /// <param name="userName">The login name of the user to remove.</param>
        public void RemoveUser(string userName)
        {
            XmlDocument doc = GetLoadedXmlDocument();

            // The document is loaded before this check, so an empty path throws first. The
            // comparison is case-sensitive, so only the exact name "Administrator" is refused.
            if (string.Compare(userName,"Administrator",false,System.Globalization.CultureInfo.InvariantCulture)==0)
            {
                throw new InvalidOperationException("Can't delete the Administrator account.");
            }
             
            XmlNode node = FindNodeByAttribute(doc, "//permissions/users/user", "name", userName);
            if (node == null)
            {
                // user not found
                throw new ArgumentOutOfRangeException("User not found.");
            }
            XmlNode parent = doc.SelectSingleNode("//permissions/users");

            parent.RemoveChild(node);
            doc.Save(m_userFileURL);
        }

        /// <summary>
        /// Update the login information for a user, including the password
        /// and roles.
        /// </summary>
        /// <param name="userName">The login name of the user to update.</param>
        /// <param name="newPassword">The user's new password. This will replace the existing value.</param>
        /// <param name="newRoles">The user's new roles. This will replace the existing value.</param>
        public void UpdateUser(string userName, string newPassword, string[] newRoles)
		{
			XmlDocument doc = GetLoadedXmlDocument();
			 
			XmlNode node = FindNodeByAttribute(doc, "//permissions/users/user", "name", userName);
			if (node == null)
			{
				// user not found
                throw new ArgumentOutOfRangeException("User not found.");
			}
            // The user element must already carry password and roles attributes. They are
            // replaced, not added.
            node.Attributes["password"].InnerText = XMLLogon.Hash(newPassword);
            node.Attributes["roles"].InnerText = String.Join(",", newRoles); 

            doc.Save(m_userFileURL);
        }

        /// <summary>
        /// Update the roles for a user.
        /// </summary>
        /// <param name="userName">The login name of the user to update.</param>
        /// <param name="newRoles">The user's new roles. This will replace the existing value.</param>
        public void UpdateUser(string userName, string[] newRoles)
        {
            XmlDocument doc = GetLoadedXmlDocument();
             
            XmlNode node = FindNodeByAttribute(doc, "//permissions/users/user", "name", userName);
            if (node == null)
            {
                // user not found
                throw new ArgumentOutOfRangeException("User not found.");
            }
            // Only the roles change; the stored password hash is left as it is.
            node.Attributes["roles"].InnerText = String.Join(",", newRoles); 

            doc.Save(m_userFileURL);
        }

        #endregion // User Resource Manipulation

        #region Role Manipulation

        /// <summary>
        /// Returns a roles array for the specified resource ID.
        /// </summary>
        /// <param name="resourceID">The resource ID used to verify if a role is valid
        /// for this resource.</param>
        public string[] GetRolesForResource(string resourceID)
        {
            XmlDocument doc = GetLoadedXmlDocument();
             
            XmlNode node = FindNodeByAttribute(doc, "//permissions/resources/resource", "id", resourceID);
            if (node == null)
            {
                // resource not found
                throw new ArgumentOutOfRangeException("Resource ID not found.");
            }
            // Split keeps the order and does not trim. "Administrator,Dealer" gives
            // {"Administrator","Dealer"}, and an empty attribute gives one empty string.
            return node.Attributes["roles"].InnerText.Split(',');
        }

        /// <summary>
        /// Returns a roles array for the specified resource ID.
        /// </summary>
        /// <param name="resourceID">The resource ID used to verify if a role is valid
        /// for this resource.</param>
        /// <param name="resourceName">The human readable name of the resource (if any)
        /// specified in the XML file.</param>
        public string[] GetRolesForResource(string resourceID, out string resourceName)
        {
            XmlDocument doc = GetLoadedXmlDocument();
             
            XmlNode node = FindNodeByAttribute(doc, "//permissions/resources/resource", "id", resourceID);
            if (node == null)
            {
                // resource not found
                throw new ArgumentOutOfRangeException("Resource ID not found.");
            }
            string[] roles = node.Attributes["roles"].InnerText.Split(',');
            if (node.HasChildNodes)
            {
                // The name is taken from the first child, which AddRolesForResource writes as the
                // only child of the resource.
                resourceName = node.ChildNodes[0].InnerText;
            }
            else
            {
                resourceName = "";
            }
            return roles;
        }

        /// <summary>
        /// Adds roles and the description for the specified resource.
        /// </summary>
        /// <param name="resourceID">The resource ID, which is the id of the control generally.</param>
        /// <param name="resourceName">The human readable name of the resource.</param>
        /// <param name="roles">The roles for ths resource.</param>
        public void AddRolesForResource(string resourceID, string resourceName, string[] roles)
        {
            if (resourceID == null || resourceID == string.Empty)
            {
                throw new ArgumentNullException("ResourceID can not be null or empty");
            }
            if (resourceName == null || resourceName == string.Empty)
            {
                throw new ArgumentNullException("Resource Name can not be null or empty");
            }
            // All arguments are checked before the file is read, so a bad call leaves the file
            // untouched.
            if (roles == null || roles.Length == 0)
            {
                throw new ArgumentNullException("The roles list can not be null or empty");
            }

            XmlDocument doc = GetLoadedXmlDocument();
             
            XmlElement resElem = doc.CreateElement("resource");
            resElem.SetAttribute("id",resourceID);
            resElem.SetAttribute("roles",String.Join(",",roles));
            XmlElement resName = doc.CreateElement("name");
            resName.InnerText = resourceName;
            resElem.AppendChild(resName);
            XmlNode node = doc.SelectSingleNode("//permissions/resources");

            node.AppendChild(resElem);
            doc.Save(m_userFileURL);
        }

        /// <summary>
        /// Changes the roles on the specified resource.  
        /// </summary>
        /// <param name="resourceID">The resource ID, which is the id of the control generally.</param>
        /// <param name="roles">The roles for ths resource.</param>
        public void UpdateRolesForResource(string resourceID, string[] roles)
        {
            if (resourceID == null || resourceID == string.Empty)
            {
                throw new ArgumentNullException("ResourceID can not be null or empty");
            }
            if (roles == null || roles.Length == 0)
            {
                throw new ArgumentNullException("The roles list can not be null or empty");
            }

            XmlDocument doc = GetLoadedXmlDocument();
             
            // search for the resource
            XmlElement node = FindNodeByAttribute(doc, "//permissions/resources/resource", "id", resourceID) as XmlElement;
            // The cast to XmlElement gives access to SetAttribute, which adds the roles attribute
            // if it is missing.
            if (node == null)
            {
                // resource not found
                throw new ArgumentOutOfRangeException("Resource ID not found.");
            }
            node.SetAttribute("roles",String.Join(",",roles));

			doc.Save(m_userFileURL);
        }
		#endregion // Role Manipulation

        #region Properties
        public string UserFileURL
        {
            get { return(m_userFileURL); }
            set 
            { 
                // Dropping the cache makes the next call load from the new path instead of
                // returning the old file's document.
                m_userFileURL = value;
                if (m_cacheDocument)
                {
                    m_cachedDocument = null;
                }
            }
        }
        #endregion

        #region Private Member Variables

        private string m_userFileURL;
        private bool m_cacheDocument = false;
        private XmlDocument m_cachedDocument;

        #endregion
    }
}
