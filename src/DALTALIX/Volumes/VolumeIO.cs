using System;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using USBLib;

namespace DALTALIX.Volumes
{
	/// <summary>
	/// Storage queries on volumes and disk interfaces, sent through USBLib.DeviceIO.
	/// </summary>
	public class VolumeIO
	{
		private const uint IOCTL_STORAGE_GET_DEVICE_NUMBER = 0x002D1080;

		/// <summary>
		/// The storage device a volume or disk belongs to (a class, so that "not read" is null).
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public class STORAGE_DEVICE_NUMBER
		{
			public uint DeviceType;
			public uint DeviceNumber;
			public uint PartitionNumber;
		}

		/// <summary>
		/// Reads the storage device number of a device path. The path is opened without access
		/// rights, which is all this query needs. Returns 0, or the Win32 error with sdn null.
		/// </summary>
		public static int GetDeviceNumber(string devicePath, out STORAGE_DEVICE_NUMBER sdn)
		{
			sdn = null;
			SafeFileHandle handle = DeviceIO.CreateFile(devicePath, (FileAccess)0,
				FileShare.Read | FileShare.Write, 0, FileMode.Open, (FileAttributes)0, IntPtr.Zero);
			if (handle.IsInvalid)
				return Marshal.GetLastWin32Error();

			int size = Marshal.SizeOf(typeof(STORAGE_DEVICE_NUMBER));
			IntPtr buffer = Marshal.AllocHGlobal(size);
			try
			{
				int returned;
				int error = DeviceIO.Control(handle, IOCTL_STORAGE_GET_DEVICE_NUMBER, IntPtr.Zero, 0, buffer, size, out returned);
				if (error == 0)
				{
					sdn = new STORAGE_DEVICE_NUMBER();
					Marshal.PtrToStructure(buffer, sdn);
				}
				return error;
			}
			finally
			{
				Marshal.FreeHGlobal(buffer);
				DeviceIO.Close(handle);
			}
		}
	}
}
