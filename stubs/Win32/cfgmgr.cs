// STAND-IN FOR WINDOWS (not project code): the cfgmgr32.dll functions of
// src/DALTALIX/Native/Win32/cfgmgr.Native.cs, with the same signatures, served
// from the device file's device nodes (DeviceTree.cs). They return CONFIGRET codes.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace DALTALIX.Native.Win32
{
	/// <summary>
	/// Stand-in for Windows: Configuration Manager device nodes of the device file.
	/// </summary>
	public static partial class cfgmgr
	{
		private const uint CM_DRP_DRIVER = 0x0000000A;
		// DN_DRIVER_LOADED | DN_STARTED | DN_DISABLEABLE | DN_NT_ENUMERATOR | DN_NT_DRIVER
		private const int STATUS_STARTED = 0x0180200A;

		public static int CM_Locate_DevNode(ref uint devInst, string deviceId, int flags)
		{
			DeviceTree.Node node = String.IsNullOrEmpty(deviceId) ? null : DeviceTree.Find(deviceId);
			if (node == null)
				return CR_NO_SUCH_DEVNODE;
			devInst = node.DevInst;
			return CR_SUCCESS;
		}

		public static int CM_Get_Device_ID(uint devInst, StringBuilder buffer, int bufferLen, int flags)
		{
			DeviceTree.Node node = DeviceTree.Find(devInst);
			if (node == null)
				return CR_INVALID_DEVNODE;
			buffer.Length = 0;
			if (bufferLen < node.InstanceId.Length)
			{
				buffer.Append(node.InstanceId.Substring(0, Math.Max(bufferLen, 0)));
				return CR_BUFFER_SMALL;
			}
			buffer.Append(node.InstanceId);
			return CR_SUCCESS;
		}

		public static int CM_Get_Parent(ref uint parentDevInst, uint devInst, int flags)
		{
			DeviceTree.Node node = DeviceTree.Find(devInst);
			if (node == null)
				return CR_INVALID_DEVNODE;
			if (node.Parent == null)
				return CR_NO_SUCH_DEVNODE;
			parentDevInst = node.Parent.DevInst;
			return CR_SUCCESS;
		}

		public static int CM_Get_Child(ref uint childDevInst, uint devInst, int flags)
		{
			DeviceTree.Node node = DeviceTree.Find(devInst);
			if (node == null)
				return CR_INVALID_DEVNODE;
			if (node.Children.Count == 0)
				return CR_NO_SUCH_DEVNODE;
			childDevInst = node.Children[0].DevInst;
			return CR_SUCCESS;
		}

		public static int CM_Get_Sibling(ref uint siblingDevInst, uint devInst, int flags)
		{
			DeviceTree.Node node = DeviceTree.Find(devInst);
			if (node == null)
				return CR_INVALID_DEVNODE;
			if (node.Parent == null)
				return CR_NO_SUCH_DEVNODE;
			int i = node.Parent.Children.IndexOf(node);
			if (i + 1 >= node.Parent.Children.Count)
				return CR_NO_SUCH_DEVNODE;
			siblingDevInst = node.Parent.Children[i + 1].DevInst;
			return CR_SUCCESS;
		}

		/// <summary>
		/// Writes the property as a string in the platform's Auto encoding. An absent property
		/// gives CR_NO_SUCH_VALUE with length 0; a short buffer CR_BUFFER_SMALL with the length
		/// needed.
		/// </summary>
		public static int CM_Get_DevNode_Registry_Property(uint devInst, uint property, ref uint regDataType,
			IntPtr buffer, ref uint length, int flags)
		{
			DeviceTree.Node node = DeviceTree.Find(devInst);
			if (node == null)
				return CR_INVALID_DEVNODE;
			string value;
			switch (property)
			{
				case CM_DRP_DEVICEDESC: value = node.Description; break;
				case CM_DRP_CLASSGUID: value = node.ClassGuid; break;
				case CM_DRP_DRIVER: value = node.Driver; break;
				case CM_DRP_FRIENDLYNAME: value = node.FriendlyName; break;
				default: return CR_INVALID_PROPERTY;
			}
			if (value == null)
			{
				length = 0;
				return CR_NO_SUCH_VALUE;
			}
			byte[] bytes = DeviceTree.AutoBytes(value);
			if (length < bytes.Length || buffer == IntPtr.Zero)
			{
				length = (uint)bytes.Length;
				return CR_BUFFER_SMALL;
			}
			Marshal.Copy(bytes, 0, buffer, bytes.Length);
			length = (uint)bytes.Length;
			regDataType = REG_SZ;
			return CR_SUCCESS;
		}

		public static int CM_Get_DevNode_Status(ref int status, ref int problemNumber, uint devInst, int flags)
		{
			if (DeviceTree.Find(devInst) == null)
				return CR_INVALID_DEVNODE;
			status = STATUS_STARTED;
			problemNumber = 0;
			return CR_SUCCESS;
		}

		/// <summary>
		/// The device file is the whole tree, so enumerating again finds nothing new.
		/// </summary>
		public static int CM_Reenumerate_DevNode(uint devInst, int flags)
		{
			return DeviceTree.Find(devInst) == null ? CR_INVALID_DEVNODE : CR_SUCCESS;
		}
	}
}
