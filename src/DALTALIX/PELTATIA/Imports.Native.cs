using System;
using System.Runtime.InteropServices;
using System.Text;

namespace DALTALIX.PELTATIA
{
	/// <summary>
	/// The kernel32.dll volume functions (Windows build): volumes, their mount points, drive
	/// types and DOS device names.
	/// </summary>
	public static partial class Imports
	{
		[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern IntPtr FindFirstVolume(StringBuilder volumeName, int bufferLength);

		[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern bool FindNextVolume(IntPtr findVolume, StringBuilder volumeName, int bufferLength);

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern bool FindVolumeClose(IntPtr findVolume);

		[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern IntPtr FindFirstVolumeMountPoint(string rootPathName, StringBuilder volumeMountPoint, int bufferLength);

		[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern bool FindNextVolumeMountPoint(IntPtr findVolumeMountPoint, StringBuilder volumeMountPoint, int bufferLength);

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern bool FindVolumeMountPointClose(IntPtr findVolumeMountPoint);

		[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern bool GetVolumeNameForVolumeMountPoint(string volumeMountPoint, StringBuilder volumeName, int bufferLength);

		[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern uint GetDriveType(string rootPathName);

		[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern uint QueryDosDevice(string deviceName, StringBuilder targetPath, int max);
	}
}
