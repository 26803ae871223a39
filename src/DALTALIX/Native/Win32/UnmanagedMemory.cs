using System;
using System.Runtime.InteropServices;

namespace DALTALIX.Native.Win32
{
    /// <summary>
    /// A block of unmanaged memory for native calls that fill a caller's buffer. It is freed on
    /// Dispose, or by the finalizer when the owner never disposes it.
    /// </summary>
    public class UnmanagedMemory : IDisposable
    {
        private IntPtr _buffer;
        private int _size;

        /// <summary>
        /// Allocates size bytes, zeroed.
        /// </summary>
        /// <param name="size">The size of the block in bytes.</param>
        public UnmanagedMemory(int size)
        {
            _size = size;
            _buffer = Marshal.AllocHGlobal(size);
            for (int i = 0; i < size; i++)
                Marshal.WriteByte(_buffer, i, 0);
        }

        ~UnmanagedMemory()
        {
            Dispose(false);
        }

        /// <summary>
        /// The start of the block.
        /// </summary>
        public IntPtr Buffer
        {
            get { return _buffer; }
        }

        /// <summary>
        /// The size of the block in bytes.
        /// </summary>
        public int Size
        {
            get { return _size; }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_buffer != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_buffer);
                _buffer = IntPtr.Zero;
            }
        }
    }
}
