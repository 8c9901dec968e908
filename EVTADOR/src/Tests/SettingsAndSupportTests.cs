/*
 * Checks SettingsBase's encryption through a minimal subclass, then three support classes: the
 * descending case-insensitive comparer, the single-instance check and the volume-information
 * calls.
 */
using System;
using EVTADOR.Collections;
using EVTADOR.Settings;
using EVTADOR.Support;
using NUnit.Framework;

namespace EVTADOR.Tests
{
	/// <summary>
	/// SettingsBase's encryption, and the support classes.
	/// </summary>
	[TestFixture]
	public class SettingsAndSupportTests
	{
		/// <summary>
		/// Only needed to reach the protected Encrypt and Decrypt; the other overrides do nothing.
		/// </summary>
		private class TestSettings : SettingsBase
		{
			public override void LoadDefaults() {}
			public override bool ReadSettings( IPersistSettings persistSettings ) { return true; }
			public override bool WriteSettings( IPersistSettings persistSettings ) { return true; }
			public string RoundTrip( string clearText, out string stored )
			{
				stored = Encrypt( clearText );
				return Decrypt( stored );
			}
		}

		[Test]
		public void SettingsEncryptAndDecryptRoundTrip()
		{
			string stored;
			// é and € need more than one UTF-8 byte, so the round trip covers non-ASCII text. The
			// stored form must not contain "Pwd", showing it is not the clear text.
			Assert.AreEqual( "Driver={MariaDB};Pwd=é€", new TestSettings().RoundTrip( "Driver={MariaDB};Pwd=é€", out stored ) );
			StringAssert.DoesNotContain( "Pwd", stored );
		}

		[Test]
		public void ReverseCaseInsensitiveComparerSortsDescendingIgnoringCase()
		{
			string[] names = { "apple", "Cherry", "banana", "APPLE" };
			Array.Sort( names, new ReverseCaseInsensitiveComparer() );
			// Descending order, ignoring case, puts Cherry before banana before the two apples.
			// The apples compare equal, so only their equality is checked, not their order.
			Assert.AreEqual( "Cherry", names[0] );
			Assert.AreEqual( "banana", names[1] );
			Assert.AreEqual( 0, string.Compare( names[2], names[3], true ) );
		}

		[Test]
		public void OnlyTheFirstSingleInstanceIsFirst()
		{
			// Under Mono named mutexes are per process, so this holds within one process only.
			using ( SingleInstance first = new SingleInstance() )
			{
				Assert.IsTrue( first.FirstInstance );
				// Created while the first is still held, so it must not count as first.
				using ( SingleInstance second = new SingleInstance() )
				{
					Assert.IsFalse( second.FirstInstance );
				}
			}
		}

		[Test]
		public void VolumeInformationReadsTheFileSystemHoldingAPath()
		{
			// kernel32 is mapped to the native stand-in libwin32stub.so (EVTADOR.dll.config).
			string path = AppDomain.CurrentDomain.BaseDirectory;
			string volumeName, fileSystemName;
			long serial, maxComponentLength, flags;
			// 0 means the call succeeded. The serial must match the one GetVolumeSerialNumber
			// gives, which returns -1 for a folder that does not exist.
			Assert.AreEqual( 0, VolumeInformation.GetVolumeInfo( path, out volumeName, out serial, out maxComponentLength, out flags, out fileSystemName ) );
			Assert.AreEqual( serial, VolumeInformation.GetVolumeSerialNumber( path ) );
			Assert.Greater( maxComponentLength, 0 );
			Assert.IsNotEmpty( fileSystemName );
			Assert.AreEqual( -1, VolumeInformation.GetVolumeSerialNumber( "/no/such/folder" ) );
		}
	}
}
