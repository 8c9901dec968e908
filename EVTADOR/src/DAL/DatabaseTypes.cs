namespace EVTADOR.DAL
{
	/// <summary>
	/// The kinds of database the data factory can reach.
	/// </summary>
	public enum DatabaseTypes
	{
		Access,
		OleDB,
		MsSQL,
		Odbc
	}
}
