// STAND-IN FOR WINDOWS (not project code): the kernel32.dll volume functions of
// src/DALTALIX/PELTATIA/Imports.Native.cs, with the same signatures. The device
// file describes no volumes, so every search finds none and no path resolves.
using System;
using System.Text;
using DALTALIX.Native.Win32;

namespace DALTALIX.PELTATIA
{
	/// <summary>
	/// Stand-in for Windows: volume enumeration on a machine whose device file has no volumes.
	/// </summary>
	public static partial class Imports
	{
		private const uint DRIVE_NO_ROOT_DIR = 1;

		public static IntPtr FindFirstVolume(StringBuilder volumeName, int bufferLength)
		{
			DeviceTree.SetLastError(DeviceTree.ERROR_NO_MORE_FILES);
			return WinApi.INVALID_HANDLE_VALUE;
		}

		public static bool FindNextVolume(IntPtr findVolume, StringBuilder volumeName, int bufferLength)
		{
			DeviceTree.SetLastError(DeviceTree.ERROR_INVALID_HANDLE);
			return false;
		}

		public static bool FindVolumeClose(IntPtr findVolume)
		{
			DeviceTree.SetLastError(DeviceTree.ERROR_INVALID_HANDLE);
			return false;
		}

		public static IntPtr FindFirstVolumeMountPoint(string rootPathName, StringBuilder volumeMountPoint, int bufferLength)
		{
			DeviceTree.SetLastError(DeviceTree.ERROR_FILE_NOT_FOUND);
			return WinApi.INVALID_HANDLE_VALUE;
		}

		public static bool FindNextVolumeMountPoint(IntPtr findVolumeMountPoint, StringBuilder volumeMountPoint, int bufferLength)
		{
			DeviceTree.SetLastError(DeviceTree.ERROR_INVALID_HANDLE);
			return false;
		}

		public static bool FindVolumeMountPointClose(IntPtr findVolumeMountPoint)
		{
			DeviceTree.SetLastError(DeviceTree.ERROR_INVALID_HANDLE);
			return false;
		}

		public static bool GetVolumeNameForVolumeMountPoint(string volumeMountPoint, StringBuilder volumeName, int bufferLength)
		{
			DeviceTree.SetLastError(DeviceTree.ERROR_FILE_NOT_FOUND);
			return false;
		}

		public static uint GetDriveType(string rootPathName)
		{
			return DRIVE_NO_ROOT_DIR;
		}

		public static uint QueryDosDevice(string deviceName, StringBuilder targetPath, int max)
		{
			DeviceTree.SetLastError(DeviceTree.ERROR_FILE_NOT_FOUND);
			return 0;
		}
	}
}
