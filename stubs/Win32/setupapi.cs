// STAND-IN FOR WINDOWS (not project code): the setupapi.dll functions of
// src/DALTALIX/Native/Win32/setupapi.Native.cs, with the same signatures, served
// from the device file (DeviceTree.cs). Sets end with ERROR_NO_MORE_ITEMS past the last item.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace DALTALIX.Native.Win32
{
	/// <summary>
	/// Stand-in for Windows: SetupAPI device information sets over the device file's nodes.
	/// </summary>
	public static partial class setupapi
	{
		private const int ERROR_ACCESS_DENIED = 5;

		/// <summary>
		/// The enumerator, parent window and every flag but DIGCF_DEVICEINTERFACE are ignored here,
		/// so DIGCF_ALLCLASSES still filters by classGuid and DIGCF_PRESENT changes nothing,
		/// whereas SetupAPI returns devices of all classes for DIGCF_ALLCLASSES.
		/// </summary>
		public static IntPtr SetupDiGetClassDevs(ref Guid classGuid, int enumerator, IntPtr hwndParent, uint flags)
		{
			return NewSet(classGuid, flags);
		}

		public static IntPtr SetupDiGetClassDevsEx(ref Guid classGuid, string enumerator, IntPtr hwndParent, uint flags,
			IntPtr deviceInfoSet, string machineName, IntPtr reserved)
		{
			// An existing set to add to must be a set; INVALID_HANDLE_VALUE is none.
			if (deviceInfoSet != IntPtr.Zero && DeviceTree.GetSet(deviceInfoSet) == null)
				return Fail(DeviceTree.ERROR_INVALID_HANDLE);
			IntPtr handle = NewSet(classGuid, flags);
			if (deviceInfoSet == IntPtr.Zero)
				return handle;
			DeviceTree.DevSet set = DeviceTree.GetSet(deviceInfoSet);
			DeviceTree.DevSet added = DeviceTree.GetSet(handle);
			foreach (DeviceTree.Node node in added.Nodes)
				if (!set.Nodes.Contains(node))
					set.Nodes.Add(node);
			set.Interfaces.AddRange(added.Interfaces);
			DeviceTree.RemoveSet(handle);
			return deviceInfoSet;
		}

		private static IntPtr NewSet(Guid classGuid, uint flags)
		{
			DeviceTree.DevSet set = new DeviceTree.DevSet();
			foreach (DeviceTree.Node node in DeviceTree.Nodes)
			{
				if ((flags & DIGCF_DEVICEINTERFACE) != 0)
				{
					foreach (KeyValuePair<Guid, string> itf in node.Interfaces)
					{
						if (itf.Key == classGuid)
						{
							set.Interfaces.Add(new KeyValuePair<DeviceTree.Node, KeyValuePair<Guid, string>>(node, itf));
							if (!set.Nodes.Contains(node))
								set.Nodes.Add(node);
						}
					}
				}
				else if (node.ClassGuid != null && new Guid(node.ClassGuid) == classGuid)
				{
					set.Nodes.Add(node);
				}
			}
			return DeviceTree.AddSet(set);
		}

		public static bool SetupDiEnumDeviceInfo(IntPtr deviceInfoSet, uint memberIndex, ref SP_DEVINFO_DATA deviceInfoData)
		{
			DeviceTree.DevSet set = DeviceTree.GetSet(deviceInfoSet);
			if (set == null)
				return Fail(DeviceTree.ERROR_INVALID_HANDLE, false);
			if (deviceInfoData.cbSize != Marshal.SizeOf(typeof(SP_DEVINFO_DATA)))
				return Fail(DeviceTree.ERROR_INVALID_USER_BUFFER, false);
			if (memberIndex >= set.Nodes.Count)
				return Fail(DeviceTree.ERROR_NO_MORE_ITEMS, false);
			Fill(set.Nodes[(int)memberIndex], ref deviceInfoData);
			return true;
		}

		/// <summary>
		/// deviceInfoData is ignored, so the index counts matching interfaces of every device in
		/// the set, whereas SetupAPI counts only that device's interfaces when it is not null.
		/// </summary>
		public static bool SetupDiEnumDeviceInterfaces(IntPtr deviceInfoSet, IntPtr deviceInfoData, ref Guid interfaceClassGuid,
			uint memberIndex, ref SP_DEVICE_INTERFACE_DATA deviceInterfaceData)
		{
			DeviceTree.DevSet set = DeviceTree.GetSet(deviceInfoSet);
			if (set == null)
				return Fail(DeviceTree.ERROR_INVALID_HANDLE, false);
			if (deviceInterfaceData.cbSize != Marshal.SizeOf(typeof(SP_DEVICE_INTERFACE_DATA)))
				return Fail(DeviceTree.ERROR_INVALID_USER_BUFFER, false);
			int found = 0;
			for (int i = 0; i < set.Interfaces.Count; i++)
			{
				if (set.Interfaces[i].Value.Key != interfaceClassGuid)
					continue;
				if (found++ == memberIndex)
				{
					deviceInterfaceData.InterfaceClassGuid = interfaceClassGuid;
					deviceInterfaceData.Flags = 1; // SPINT_ACTIVE
					// Reserved identifies the interface within the set, as SetupAPI's own pointer does.
					deviceInterfaceData.Reserved = new IntPtr(i + 1);
					return true;
				}
			}
			return Fail(DeviceTree.ERROR_NO_MORE_ITEMS, false);
		}

		public static bool SetupDiGetDeviceInterfaceDetail(IntPtr deviceInfoSet, ref SP_DEVICE_INTERFACE_DATA deviceInterfaceData,
			ref SP_DEVICE_INTERFACE_DETAIL_DATA deviceInterfaceDetailData, uint deviceInterfaceDetailDataSize, ref uint requiredSize,
			ref SP_DEVINFO_DATA deviceInfoData)
		{
			DeviceTree.DevSet set = DeviceTree.GetSet(deviceInfoSet);
			if (set == null)
				return Fail(DeviceTree.ERROR_INVALID_HANDLE, false);
			int i = deviceInterfaceData.Reserved.ToInt32() - 1;
			if (i < 0 || i >= set.Interfaces.Count)
				return Fail(DeviceTree.ERROR_INVALID_PARAMETER, false);
			// cbSize is the size of the native header: 8 in a 64-bit process, 6 in a 32-bit one.
			uint header = (uint)(IntPtr.Size == 8 ? Marshal.SizeOf(typeof(SP_DEVICE_INTERFACE_DETAIL_DATA_SIZE_OF)) : 6);
			if (deviceInterfaceDetailData.cbSize != header)
				return Fail(DeviceTree.ERROR_INVALID_USER_BUFFER, false);
			string path = set.Interfaces[i].Value.Value;
			uint needed = (uint)(4 + DeviceTree.AutoBytes(path).Length);
			requiredSize = needed;
			if (deviceInterfaceDetailDataSize < needed)
				return Fail(DeviceTree.ERROR_INSUFFICIENT_BUFFER, false);
			if (deviceInfoData.cbSize != Marshal.SizeOf(typeof(SP_DEVINFO_DATA)))
				return Fail(DeviceTree.ERROR_INVALID_USER_BUFFER, false);
			deviceInterfaceDetailData.DevicePath = path;
			Fill(set.Interfaces[i].Key, ref deviceInfoData);
			return true;
		}

		public static bool SetupDiGetDeviceInstanceId(IntPtr deviceInfoSet, ref SP_DEVINFO_DATA deviceInfoData,
			StringBuilder deviceInstanceId, int deviceInstanceIdSize, IntPtr requiredSize)
		{
			DeviceTree.Node node = Member(deviceInfoSet, ref deviceInfoData);
			if (node == null)
				return false;
			if (requiredSize != IntPtr.Zero)
				Marshal.WriteInt32(requiredSize, node.InstanceId.Length + 1);
			if (deviceInstanceIdSize < node.InstanceId.Length + 1)
				return Fail(DeviceTree.ERROR_INSUFFICIENT_BUFFER, false);
			deviceInstanceId.Length = 0;
			deviceInstanceId.Append(node.InstanceId);
			return true;
		}

		public static bool SetupDiGetDeviceRegistryProperty(IntPtr deviceInfoSet, ref SP_DEVINFO_DATA deviceInfoData, uint property,
			ref uint propertyRegDataType, StringBuilder propertyBuffer, int propertyBufferSize, IntPtr requiredSize)
		{
			DeviceTree.Node node = Member(deviceInfoSet, ref deviceInfoData);
			if (node == null)
				return false;
			string value = null;
			switch (property)
			{
				case SPDRP_DEVICEDESC: value = node.Description; break;
				case SPDRP_CLASSGUID: value = node.ClassGuid; break;
				case SPDRP_DRIVER: value = node.Driver; break;
				case SPDRP_FRIENDLYNAME: value = node.FriendlyName; break;
			}
			// A property the device node does not have.
			if (value == null)
				return Fail(DeviceTree.ERROR_INVALID_DATA, false);
			int needed = DeviceTree.AutoBytes(value).Length;
			if (requiredSize != IntPtr.Zero)
				Marshal.WriteInt32(requiredSize, needed);
			if (propertyBufferSize < needed)
				return Fail(DeviceTree.ERROR_INSUFFICIENT_BUFFER, false);
			propertyRegDataType = cfgmgr.REG_SZ;
			propertyBuffer.Length = 0;
			propertyBuffer.Append(value);
			return true;
		}

		public static bool SetupDiDestroyDeviceInfoList(IntPtr deviceInfoSet)
		{
			if (!DeviceTree.RemoveSet(deviceInfoSet))
				return Fail(DeviceTree.ERROR_INVALID_HANDLE, false);
			return true;
		}

		/// <summary>
		/// Setup class names are not in the device file, so no name matches: TRUE with no GUID,
		/// as Windows answers for an unknown class.
		/// </summary>
		public static bool SetupDiClassGuidsFromName(string className, ref Guid classGuidList, uint classGuidListSize, ref uint requiredSize)
		{
			requiredSize = 0;
			return true;
		}

		/// <summary>
		/// The parameters are neither read nor kept; only the set and device are checked, whereas
		/// SetupAPI stores them for a later class installer call such as SetupDiChangeState.
		/// </summary>
		public static bool SetupDiSetClassInstallParams(IntPtr deviceInfoSet, ref SP_DEVINFO_DATA deviceInfoData,
			IntPtr classInstallParams, int classInstallParamsSize)
		{
			return Member(deviceInfoSet, ref deviceInfoData) != null;
		}

		/// <summary>
		/// Changing a device's state needs an elevated process, which the program is not.
		/// </summary>
		public static bool SetupDiChangeState(IntPtr deviceInfoSet, ref SP_DEVINFO_DATA deviceInfoData)
		{
			if (Member(deviceInfoSet, ref deviceInfoData) == null)
				return false;
			return Fail(ERROR_ACCESS_DENIED, false);
		}

		private static DeviceTree.Node Member(IntPtr deviceInfoSet, ref SP_DEVINFO_DATA deviceInfoData)
		{
			DeviceTree.DevSet set = DeviceTree.GetSet(deviceInfoSet);
			if (set == null)
				return Fail<DeviceTree.Node>(DeviceTree.ERROR_INVALID_HANDLE, null);
			if (deviceInfoData.cbSize != Marshal.SizeOf(typeof(SP_DEVINFO_DATA)))
				return Fail<DeviceTree.Node>(DeviceTree.ERROR_INVALID_USER_BUFFER, null);
			foreach (DeviceTree.Node node in set.Nodes)
				if (node.DevInst == deviceInfoData.DevInst)
					return node;
			return Fail<DeviceTree.Node>(DeviceTree.ERROR_INVALID_PARAMETER, null);
		}

		private static void Fill(DeviceTree.Node node, ref SP_DEVINFO_DATA data)
		{
			data.ClassGuid = node.ClassGuid != null ? new Guid(node.ClassGuid) : Guid.Empty;
			data.DevInst = node.DevInst;
		}

		private static IntPtr Fail(int error)
		{
			DeviceTree.SetLastError(error);
			return WinApi.INVALID_HANDLE_VALUE;
		}

		private static T Fail<T>(int error, T result)
		{
			DeviceTree.SetLastError(error);
			return result;
		}
	}
}
