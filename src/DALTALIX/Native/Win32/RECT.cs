/*
 * Four ints in declared order, matching the Win32 RECT layout for interop.
 */
using System.Runtime.InteropServices;

namespace DALTALIX.Native.Win32
{
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }
}
