using DALTALIX.Native.Win32;
using DALTALIX.PELTATIA.Devices;
using DALTALIX.PELTATIA.DevInterfaces;
using Microsoft.Win32.SafeHandles;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace USBLib
{
    /// <summary>
    /// The attached USB devices, found the way Windows exposes them: the host controllers'
    /// device interfaces lead to their root hubs, the hubs' ports are read with the USB hub
    /// IOCTLs (sent through DeviceIO), and each device is joined to its device node by the
    /// driver key the hub reports.
    /// </summary>
    public class USB
    {
        private static readonly Guid GUID_DEVINTERFACE_USB_HOST_CONTROLLER = new Guid("3ABF6F2D-71C4-462A-8A92-1E6861E6AF27");
        private static readonly Guid GUID_DEVINTERFACE_USB_DEVICE = new Guid("A5DCBF10-6530-11D2-901F-00C04FB951ED");

        // The root hub name is asked of a host controller, the node information of a hub: both
        // use the same code.
        private const uint IOCTL_USB_GET_ROOT_HUB_NAME = 0x220408;
        private const uint IOCTL_USB_GET_NODE_INFORMATION = 0x220408;
        private const uint IOCTL_USB_GET_DESCRIPTOR_FROM_NODE_CONNECTION = 0x220410;
        private const uint IOCTL_USB_GET_NODE_CONNECTION_NAME = 0x220414;
        private const uint IOCTL_USB_GET_NODE_CONNECTION_DRIVERKEY_NAME = 0x220420;
        private const uint IOCTL_USB_GET_NODE_CONNECTION_INFORMATION_EX = 0x220448;

        private const byte USB_CONFIGURATION_DESCRIPTOR_TYPE = 2;
        private const byte USB_STRING_DESCRIPTOR_TYPE = 3;
        private const byte USB_INTERFACE_DESCRIPTOR_TYPE = 4;
        private const int DeviceConnected = 1;
        private const uint CM_DRP_DRIVER = 0x0000000A;
        private const int ERROR_NOT_FOUND = 1168;

        /// <summary>
        /// Descriptor requests are tried this often while the hub answers with no data.
        /// </summary>
        private const int MAX_TRIES = 3;

        // Sizes of the fixed parts of the hub IOCTL structures (byte-packed, as in usbioctl.h).
        private const int NODE_INFORMATION_SIZE = 76;
        private const int NUMBER_OF_PORTS_OFFSET = 6;
        private const int ROOT_HUB_NAME_SIZE = 6;
        private const int NODE_CONNECTION_NAME_SIZE = 10;
        private const int MAX_PIPES = 30;
        private const int PIPE_INFO_SIZE = 11;
        private const int MAX_DESCRIPTOR_LENGTH = 255;

        /// <summary>
        /// The standard USB device descriptor (18 bytes), as the hub returns it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DeviceDescriptor
        {
            public byte Length;
            public byte DescriptorType;
            public ushort USBVersion;
            public byte DeviceClass;
            public byte DeviceSubClass;
            public byte DeviceProtocol;
            public byte MaxPacketSize0;
            public ushort Vendor;
            public ushort Product;
            public ushort ProductVersion;
            public byte Manufacturer_Index;
            public byte Product_Index;
            public byte SerialNumber_Index;
            public byte NumConfigurations;
        }

        /// <summary>
        /// USB_NODE_CONNECTION_INFORMATION_EX without its pipe list.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct NodeConnectionInformationEx
        {
            public int ConnectionIndex;
            public DeviceDescriptor DeviceDescriptor;
            public byte CurrentConfigurationValue;
            public byte Speed;
            public byte DeviceIsHub;
            public ushort DeviceAddress;
            public int NumberOfOpenPipes;
            public int ConnectionStatus;
        }

        /// <summary>
        /// USB_DESCRIPTOR_REQUEST without its data: a GET_DESCRIPTOR control request for the
        /// device on a hub port.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct DescriptorRequest
        {
            public int ConnectionIndex;
            public byte bmRequest;
            public byte bRequest;
            public ushort wValue;
            public ushort wIndex;
            public ushort wLength;
        }

        /// <summary>
        /// The configuration descriptor header (9 bytes).
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct ConfigurationDescriptor
        {
            public byte Length;
            public byte DescriptorType;
            public ushort TotalLength;
            public byte NumInterfaces;
            public byte ConfigurationValue;
            public byte Configuration_Index;
            public byte Attributes;
            public byte MaxPower;
        }

        /// <summary>
        /// The interface descriptor (9 bytes).
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct InterfaceDescriptor
        {
            public byte Length;
            public byte DescriptorType;
            public byte InterfaceNumber;
            public byte AlternateSetting;
            public byte NumEndpoints;
            public byte InterfaceClass;
            public byte InterfaceSubClass;
            public byte InterfaceProtocol;
            public byte Interface_Index;
        }

        /// <summary>
        /// One interface of a configuration (its alternate setting 0).
        /// </summary>
        public class DeviceInterface
        {
            public byte InterfaceNum;
            public byte Class;
            public byte SubClass;
            public byte Protocol;
        }

        /// <summary>
        /// A configuration of a device, with one entry per interface number.
        /// </summary>
        public class Config
        {
            public byte ConfigurationValue;
            public List<DeviceInterface> InterfaceList = new List<DeviceInterface>();
        }

        /// <summary>
        /// A device on a hub port, with what its device node tells of it.
        /// </summary>
        public class USBDevice
        {
            /// <summary>
            /// The device descriptor the hub reported.
            /// </summary>
            public DeviceDescriptor Descriptor;
            /// <summary>
            /// The value (not the index) of the configuration the device is in; 0 when it is
            /// not configured.
            /// </summary>
            public byte CurrentConfig;
            /// <summary>
            /// The port (connection index) on the parent hub.
            /// </summary>
            public int PortNumber;
            /// <summary>
            /// The device path of the parent hub.
            /// </summary>
            public string HubPath;
            public string InstanceID;
            /// <summary>
            /// The setup class GUID in braces, e.g. {36fc9e60-c465-11cf-8056-444553540000}.
            /// </summary>
            public string ClassGUID;
            public string DriverDescription;
            /// <summary>
            /// The serial number string in the device's first language; null when it has none.
            /// </summary>
            public string SerialNumber;
            /// <summary>
            /// The instance IDs of the device node's direct children.
            /// </summary>
            public List<string> ChildInstanceIdList = new List<string>();

            /// <summary>
            /// Reads the configuration with the value configValue and its interfaces. The
            /// header of each configuration is read in one packet of endpoint 0
            /// (maxPacketSize0, at least 8 bytes, which holds the total length and the value),
            /// then the whole matching one. Returns 0, a Win32 error, -1 for an empty answer,
            /// or ERROR_NOT_FOUND when no configuration has that value.
            /// </summary>
            public int GetConfig(byte configValue, byte maxPacketSize0, out Config config)
            {
                config = null;
                int headLength = maxPacketSize0 < 8 ? Marshal.SizeOf(typeof(ConfigurationDescriptor)) : maxPacketSize0;
                SafeFileHandle hub = Open();
                try
                {
                    for (int index = 0; index < Descriptor.NumConfigurations; index++)
                    {
                        byte[] data;
                        int error = GetDescriptor(hub, PortNumber, USB_CONFIGURATION_DESCRIPTOR_TYPE, (byte)index, 0, headLength, out data);
                        if (error != 0)
                            return error;
                        if (data.Length < 6 || data[5] != configValue)
                            continue;

                        int totalLength = data[2] | (data[3] << 8);
                        error = GetDescriptor(hub, PortNumber, USB_CONFIGURATION_DESCRIPTOR_TYPE, (byte)index, 0, totalLength, out data);
                        if (error != 0)
                            return error;
                        config = ParseConfig(data);
                        return 0;
                    }
                }
                finally
                {
                    Close(hub);
                }
                return ERROR_NOT_FOUND;
            }

            /// <summary>
            /// Opens the parent hub, through which the device's descriptors are read. Failure
            /// gives an invalid handle.
            /// </summary>
            public SafeFileHandle Open()
            {
                return DeviceIO.Open(HubPath);
            }

            public void Close(SafeFileHandle handle)
            {
                DeviceIO.Close(handle);
            }

            /// <summary>
            /// The LANGIDs of string descriptor 0 of the device on a port, or null when it has
            /// none or cannot be read.
            /// </summary>
            public static int[] LanguageIds(SafeFileHandle hub, int port)
            {
                byte[] data;
                if (GetDescriptor(hub, port, USB_STRING_DESCRIPTOR_TYPE, 0, 0, MAX_DESCRIPTOR_LENGTH, out data) != 0)
                    return null;
                if (data.Length < 2 || data[1] != USB_STRING_DESCRIPTOR_TYPE)
                    return null;

                int length = Math.Min(data[0], data.Length);
                int[] ids = new int[(length - 2) / 2];
                for (int i = 0; i < ids.Length; i++)
                    ids[i] = data[2 + 2 * i] | (data[3 + 2 * i] << 8);
                return ids;
            }

            /// <summary>
            /// String descriptor index of the device on a port in language langId: the text of
            /// its bLength bytes, or an empty string (never null) when it cannot be read.
            /// </summary>
            public static string GetStringDescriptor(SafeFileHandle hub, int port, int index, int langId)
            {
                byte[] data;
                if (GetDescriptor(hub, port, USB_STRING_DESCRIPTOR_TYPE, (byte)index, langId, MAX_DESCRIPTOR_LENGTH, out data) != 0)
                    return string.Empty;
                if (data.Length < 2 || data[1] != USB_STRING_DESCRIPTOR_TYPE)
                    return string.Empty;

                int length = Math.Min(data[0], data.Length);
                return Encoding.Unicode.GetString(data, 2, (length - 2) & ~1);
            }
        }

        /// <summary>
        /// Every device attached to the hubs of every host controller, in port order, the devices
        /// behind external hubs after those of the hub's own level. Never null; empty when there
        /// is none.
        /// </summary>
        public static List<USBDevice> GetConnectedDevices()
        {
            List<USBDevice> devices = new List<USBDevice>();

            // The hub reports each device's driver key, and the device node with that key is
            // found among the USB device interfaces.
            Dictionary<string, uint> nodes = new Dictionary<string, uint>(StringComparer.OrdinalIgnoreCase);
            DevInterfaceList usbDevices = new DevInterfaceList();
            usbDevices.Enumerate(GUID_DEVINTERFACE_USB_DEVICE);
            foreach (DevInterface di in usbDevices)
            {
                string driverKey = GetDriverKey(di.DevInst);
                if (!String.IsNullOrEmpty(driverKey))
                    nodes[driverKey] = di.DevInst;
            }

            DevInterfaceList controllers = new DevInterfaceList();
            controllers.Enumerate(GUID_DEVINTERFACE_USB_HOST_CONTROLLER);
            foreach (DevInterface hcd in controllers)
            {
                string rootHub = null;
                SafeFileHandle handle = DeviceIO.Open(hcd.DevicePath);
                try
                {
                    if (!handle.IsInvalid)
                        rootHub = GetRootHubName(handle);
                }
                finally
                {
                    DeviceIO.Close(handle);
                }
                if (!String.IsNullOrEmpty(rootHub))
                    EnumerateHub(@"\\.\" + rootHub, nodes, devices);
            }
            return devices;
        }

        private static void EnumerateHub(string hubPath, Dictionary<string, uint> nodes, List<USBDevice> devices)
        {
            List<string> downstreamHubs = new List<string>();
            SafeFileHandle hub = DeviceIO.Open(hubPath);
            try
            {
                if (hub.IsInvalid)
                    return;

                byte[] nodeInfo;
                if (Ioctl(hub, IOCTL_USB_GET_NODE_INFORMATION, new byte[NODE_INFORMATION_SIZE], NODE_INFORMATION_SIZE, out nodeInfo) != 0
                    || nodeInfo.Length <= NUMBER_OF_PORTS_OFFSET)
                    return;
                int ports = nodeInfo[NUMBER_OF_PORTS_OFFSET];

                int infoSize = Marshal.SizeOf(typeof(NodeConnectionInformationEx));
                for (int port = 1; port <= ports; port++)
                {
                    byte[] data;
                    if (Ioctl(hub, IOCTL_USB_GET_NODE_CONNECTION_INFORMATION_EX, BitConverter.GetBytes(port),
                            infoSize + MAX_PIPES * PIPE_INFO_SIZE, out data) != 0 || data.Length < infoSize)
                        continue;
                    NodeConnectionInformationEx info =
                        (NodeConnectionInformationEx)Conversion.RawDataToObject(data, typeof(NodeConnectionInformationEx));
                    if (info.ConnectionStatus != DeviceConnected)
                        continue;

                    // A hub is walked, not listed: its device node's children are the devices
                    // on its ports, not interfaces of its own.
                    if (info.DeviceIsHub != 0)
                    {
                        string name = GetNodeConnectionName(hub, IOCTL_USB_GET_NODE_CONNECTION_NAME, port);
                        if (!String.IsNullOrEmpty(name))
                            downstreamHubs.Add(@"\\.\" + name);
                        continue;
                    }

                    USBDevice device = new USBDevice();
                    device.HubPath = hubPath;
                    device.PortNumber = port;
                    device.Descriptor = info.DeviceDescriptor;
                    device.CurrentConfig = info.CurrentConfigurationValue;
                    LoadDeviceNode(device, GetNodeConnectionName(hub, IOCTL_USB_GET_NODE_CONNECTION_DRIVERKEY_NAME, port), nodes);
                    if (device.Descriptor.SerialNumber_Index != 0)
                    {
                        int[] langIds = USBDevice.LanguageIds(hub, port);
                        if (langIds != null && langIds.Length > 0)
                            device.SerialNumber = USBDevice.GetStringDescriptor(hub, port, device.Descriptor.SerialNumber_Index, langIds[0]);
                    }
                    devices.Add(device);
                }
            }
            finally
            {
                DeviceIO.Close(hub);
            }

            foreach (string downstreamHub in downstreamHubs)
                EnumerateHub(downstreamHub, nodes, devices);
        }

        /// <summary>
        /// Fills the device node's instance ID, class, description and children.
        /// </summary>
        private static void LoadDeviceNode(USBDevice device, string driverKey, Dictionary<string, uint> nodes)
        {
            uint devInst;
            if (String.IsNullOrEmpty(driverKey) || !nodes.TryGetValue(driverKey, out devInst))
                return;

            Device node = new Device(devInst);
            device.InstanceID = node.PNPID;
            if (node.InstFound)
                device.ClassGUID = node.ClassGuid.ToString("B");
            device.DriverDescription = node.Description;

            uint child = 0;
            int res = cfgmgr.CM_Get_Child(ref child, devInst, 0);
            while (res == cfgmgr.CR_SUCCESS)
            {
                StringBuilder id = new StringBuilder(1024);
                if (cfgmgr.CM_Get_Device_ID(child, id, id.Capacity, 0) == cfgmgr.CR_SUCCESS)
                    device.ChildInstanceIdList.Add(id.ToString());
                res = cfgmgr.CM_Get_Sibling(ref child, child, 0);
            }
        }

        private static string GetDriverKey(uint devInst)
        {
            using (UnmanagedMemory mem = new UnmanagedMemory(1024))
            {
                uint type = 0;
                uint size = (uint)mem.Size;
                if (cfgmgr.CM_Get_DevNode_Registry_Property(devInst, CM_DRP_DRIVER, ref type, mem.Buffer, ref size, 0) != cfgmgr.CR_SUCCESS)
                    return null;
                return Marshal.PtrToStringAuto(mem.Buffer);
            }
        }

        /// <summary>
        /// USB_ROOT_HUB_NAME, asked first for its length and then in full.
        /// </summary>
        private static string GetRootHubName(SafeFileHandle hcd)
        {
            byte[] data;
            if (Ioctl(hcd, IOCTL_USB_GET_ROOT_HUB_NAME, new byte[0], ROOT_HUB_NAME_SIZE, out data) != 0 || data.Length < 4)
                return null;
            int actualLength = BitConverter.ToInt32(data, 0);
            if (Ioctl(hcd, IOCTL_USB_GET_ROOT_HUB_NAME, new byte[0], actualLength, out data) != 0)
                return null;
            return UnicodeString(data, 4);
        }

        /// <summary>
        /// USB_NODE_CONNECTION_NAME or USB_NODE_CONNECTION_DRIVERKEY_NAME of a port (same
        /// layout), asked first for its length and then in full.
        /// </summary>
        private static string GetNodeConnectionName(SafeFileHandle hub, uint code, int port)
        {
            byte[] request = new byte[NODE_CONNECTION_NAME_SIZE];
            BitConverter.GetBytes(port).CopyTo(request, 0);
            byte[] data;
            if (Ioctl(hub, code, request, NODE_CONNECTION_NAME_SIZE, out data) != 0 || data.Length < 8)
                return null;
            int actualLength = BitConverter.ToInt32(data, 4);
            if (actualLength <= NODE_CONNECTION_NAME_SIZE)
                return null;
            request = new byte[actualLength];
            BitConverter.GetBytes(port).CopyTo(request, 0);
            if (Ioctl(hub, code, request, actualLength, out data) != 0)
                return null;
            return UnicodeString(data, 8);
        }

        private static string UnicodeString(byte[] data, int offset)
        {
            if (data.Length <= offset)
                return string.Empty;
            string s = Encoding.Unicode.GetString(data, offset, (data.Length - offset) & ~1);
            int end = s.IndexOf('\0');
            return end < 0 ? s : s.Substring(0, end);
        }

        /// <summary>
        /// GET_DESCRIPTOR for the device on a port; data holds what came back after the
        /// request header. Returns 0, a Win32 error, or -1 for an empty answer.
        /// </summary>
        private static int GetDescriptor(SafeFileHandle hub, int port, byte type, byte index, int langId, int length, out byte[] data)
        {
            DescriptorRequest request = new DescriptorRequest();
            request.ConnectionIndex = port;
            request.bmRequest = 0x80;
            request.bRequest = 6;
            request.wValue = (ushort)((type << 8) | index);
            request.wIndex = (ushort)langId;
            request.wLength = (ushort)length;

            int headerSize = Marshal.SizeOf(typeof(DescriptorRequest));
            byte[] input = new byte[headerSize + length];
            Conversion.UnManagedToBytes(request, typeof(DescriptorRequest), 0, headerSize, ref input);

            byte[] output;
            int error = Ioctl(hub, IOCTL_USB_GET_DESCRIPTOR_FROM_NODE_CONNECTION, input, input.Length, out output);
            data = new byte[0];
            if (error != 0)
                return error;
            if (output.Length <= headerSize)
                return -1;
            data = new byte[output.Length - headerSize];
            Array.Copy(output, headerSize, data, 0, data.Length);
            return 0;
        }

        /// <summary>
        /// Sends an IOCTL with one buffer for input and output (METHOD_BUFFERED), as the hub
        /// IOCTLs expect; output holds the bytes returned.
        /// </summary>
        private static int Ioctl(SafeFileHandle handle, uint code, byte[] input, int outputSize, out byte[] output)
        {
            int size = Math.Max(input.Length, outputSize);
            IntPtr buffer = Marshal.AllocHGlobal(size);
            try
            {
                byte[] zero = new byte[size];
                input.CopyTo(zero, 0);
                Marshal.Copy(zero, 0, buffer, size);

                int returned;
                int error = DeviceIO.ControlWithRetry(MAX_TRIES, handle, code, buffer, input.Length, buffer, outputSize, out returned);
                output = new byte[0];
                if (error == 0)
                {
                    output = new byte[returned];
                    Conversion.IntPtrToBytes(buffer, size, 0, returned, ref output);
                }
                return error;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        private static Config ParseConfig(byte[] data)
        {
            Config config = new Config();
            int headerSize = Marshal.SizeOf(typeof(ConfigurationDescriptor));
            if (data.Length >= headerSize)
                config.ConfigurationValue = ((ConfigurationDescriptor)Conversion.RawDataToObject(data, typeof(ConfigurationDescriptor))).ConfigurationValue;

            int interfaceSize = Marshal.SizeOf(typeof(InterfaceDescriptor));
            int offset = 0;
            while (offset + 2 <= data.Length && data[offset] >= 2)
            {
                if (data[offset + 1] == USB_INTERFACE_DESCRIPTOR_TYPE && offset + interfaceSize <= data.Length)
                {
                    byte[] raw = new byte[interfaceSize];
                    Array.Copy(data, offset, raw, 0, interfaceSize);
                    InterfaceDescriptor id = (InterfaceDescriptor)Conversion.RawDataToObject(raw, typeof(InterfaceDescriptor));
                    // Alternate settings of an interface are not listed again.
                    if (id.AlternateSetting == 0)
                    {
                        DeviceInterface di = new DeviceInterface();
                        di.InterfaceNum = id.InterfaceNumber;
                        di.Class = id.InterfaceClass;
                        di.SubClass = id.InterfaceSubClass;
                        di.Protocol = id.InterfaceProtocol;
                        config.InterfaceList.Add(di);
                    }
                }
                offset += data[offset];
            }
            return config;
        }
    }
}
