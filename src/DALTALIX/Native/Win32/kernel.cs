using System;
using System.Runtime.InteropServices;

namespace DALTALIX.Native.Win32
{
    /// <summary>
    /// Process functions of kernel32.dll (Tool Help snapshots, open and terminate). This part
    /// holds the flags and structures; the functions are declared in kernel.Native.cs.
    /// </summary>
    public static partial class kernel
    {
        /// <summary>
        /// What a Tool Help snapshot includes.
        /// </summary>
        [Flags]
        public enum SnapshotFlags : uint
        {
            Process = 0x00000002,
            Module = 0x00000008
        }

        /// <summary>
        /// Process access rights.
        /// </summary>
        [Flags]
        public enum ProcessFlags : uint
        {
            Terminate = 0x00000001
        }

        /// <summary>
        /// One process of a snapshot.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct PROCESSENTRY32
        {
            public uint dwSize;
            public uint cntUsage;
            public int th32ProcessID;
            public IntPtr th32DefaultHeapID;
            public uint th32ModuleID;
            public uint cntThreads;
            public int th32ParentProcessID;
            public int pcPriClassBase;
            public uint dwFlags;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szExeFile;
        }

        /// <summary>
        /// One module of a snapshot.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct MODULEENTRY32
        {
            public uint dwSize;
            public uint th32ModuleID;
            public int th32ProcessID;
            public uint GlblcntUsage;
            public uint ProccntUsage;
            public IntPtr modBaseAddr;
            public uint modBaseSize;
            public IntPtr hModule;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string module;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string exePath;
        }
    }
}
