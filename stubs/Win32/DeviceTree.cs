// STAND-IN FOR WINDOWS (not project code): the device tree the Win32 stand-ins in this folder
// serve on a machine without Windows. It is read from the device file named by the environment
// variable SCANNER_DEVICES, or from devices.xml next to the program (copied there from
// stubs/devices.xml by the build), and read again whenever that name or the file changes.
// It holds only what the file describes: host controllers, hubs and their ports, the devices
// on them (raw descriptors, string descriptors per index and LANGID) and device nodes.
// The kernel32 CreateFile/DeviceIoControl that DeviceIO.cs declares reach this class through
// the native library stubs/native/libwin32stub.so (dllmap in App.config).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;

namespace DALTALIX.Native.Win32
{
	/// <summary>
	/// Stand-in for Windows: the device tree of the device file, with the device information
	/// sets, the open handles and the hub IOCTLs served on it.
	/// </summary>
	internal static class DeviceTree
	{
		public const string ENV_DEVICES = "SCANNER_DEVICES";
		public const string DEFAULT_FILE = "devices.xml";
		public const string NATIVE = "libwin32stub.so";

		// Win32 error codes
		public const int ERROR_FILE_NOT_FOUND = 2;
		public const int ERROR_INVALID_HANDLE = 6;
		public const int ERROR_INVALID_DATA = 13;
		public const int ERROR_GEN_FAILURE = 31;
		public const int ERROR_NOT_SUPPORTED = 50;
		public const int ERROR_INVALID_PARAMETER = 87;
		public const int ERROR_INSUFFICIENT_BUFFER = 122;
		public const int ERROR_NO_MORE_ITEMS = 259;
		public const int ERROR_DEVICE_NOT_CONNECTED = 1167;
		public const int ERROR_INVALID_USER_BUFFER = 1784;
		public const int ERROR_NO_MORE_FILES = 18;

		public static readonly Guid GUID_DEVINTERFACE_USB_HOST_CONTROLLER = new Guid("3ABF6F2D-71C4-462A-8A92-1E6861E6AF27");
		public static readonly Guid GUID_DEVINTERFACE_USB_HUB = new Guid("F18A0E88-C30C-11D0-8815-00A0C906BED8");
		public static readonly Guid GUID_DEVINTERFACE_USB_DEVICE = new Guid("A5DCBF10-6530-11D2-901F-00C04FB951ED");

		/// <summary>
		/// A device node.
		/// </summary>
		public class Node
		{
			public uint DevInst;
			public string InstanceId, ClassGuid, Description, FriendlyName, Driver;
			public Node Parent;
			public List<Node> Children = new List<Node>();
			/// <summary>Device interfaces: class and path.</summary>
			public List<KeyValuePair<Guid, string>> Interfaces = new List<KeyValuePair<Guid, string>>();
			/// <summary>What opening one of its interface paths gives: a controller, hub or device.</summary>
			public object Target;
		}

		public class HostController
		{
			public Node Node;
			public Hub RootHub;
		}

		public class Hub
		{
			public Node Node;
			public string Name;
			public byte[] Descriptor;
			public Port[] Ports;
		}

		public class Port
		{
			public byte Speed;
			public UsbDevice Device;
		}

		public class UsbDevice
		{
			public Node Node;
			public byte[] DeviceDescriptor;
			public List<byte[]> Configurations = new List<byte[]>();
			public byte CurrentConfig;
			public List<int> LangIds = new List<int>();
			public Dictionary<long, string> Strings = new Dictionary<long, string>();
			public Hub Hub;
		}

		/// <summary>
		/// A device information set: its nodes, and its interfaces when it is an interface set.
		/// </summary>
		public class DevSet
		{
			public List<Node> Nodes = new List<Node>();
			public List<KeyValuePair<Node, KeyValuePair<Guid, string>>> Interfaces = new List<KeyValuePair<Node, KeyValuePair<Guid, string>>>();
		}

		private static readonly object _lock = new object();
		private static string _path;
		private static DateTime _stamp;
		private static List<Node> _nodes = new List<Node>();
		private static readonly Dictionary<long, object> _handles = new Dictionary<long, object>();
		private static readonly Dictionary<long, DevSet> _sets = new Dictionary<long, DevSet>();
		// Handle values far above any file descriptor, so that Mono closing one touches no file.
		private static long _nextHandle = 0x7A000000;
		private static long _nextSet = 0x5E000000;

		private delegate int CreateFileCallback([MarshalAs(UnmanagedType.LPStr)] string name, uint access, out IntPtr handle);
		private delegate int IoctlCallback(IntPtr handle, uint code, IntPtr inBuffer, int inSize, IntPtr outBuffer, int outSize, out int returned);
		private static readonly CreateFileCallback _createFile = OnCreateFile;
		private static readonly IoctlCallback _ioctl = OnIoctl;

		[DllImport(NATIVE)]
		private static extern void win32stub_register(CreateFileCallback createFile, IoctlCallback ioctl);

		[DllImport(NATIVE, SetLastError = true)]
		private static extern void win32stub_set_last_error(int code);

		static DeviceTree()
		{
			win32stub_register(_createFile, _ioctl);
		}

		/// <summary>
		/// Sets the code Marshal.GetLastWin32Error returns next.
		/// </summary>
		public static void SetLastError(int code)
		{
			win32stub_set_last_error(code);
		}

		/// <summary>
		/// Every device node, reloaded first when the device file's name or time changed.
		/// </summary>
		public static List<Node> Nodes
		{
			get
			{
				lock (_lock)
				{
					string path = Environment.GetEnvironmentVariable(ENV_DEVICES);
					if (String.IsNullOrEmpty(path))
						path = Path.Combine(Path.GetDirectoryName(typeof(DeviceTree).Assembly.Location), DEFAULT_FILE);
					DateTime stamp = File.Exists(path) ? File.GetLastWriteTimeUtc(path) : DateTime.MinValue;
					if (path != _path || stamp != _stamp)
					{
						_path = path;
						_stamp = stamp;
						_nodes = Load(path);
						Console.Error.WriteLine("Win32 stand-in: {0} device nodes from {1}", _nodes.Count, path);
					}
					return _nodes;
				}
			}
		}

		public static Node Find(uint devInst)
		{
			List<Node> nodes = Nodes;
			return (devInst >= 1 && devInst <= nodes.Count) ? nodes[(int)devInst - 1] : null;
		}

		public static Node Find(string instanceId)
		{
			foreach (Node node in Nodes)
				if (String.Compare(node.InstanceId, instanceId, true) == 0)
					return node;
			return null;
		}

		public static IntPtr AddSet(DevSet set)
		{
			lock (_lock)
			{
				long h = _nextSet++;
				_sets[h] = set;
				return new IntPtr(h);
			}
		}

		public static DevSet GetSet(IntPtr handle)
		{
			lock (_lock)
			{
				DevSet set;
				return _sets.TryGetValue(handle.ToInt64(), out set) ? set : null;
			}
		}

		public static bool RemoveSet(IntPtr handle)
		{
			lock (_lock)
			{
				return _sets.Remove(handle.ToInt64());
			}
		}

		/// <summary>
		/// Writes a string in the platform's Auto encoding (UTF-8 on Mono, UTF-16 otherwise)
		/// with its terminator; returns the bytes needed.
		/// </summary>
		public static byte[] AutoBytes(string value)
		{
			Encoding encoding = Marshal.SystemDefaultCharSize == 1 ? Encoding.UTF8 : Encoding.Unicode;
			return encoding.GetBytes(value + "\0");
		}

		#region Device file
		private static List<Node> Load(string path)
		{
			List<Node> nodes = new List<Node>();
			if (!File.Exists(path))
			{
				Console.Error.WriteLine("Win32 stand-in: no device file {0}", path);
				return nodes;
			}
			XmlReaderSettings settings = new XmlReaderSettings();
			// String descriptors may hold characters XML 1.0 forbids, written as &#x1; etc.
			settings.CheckCharacters = false;
			XmlDocument doc = new XmlDocument();
			using (XmlReader reader = XmlReader.Create(path, settings))
				doc.Load(reader);

			foreach (XmlElement hc in doc.DocumentElement.SelectNodes("hostController"))
			{
				HostController controller = new HostController();
				controller.Node = AddNode(nodes, hc, null);
				controller.Node.Target = controller;
				controller.Node.Interfaces.Add(new KeyValuePair<Guid, string>(GUID_DEVINTERFACE_USB_HOST_CONTROLLER, hc.GetAttribute("path")));
				XmlElement hub = (XmlElement)hc.SelectSingleNode("hub");
				if (hub != null)
				{
					Node node = AddNode(nodes, hub, controller.Node);
					controller.RootHub = LoadHub(nodes, hub, node);
					node.Target = controller.RootHub;
				}
			}
			return nodes;
		}

		/// <summary>
		/// A hub on its device node: its own for a root hub, the device's for an external hub.
		/// </summary>
		private static Hub LoadHub(List<Node> nodes, XmlElement e, Node node)
		{
			Hub hub = new Hub();
			hub.Node = node;
			hub.Name = e.GetAttribute("name");
			hub.Node.Interfaces.Add(new KeyValuePair<Guid, string>(GUID_DEVINTERFACE_USB_HUB, @"\\?\" + hub.Name));
			hub.Descriptor = Hex(e.GetAttribute("descriptor"));
			hub.Ports = new Port[hub.Descriptor.Length > 2 ? hub.Descriptor[2] : 0];
			foreach (XmlElement p in e.SelectNodes("port"))
			{
				int index = Int32.Parse(p.GetAttribute("index"));
				Port port = new Port();
				port.Speed = Byte.Parse(p.GetAttribute("speed"));
				XmlElement d = (XmlElement)p.SelectSingleNode("device");
				if (d != null)
					port.Device = LoadDevice(nodes, d, hub.Node);
				hub.Ports[index - 1] = port;
			}
			return hub;
		}

		private static UsbDevice LoadDevice(List<Node> nodes, XmlElement e, Node parent)
		{
			UsbDevice device = new UsbDevice();
			device.Node = AddNode(nodes, e, parent);
			device.Node.Target = device;
			device.DeviceDescriptor = Hex(e.GetAttribute("descriptor"));
			device.CurrentConfig = Byte.Parse(e.GetAttribute("currentConfig"));
			foreach (XmlElement c in e.SelectNodes("configuration"))
				device.Configurations.Add(Hex(c.InnerText));
			foreach (XmlElement s in e.SelectNodes("string"))
			{
				int index = Int32.Parse(s.GetAttribute("index"));
				int lang = Int32.Parse(s.GetAttribute("lang"), NumberStyles.HexNumber);
				if (!device.LangIds.Contains(lang))
					device.LangIds.Add(lang);
				device.Strings[StringKey(index, lang)] = s.InnerText;
			}
			device.Node.Interfaces.Add(new KeyValuePair<Guid, string>(GUID_DEVINTERFACE_USB_DEVICE,
				(@"\\?\" + device.Node.InstanceId.Replace('\\', '#') + "#{" + GUID_DEVINTERFACE_USB_DEVICE.ToString() + "}").ToLowerInvariant()));
			XmlElement hub = (XmlElement)e.SelectSingleNode("hub");
			if (hub != null)
				device.Hub = LoadHub(nodes, hub, device.Node);
			foreach (XmlElement n in e.SelectNodes("node"))
				LoadNode(nodes, n, device.Node);
			return device;
		}

		private static void LoadNode(List<Node> nodes, XmlElement e, Node parent)
		{
			Node node = AddNode(nodes, e, parent);
			foreach (XmlElement n in e.SelectNodes("node"))
				LoadNode(nodes, n, node);
		}

		private static Node AddNode(List<Node> nodes, XmlElement e, Node parent)
		{
			Node node = new Node();
			node.InstanceId = e.GetAttribute("instanceId");
			node.ClassGuid = Attribute(e, "classGuid");
			node.Description = Attribute(e, "description");
			node.FriendlyName = Attribute(e, "friendlyName");
			node.Driver = Attribute(e, "driver");
			node.Parent = parent;
			if (parent != null)
				parent.Children.Add(node);
			nodes.Add(node);
			// In this stub DevInst is the node's 1-based position in file order, which Find(uint)
			// indexes by; Windows assigns its own devnode values rather than numbering nodes in
			// order.
			node.DevInst = (uint)nodes.Count;
			return node;
		}

		private static string Attribute(XmlElement e, string name)
		{
			return e.HasAttribute(name) ? e.GetAttribute(name) : null;
		}

		private static byte[] Hex(string text)
		{
			List<byte> bytes = new List<byte>();
			foreach (string b in text.Split(new char[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
				bytes.Add(Byte.Parse(b, NumberStyles.HexNumber));
			return bytes.ToArray();
		}

		private static long StringKey(int index, int lang)
		{
			return ((long)index << 16) | (uint)lang;
		}
		#endregion

		#region kernel32: CreateFile, DeviceIoControl
		private const uint IOCTL_USB_GET_NODE_INFORMATION = 0x220408;
		private const uint IOCTL_USB_GET_NODE_CONNECTION_INFORMATION = 0x22040C;
		private const uint IOCTL_USB_GET_DESCRIPTOR_FROM_NODE_CONNECTION = 0x220410;
		private const uint IOCTL_USB_GET_NODE_CONNECTION_NAME = 0x220414;
		private const uint IOCTL_USB_GET_NODE_CONNECTION_DRIVERKEY_NAME = 0x220420;
		private const uint IOCTL_USB_GET_NODE_CONNECTION_INFORMATION_EX = 0x220448;
		private const int NODE_INFORMATION_SIZE = 76;
		private const int CONNECTION_INFORMATION_SIZE = 35;
		private const int DESCRIPTOR_REQUEST_SIZE = 12;
		private const int CONNECTION_NAME_SIZE = 10;

		/// <summary>
		/// Opens a device interface path (\\?\ or \\.\ form) of the device file.
		/// </summary>
		private static int OnCreateFile(string name, uint access, out IntPtr handle)
		{
			// The requested access is ignored here, so any matching interface path opens; Windows
			// checks the desired access against the device and can refuse the open.
			handle = new IntPtr(-1);
			string key = Strip(name);
			foreach (Node node in Nodes)
			{
				foreach (KeyValuePair<Guid, string> itf in node.Interfaces)
				{
					if (String.Compare(Strip(itf.Value), key, true) == 0)
					{
						lock (_lock)
						{
							long h = _nextHandle++;
							_handles[h] = node.Target;
							handle = new IntPtr(h);
						}
						return 0;
					}
				}
			}
			return ERROR_FILE_NOT_FOUND;
		}

		private static string Strip(string path)
		{
			if (path != null && (path.StartsWith(@"\\?\") || path.StartsWith(@"\\.\")))
				return path.Substring(4);
			return path;
		}

		private static int OnIoctl(IntPtr handle, uint code, IntPtr inBuffer, int inSize, IntPtr outBuffer, int outSize, out int returned)
		{
			returned = 0;
			object target;
			lock (_lock)
			{
				if (!_handles.TryGetValue(handle.ToInt64(), out target))
					return ERROR_INVALID_HANDLE;
			}
			byte[] input = new byte[Math.Max(inSize, 0)];
			if (inSize > 0)
				Marshal.Copy(inBuffer, input, 0, inSize);

			byte[] output;
			int error;
			HostController controller = target as HostController;
			Hub hub = target as Hub;
			UsbDevice device = target as UsbDevice;
			if (device != null)
				hub = device.Hub;
			// A host controller handle answers only this one request in this stub; on Windows a
			// host controller also answers other requests, such as the one for its driver key
			// name, which here fail with ERROR_NOT_SUPPORTED.
			if (controller != null && code == 0x220408)
				error = RootHubName(controller, outSize, out output);
			else if (hub != null)
				error = HubIoctl(hub, code, input, outSize, out output);
			else
			{
				output = null;
				error = ERROR_NOT_SUPPORTED;
			}
			if (error == 0)
			{
				returned = Math.Min(output.Length, outSize);
				Marshal.Copy(output, 0, outBuffer, returned);
			}
			return error;
		}

		/// <summary>
		/// USB_ROOT_HUB_NAME: ActualLength, then as much of the name as fits.
		/// </summary>
		private static int RootHubName(HostController controller, int outSize, out byte[] output)
		{
			output = null;
			if (controller.RootHub == null)
				return ERROR_NOT_SUPPORTED;
			if (outSize < 6)
				return ERROR_INSUFFICIENT_BUFFER;
			output = NameStructure(new byte[0], controller.RootHub.Name, outSize);
			return 0;
		}

		/// <summary>
		/// A name structure: the fixed head, ActualLength, then the UTF-16 name cut to outSize.
		/// </summary>
		private static byte[] NameStructure(byte[] head, string name, int outSize)
		{
			byte[] text = Encoding.Unicode.GetBytes(name + "\0");
			int actualLength = head.Length + 4 + text.Length;
			byte[] all = new byte[actualLength];
			head.CopyTo(all, 0);
			BitConverter.GetBytes(actualLength).CopyTo(all, head.Length);
			text.CopyTo(all, head.Length + 4);
			byte[] output = new byte[Math.Min(actualLength, outSize)];
			Array.Copy(all, output, output.Length);
			return output;
		}

		private static int HubIoctl(Hub hub, uint code, byte[] input, int outSize, out byte[] output)
		{
			output = null;
			if (code == IOCTL_USB_GET_NODE_INFORMATION)
			{
				if (outSize < NODE_INFORMATION_SIZE)
					return ERROR_INSUFFICIENT_BUFFER;
				// NodeType UsbHub (0), the hub descriptor, HubIsBusPowered.
				output = new byte[NODE_INFORMATION_SIZE];
				Array.Copy(hub.Descriptor, 0, output, 4, Math.Min(hub.Descriptor.Length, 71));
				output[75] = (byte)(hub.Node.Target is UsbDevice ? 1 : 0);
				return 0;
			}

			if (code != IOCTL_USB_GET_NODE_CONNECTION_INFORMATION && code != IOCTL_USB_GET_NODE_CONNECTION_INFORMATION_EX
				&& code != IOCTL_USB_GET_DESCRIPTOR_FROM_NODE_CONNECTION && code != IOCTL_USB_GET_NODE_CONNECTION_NAME
				&& code != IOCTL_USB_GET_NODE_CONNECTION_DRIVERKEY_NAME)
				return ERROR_NOT_SUPPORTED;

			if (input.Length < 4)
				return ERROR_INVALID_PARAMETER;
			int index = BitConverter.ToInt32(input, 0);
			if (index < 1 || index > hub.Ports.Length)
				return ERROR_INVALID_PARAMETER;
			Port port = hub.Ports[index - 1];
			UsbDevice device = port != null ? port.Device : null;

			switch (code)
			{
				case IOCTL_USB_GET_NODE_CONNECTION_INFORMATION:
				case IOCTL_USB_GET_NODE_CONNECTION_INFORMATION_EX:
					if (outSize < CONNECTION_INFORMATION_SIZE)
						return ERROR_INSUFFICIENT_BUFFER;
					// The structure ends before its pipe list, so NumberOfOpenPipes stays 0 in
					// this stub, unlike Windows, which reports the open pipes of a configured
					// device.
					output = new byte[CONNECTION_INFORMATION_SIZE];
					BitConverter.GetBytes(index).CopyTo(output, 0);
					if (device != null)
					{
						Array.Copy(device.DeviceDescriptor, 0, output, 4, Math.Min(device.DeviceDescriptor.Length, 18));
						output[22] = device.CurrentConfig;
						// Speed, or LowSpeed (speed 0) in the older structure.
						output[23] = code == IOCTL_USB_GET_NODE_CONNECTION_INFORMATION_EX ? port.Speed : (byte)(port.Speed == 0 ? 1 : 0);
						output[24] = (byte)(device.Hub != null ? 1 : 0);
						// DeviceAddress is filled with the port number in this stub; Windows
						// reports the USB address assigned to the device during enumeration, which
						// need not match its port.
						BitConverter.GetBytes((ushort)index).CopyTo(output, 25);
						// ConnectionStatus DeviceConnected
						BitConverter.GetBytes(1).CopyTo(output, 31);
					}
					return 0;

				case IOCTL_USB_GET_NODE_CONNECTION_NAME:
				case IOCTL_USB_GET_NODE_CONNECTION_DRIVERKEY_NAME:
					if (outSize < CONNECTION_NAME_SIZE)
						return ERROR_INSUFFICIENT_BUFFER;
					if (device == null)
						return ERROR_DEVICE_NOT_CONNECTED;
					string name = code == IOCTL_USB_GET_NODE_CONNECTION_NAME
						? (device.Hub != null ? device.Hub.Name : string.Empty)
						: device.Node.Driver;
					if (name == null)
						return ERROR_INVALID_PARAMETER;
					output = NameStructure(BitConverter.GetBytes(index), name, outSize);
					return 0;

				default:
					if (input.Length < DESCRIPTOR_REQUEST_SIZE)
						return ERROR_INVALID_PARAMETER;
					if (device == null)
						return ERROR_DEVICE_NOT_CONNECTED;
					byte[] descriptor = Descriptor(device, input);
					// A request the device does not answer stalls.
					if (descriptor == null)
						return ERROR_GEN_FAILURE;
					int wLength = BitConverter.ToUInt16(input, 10);
					int length = Math.Min(Math.Min(descriptor.Length, wLength), Math.Max(outSize - DESCRIPTOR_REQUEST_SIZE, 0));
					output = new byte[DESCRIPTOR_REQUEST_SIZE + length];
					Array.Copy(input, output, DESCRIPTOR_REQUEST_SIZE);
					Array.Copy(descriptor, 0, output, DESCRIPTOR_REQUEST_SIZE, length);
					return 0;
			}
		}

		/// <summary>
		/// The descriptor a standard GET_DESCRIPTOR request asks for, or null.
		/// </summary>
		private static byte[] Descriptor(UsbDevice device, byte[] request)
		{
			// Only standard device-to-host GET_DESCRIPTOR requests for the device, configuration
			// and string descriptors are answered here; any other request or descriptor type fails
			// as a stall, while on Windows it is sent to the real device, which may answer it.
			if (request[4] != 0x80 || request[5] != 6)
				return null;
			int type = request[7];
			int index = request[6];
			int langId = BitConverter.ToUInt16(request, 8);
			switch (type)
			{
				case 1:
					return device.DeviceDescriptor;
				case 2:
					return index < device.Configurations.Count ? device.Configurations[index] : null;
				case 3:
					if (device.LangIds.Count == 0)
						return null;
					if (index == 0)
					{
						byte[] ids = new byte[2 + 2 * device.LangIds.Count];
						for (int i = 0; i < device.LangIds.Count; i++)
							BitConverter.GetBytes((ushort)device.LangIds[i]).CopyTo(ids, 2 + 2 * i);
						return StringDescriptor(ids);
					}
					string value;
					if (!device.Strings.TryGetValue(StringKey(index, langId), out value))
						return null;
					byte[] text = Encoding.Unicode.GetBytes(value);
					byte[] body = new byte[2 + Math.Min(text.Length, 253)];
					Array.Copy(text, 0, body, 2, body.Length - 2);
					return StringDescriptor(body);
			}
			return null;
		}

		private static byte[] StringDescriptor(byte[] body)
		{
			body[0] = (byte)body.Length;
			body[1] = 3;
			return body;
		}
		#endregion
	}
}
