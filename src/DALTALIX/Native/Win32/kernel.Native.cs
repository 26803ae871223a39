/*
 * Declares the Tool Help and process calls: take a snapshot, step through its process and module
 * entries, and open, end and close processes.
 */
using System;
using System.Runtime.InteropServices;

namespace DALTALIX.Native.Win32
{
    /// <summary>
    /// The kernel32.dll process functions (Windows build).
    /// </summary>
    public static partial class kernel
    {
        /// <summary>
        /// On failure it returns WinApi.INVALID_HANDLE_VALUE, not zero, and a valid snapshot must
        /// be closed with CloseHandle.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern IntPtr CreateToolhelp32Snapshot(SnapshotFlags flags, int processId);

        /// <summary>
        /// entry.dwSize must hold the marshalled size of PROCESSENTRY32 before the call, or it
        /// fails.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool Process32First(IntPtr snapshot, ref PROCESSENTRY32 entry);

        /// <summary>
        /// Returns false once no process is left.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool Process32Next(IntPtr snapshot, ref PROCESSENTRY32 entry);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool Module32First(IntPtr snapshot, ref MODULEENTRY32 entry);

        /// <summary>
        /// Returns zero on failure; read Marshal.GetLastWin32Error for the reason.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern IntPtr OpenProcess(uint desiredAccess, bool inheritHandle, int processId);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool TerminateProcess(IntPtr process, uint exitCode);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool CloseHandle(IntPtr handle);
    }
}
