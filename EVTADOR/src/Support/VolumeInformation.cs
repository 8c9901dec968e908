using System;
using System.Text;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace EVTADOR.Support
{
	/// <summary>
	/// VolumeInformation is used to retrieve a mapped drives volume information.
	/// </summary>
	public sealed class VolumeInformation
	{
		/// <summary>
		/// Return information about a file system and volume. 
		/// We use this to find out if we are connected to a network drive.
		/// </summary>
		/// <param name="rootPathName">Rootname of the drive</param>
		/// <param name="volumeNameBuffer">Volume name</param>
		/// <param name="volumeNameSize">Volume name size</param>
		/// <param name="volumeSerialNumber">Volume serial number of 0 if unavailable.</param>
		/// <param name="maximumComponentLength">Maximum component length</param>
		/// <param name="fileSystemFlags">Flags denoting the file system.</param>
		/// <param name="fileSystemNameBuffer">File system name buffer</param>
		/// <param name="fileSystemNameSize">File name buffer size</param>
		/// <returns>True for success, false otherwise.</returns>
		[DllImport("kernel32.dll", EntryPoint = "GetVolumeInformation", CharSet = CharSet.Auto, SetLastError = true)]
		static extern bool GetVolumeInformation(
			string rootPathName,
			[Out] StringBuilder volumeNameBuffer, 
			int volumeNameSize,
			out uint volumeSerialNumber,
			out uint maximumComponentLength,
			out uint fileSystemFlags,
			[Out] StringBuilder fileSystemNameBuffer, 
			int fileSystemNameSize);

		/// <summary>
		/// No instances required.
		/// </summary>
		private VolumeInformation(){}

		/// <summary>
		/// Just excuting the function
		/// </summary>
		private void TestCode()
		{
			string root = @"C:\";
			uint volumeSerial;
			string volumeName, fileSystemName;
			uint maxComponentLength;
			uint fileSystemFlags;
			
			// Only a zero return means the serial is valid to print.
			if(GetVolumeInfo(root, out volumeName, out volumeSerial, out maxComponentLength, out fileSystemFlags, out fileSystemName) == 0)
			{
				Debug.WriteLine( volumeSerial.ToString() );
			}
		}

		/// <summary>
		/// Return information about a file system and volume. We use this to find 
		/// out if we are connected to a network drive.
		/// </summary>
		/// <param name="rootPath">Root file path</param>
		/// <param name="volumeName">Volume name</param>
		/// <param name="volumeSerial">Volume serial number</param>
		/// <param name="maxComponentLength">Maximum component length</param>
		/// <param name="fileSystemFlags">File system flags</param>
		/// <param name="fileSystemName">File system name</param>
		/// <returns>0 for success, otherwise the Win32 error code.</returns>
		private static int GetVolumeInfo(
			string rootPath, 
			out string volumeName, 
			out uint volumeSerial, 
			out uint maxComponentLength,
			out uint fileSystemFlags, 
			out string fileSystemName)
		{
			// Both buffers get 260 characters and pass their Capacity as the size, so the API
			// never writes past them.
			StringBuilder sbVolName = new StringBuilder( 260 );
			StringBuilder sbFsName = new StringBuilder( 260 );
			int iRetCode = 0;

			bool retval = GetVolumeInformation(
				rootPath,
				sbVolName, 
				sbVolName.Capacity, 
				out volumeSerial,
				out maxComponentLength,
				out fileSystemFlags,
				sbFsName, 
				sbFsName.Capacity);

			if( !retval ) 
			{
				// Read right after the call, since SetLastError only keeps the code until the next
				// marshalled call that sets it.
				iRetCode = Marshal.GetLastWin32Error();
			}

			// The strings are read even on failure, giving empty strings rather than null to
			// callers.
			fileSystemName = sbFsName.ToString();
			volumeName = sbVolName.ToString();

			return iRetCode;
		}

		/// <summary>
		/// This method allows us to verify if a mapped network drive exists right now.
		/// </summary>
		public static int GetVolumeInfo(
			string rootPath, 
			out string volumeName, 
			out long volumeSerial, 
			out long maxComponentLength,
			out long fileSystemFlags, 
			out string fileSystemName)
		{
			uint vs, mcl, ffs;
			// Returns 0 on success or the Win32 error code, with the out values converted from the
			// uint overload.
			int retval = GetVolumeInfo(rootPath, out volumeName, out vs,  out mcl, out ffs, out fileSystemName);
			// Widening each uint to long keeps every value non-negative, so a serial above
			// int.MaxValue never turns negative.
			volumeSerial		= Convert.ToInt64( vs );
			maxComponentLength	= Convert.ToInt64( mcl );
			fileSystemFlags		= Convert.ToInt64( ffs );
			return retval;
		}

		public static long GetVolumeSerialNumber( string rootPath )
		{
			string fileSystemName, volumeName;
			uint volumeSerial;
			uint maxComponentLength;
			uint fileSystemFlags;

			// Zero means success; any other value is the Win32 error code, which this method
			// drops.
			if( GetVolumeInfo(rootPath, out volumeName, out volumeSerial, out maxComponentLength, out fileSystemFlags, out fileSystemName) == 0 )
			{
				return Convert.ToInt64( volumeSerial );
			}
			else
			{
				// Minus one stands for failure; it cannot clash with a real serial, which widens
				// from uint to 0 through 4294967295.
				return -1;
			}
		}
	}
}
