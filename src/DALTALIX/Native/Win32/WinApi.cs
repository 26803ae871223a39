using System;

namespace DALTALIX.Native.Win32
{
    /// <summary>
    /// Win32 values shared by the API declarations, as pointer-sized handles.
    /// </summary>
    public static class WinApi
    {
        /// <summary>
        /// The handle value Win32 functions return on failure (-1).
        /// </summary>
        public static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);
    }
}
