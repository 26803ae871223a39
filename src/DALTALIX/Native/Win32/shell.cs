using System;
using System.Text;

namespace DALTALIX.Native.Win32
{
    /// <summary>
    /// Shell folders (shell32.dll). This part holds the folder IDs and the helper; the function
    /// is declared in shell.Native.cs.
    /// </summary>
    public static partial class shell
    {
        /// <summary>
        /// CSIDL values of the special folders used.
        /// </summary>
        public enum ESpecialFolder
        {
            CSIDL_DESKTOPDIRECTORY = 0x0010
        }

        private const int MAX_PATH = 260;
        private const uint SHGFP_TYPE_CURRENT = 0;

        /// <summary>
        /// The current path of a special folder, or an empty string when the shell has none.
        /// </summary>
        public static string GetFolderPath(ESpecialFolder folder)
        {
            StringBuilder path = new StringBuilder(MAX_PATH);
            if (SHGetFolderPath(IntPtr.Zero, (int)folder, IntPtr.Zero, SHGFP_TYPE_CURRENT, path) != 0)
                return string.Empty;
            return path.ToString();
        }
    }
}
