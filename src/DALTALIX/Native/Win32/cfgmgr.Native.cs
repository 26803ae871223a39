/*
 * Declares the Configuration Manager calls that find a device node by its instance ID, walk the
 * device tree through parent, child and sibling links, and read a node's ID, registry properties
 * and status, or re-enumerate it.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace DALTALIX.Native.Win32
{
    /// <summary>
    /// The cfgmgr32.dll functions (Windows build).
    /// </summary>
    public static partial class cfgmgr
    {
        /// <summary>
        /// devInst receives the node handle that the other calls take.
        /// </summary>
        [DllImport("cfgmgr32.dll", CharSet = CharSet.Auto)]
        public static extern int CM_Locate_DevNode(ref uint devInst, string deviceId, int flags);

        /// <summary>
        /// bufferLen counts characters, and the buffer must leave room for the terminating null.
        /// </summary>
        [DllImport("cfgmgr32.dll", CharSet = CharSet.Auto)]
        public static extern int CM_Get_Device_ID(uint devInst, StringBuilder buffer, int bufferLen, int flags);

        [DllImport("cfgmgr32.dll")]
        public static extern int CM_Get_Parent(ref uint parentDevInst, uint devInst, int flags);

        /// <summary>
        /// Get_Child and then repeated Get_Sibling list a node's children; the walk ends when a
        /// call returns CR_NO_SUCH_DEVNODE.
        /// </summary>
        [DllImport("cfgmgr32.dll")]
        public static extern int CM_Get_Child(ref uint childDevInst, uint devInst, int flags);

        [DllImport("cfgmgr32.dll")]
        public static extern int CM_Get_Sibling(ref uint siblingDevInst, uint devInst, int flags);

        /// <summary>
        /// A call with too small a length returns CR_BUFFER_SMALL and sets length to the bytes
        /// needed, so allocate that much and call again.
        /// </summary>
        [DllImport("cfgmgr32.dll", CharSet = CharSet.Auto)]
        public static extern int CM_Get_DevNode_Registry_Property(uint devInst, uint property, ref uint regDataType,
            IntPtr buffer, ref uint length, int flags);

        /// <summary>
        /// status receives DN_ flags and problemNumber a CM_PROB_ code.
        /// </summary>
        [DllImport("cfgmgr32.dll")]
        public static extern int CM_Get_DevNode_Status(ref int status, ref int problemNumber, uint devInst, int flags);

        [DllImport("cfgmgr32.dll")]
        public static extern int CM_Reenumerate_DevNode(uint devInst, int flags);
    }
}
