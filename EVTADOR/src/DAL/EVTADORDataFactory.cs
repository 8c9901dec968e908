/*
 * Picks the data-access factory that matches the database type configured in EVTADORConnStrings.
 * Access and OleDB both share the OleDb factory, MsSQL gets the SQL Server one and Odbc the ODBC
 * one.
 */
using EVTADOR.DAL.Abstracts;
using EVTADOR.DAL.MsSql;
using EVTADOR.DAL.OleDb;
using EVTADOR.DAL.Odbc;

namespace EVTADOR.DAL
{
	public class EVTADORDataFactory
	{
		private EVTADORDataFactory() {}

		public static EVTADORAbstractFactory GetFactory()
		{
			DatabaseTypes dbType = EVTADORConnStrings.GetInstance().GetDatabaseType();

			if (dbType == DatabaseTypes.Access)
				return new EVTADOROleDbFactory();
			else if (dbType == DatabaseTypes.OleDB)
				return new EVTADOROleDbFactory();
			else if (dbType == DatabaseTypes.MsSQL)
				return new EVTADORMsSqlFactory();
			else if (dbType == DatabaseTypes.Odbc)
				return new EVTADOROdbcFactory();
			
			// Any other database type gives null, so callers get no factory.
			return null;
		}
	}
}
