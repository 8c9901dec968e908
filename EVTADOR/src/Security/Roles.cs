using System;

namespace EVTADOR.Security
{
	/// <summary>
	/// Base class for setting the role list.
	/// </summary>
	public class Roles
	{
		#region Constructors

		/// <summary>
		/// Default Constructor.
		/// </summary>
		public Roles()
		{}
		#endregion

		#region Helper Methods

		/// <summary>
		/// Setter method for modifying the role list array.
		/// </summary>
		/// <param name="newRoles">The new list of roles.</param>
		protected void SetRolesList(string[] newRoles)
		{
			// The array is kept as given, not copied.
			m_roles = newRoles;
		}

		/// <summary>
		/// Look ups a string array to test of the test role is present.
		/// </summary>
		/// <param name="testRole">The role to test for.</param>
		/// <returns>True, the role was found otherwise false.</returns>
		public bool IsRolePresent(string testRole)
		{
			// Matching ignores case under the invariant culture, so "administrator" finds
			// "Administrator". A null testRole compares less than every entry and gives false.
			using (EVTADOR.Threading.TimedLock lockOnRoles = EVTADOR.Threading.TimedLock.Lock(RoleLock))
			{
				for(int pos=0;pos < m_roles.Length;pos++)
				{
					// See if the role is inside the list
					if (string.Compare(testRole, m_roles[pos],true, System.Globalization.CultureInfo.InvariantCulture) == 0)
					{
						return(true);
					}
				}
				return(false);
			}
		}

		/// <summary>
		/// Returns a copy of the roles array.
		/// </summary>
		/// <returns>A copy of the current role list.</returns>
		public string[] GetRoles()
		{
			string[] currentRoleList = new string[m_roles.Length];
						
			using (EVTADOR.Threading.TimedLock lockOnRoles = EVTADOR.Threading.TimedLock.Lock(RoleLock))
			{
				// Callers get a new array, so changing it leaves m_roles as it is.
				Array.Copy(m_roles,0,currentRoleList,0,m_roles.Length);
			}
            return(currentRoleList);
			
		}
		#endregion

		#region Private Members

		// 
		// Lock object
		//
		private object RoleLock = new object();
		//
		// THe actual list of roles
		//
		private string[] m_roles = new string[]
			{"Administrator", "Manager", "User" };
		#endregion
	}
}
