namespace EVTADOR.DAL
{
	/// <summary>
	/// The role a request runs under; each role has its own connection string.
	/// </summary>
	public enum UserRole
	{
		External
	}
}
