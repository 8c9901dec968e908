namespace EVTADOR.Settings
{
	/// <summary>
	/// The store a SettingsBase reads its settings from and writes them to.
	/// </summary>
	public interface IPersistSettings
	{
	}
}
