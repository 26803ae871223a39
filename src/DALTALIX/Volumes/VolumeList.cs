/*
 * Builds a list of the machine's volumes and fills in their device details. EnumVolumes walks
 * every volume Windows reports and, if asked, recurses through mount points. Add records whether
 * each volume is a floppy or which of seven drive types it has. EnumVolumeInterfaces must run
 * afterwards: it enumerates device interfaces only for the types recorded, then matches each
 * volume to one of them by interface GUID and storage device number.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using USBLib;
using DALTALIX.Native.Win32;
using DALTALIX.PELTATIA;
using DALTALIX.PELTATIA.DevInterfaces;

namespace DALTALIX.Volumes
{
	public class VolumeList : IEnumerable<Volume>
	{
		bool bHasFloppy;


		private List<Volume> m_list = new List<Volume>();
		/// <summary>
		/// One flag per drive type, indexed by Volume.DriveType; floppies set bHasFloppy instead of
		/// a flag here.
		/// </summary>
		private bool[] m_driveTypes = new bool[7] {false,false,false,false,false,false,false};

		public VolumeList()
		{
			for (int i = 0; i < 7; i++)
			{
				m_driveTypes[i] = false;
			}
		}

		private void Add(Volume v)
		{
			m_list.Add(v);

			if (v.IsFloppy)
			{
				bHasFloppy = true;
				return;
			}

			// A DriveType outside 0 to 6 throws IndexOutOfRangeException after the volume has
			// already been added to m_list.
			m_driveTypes[v.DriveType] = true;
			
		}

		private bool FindVolume(string volumePath)
		{
			foreach (Volume v in m_list)
			{
				if (v.Path == volumePath)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns 1 when FindFirstVolumeMountPoint yields an invalid handle (for example, a volume
		/// with no mount points), otherwise 0. The return value of each recursive call is ignored.
		/// </summary>
		public int EnumMountPoints(Volume volume, bool bIncludeMountPoints)
		{
			StringBuilder sb = new StringBuilder(260);
			StringBuilder sGuid = new StringBuilder(260);
			StringBuilder sPath = new StringBuilder(260);
			bool bRes;


			IntPtr hFind = Imports.FindFirstVolumeMountPoint(volume.Path, sb, sb.Capacity);

			if (Conversion.IntPtrEqual(hFind, Const.INVALID_HANDLE_VALUE))
			{
				return 1;
			}

			try
			{
				bRes = true;
				while (bRes)
				{
					sPath.Length = 0;
					// The mount point name comes back relative to the volume, so the full path is
					// the volume path followed by that name.
					sPath.Append(volume.Path);
					sPath.Append(sb);
					bool found = Imports.GetVolumeNameForVolumeMountPoint(sPath.ToString(), sGuid, sGuid.Capacity);
					
					// A mount point whose volume name cannot be read is skipped. The duplicate
					// check also ends the recursion when a volume is mounted more than once or the
					// mounts form a cycle.
					if (found && !FindVolume(sGuid.ToString()))
					{
						Volume v = new Volume(sGuid.ToString());
						Add(v);
						EnumMountPoints(v, bIncludeMountPoints);
					}

					bRes = Imports.FindNextVolumeMountPoint(hFind, sb, sb.Capacity);
				}
			}
			finally
			{
				Imports.FindVolumeMountPointClose(hFind);
			}
			return 0;
		}

		public int EnumVolumes(bool bIncludeMountPoints)
		{
			bool bRes;
			StringBuilder sb = new StringBuilder(260);
			// Returns 1 if no volume can be enumerated. The handle is closed in the finally block,
			// even if Add or the recursion throws.
			IntPtr hFind = Imports.FindFirstVolume(sb, sb.Capacity);


			if (Conversion.IntPtrEqual(hFind, Const.INVALID_HANDLE_VALUE))
			{
				return 1;
			}

			try
			{
				bRes = true;
				while (bRes)
				{
					if (!FindVolume(sb.ToString()))
					{
						Volume v = new Volume(sb.ToString());
						Add(v);
						if (bIncludeMountPoints)
						{
							EnumMountPoints(v, bIncludeMountPoints);
						}
					}
					
					bRes = Imports.FindNextVolume(hFind, sb, sb.Capacity);
				}
			}
			finally
			{
				Imports.FindVolumeClose(hFind);
			}
			return 0;
		}

		private DevInterfaceList m_interfaceList;

		private void LoadInterfaces()
		{
			m_interfaceList = new DevInterfaceList();
			for (int i = 0; i < 7; i++)
			{
				if (m_driveTypes[i])
				{
					// Each interface GUID is enumerated only once, however many volumes share that
					// drive type.
					m_interfaceList.Enumerate(Volume.DriveTypeToInterfaceGuid(i, false));
				}
			}

			if (bHasFloppy)
			{
				// Floppy interfaces are looked up as drive type 2 with the floppy flag set.
				m_interfaceList.Enumerate(Volume.DriveTypeToInterfaceGuid(2, true));
			}
		}

		public void EnumVolumeInterfaces()
		{
			LoadInterfaces();

			foreach (DevInterface devi in m_interfaceList)
			{
				VolumeIO.STORAGE_DEVICE_NUMBER sdn;
				VolumeIO.GetDeviceNumber(devi.DevicePath, out sdn);
				devi.DeviceNumber = sdn;
			}
			
			foreach (Volume v in m_list)
			{
				// A volume takes the first interface whose GUID and device number both match.
				// Volumes with no match keep their device fields unset.
				v.LoadDeviceNumber();

				foreach (DevInterface devi in m_interfaceList)
				{
					if ((devi.InterfaceGuid == v.InterfaceGUID) &&
						(devi.DeviceNumber != null) &&
						(devi.DeviceNumber.DeviceNumber == v.StorageDeviceNumber))
					{
						v.ClassGuid = devi.ClassGuid;
						v.DevicePath = devi.DevicePath;
						v.DevInst = devi.DevInst;
						v.LoadPNPInfo();
						break;
					}
				}

			}
		}

		/// <summary>
		/// Two null lists are equal, but a null and a non-null list are not. Otherwise the volume
		/// counts and drive-type flags must match, and every volume in list1 must equal some volume
		/// in list2. Two empty lists with the same flags are equal.
		/// </summary>
		public static bool Equals(VolumeList list1, VolumeList list2)
		{

			if ((list1 == null) || (list2 == null))
			{
				return (list2 == list1);
			}

			if (list1.m_list.Count != list2.m_list.Count)
			{
				return false;
			}

			for (int i = 0; i < 7; i++)
			{
				if (list1.m_driveTypes[i] != list2.m_driveTypes[i])
				{
					return false;
				}
			}

			bool bEqual = true;
			foreach (Volume v1 in list1)
			{
				bEqual = false;
				foreach (Volume v2 in list2)
				{
					if (Volume.Equals(v1, v2))
					{
						bEqual = true;
						break;
					}
				}
				if (!bEqual)
				{
					break;
				}
			}

			return bEqual;
		}

		public Volume FindViaDosDevice(string dosDevice)
		{
			foreach (Volume v in m_list)
			{
				// Case-insensitive, so "c:" matches a DosDeviceName of "C:". Returns the first
				// match, or null.
				if (String.Compare(dosDevice, v.DosDeviceName, true) == 0)
				{
					return v;
				}
			}
			return null;
		}

        /// <summary>
        /// Yields volumes in the order they were added.
        /// </summary>
        public IEnumerator<Volume> GetEnumerator()
        {
           foreach (Volume v in m_list)
		   {
			   yield return v;
		   }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
	}
}
