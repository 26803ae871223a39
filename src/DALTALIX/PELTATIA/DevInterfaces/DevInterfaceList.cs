using System.Collections;
using System.Collections.Generic;

namespace DALTALIX.PELTATIA.DevInterfaces
{
    /// <summary>
    /// List of Devices enumerated.
    /// </summary>
    public class DevInterfaceList : IEnumerable<DevInterface>
    {
        #region Private Members
        private List<DevInterface> m_list = new List<DevInterface>();
        #endregion
        /// <summary>
        /// Determines if a device is already in the list of devices by its GUID, Device Path, and DevInst
        /// </summary>
        /// <param name="inf">The DevInterface() item to verify against the current list.</param>
        /// <returns>True if a duplicate is found, False if not.</returns>
        private bool FindData(ref DevInterface inf)
        {
            foreach (DevInterface item in m_list)
            {
                // A match needs all three of interface GUID, device path and DevInst to be equal,
                // so the same path under another instance still counts as new.
                if ((item.InterfaceGuid == inf.InterfaceGuid) && (item.DevicePath == inf.DevicePath) && (item.DevInst == inf.DevInst))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Enumerates devices, Builds list
        /// </summary>
        /// <param name="devInterfaceGuid">The GUID to search for</param>
        public void Enumerate(System.Guid devInterfaceGuid)
        {
            bool b = true;
            System.UInt32 index = 0;

            // Only devices present now are returned, and they are listed by interface class rather
            // than setup class, so the GUID must be an interface GUID.
            System.IntPtr hDevInfo = DALTALIX.Native.Win32.setupapi.SetupDiGetClassDevs(ref devInterfaceGuid, 0, System.IntPtr.Zero, DALTALIX.Native.Win32.setupapi.DIGCF_PRESENT | DALTALIX.Native.Win32.setupapi.DIGCF_DEVICEINTERFACE);
            if (!USBLib.Conversion.IntPtrEqual(hDevInfo, DALTALIX.Native.Win32.Const.INVALID_HANDLE_VALUE))
            {
                // The loop stops at the first index where SetupDiEnumDeviceInterfaces fails, which
                // also happens on the first call when no device matches.
                while (b)
                {
                    DALTALIX.Native.Win32.setupapi.SP_DEVICE_INTERFACE_DATA interfaceStruct = new DALTALIX.Native.Win32.setupapi.SP_DEVICE_INTERFACE_DATA();

                    // setupapi checks cbSize against the struct it expects, so it has to be set
                    // before each call.
                    interfaceStruct.cbSize = (System.UInt32)System.Runtime.InteropServices.Marshal.SizeOf(interfaceStruct);
                    b = DALTALIX.Native.Win32.setupapi.SetupDiEnumDeviceInterfaces(hDevInfo, System.IntPtr.Zero, ref devInterfaceGuid, index, ref interfaceStruct);
                    if (b)
                    {
                        DALTALIX.Native.Win32.setupapi.SP_DEVINFO_DATA devData = new DALTALIX.Native.Win32.setupapi.SP_DEVINFO_DATA();
                        devData.cbSize = (System.UInt32)System.Runtime.InteropServices.Marshal.SizeOf(devData);

                        DALTALIX.Native.Win32.setupapi.SP_DEVICE_INTERFACE_DETAIL_DATA strucDetail = new DALTALIX.Native.Win32.setupapi.SP_DEVICE_INTERFACE_DETAIL_DATA();
                        // The size expected for the detail struct differs by process bitness, so
                        // it comes from the pointer size and not from Marshal.SizeOf.
                        if (System.IntPtr.Size == 4)
                        {
                            // On 32-bit this is 4 + 2 = 6: the size field plus one character of
                            // the path.
                            strucDetail.cbSize = (System.UInt32)(System.Runtime.InteropServices.Marshal.SizeOf(typeof(System.UInt32)) + System.Runtime.InteropServices.Marshal.SizeOf(typeof(System.UInt16)));
                        }
                        else
                        {
                            strucDetail.cbSize = (System.UInt32)System.Runtime.InteropServices.Marshal.SizeOf(typeof(DALTALIX.Native.Win32.setupapi.SP_DEVICE_INTERFACE_DETAIL_DATA_SIZE_OF));
                        }

                        System.UInt32 requiredSize = 0;
                        // detailSize is the buffer length handed to setupapi, so a path longer than the
                        // managed struct can hold makes the call fail and that device is skipped.
                        System.UInt32 detailSize = (System.UInt32)System.Runtime.InteropServices.Marshal.SizeOf(typeof(DALTALIX.Native.Win32.setupapi.SP_DEVICE_INTERFACE_DETAIL_DATA));

                        if (DALTALIX.Native.Win32.setupapi.SetupDiGetDeviceInterfaceDetail(hDevInfo, ref interfaceStruct, ref strucDetail, detailSize, ref requiredSize, ref devData))
                        {
                            // Entries that are already listed are not added again, which keeps
                            // repeated calls to Enumerate from adding the same device twice.
                            DevInterface d = new DevInterface(devData.ClassGuid, devInterfaceGuid, strucDetail.DevicePath, devData.DevInst);
                            if (FindData(ref d) == false)
                                m_list.Add(d);
                        }
                    }
                    // The index goes up even when the detail query fails, so one bad device does
                    // not stop the scan.
                    index++;
                }
            }
            // This runs even when the handle is INVALID_HANDLE_VALUE.
            DALTALIX.Native.Win32.setupapi.SetupDiDestroyDeviceInfoList(hDevInfo);
        }

        #region IEnumerable<DevInterface>
        /// <summary>
        /// Enumerates the List
        /// </summary>
        /// <returns>Each DevInterface item in the list.</returns>
        public IEnumerator<DevInterface> GetEnumerator()
        {
            // Items come straight from the live list, so calling Enumerate during iteration makes
            // the enumerator throw.
            foreach (DevInterface item in m_list)
            {
                yield return item;
            }
        }

        /// <summary>
        /// More Enumerator
        /// </summary>
        /// <returns></returns>
        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion  
    }

}
