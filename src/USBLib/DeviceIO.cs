/*
 * Wraps the Win32 CreateFile and DeviceIoControl calls so that a device path can be opened and
 * sent control codes. Open returns a SafeFileHandle, Control and ControlWithRetry pass it to
 * DeviceIoControl, and Close disposes of it. Both control helpers return 0 on success and report
 * failure as a nonzero code instead of an exception.
 */
using Microsoft.Win32.SafeHandles;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace USBLib
{
    public class DeviceIO
    {
        /// <summary>
        /// Milliseconds ControlWithRetry waits after each attempt that succeeds but returns no
        /// bytes.
        /// </summary>
        const int SLEEP = 50;
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool DeviceIoControl(
            SafeFileHandle hDevice,
            uint dwIoControlCode,
            IntPtr lpInBuffer,
            [MarshalAs(UnmanagedType.U4)] int nInBufferSize,
            [Out] IntPtr lpOutBuffer,
            [MarshalAs(UnmanagedType.U4)] int nOutBufferSize,
            out int lpBytesReturned,
            IntPtr lpOverlapped
            );

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern SafeFileHandle CreateFile(
            string fileName,
            [MarshalAs(UnmanagedType.U4)] FileAccess fileAccess,
            [MarshalAs(UnmanagedType.U4)] FileShare fileShare,
            int securityAttributes,
            [MarshalAs(UnmanagedType.U4)] FileMode creationDisposition,
            [MarshalAs(UnmanagedType.U4)] FileAttributes flags,
            IntPtr template
            );

        /// <summary>
        /// Opens with read-only access and lets other handles read, write or delete; when
        /// CreateFile fails the returned handle is invalid.
        /// </summary>
        public static SafeFileHandle Open(string deviceName)
        {
            return (DeviceIO.CreateFile(deviceName,
                FileAccess.Read,
                FileShare.Read | FileShare.Write | FileShare.Delete,
                0,
                FileMode.Open,
                0, IntPtr.Zero)
                );
        }

        /// <summary>
        /// Does nothing for a null, invalid or already closed handle.
        /// </summary>
        public static void Close(SafeFileHandle handle)
        {
            if (handle != null)
            {
                if (!handle.IsInvalid)
                {
                    if (!handle.IsClosed)
                    {
                        handle.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Retries only when the call succeeds but returns zero bytes; a Win32 error or any
        /// returned data ends the loop at once. Example: maxTries 3 with three empty replies makes
        /// three calls, sleeps 150 ms in total and returns -1. The do-while runs at least one call
        /// even when maxTries is 0.
        /// </summary>
        public static int ControlWithRetry(int maxTries, SafeFileHandle handle, uint dwIoControlCode, IntPtr lpInBuffer, int nInBufferSize, IntPtr lpOutBuffer, int nOutBufferSize, out int lpBytesReturned)
        {
            int error;
            int tries = 0;
            do
            {

                error = Control(handle, dwIoControlCode, lpInBuffer, nInBufferSize, lpOutBuffer, nOutBufferSize, out lpBytesReturned);
                if ((error != 0) || (lpBytesReturned != 0))
                    break;
                tries++;
                Thread.Sleep(SLEEP);
            } while (tries < maxTries);



            // An empty reply after the last try becomes -1, so callers can tell it apart from
            // success.
            if ((error == 0) && (lpBytesReturned == 0))
                error = -1;

            return (error);
        }

        /// <summary>
        /// Passes no OVERLAPPED structure and turns a false return into the thread's last Win32
        /// error.
        /// </summary>
        public static int Control(SafeFileHandle handle, uint dwIoControlCode, IntPtr lpInBuffer, int nInBufferSize, IntPtr lpOutBuffer, int nOutBufferSize, out int lpBytesReturned)
        {

            int error = 0;
            bool okay = DeviceIoControl(
                handle,
                dwIoControlCode,
                lpInBuffer,
                nInBufferSize,
                lpOutBuffer,
                nOutBufferSize,
                out lpBytesReturned,
                IntPtr.Zero
                );

            if (!okay)
            {
                error = Marshal.GetLastWin32Error();
                // A failure whose last error is 0 is mapped to -1, so any nonzero result means
                // failure.
                if (error == 0)
                    error = -1;
            }

            return (error);
        }
    }
}
