/*
 * Copies bytes between byte arrays, unmanaged memory and marshaled structures, and formats and
 * compares pointer values. RawDataToObject reads a structure in place from a pinned array.
 * UnManagedToBytes and ObjectToBytes marshal a structure into a temporary HGlobal block and copy
 * part of it out. IntPtrToBytes copies from memory the caller already holds, and the pointer
 * helpers choose 32- or 64-bit reads from IntPtr.Size.
 */
using System;
using System.Runtime.InteropServices;

namespace USBLib
{
    public class Conversion
    {
        /// <summary>
        /// Pinning stops the garbage collector from moving the array while PtrToStructure reads
        /// overlayType's marshaled size from its address.
        /// </summary>
        public static object RawDataToObject(byte[] rawData, Type overlayType)
        {
            object element = null;

            GCHandle rawDataHandle = GCHandle.Alloc(rawData, GCHandleType.Pinned);

            try
            {
                IntPtr rawDataPtr = rawDataHandle.AddrOfPinnedObject();
                element = Marshal.PtrToStructure(rawDataPtr, overlayType);
            }
            finally
            {
                rawDataHandle.Free();
            }

            return (element);
        }

        public static void ZeroBytes(byte[] buffer)
        {
            for (int i = 0; i < buffer.Length; i++)
                buffer[i] = 0;
        }

        /// <summary>
        /// Copies length bytes starting at offset in the marshaled structure into
        /// buffer[0..length); the block size comes from Marshal.SizeOf. Example: rawsize 16, offset
        /// 4, length 8 copies bytes 4 to 11 into buffer 0 to 7, while offset 10 with length 8
        /// throws because 18 &gt; 16.
        /// </summary>
        public static unsafe void UnManagedToBytes(object unManagedObj, Type objectType, int offset, int length, ref byte[] buffer)
        {
            int rawsize = Marshal.SizeOf(objectType);
            IntPtr rawdata = Marshal.AllocHGlobal(rawsize);
            try
            {
                Marshal.StructureToPtr(unManagedObj, rawdata, false);
                byte* rawBuffer = (byte*)(void*)rawdata;
                if (length > buffer.Length)
                    throw (new ArgumentException());

                if (offset + length > rawsize)
                    throw new ArgumentException();

                for (int i = 0; i < length; i++)
                    buffer[i] = *(rawBuffer + offset + i);
            }
            finally
            {
                // Freed on every path, also when a length check throws.
                Marshal.FreeHGlobal(rawdata); 
            }
        }

        /// <summary>
        /// A range running past maxSize is shortened rather than rejected. Example: maxSize 10,
        /// offset 6, length 8 copies only 4 bytes into buffer[0..4).
        /// </summary>
        public static unsafe void IntPtrToBytes(IntPtr mptr, int maxSize, int offset, int length, ref byte[] buffer)
        {
            byte* dataReportBuffer = (byte*)(void*)mptr;
            if (maxSize < offset)
                throw new ArgumentException("Invalid offset");

            if (offset + length > maxSize)
                length = maxSize - offset;

            for (int i = 0; i < length; i++)
                buffer[i] = *(dataReportBuffer + offset + i);
        }

        /// <summary>
        /// Unlike UnManagedToBytes, this reads from the start of the structure and writes at
        /// buffer[offset], with the block size supplied by the caller.
        /// </summary>
        public static unsafe void ObjectToBytes(object unManagedObj, int totalSize, int offset, int length, ref byte[] buffer)
        {
            IntPtr rawdata = Marshal.AllocHGlobal(totalSize);
            Marshal.StructureToPtr(unManagedObj, rawdata, false);
            byte* rawBuffer = (byte*)(void*)rawdata;

            for (int i = 0; i < length; i++)
                buffer[i + offset] = *(rawBuffer + i);

            Marshal.FreeHGlobal(rawdata);
        }

        // provide a string version of the IntPtr's value (32-bit or 64-bit)
        public static string IntPtrToString(IntPtr ptr)
        {
            if (IntPtr.Size == Marshal.SizeOf(typeof(UInt32)))
                return (String.Format("{0:x}", ptr.ToInt32()));
            else
                return (String.Format("{0:x}", ptr.ToInt64()));
        }

        // provide a long integer version comparison of the pointer
        // we don't care about the exact value, just return the difference
        // 0 means the values are the same
        public static long IntPtrCompare(IntPtr ptr, int compareValue)
        {
            // On 32-bit the subtraction is done in int and then widened to long on return.
            if (IntPtr.Size == Marshal.SizeOf(typeof(UInt32)))
            {
                return (ptr.ToInt32() - compareValue);
            }
            else
            {
                return (ptr.ToInt64() - compareValue);
            }

        }

        // true when the pointer's value equals compareValue
        public static bool IntPtrEqual(IntPtr ptr, int compareValue)
        {
            return (Conversion.IntPtrCompare(ptr, compareValue) == 0);
        }
    }
}
