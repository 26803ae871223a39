namespace DALTALIX.Native.Win32
{
    /// <summary>
    /// Win32 values shared by the API declarations, as integers for Conversion.IntPtrEqual.
    /// </summary>
    public static class Const
    {
        /// <summary>
        /// The handle value Win32 functions return on failure.
        /// </summary>
        public const int INVALID_HANDLE_VALUE = -1;
    }
}
