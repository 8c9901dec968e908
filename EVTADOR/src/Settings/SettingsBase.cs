/*
 * Abstract base for settings objects that load defaults and read or write themselves through
 * IPersistSettings; Encrypt and Decrypt share one fixed key, so override both together.
 */
namespace EVTADOR.Settings
{
	public abstract class SettingsBase
	{
		public abstract void LoadDefaults();
		public abstract bool ReadSettings(IPersistSettings persistSettings);
		public abstract bool WriteSettings(IPersistSettings persistSettings);

		protected virtual string Encrypt(string clearText)
		{
			return Encryption.Encrypt(clearText, "ENCRYPTION_KEY_PLACEHOLDER");
		}

		protected virtual string Decrypt(string encryptedText)
		{
			return Encryption.Decrypt(encryptedText, "ENCRYPTION_KEY_PLACEHOLDER");
		}
	}
}
