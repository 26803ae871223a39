// STAND-IN FOR WINDOWS (not project code): the kernel32.dll process functions of
// src/DALTALIX/Native/Win32/kernel.Native.cs, with the same signatures. Processes
// are not part of the device file, so snapshots and process handles are refused.
using System;

namespace DALTALIX.Native.Win32
{
	/// <summary>
	/// Stand-in for Windows: Tool Help snapshots and process handles, which it does not serve.
	/// </summary>
	public static partial class kernel
	{
		public static IntPtr CreateToolhelp32Snapshot(SnapshotFlags flags, int processId)
		{
			DeviceTree.SetLastError(DeviceTree.ERROR_NOT_SUPPORTED);
			return WinApi.INVALID_HANDLE_VALUE;
		}

		public static bool Process32First(IntPtr snapshot, ref PROCESSENTRY32 entry)
		{
			DeviceTree.SetLastError(DeviceTree.ERROR_INVALID_HANDLE);
			return false;
		}

		public static bool Process32Next(IntPtr snapshot, ref PROCESSENTRY32 entry)
		{
			DeviceTree.SetLastError(DeviceTree.ERROR_INVALID_HANDLE);
			return false;
		}

		public static bool Module32First(IntPtr snapshot, ref MODULEENTRY32 entry)
		{
			DeviceTree.SetLastError(DeviceTree.ERROR_INVALID_HANDLE);
			return false;
		}

		public static IntPtr OpenProcess(uint desiredAccess, bool inheritHandle, int processId)
		{
			DeviceTree.SetLastError(DeviceTree.ERROR_NOT_SUPPORTED);
			return IntPtr.Zero;
		}

		public static bool TerminateProcess(IntPtr process, uint exitCode)
		{
			DeviceTree.SetLastError(DeviceTree.ERROR_INVALID_HANDLE);
			return false;
		}

		public static bool CloseHandle(IntPtr handle)
		{
			DeviceTree.SetLastError(DeviceTree.ERROR_INVALID_HANDLE);
			return false;
		}
	}
}
