/*
 * Represents one Windows Plug and Play device node, identified by its instance ID string, and
 * reads and changes it through Configuration Manager (cfgmgr) and SetupAPI (setupapi) calls.
 * Constructors and SetDevice locate the node by ID and fill the fields through LoadFromDevInst.
 * Enumerate, Status and SetStatus look the node up again from PNPID on every call instead of
 * keeping a handle. SetStatus finds the matching SetupAPI entry through FindData before applying
 * an enable or disable change. The static EnumerateDevices overloads build Device objects for
 * present devices of a class, and all results are integer codes: cfgmgr values, Win32 errors, or
 * 31, 36 and 37 set here.
 */
#define TRACE

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using DALTALIX.Native.Win32;
using USBLib;

namespace DALTALIX.PELTATIA.Devices
{
  /// <summary>
  /// Provides a class for creating and enumerating a device.
  /// </summary>
  public class Device
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="Device"/> class.
    /// </summary>
    /// <param name="devInst">The DevInst.</param>
    public Device(UInt32 devInst) { LoadFromDevInst(devInst); }

    /// <summary>
    /// Initializes a new instance of the <see cref="Device"/> class.
    /// </summary>
    public Device() { m_gClassGuid = Guid.Empty; }

    /// <summary>
    /// Initializes a new instance of the <see cref="Device"/> class.
    /// </summary>
    /// <param name="PnpId">The PNP ID.</param>
    public Device(string PnpId)
    {
      // If the node can't be located, only PNPID is kept; the other fields stay null and InstFound
      // stays false.
      UInt32 devInst = 0;
      int Res = cfgmgr.CM_Locate_DevNode(ref devInst, PnpId, 0);
      if (Res == cfgmgr.CR_SUCCESS) LoadFromDevInst(devInst);
      else PNPID = PnpId;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Device"/> class.
    /// </summary>
    /// <param name="classGuid">The class GUID.</param>
    /// <param name="PnpId">The PNP ID.</param>
    public Device(Guid classGuid, string PnpId)
    {
      // The class GUID argument is kept only when the node can't be located; on success
      // LoadFromDevInst reads the class GUID from the registry instead.
      UInt32 devInst = 0;
      int Res = cfgmgr.CM_Locate_DevNode(ref devInst, PnpId, 0);
      if (Res == cfgmgr.CR_SUCCESS) LoadFromDevInst(devInst);
      else
      {
        m_gClassGuid = classGuid;
        PNPID = PnpId;
      }
    }

    /// <summary>
    /// Gets the class GUID.
    /// </summary>
    /// <value>The class GUID.</value>
    public Guid ClassGuid { get { return m_gClassGuid; } }

    /// <summary>
    /// Gets or sets the description.
    /// </summary>
    /// <value>The description.</value>
    public string Description { get { return m_sDescription; } set { m_sDescription = value; } }

    /// <summary>
    /// Gets or sets the friendly name.
    /// </summary>
    /// <value>The friendly name.</value>
    public string FriendlyName { get { return m_sFriendlyName; } set { m_sFriendlyName = value; } }

    /// <summary>
    /// Gets or sets the PNP ID.
    /// </summary>
    /// <value>The PNP ID.</value>
    public string PNPID { get { return m_sPNPID; } set { m_sPNPID = value; } }

    /// <summary>
    /// Gets or sets the parent PNP ID.
    /// </summary>
    /// <value>The parent PNP ID.</value>
    public string ParentPNPID { get { return m_sParentPNPID; } set { m_sParentPNPID = value; } }

    /// <summary>
    /// Gets or sets a value indicating whether the device instance was found.
    /// </summary>
    /// <value><c>true</c> if the device instance was found; otherwise, <c>false</c>.</value>
    public bool InstFound { get; set; }

    #region Private Fields
    /// <summary>
    /// The static EnumerateDevices overloads write these fields directly without going through the
    /// properties, so they stay null wherever a read failed.
    /// </summary>
    private string m_sDescription;
    private string m_sFriendlyName;
    private string m_sPNPID;
    private Guid m_gClassGuid;
    private string m_sParentPNPID;
    #endregion

    /// <summary>
    /// Resets every field to an empty string or Guid.Empty and marks the instance as not found.
    /// </summary>
    private void Clear()
    {
      m_gClassGuid = Guid.Empty;
      m_sPNPID = "";
      m_sDescription = "";
      m_sFriendlyName = "";
      m_sParentPNPID = "";
      InstFound = false;
    }

    /// <summary>
    /// Loads from devinst.
    /// </summary>
    /// <param name="devInst">The dev inst.</param>
    public void LoadFromDevInst(UInt32 devInst)
    {
      // Type receives the registry data type but is never checked; every property is read back as
      // a string.
      UInt32 Type = 0;
      UInt32 Size;
      // One 1024-byte buffer is reused for all three properties, so Size must be reset to the
      // buffer size before each call, because the call overwrites it with the size it wrote.
      UnmanagedMemory mem = new UnmanagedMemory(1024);

      try
      {
        // Both IDs are read first so the log messages below can name the device; their return
        // codes are ignored, and InstFound becomes true even if they failed.
        GetPNPID(devInst);
        GetParentPNPID(devInst);
        InstFound = true;

        Size = (uint)mem.Size;
        cfgmgr.CM_Get_DevNode_Registry_Property(devInst, cfgmgr.CM_DRP_FRIENDLYNAME, ref Type, mem.Buffer, ref Size, 0);
        // The call's return code is ignored; a nonzero Size is the only sign that a string was
        // written.
        if (Size > 0) m_sFriendlyName = Marshal.PtrToStringAuto(mem.Buffer);

        Size = (uint)mem.Size;
        cfgmgr.CM_Get_DevNode_Registry_Property(devInst, cfgmgr.CM_DRP_DEVICEDESC, ref Type, mem.Buffer, ref Size, 0);
        if (Size > 0) m_sDescription = Marshal.PtrToStringAuto(mem.Buffer);

        Size = (uint)mem.Size;
        cfgmgr.CM_Get_DevNode_Registry_Property(devInst, cfgmgr.CM_DRP_CLASSGUID, ref Type, mem.Buffer, ref Size, 0);
        // The text is read before Size is checked so that the catch block below can log it; when
        // Size is 0 it holds whatever the buffer last contained.
        string guidValue = Marshal.PtrToStringAuto(mem.Buffer);
        try
        {
          // Parsing expects the registry's GUID text, for example "{...}" with braces; on a parse
          // failure the old GUID is kept and InstFound stays true, while an empty value sets
          // InstFound back to false.
          if (Size > 0) m_gClassGuid = new Guid(guidValue);
          else
          {
            InstFound = false;
            Trace.WriteLine(
              String.Format("LoadFromDevInst: Invalid GUID: {0}, guid empty{1}, Error: {2}", m_sPNPID, Size, Marshal.GetLastWin32Error()));
          }
        }
        catch (Exception e)
        {
          Trace.WriteLine(String.Format("LoadFromDevInst: Invalid GUID: {0}, GUID: {1}\nException: {2}", m_sPNPID, guidValue, e));
        }
      }
      catch (Exception e)
      {
        // Any failure is logged and swallowed, so the constructors that call this never throw from
        // it.
        Trace.WriteLine(String.Format("LoadFromDevInst: Failed: DevInst: {0}, {1}\nException: {2}", devInst, m_sPNPID, e));
      }
    }

    #region Methods
    /// <summary>
    /// Opens a SetupAPI device set for m_gClassGuid and walks it until an entry's instance ID
    /// matches PNPID. Returns 0 with devSet still open and data pointing at the match, and the
    /// caller must destroy the set. Returns 36 if the set couldn't be created, or 37 once
    /// enumeration passes the last entry, in which case the set has already been destroyed.
    /// </summary>
    private int FindData(out IntPtr devSet, out setupapi.SP_DEVINFO_DATA data)
    {
      bool Result;
      int Error = 0;
      // Copied into a local because the call takes the GUID by ref.
      Guid classguid = m_gClassGuid;
      StringBuilder DeviceId = new StringBuilder(1024);

      data = new setupapi.SP_DEVINFO_DATA();

      devSet = setupapi.SetupDiGetClassDevs(ref classguid, 0, IntPtr.Zero, setupapi.DIGCF_PROFILE);
      if (Conversion.IntPtrEqual(devSet, Const.INVALID_HANDLE_VALUE))
          return 36;

      // cbSize must equal the structure size or SetupDiEnumDeviceInfo rejects the call.
      data.cbSize = (uint)Marshal.SizeOf(typeof(setupapi.SP_DEVINFO_DATA));
      data.DevInst = 0;
      data.ClassGuid = Guid.Empty;
      data.Reserved = IntPtr.Zero;

      for (uint i = 0; true; i++)
      {
        Result = setupapi.SetupDiEnumDeviceInfo(devSet, i, ref data);
        if (!Result)
        {
          setupapi.SetupDiDestroyDeviceInfoList(devSet);
          Error = 37;
          break;
        }
        // Capacity is restored on each pass because a failed ID read replaces the builder with an
        // empty one, and that entry then compares as "".
        DeviceId.Capacity = 1024;
        if (!setupapi.SetupDiGetDeviceInstanceId(devSet, ref data, DeviceId, DeviceId.Capacity, IntPtr.Zero))
          DeviceId = new StringBuilder("");

        // The comparison ignores case, so "usb\vid_x" and "USB\VID_X" match.
        if (String.Compare(DeviceId.ToString(), PNPID, true) == 0)
        {
          Error = 0;
          break;
        }
      }
      return Error;
    }

    /// <summary>
    /// Enumerates this instance.
    /// </summary>
    /// <returns></returns>
    public int Enumerate()
    {
      // Returns the locate code when the node can't be found; otherwise it returns the result of
      // the reenumeration request.
      UInt32 devInst = 0;
      int Res;
      Res = cfgmgr.CM_Locate_DevNode(ref devInst, PNPID, 0);
      if (Res == cfgmgr.CR_SUCCESS)
          Res = cfgmgr.CM_Reenumerate_DevNode(devInst, 0x1);
      return Res;
    }

    /// <summary>
    /// Reads whether the device is enabled.
    /// </summary>
    /// <param name="bEnabled">set to <c>true</c> if the device is enabled.</param>
    /// <returns></returns>
    public int Status(ref bool bEnabled)
    {
      // bEnabled ends up true only when the node is found and its problem code is zero; the status
      // bits are not examined.
      UInt32 devInst = 0;
      int Res;
      int uStatus = 0;
      int uProblem = 0;
      bEnabled = false;

      Res = cfgmgr.CM_Locate_DevNode(ref devInst, PNPID, 0);
      if (Res == cfgmgr.CR_SUCCESS)
      {
        bEnabled = true;
        // If this call fails, uProblem stays 0, so bEnabled remains true while Res reports the
        // failure.
        Res = cfgmgr.CM_Get_DevNode_Status(ref uStatus, ref uProblem, devInst, 0);
        if (uProblem != 0) bEnabled = false;
      }
      return Res;
    }

    /// <summary>
    /// Sets the status.
    /// </summary>
    /// <param name="bEnable">if set <c>true</c> the device is enabled, otherwise it is disabled .</param>
    /// <returns></returns>
    public int SetStatus(bool bEnable)
    {
      bool bSuccess;
      int Error;
      IntPtr deviceSet = IntPtr.Zero;
      // An empty ID returns 36, the same code as a device set that couldn't be created.
      if (String.IsNullOrEmpty(PNPID)) return 36;
      setupapi.SP_DEVINFO_DATA DeviceInfoData;
      // On a nonzero Error, FindData has either never created the set or has already destroyed it,
      // so only this branch releases it.
      Error = FindData(out deviceSet, out DeviceInfoData);
      if (Error == 0)
      {
        try
        {
          setupapi.SP_PROPCHANGE_PARAMS pcp = new setupapi.SP_PROPCHANGE_PARAMS();
          // The header's cbSize is the size of the header alone, while SizeProp below passes the
          // size of the whole parameter structure.
          pcp.ClassInstallHeader.cbSize = Marshal.SizeOf(typeof(setupapi.SP_CLASSINSTALL_HEADER));
          pcp.ClassInstallHeader.InstallFunction = setupapi.DIF_PROPERTYCHANGE;
          pcp.Scope = setupapi.DICS_FLAG_CONFIGSPECIFIC;
          pcp.StateChange = (bEnable ? setupapi.DICS_ENABLE : setupapi.DICS_DISABLE);
          pcp.HwProfile = 0;
          int SizeProp = Marshal.SizeOf(typeof(setupapi.SP_PROPCHANGE_PARAMS));
          IntPtr pProp = Marshal.AllocHGlobal(SizeProp);
          Marshal.StructureToPtr(pcp, pProp, true);
          // The result of setting the parameters is overwritten, so only the outcome of
          // SetupDiChangeState decides the return value.
          bSuccess = setupapi.SetupDiSetClassInstallParams(deviceSet, ref DeviceInfoData, pProp, SizeProp);
          bSuccess = setupapi.SetupDiChangeState(deviceSet, ref DeviceInfoData);
          Marshal.FreeHGlobal(pProp);
          // On failure the Win32 error code is returned; on success, 0.
          if (!bSuccess)
              Error = Marshal.GetLastWin32Error();
          else
              Error = 0;
        }
        finally
        {
          // The set is destroyed even if marshaling throws, because FindData handed ownership of
          // it to this method.
          setupapi.SetupDiDestroyDeviceInfoList(deviceSet);
        }
      }
      return Error;
    }

    /// <summary>
    /// m_sPNPID changes only on success; the Configuration Manager code is returned either way.
    /// </summary>
    private int GetPNPID(UInt32  devInst)
    {
      int Res;
      StringBuilder pnpId = new StringBuilder(1024);

      Res = cfgmgr.CM_Get_Device_ID(devInst, pnpId, pnpId.Capacity, 0);
      if (Res == cfgmgr.CR_SUCCESS)
          m_sPNPID = pnpId.ToString();
      return Res;
    }

    /// <summary>
    /// Resolves the parent node, then reads its ID; m_sParentPNPID is left unchanged if either step
    /// fails.
    /// </summary>
    private int GetParentPNPID(UInt32 devInst)
    {
      int Res;
      UInt32 devInstParent = 0;
      StringBuilder pnpId = new StringBuilder(1024);

      Res = cfgmgr.CM_Get_Parent(ref devInstParent, devInst, 0);
      if (Res != cfgmgr.CR_SUCCESS)
          return Res;
      Res = cfgmgr.CM_Get_Device_ID(devInstParent, pnpId, pnpId.Capacity, 0);
      if (Res == cfgmgr.CR_SUCCESS)
          m_sParentPNPID = pnpId.ToString();
      return Res;
    }

    /// <summary>
    /// Sets the device.
    /// </summary>
    /// <param name="pnpID">The pnp ID.</param>
    /// <returns></returns>
    public int SetDevice(string pnpID)
    {
      // If the node can't be found, the object is left untouched and only the code is returned.
      UInt32 devInst = 0;
      int Result = cfgmgr.CM_Locate_DevNode(ref devInst, pnpID, 0);
      if (Result == cfgmgr.CR_SUCCESS)
          LoadFromDevInst(devInst);
      return Result;
    }

    #endregion Methods

    #region Static Methods

    /// <summary>
    /// Enumerates the devices.
    /// </summary>
    /// <param name="classGuid">The class GUID.</param>
    /// <param name="deviceSet">The device set.</param>
    /// <param name="deviceList">The device list.</param>
    /// <returns></returns>
    public static int EnumerateDevices(Guid classGuid, ref IntPtr deviceSet, out List<Device> deviceList)
    {
      // deviceSet is passed to SetupDiGetClassDevsEx as an existing set, and the returned handle
      // replaces it, so the caller owns it and must destroy it. Only present devices are listed.
      // Returns 36 with an empty list if the set is invalid; otherwise it returns 0 after stopping
      // at the first index where enumeration fails.
      uint i = 0;
      setupapi.SP_DEVINFO_DATA dev_info_data = new setupapi.SP_DEVINFO_DATA();
      deviceList = new List<Device>();

      deviceSet = setupapi.SetupDiGetClassDevsEx(ref classGuid, null, IntPtr.Zero, setupapi.DIGCF_PRESENT, deviceSet, null, IntPtr.Zero);
      if (Conversion.IntPtrEqual(deviceSet, Const.INVALID_HANDLE_VALUE))
          return 36;

      while (true)
      {
        // The structure is reinitialised on every pass so that no data left from the previous
        // entry is passed to the next call.
        dev_info_data.cbSize = (uint)Marshal.SizeOf(typeof(setupapi.SP_DEVINFO_DATA));
        dev_info_data.DevInst = 0;
        dev_info_data.ClassGuid = Guid.Empty;
        dev_info_data.Reserved = IntPtr.Zero;

        bool Result = setupapi.SetupDiEnumDeviceInfo(deviceSet, i, ref dev_info_data);
        if (!Result)
            break;
        Device Dev = new Device();
        // The class GUID comes from the argument, not from the device's own data.
        Dev.m_gClassGuid = classGuid;
        // One builder holds the ID, then the description, then the friendly name; each successful
        // read overwrites it, and a failed read leaves that field null.
        StringBuilder DeviceId = new StringBuilder(1024);
        uint PropertyRegDataType = 0;
        if (setupapi.SetupDiGetDeviceInstanceId(deviceSet, ref dev_info_data, DeviceId, DeviceId.Capacity, IntPtr.Zero))
            Dev.m_sPNPID = DeviceId.ToString();
        if (setupapi.SetupDiGetDeviceRegistryProperty(deviceSet, ref dev_info_data, setupapi.SPDRP_DEVICEDESC,
                                                      ref PropertyRegDataType, DeviceId, DeviceId.Capacity, IntPtr.Zero))
            Dev.m_sDescription = DeviceId.ToString();
        if (setupapi.SetupDiGetDeviceRegistryProperty(deviceSet, ref dev_info_data, setupapi.SPDRP_FRIENDLYNAME,
                                                      ref PropertyRegDataType, DeviceId, DeviceId.Capacity, IntPtr.Zero))
            Dev.m_sFriendlyName = DeviceId.ToString();
        // The parent ID is read through Configuration Manager, using the DevInst handle that
        // SetupAPI returned.
        Dev.GetParentPNPID(dev_info_data.DevInst);
        deviceList.Add(Dev);
        i++;
      }
      return 0;
    }

    /// <summary>
    /// Enumerates the devices.
    /// </summary>
    /// <param name="classGuid">The class GUID.</param>
    /// <param name="deviceList">The device list.</param>
    /// <returns></returns>
    public static int EnumerateDevices(Guid classGuid, out List<Device> deviceList)
    {
      int Result;

      // Starting from INVALID_HANDLE_VALUE makes the call create a new set instead of adding to
      // one.
      IntPtr devSet = WinApi.INVALID_HANDLE_VALUE;
      Result = EnumerateDevices(classGuid, ref devSet, out deviceList);
      // The set is destroyed here, because the Device objects hold only strings and don't need it
      // afterwards.
      if (Conversion.IntPtrCompare(devSet, (int)WinApi.INVALID_HANDLE_VALUE) != 0)
      {
        setupapi.SetupDiDestroyDeviceInfoList(devSet);
        devSet = WinApi.INVALID_HANDLE_VALUE;
      }
      return Result;
    }

    /// <summary>
    /// Enumerates the devices.
    /// </summary>
    /// <param name="DeviceIndex">Index of the device.</param>
    /// <param name="classGuid">The class GUID.</param>
    /// <param name="device">The device.</param>
    /// <returns></returns>
    public static int EnumerateDevices(uint DeviceIndex, Guid classGuid, out Device device)
    {
      // Opens a fresh set on every call, so walking indexes 0, 1, 2 queries the system again each
      // time; it returns 37 with device null once the index passes the last device.
      IntPtr deviceSet;

      setupapi.SP_DEVINFO_DATA dev_info_data = new setupapi.SP_DEVINFO_DATA();

      device = null;

      deviceSet = setupapi.SetupDiGetClassDevs(ref classGuid, 0, IntPtr.Zero, setupapi.DIGCF_PRESENT);
      if (Conversion.IntPtrEqual(deviceSet, Const.INVALID_HANDLE_VALUE))
          return 36;

      dev_info_data.cbSize = (uint)Marshal.SizeOf(typeof(setupapi.SP_DEVINFO_DATA));
      dev_info_data.DevInst = 0;
      dev_info_data.ClassGuid = Guid.Empty;
      dev_info_data.Reserved = IntPtr.Zero;

      bool Result = setupapi.SetupDiEnumDeviceInfo(deviceSet, DeviceIndex, ref dev_info_data);
      if (!Result)
      {
        setupapi.SetupDiDestroyDeviceInfoList(deviceSet);
        return 37;
      }

      device = new Device();
      device.m_gClassGuid = classGuid;
      StringBuilder DeviceId = new StringBuilder(1024);
      uint PropertyRegDataType = 0;

      if (setupapi.SetupDiGetDeviceInstanceId(deviceSet, ref dev_info_data, DeviceId, DeviceId.Capacity, IntPtr.Zero))
          device.m_sPNPID = DeviceId.ToString();
      if (setupapi.SetupDiGetDeviceRegistryProperty(deviceSet, ref dev_info_data, setupapi.SPDRP_DEVICEDESC,
                                                    ref PropertyRegDataType, DeviceId, DeviceId.Capacity, IntPtr.Zero))
          device.m_sDescription = DeviceId.ToString();
      if (setupapi.SetupDiGetDeviceRegistryProperty(deviceSet, ref dev_info_data, setupapi.SPDRP_FRIENDLYNAME,
                                                    ref PropertyRegDataType, DeviceId, DeviceId.Capacity, IntPtr.Zero))
          device.m_sFriendlyName = DeviceId.ToString();

      // The set can be released before reading the parent, which needs only the DevInst handle.
      setupapi.SetupDiDestroyDeviceInfoList(deviceSet);

      device.GetParentPNPID(dev_info_data.DevInst);
      return 0;
    }

    /// <summary>
    /// Enumerates the devices.
    /// </summary>
    /// <param name="DeviceIndex">Index of the device.</param>
    /// <param name="ClassName">Name of the class.</param>
    /// <param name="device">The device.</param>
    /// <returns></returns>
    public static int EnumerateDevices(uint DeviceIndex, string ClassName, out Device device)
    {
      // The first call passes a buffer size of 0 to learn how many class GUIDs match the name; 0
      // matches returns 31.
      uint reqSize = 0;
      Guid[] classGuid = { Guid.Empty };
      device = null;

      bool Result = setupapi.SetupDiClassGuidsFromName(ClassName, ref classGuid[0], reqSize, ref reqSize);
      if (reqSize == 0) return 31;

      // If the first call failed because the buffer was too small, the array is sized to reqSize
      // and the call is repeated; for a name matching two classes, reqSize is 2 and a two-element
      // array is filled.
      if (!Result)
      {
        classGuid = new Guid[reqSize];
        Result = setupapi.SetupDiClassGuidsFromName(ClassName, ref classGuid[0], reqSize, ref reqSize);
        if (!Result || (reqSize == 0)) return 31;
      }
      // Only the first matching class GUID is used to look up the device.
      return EnumerateDevices(DeviceIndex, classGuid[0], out device);
    }
    #endregion Static Methods
  }
}
