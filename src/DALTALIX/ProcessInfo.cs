/*
 * Looks up and acts on running processes through Win32 calls. ProcessRunning, ExecPath and
 * ParentProcessId each take a process snapshot, walk its entries until one has the given pid, read
 * what they need, and close the snapshot handle in a finally block. ModuleInfo does the same with
 * a module snapshot of one process but reads only the first entry. Terminate opens the process for
 * termination and retries a few times on failure. No state is shared between calls, so they can be
 * made in any order.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using DALTALIX.Native.Win32;

namespace DALTALIX
{
    /// <summary>
    /// Implements the ProcessInfo class.
    /// </summary>
    public class ProcessInfo
    {
        /// <summary>
        /// Returns 1 if no snapshot could be taken or its first entry could not be read, 0 if pid
        /// was found, and otherwise the Win32 error that ended the walk.
        /// </summary>
        public static int ProcessRunning(int pid)
        {            
            // Stays 1 for the early failure returns and is cleared to 0 only once the walk begins.
            int error = 1;
            kernel.PROCESSENTRY32 PE32 = new kernel.PROCESSENTRY32();
            IntPtr snap = kernel.CreateToolhelp32Snapshot(kernel.SnapshotFlags.Process, 0);
            if (USBLib.Conversion.IntPtrCompare(snap, Const.INVALID_HANDLE_VALUE) == 0)
            {
                return error;
            }
            try
            {
               // Toolhelp requires dwSize to be set to the struct size before Process32First, or
               // the call fails.
               PE32.dwSize = (uint)Marshal.SizeOf(PE32);
               if (!kernel.Process32First(snap, ref PE32))
               {
                    // Trace information result code.
                    Trace.WriteLine(string.Format("ParentPID:ProcessId Process32First error: {0}", Marshal.GetLastWin32Error()));
                    return error;
               }
               bool findPid = false;

               error = 0;
               do
               {
                   // The first matching entry ends the search, so later entries are never
                   // examined.
                   if (PE32.th32ProcessID == pid) 
                   {
                       findPid = true;
                       break;

                   }
               } while (kernel.Process32Next(snap, ref PE32));

               if (!findPid)
               {
                   // When the walk runs off the end without a match, the error left by the final
                   // Process32Next becomes the result.
                   error = Marshal.GetLastWin32Error();
               }
            }
            finally
            {
                kernel.CloseHandle(snap);
            }
            return error;
        }

        /// <summary>
        /// Same walk as ProcessRunning, and it also copies the matching entry's szExeFile into
        /// exePath.
        /// </summary>
        public static int ExecPath(int pid, out string exePath)
        {
            int error = 1;
            kernel.PROCESSENTRY32 PE32 = new kernel.PROCESSENTRY32();
            exePath = string.Empty;
            IntPtr snap = kernel.CreateToolhelp32Snapshot(kernel.SnapshotFlags.Process, 0);
            if (USBLib.Conversion.IntPtrCompare(snap, Const.INVALID_HANDLE_VALUE) == 0)
            {
                return error;
            }
            try
            {
               PE32.dwSize = (uint)Marshal.SizeOf(PE32);
               if (!kernel.Process32First(snap, ref PE32))
               {
                    // Trace information result code.
                    Trace.WriteLine(string.Format("ParentPID:ProcessId Process32First error: {0}", Marshal.GetLastWin32Error()));
                    return error;
               }
               bool findPid = false;

               // exePath stays empty unless the pid is found. The error code follows the same
               // rules as in ProcessRunning.
               error = 0;
               do
               {
                   if (PE32.th32ProcessID == pid) 
                   {
                       exePath = (string)PE32.szExeFile.Clone();
                       findPid = true;
                       break;

                   }
               } while (kernel.Process32Next(snap, ref PE32));

               if (!findPid)
               {
                   error = Marshal.GetLastWin32Error();
               }
            }
            finally
            {
                kernel.CloseHandle(snap);
            }
            return error;
        }

        /// <summary>
        /// Returns the parent pid of pid, or 0 when the snapshot fails, its first entry can't be
        /// read, or pid is not in it. Callers therefore can't tell a missing process from a parent
        /// id of 0.
        /// </summary>
        public static int ParentProcessId(int pid)
        {
            int parentId = 0;
            kernel.PROCESSENTRY32 PE32 = new kernel.PROCESSENTRY32();
            IntPtr snap = kernel.CreateToolhelp32Snapshot(kernel.SnapshotFlags.Process, 0);
            if (USBLib.Conversion.IntPtrCompare(snap, Const.INVALID_HANDLE_VALUE) == 0)
            {
                return 0;
            }
            try
            {
               PE32.dwSize = (uint)Marshal.SizeOf(PE32);
               if (!kernel.Process32First(snap, ref PE32))
               {
                    // Trace information result code.
                    Trace.WriteLine(string.Format("ParentPID:ProcessId Process32First error: {0}", Marshal.GetLastWin32Error()));
                    return 0;
               }
               do
               {
                   if (PE32.th32ProcessID == pid) 
                   {
                       // If pid is absent, parentId keeps its initial 0.
                       parentId = PE32.th32ParentProcessID;
                       break;

                   }
               } while (kernel.Process32Next(snap, ref PE32));
            }
            finally
            {
                kernel.CloseHandle(snap);
            }
            return parentId;
        }

        // Extract information from module.
        public static int ModuleInfo(int pid, out string modName, out string exePath)
        {
            kernel.MODULEENTRY32 ME32 = new kernel.MODULEENTRY32();
            modName = null;
            exePath = null;
            // The snapshot lists modules of the process pid only, not of every process.
            IntPtr snap = kernel.CreateToolhelp32Snapshot(kernel.SnapshotFlags.Module, pid);
            if (USBLib.Conversion.IntPtrCompare(snap, Const.INVALID_HANDLE_VALUE) == 0)
            {
                return Marshal.GetLastWin32Error();
            }
            try
            {
               ME32.dwSize = (uint)Marshal.SizeOf(ME32);
               if (!kernel.Module32First(snap, ref ME32))
               {
                    int error = Marshal.GetLastWin32Error();
                    Trace.WriteLine(string.Format("ModuleInfo:Module32First error: {0}", error));
                    return error;
               }

                // Only the first entry is read. Module32Next is never called.
                modName = ME32.module;
                exePath = ME32.exePath;
 
            }
            finally
            {
                kernel.CloseHandle(snap);
            }
            return 0;   // success
        }

        /// <summary>
        /// Terminates the specified pid.
        /// </summary>
        /// <param name="pid">The process id.</param>
        /// <returns>Zero for success, otherwise the error code</returns>
        public static int Terminate(int pid)
        {
            IntPtr hSrcProc;
            int iAttempts = 0;
            int errCode = 0;

            // Up to five attempts are made. Each failure, the last one included, is followed by a
            // 75 ms sleep, so a process that never dies costs about 375 ms of sleeping.
            do
            {
                // Reset on each pass so that a success after earlier failures returns 0.
                errCode = 0;
                hSrcProc = kernel.OpenProcess((uint)kernel.ProcessFlags.Terminate, false, pid);
                // OpenProcess returns a null handle on failure, so the last error tells why access
                // was refused.
                if (hSrcProc == new IntPtr(0))
                {
                    errCode = Marshal.GetLastWin32Error();
                }
                else
                {
                    if (!kernel.TerminateProcess(hSrcProc, 0))
                    {
                        errCode = Marshal.GetLastWin32Error();
                    }
                    // The handle is closed whether or not TerminateProcess succeeded.
                    kernel.CloseHandle(hSrcProc);
                }
                if (errCode == 0)
                {
                    break;
                }
                Thread.Sleep(75);
                iAttempts++;
            } while (iAttempts < 5);

            // After five failures this is the error from the last attempt only.
            return errCode;
        }

    }
}
