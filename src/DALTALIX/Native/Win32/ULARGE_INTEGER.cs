/*
 * Eight-byte struct, low half first; its value is HighPart times 2^32 plus LowPart.
 */
using System.Runtime.InteropServices;

namespace DALTALIX.Native.Win32
{
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct ULARGE_INTEGER
    {
        public uint LowPart;
        public uint HighPart;
    }
}
