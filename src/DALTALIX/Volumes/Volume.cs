using System;
using System.Text;
using DALTALIX.PELTATIA;
using DALTALIX.PELTATIA.Devices;

namespace DALTALIX.Volumes
{
	/// <summary>
	/// A volume by its volume GUID path (\\?\Volume{GUID}\): its drive type, DOS device, the
	/// storage device it is on, and the device node of that device.
	/// </summary>
	public class Volume
	{
		private const int DRIVE_REMOVABLE = 2;
		private const int DRIVE_CDROM = 5;
		private const int DRIVE_FIXED = 3;
		private const int DRIVE_RAMDISK = 6;

		public static readonly Guid GUID_DEVINTERFACE_DISK = new Guid("53F56307-B6BF-11D0-94F2-00A0C91EFB8B");
		public static readonly Guid GUID_DEVINTERFACE_CDROM = new Guid("53F56308-B6BF-11D0-94F2-00A0C91EFB8B");
		public static readonly Guid GUID_DEVINTERFACE_FLOPPY = new Guid("53F56311-B6BF-11D0-94F2-00A0C91EFB8B");

		/// <summary>
		/// Reads the drive type and DOS device name of the volume.
		/// </summary>
		/// <param name="volumeGuidPath">The volume GUID path, with its trailing backslash.</param>
		public Volume(string volumeGuidPath)
		{
			Path = volumeGuidPath;
			DriveType = (int)Imports.GetDriveType(volumeGuidPath);

			// QueryDosDevice takes the name without the \\?\ prefix and the trailing backslash.
			StringBuilder target = new StringBuilder(260);
			string name = volumeGuidPath.TrimEnd('\\');
			if (name.StartsWith(@"\\?\"))
				name = name.Substring(4);
			if (Imports.QueryDosDevice(name, target, target.Capacity) != 0)
				DosDeviceName = target.ToString();
			else
				DosDeviceName = string.Empty;

			IsFloppy = (DriveType == DRIVE_REMOVABLE) && DosDeviceName.IndexOf(@"\Floppy", StringComparison.OrdinalIgnoreCase) >= 0;
			InterfaceGUID = DriveTypeToInterfaceGuid(DriveType, IsFloppy);
			StorageDeviceNumber = uint.MaxValue;
		}

		public string Path { get; private set; }
		public int DriveType { get; private set; }
		public bool IsFloppy { get; private set; }
		public string DosDeviceName { get; private set; }
		public Guid InterfaceGUID { get; private set; }

		/// <summary>
		/// The storage device number, uint.MaxValue until LoadDeviceNumber has read it.
		/// </summary>
		public uint StorageDeviceNumber { get; private set; }

		public Guid ClassGuid { get; set; }
		public string DevicePath { get; set; }
		public uint DevInst { get; set; }

		/// <summary>
		/// The device node of DevInst, after LoadPNPInfo.
		/// </summary>
		public Device PNPDevice { get; private set; }

		/// <summary>
		/// The device interface class that disks, CD-ROMs or floppies of a drive type expose, or
		/// Guid.Empty for drive types without one.
		/// </summary>
		public static Guid DriveTypeToInterfaceGuid(int driveType, bool floppy)
		{
			if (floppy)
				return GUID_DEVINTERFACE_FLOPPY;
			switch (driveType)
			{
				case DRIVE_REMOVABLE:
				case DRIVE_FIXED:
				case DRIVE_RAMDISK:
					return GUID_DEVINTERFACE_DISK;
				case DRIVE_CDROM:
					return GUID_DEVINTERFACE_CDROM;
			}
			return Guid.Empty;
		}

		/// <summary>
		/// Reads the storage device number of the volume (opened without the trailing backslash).
		/// </summary>
		public void LoadDeviceNumber()
		{
			VolumeIO.STORAGE_DEVICE_NUMBER sdn;
			if (VolumeIO.GetDeviceNumber(Path.TrimEnd('\\'), out sdn) == 0)
				StorageDeviceNumber = sdn.DeviceNumber;
		}

		/// <summary>
		/// Loads the device node of DevInst.
		/// </summary>
		public void LoadPNPInfo()
		{
			PNPDevice = new Device(DevInst);
		}

		/// <summary>
		/// Two volumes are equal when their volume paths are.
		/// </summary>
		public static bool Equals(Volume v1, Volume v2)
		{
			if ((v1 == null) || (v2 == null))
				return (v1 == v2);
			return String.Compare(v1.Path, v2.Path, true) == 0;
		}
	}
}
