using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace EVTADOR.Settings
{
	/// <summary>
	/// Symmetric encryption of setting values: AES with a key and IV derived from a pass phrase,
	/// the cipher text written as Base64.
	/// </summary>
	public sealed class Encryption
	{
		private static readonly byte[] Salt = Encoding.ASCII.GetBytes("EVTADOR.Settings");

		private Encryption() {}

		public static string Encrypt(string clearText, string key)
		{
			byte[] clearBytes = Encoding.UTF8.GetBytes(clearText);
			return Convert.ToBase64String(Transform(clearBytes, key, true));
		}

		/// <summary>
		/// Throws CryptographicException when the text was encrypted with another key.
		/// </summary>
		public static string Decrypt(string encryptedText, string key)
		{
			byte[] cipherBytes = Convert.FromBase64String(encryptedText);
			return Encoding.UTF8.GetString(Transform(cipherBytes, key, false));
		}

		private static byte[] Transform(byte[] data, string key, bool encrypt)
		{
			using (Rfc2898DeriveBytes derived = new Rfc2898DeriveBytes(key, Salt, 1000))
			using (Aes aes = Aes.Create())
			{
				aes.Key = derived.GetBytes(32);
				aes.IV = derived.GetBytes(16);
				using (ICryptoTransform transform = encrypt ? aes.CreateEncryptor() : aes.CreateDecryptor())
				using (MemoryStream output = new MemoryStream())
				{
					using (CryptoStream crypto = new CryptoStream(output, transform, CryptoStreamMode.Write))
					{
						crypto.Write(data, 0, data.Length);
					}
					return output.ToArray();
				}
			}
		}
	}
}
