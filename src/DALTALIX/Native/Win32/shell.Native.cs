using System;
using System.Runtime.InteropServices;
using System.Text;

namespace DALTALIX.Native.Win32
{
    /// <summary>
    /// The shell32.dll functions (Windows build).
    /// </summary>
    public static partial class shell
    {
        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        public static extern int SHGetFolderPath(IntPtr hwndOwner, int folder, IntPtr token, uint flags, StringBuilder path);
    }
}
