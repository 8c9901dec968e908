using System;
using System.Configuration;

namespace EVTADOR.DAL
{
	/// <summary>
	/// The data settings of the application's configuration file: the database type in the
	/// appSettings key "DatabaseType" (a DatabaseTypes name), and one entry in connectionStrings
	/// for each UserRole, named after the role.
	/// </summary>
	public sealed class EVTADORConnStrings
	{
		private static readonly EVTADORConnStrings m_instance = new EVTADORConnStrings();

		private EVTADORConnStrings() {}

		public static EVTADORConnStrings GetInstance()
		{
			return m_instance;
		}

		public DatabaseTypes GetDatabaseType()
		{
			string dbType = ConfigurationManager.AppSettings["DatabaseType"];
			if (dbType == null)
			{
				throw new ConfigurationErrorsException("The appSettings key DatabaseType is missing.");
			}
			return (DatabaseTypes)Enum.Parse(typeof(DatabaseTypes), dbType, true);
		}

		public string GetConnectStringByRole(UserRole role)
		{
			ConnectionStringSettings setting = ConfigurationManager.ConnectionStrings[role.ToString()];
			if (setting == null)
			{
				throw new ConfigurationErrorsException("No connection string is configured for the role " + role + ".");
			}
			return setting.ConnectionString;
		}
	}
}
