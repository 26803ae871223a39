namespace DALTALIX.Native.Win32
{
    /// <summary>
    /// Configuration Manager (cfgmgr32.dll): device nodes of the device tree. This part holds
    /// the constants; the functions are declared in cfgmgr.Native.cs. The functions return a
    /// CONFIGRET code and do not set the last Win32 error.
    /// </summary>
    public static partial class cfgmgr
    {
        // CONFIGRET codes
        public const int CR_SUCCESS = 0x00000000;
        public const int CR_INVALID_POINTER = 0x00000003;
        public const int CR_INVALID_FLAG = 0x00000004;
        public const int CR_INVALID_DEVNODE = 0x00000005;
        public const int CR_NO_SUCH_DEVNODE = 0x0000000D;
        public const int CR_INVALID_PROPERTY = 0x00000015;
        public const int CR_BUFFER_SMALL = 0x0000001A;
        public const int CR_NO_SUCH_VALUE = 0x00000025;

        // CM_Get_DevNode_Registry_Property properties (the SPDRP_ value plus one)
        public const uint CM_DRP_DEVICEDESC = 0x00000001;
        public const uint CM_DRP_CLASSGUID = 0x00000009;
        public const uint CM_DRP_FRIENDLYNAME = 0x0000000D;

        // Registry value types of the properties
        public const uint REG_SZ = 1;
    }
}
