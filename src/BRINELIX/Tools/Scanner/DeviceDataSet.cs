/*
 * Keeps scanned USB devices and removable storage (USBSTOR) devices in a typed DataSet of six
 * tables: device rows, manufacturer and product string rows, and two hash tables that store a
 * SHA-256 hash of each device's identifying fields. Devices arrive from a live USB enumeration
 * (AddDevices), from copied rows, or from report XML (ReadDeviceXml). Every add ends in the
 * innermost AddUSBDevice or AddRSDevice, which asks CheckUSBDevice or CheckRSDevice for the hash
 * and returns null when a unique hash table already holds it. That check also records the
 * colliding hash row in USBDeviceDuplicate or RSDeviceDuplicate, and the Merge methods read it
 * straight afterwards to decide whether the rejected record goes into a second merge DataSet
 * marked Duplicate or Invalid. Initialize has to build the tables before any add. WriteDeviceXml
 * writes rows back out, either whole or limited to cells selected in a grid.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using static USBLib.USB;
using DALTALIX;
using DALTALIX.Collections.Generic;
using DALTALIX.PELTATIA.Devices;

namespace BRINELIX.Tools.Scanner
{
	/// <summary>
	/// Each device row is meant to have exactly one hash row pointing at its ID, added right after
	/// the device row; the foreign keys built in InitClass cascade deletes and updates from a
	/// device row to its string and hash rows.
	/// </summary>
	public class DeviceDataSet: DataSet
	{
		private SHA256Managed _sha256 = new SHA256Managed();
		private UnicodeEncoding _utf16 = new UnicodeEncoding();
		#region Constructors
		/// <summary>
		/// Defaults to unique hashing, so an add whose hash already exists is rejected and returns
		/// null.
		/// </summary>
		public DeviceDataSet()
			: this(true)
		{
		}

		/// <summary>
		/// Only names the DataSet and stores the flag; no tables exist yet, so the typed table
		/// properties stay null until Initialize or InitializeDerivedDataSet runs InitClass.
		/// </summary>
		public DeviceDataSet(bool uniqueHash)
			: base("DeviceDataSet")
		{
			// Read later by the parameterless Initialize, which passes it to the two hash table
			// constructors.
			UniqueHash = uniqueHash;
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Within this class these counters are raised only by the Merge methods, and only on the
		/// merge DataSet they are given, so on a plain scan set this sum stays at whatever the
		/// tables start with.
		/// </summary>
		public int DuplicateCount
		{
			get
			{
				return USBDeviceTable.DuplicateCount + RSDeviceTable.DuplicateCount;
			}
		}

		/// <summary>
		/// Counts records that failed validation during a merge; like DuplicateCount it is summed
		/// from both device tables.
		/// </summary>
		public int InvalidCount
		{
			get
			{
				return USBDeviceTable.InvalidCount + RSDeviceTable.InvalidCount;
			}
		}

		/// <summary>
		/// Counts only device rows; manufacturer, product and hash rows are not included.
		/// </summary>
		public int DeviceCount
		{
			get
			{
				return USBDeviceTable.Count + RSDeviceTable.Count;
			}
		}
		
		/// <summary>
		/// The table properties are set either by InitClass when it creates the tables, or by
		/// InitVars, which looks them up by name after a Clone.
		/// </summary>
		public USBDeviceTable USBDeviceTable { get; private set; }
		public ManufacturerTable ManufacturerTable { get; private set; }
		public ProductTable ProductTable { get; private set; }
		public RSDeviceTable RSDeviceTable { get; private set; }
		/// <summary>
		/// The hash tables hold one row per device row, linking a hash string to a device ID; the
		/// Check methods look up new hashes here.
		/// </summary>
		public USBHashTable USBHashTable { get; set; }
		public RSDHashTable RSDHashTable { get; set; }
		/// <summary>
		/// Set by CheckUSBDevice only in unique mode: it holds the existing hash row that matched
		/// the last check, or null when there was no match. The next check overwrites it, so it has
		/// to be read straight after the add that returned null.
		/// </summary>
		private USBHashRow USBDeviceDuplicate { get; set; }
		/// <summary>
		/// Same role as USBDeviceDuplicate, for the last CheckRSDevice call.
		/// </summary>
		private RSDHashRow RSDeviceDuplicate { get; set; }
		#endregion

		/// <summary>
		/// Hides the base member but returns the same base collection, so callers see every table
		/// including the hash tables.
		/// </summary>
		public new DataTableCollection Tables
		{
			get
			{
				return base.Tables;
			}
		}

		/// <summary>
		/// Likewise returns the base relation collection unchanged.
		/// </summary>
		public new DataRelationCollection Relations
		{
			get
			{
				return base.Relations;
			}
		}

		#region Public Methods
		public bool UniqueHash { get; private set; }

		/// <summary>
		/// Always builds the schema with unique hashing, because InitClass() passes true whatever
		/// UniqueHash holds.
		/// </summary>
		protected override void InitializeDerivedDataSet()
		{
			this.BeginInit();
			InitClass();
			this.EndInit();
		}
		
		/// <summary>
		/// base.Clone copies the schema into a new instance, but the copy's typed table properties
		/// still point nowhere, so InitVars looks its own tables up by name before the copy is
		/// handed out.
		/// </summary>
		public override DataSet Clone()
		{
			DeviceDataSet clone = (DeviceDataSet)base.Clone();
			clone.InitVars();
			// Copies the schema serialization mode across, so the clone serializes its schema the
			// same way this instance does.
			clone.SchemaSerializationMode = this.SchemaSerializationMode;
			return clone;
		}

		/// <summary>
		/// For each enumerated device it adds a row for the device itself, one row for each child
		/// instance it can resolve (USB interface children as USB rows, USBSTOR disk children as
		/// removable drive rows), and then stub rows for configuration interfaces that no child
		/// matched. Load mode on both tables suspends notifications, index upkeep and constraint
		/// checks until the finally block ends it.
		/// </summary>
		public void AddDevices(List<USBDevice> devices, string origComment)
		{
			string comment = origComment;
			try
			{
				RSDeviceTable.BeginLoadData();
				USBDeviceTable.BeginLoadData();
				foreach (USBDevice device in devices)
				{
					// Resets the comment for each device, because the class-based comment chosen
					// below for one device would otherwise carry over into the next.
					comment = origComment;

					// Get configuration descriptors
					Config config;
					// Any nonzero status, or a config without an interface list, leaves
					// hasConfigInfo false, which skips interface borrowing, child interface
					// matching and stub creation for this device.
					int status = device.GetConfig(device.CurrentConfig, device.Descriptor.MaxPacketSize0, out config);
					bool hasConfigInfo = (status == 0 && config != null && config.InterfaceList != null);

					// Adjust the device class data to the first interface if the device class data is all zeroes (as appropriate)
					ushort deviceClass = device.Descriptor.DeviceClass;
					ushort deviceSubClass = device.Descriptor.DeviceSubClass;
					ushort deviceProtocol = device.Descriptor.DeviceProtocol;
					// A device descriptor class, subclass and protocol of 0/0/0 means the class is
					// given per interface. The values are borrowed only when the configuration has
					// exactly one interface and that interface is number 0. For example, a 0/0/0
					// device whose single interface 0 has class 3 gets a row with class 3, and, if
					// no comment was passed in, the comment BuildCommentString(3) returns.
					if (deviceClass == 0 && deviceSubClass == 0 && deviceProtocol == 0)
					{
						if (hasConfigInfo)
						{
							if (config.InterfaceList.Count == 1)
							{
								DeviceInterface di = config.InterfaceList.Find((DeviceInterface obj) =>
								{
									return obj.InterfaceNum == 0;
								});
								if (di != null)
								{
									deviceClass = di.Class;
									deviceSubClass = di.SubClass;
									deviceProtocol = di.Protocol;
									if (String.IsNullOrEmpty(comment))
									{
										comment = DeviceManager.BuildCommentString(deviceClass);
									}
								}
							}
						}
					}

					// Add the device
					AddUSBDevice(device, deviceClass, deviceSubClass, deviceProtocol, comment);

					// Retrieve device info for the children devices (USB or RemovableDrive)
					List<DeviceInterface> templateDI = new List<DeviceInterface>();
					// The three class variables are reused here, so after this point they no
					// longer hold the values chosen for the device's own row.
					foreach (string childInstanceID in device.ChildInstanceIdList)
					{
						// Children whose instance ID starts with "USB\" are taken as interface
						// nodes of the device and become extra USB rows; the prefix test ignores
						// case.
						if (childInstanceID.StartsWith("USB\\", StringComparison.InvariantCultureIgnoreCase))
						{
							DALTALIX.PELTATIA.Devices.Device childDevice = new DALTALIX.PELTATIA.Devices.Device(childInstanceID);
							// A child whose instance cannot be found is skipped without a row.
							if (childDevice.InstFound)
							{
								// Resets to the parent's raw descriptor values for each child, so
								// a class borrowed from one child's interface does not leak into
								// the next child when this child matches no interface.
								deviceClass = device.Descriptor.DeviceClass;
								deviceSubClass = device.Descriptor.DeviceSubClass;
								deviceProtocol = device.Descriptor.DeviceProtocol;
								if (hasConfigInfo)
								{
									foreach (DeviceInterface di in config.InterfaceList)
									{
										// Builds the instance ID prefix of one interface of the
										// device, with vendor and product in four hex digits and
										// the interface in two. For example, vendor 0x046D,
										// product 0xC52B and interface 2 give
										// "USB\VID_046D&PID_C52B&MI_02".
										string matchStr =
											String.Format("USB\\VID_{0:X04}&PID_{1:X04}&MI_{2:X02}",
											device.Descriptor.Vendor,
											device.Descriptor.Product,
											di.InterfaceNum);

										// The first interface whose prefix matches supplies the
										// class values and goes into templateDI, so the stub pass
										// below does not add it a second time.
										if (childInstanceID.StartsWith(matchStr, StringComparison.InvariantCultureIgnoreCase))
										{
											templateDI.Add(di);
											deviceClass = di.Class;
											deviceSubClass = di.SubClass;
											deviceProtocol = di.Protocol;
											break;
										}
									}
								}
								// The friendly name is preferred, then the description. If both
								// are empty, the empty description makes the inner AddUSBDevice
								// fall back to the parent's driver description.
								string description = String.Empty;
								if (!String.IsNullOrEmpty(childDevice.FriendlyName))
								{
									description = childDevice.FriendlyName;
								}
								else if (!String.IsNullOrEmpty(childDevice.Description))
								{
									description = childDevice.Description;
								}
								// The child's instance ID and class GUID, written as "B" (braced)
								// text, replace the parent's OS ID and class in the row. The hash
								// leaves both out, so two children differ in hash only through
								// class values or friendly name.
								AddUSBDevice(device,
									deviceClass, deviceSubClass, deviceProtocol,
									childInstanceID, childDevice.ClassGuid.ToString("B"), description,
									comment);
							}
						}
						else if (childInstanceID.StartsWith(
									"USBSTOR\\",
									StringComparison.InvariantCultureIgnoreCase))
						{
							// USBSTOR children become removable drive rows keyed by the parent USB
							// device's serial number, not by the child's.
							DALTALIX.PELTATIA.Devices.Device childDevice = new DALTALIX.PELTATIA.Devices.Device(childInstanceID);
							if (childDevice.InstFound)
							{
								string description = String.Empty;
								if (!String.IsNullOrEmpty(childDevice.FriendlyName))
								{
									description = childDevice.FriendlyName;
								}
								else if (!String.IsNullOrEmpty(childDevice.Description))
								{
									description = childDevice.Description;
								}
								// The five-argument AddRSDevice returns null unless the serial is
								// non-empty and the ID names a USBSTOR disk, so other USBSTOR
								// children are dropped there.
								AddRSDevice(device.SerialNumber, description, comment, childInstanceID, true);
							}
						}
					}

					// Create stubs for any missing interfaces
					if (hasConfigInfo && config.InterfaceList.Count > 0)
					{
						// Each interface not matched to a child gets a stub row that copies the
						// parent's strings and differs only in class, subclass and protocol. In
						// unique mode, a stub whose three class values equal those already used
						// for another row of this device has the same hash and is rejected.
						foreach (DeviceInterface di in config.InterfaceList)
						{
							string newComment = String.Empty;
							if (string.IsNullOrEmpty(origComment))
							{
								// With no comment from the caller, each stub is described by its
								// own interface class rather than the device's.
								newComment = DeviceManager.BuildCommentString((ushort)di.Class);
							}
							else
							{
								newComment = origComment;
							}
							// Stub rows pass the interface class values, but any of them that is 0
							// is replaced in the inner AddUSBDevice by the device descriptor
							// value.
							if (!templateDI.Contains(di))
							{
								AddUSBDevice(device, (ushort)di.Class, (ushort)di.SubClass, (ushort)di.Protocol, newComment);
							}
						}
					}
				}
			}
			finally
			{
				// EndLoadData runs even when the loop throws; it turns constraint checking back
				// on, and a row that breaks a constraint makes it throw a ConstraintException at
				// this point.
				RSDeviceTable.EndLoadData();
				USBDeviceTable.EndLoadData();
			}
		}

		/// <summary>
		/// Copies a row, possibly from another DataSet, into this one, including its manufacturer
		/// and product strings. Both display LCIDs are reset to DeviceManager.LCID_OS instead of
		/// the clone's own. It returns null when this set already holds the same hash.
		/// </summary>
		public USBDeviceRow AddUSBDevice(USBDeviceRow clone)
		{
			return AddUSBDevice(clone.Name, clone.Access, clone.Manufacturer, DeviceManager.LCID_OS, clone.Product,
				DeviceManager.LCID_OS, clone.FriendlyName, clone.SerialNumber, clone.usbVersion, clone.DeviceClass,
				clone.DeviceSubClass, clone.DeviceProtocol, clone.VendorID, clone.ProductID, clone.ProductVersion,
				clone.OSDeviceID, clone.OSDeviceClass, clone.Comment, clone.Scanned, clone.ScanDate,
				GetStringDescriptors(clone.GetManufacturerRows()), GetStringDescriptors(clone.GetProductRows()));
		}

		/// <summary>
		/// Adds a manually entered device: it is marked not scanned, dated now, and gets no
		/// manufacturer or product child rows, because this overload reaches the core add without
		/// string lists.
		/// </summary>
		public USBDeviceRow AddUSBDevice(string name, USBAccess access, string manufacturer, string product,
			string friendlyName, string serialNumber, uint usbVersion, ushort deviceClass, ushort deviceSubClass,
			ushort deviceProtocol, uint idVendor, uint idProduct, uint bcdDevice, string osDeviceClass,
			string osDeviceID, string comment)
		{
			return AddUSBDevice(name, access, manufacturer, DeviceManager.LCID_OS, product,
				DeviceManager.LCID_OS, friendlyName, serialNumber, usbVersion, deviceClass,
				deviceSubClass, deviceProtocol, idVendor, idProduct, bcdDevice,
				osDeviceID, osDeviceClass, comment, false, XmlHelper.ToXmlDateTime());
		}

		/// <summary>
		/// Copies a removable drive row and keeps its scanned flag and scan date; the result is
		/// null on a duplicate hash.
		/// </summary>
		public RSDeviceRow AddRSDevice(RSDeviceRow clone)
		{
			return AddRSDevice(clone.Name, clone.Enforcement, clone.SerialNumber,
				clone.Description, clone.Comment, clone.OSDeviceID, clone.Scanned, clone.ScanDate);
		}

		/// <summary>
		/// Adds a manually entered removable drive, marked not scanned and dated now.
		/// </summary>
		public RSDeviceRow AddRSDevice(string name, RSDEnforcement enforcement, string serialNumber,
			string description, string comment, string osDeviceID)
		{
			return AddRSDevice(name, enforcement, serialNumber, description, comment, osDeviceID, false, XmlHelper.ToXmlDateTime());
		}

		public void Initialize()
		{
			Initialize(UniqueHash);
		}

		/// <summary>
		/// Builds all tables, constraints and relations inside BeginInit and EndInit, with the
		/// given uniqueness passed to both hash tables.
		/// </summary>
		public void Initialize(bool uniqueHash)
		{
			this.BeginInit();
			InitClass(uniqueHash);
			this.EndInit();
		}

		/// <summary>
		/// Tries to copy the row into this set first. On a hash collision it copies the row into
		/// mergeDataSet instead, but only when its comment differs from the existing row's. It
		/// returns the row added to this set, the row added to the merge set, or null when the copy
		/// was dropped. The ref parameter is never reassigned.
		/// </summary>
		public USBDeviceRow MergeUSBDevice(USBDeviceRow clone, ref DeviceDataSet mergeDataSet)
		{
			List<StringDescriptor> manufacturerList = GetStringDescriptors(clone.GetManufacturerRows());
			List<StringDescriptor> productList = GetStringDescriptors(clone.GetProductRows());
			USBDeviceRow newRow = AddUSBDevice(clone.Name, clone.Access, clone.Manufacturer, DeviceManager.LCID_OS,
				clone.Product, DeviceManager.LCID_OS, clone.FriendlyName, clone.SerialNumber,
				clone.usbVersion, clone.DeviceClass, clone.DeviceSubClass, clone.DeviceProtocol, clone.VendorID,
				clone.ProductID, clone.ProductVersion, clone.OSDeviceID, clone.OSDeviceClass,
				clone.Comment, clone.Scanned, clone.ScanDate, manufacturerList, productList);
			// The core add returns null only when CheckUSBDevice found the hash, so at this point
			// USBDeviceDuplicate holds the matching hash row from that same call.
			if (newRow == null)
			{
				USBDeviceRow duplicateRow = null;
				USBHashRow duplicateHashRow = USBDeviceDuplicate;
				if (duplicateHashRow != null)
				{
					duplicateRow = duplicateHashRow.ParentRow;
				}

				bool differentComments = false;
				if (duplicateRow != null)
				{
					// A duplicate that also has the same comment is dropped entirely; only one
					// with a differing comment is kept for comparison in the merge set.
					differentComments = !SHA256Hash.Equals(clone.Comment, duplicateRow.Comment);
				}
				if (differentComments)
				{
					// The copy is flagged on every hashed column and given the Duplicate state. It
					// goes through the merge set's own hash check, so a second copy with the same
					// hash can be refused there as well.
					newRow = mergeDataSet.AddUSBDevice(clone.Name, clone.Access, clone.Manufacturer,
						DeviceManager.LCID_OS, clone.Product, DeviceManager.LCID_OS, clone.FriendlyName,
						clone.SerialNumber, clone.usbVersion, clone.DeviceClass, clone.DeviceSubClass,
						clone.DeviceProtocol, clone.VendorID, clone.ProductID, clone.ProductVersion, clone.OSDeviceID,
						clone.OSDeviceClass, clone.Comment, clone.Scanned, clone.ScanDate, manufacturerList, productList,
						USBMergeColumn.Manufacturer | USBMergeColumn.Product | USBMergeColumn.FriendlyName |
						USBMergeColumn.SerialNumber | USBMergeColumn.USBVersion | USBMergeColumn.DeviceClass |
						USBMergeColumn.DeviceSubClass | USBMergeColumn.DeviceProtocol | USBMergeColumn.VendorID |
						USBMergeColumn.ProductID | USBMergeColumn.ProductVersion, MergeRowState.Duplicate);
				}
				if ((differentComments) && (newRow != null))
				{
					if (newRow.MergeState == MergeRowState.Invalid)
					{
						// Counts toward the merge set's InvalidCount if the table reports the new
						// row as Invalid; otherwise it is counted as a duplicate below.
						mergeDataSet.USBDeviceTable.InvalidCount += 1;
					}
					else
					{
						mergeDataSet.USBDeviceTable.DuplicateCount += 1;
						// MergeHashID points the merge row at the hash of the row it duplicates,
						// so the two can be paired later.
						newRow.MergeHashID = duplicateHashRow.Hash;
						// Each non-hashed field that also matches adds its flag. The hashed flags
						// set above always remain, so for example an equal Name with differing
						// OSDeviceID yields the hashed flags plus Name only.
						if (SHA256Hash.Equals(newRow.Name, duplicateRow.Name))
						{
							newRow.MergeColumn |= USBMergeColumn.Name;
						}
						if (SHA256Hash.Equals(newRow.Access.ToString(), duplicateRow.Access.ToString()))
						{
							newRow.MergeColumn |= USBMergeColumn.Access;
						}
						if (SHA256Hash.Equals(newRow.Comment, duplicateRow.Comment))
						{
							newRow.MergeColumn |= USBMergeColumn.Comment;
						}
						if (SHA256Hash.Equals(newRow.OSDeviceClass, duplicateRow.OSDeviceClass))
						{
							newRow.MergeColumn |= USBMergeColumn.OSDeviceClass;
						}
						if (SHA256Hash.Equals(newRow.OSDeviceID, duplicateRow.OSDeviceID))
						{
							newRow.MergeColumn |= USBMergeColumn.OSDeviceID;
						}
					}
				}
			}
			return newRow;
		}

		/// <summary>
		/// Same merge flow for a removable drive. The flagged columns are SerialNumber and
		/// Description, the only two fields in its hash, and unlike the USB version there is no
		/// Invalid branch.
		/// </summary>
		public RSDeviceRow MergeRSDevice(RSDeviceRow clone, ref DeviceDataSet mergeDataSet)
		{
			RSDeviceRow newRow = AddRSDevice(clone.Name, clone.Enforcement, clone.SerialNumber,
				clone.Description, clone.Comment, clone.OSDeviceID, clone.Scanned, clone.ScanDate);
			if (newRow == null)
			{
				RSDeviceRow duplicateRow = null;
				RSDHashRow duplicateHashRow = RSDeviceDuplicate;
				if (duplicateHashRow != null)
				{
					duplicateRow = duplicateHashRow.ParentRow;
				}

				bool differentComments = false;
				if (duplicateRow != null)
				{
					differentComments = !SHA256Hash.Equals(clone.Comment, duplicateRow.Comment);
				}
				if (differentComments)
				{
					newRow = mergeDataSet.AddRSDevice(clone.Name, clone.Enforcement, clone.SerialNumber,
						clone.Description, clone.Comment, clone.OSDeviceID, clone.Scanned, clone.ScanDate,
						RSDMergeColumn.SerialNumber | RSDMergeColumn.Description, MergeRowState.Duplicate);
				}
				if ((differentComments) && (newRow != null))
				{
					mergeDataSet.RSDeviceTable.DuplicateCount += 1;
					newRow.MergeHashID = duplicateHashRow.Hash;
					if (SHA256Hash.Equals(newRow.Name, duplicateRow.Name))
					{
						newRow.MergeColumn |= RSDMergeColumn.Name;
					}
					if (SHA256Hash.Equals(newRow.Enforcement.ToString(), duplicateRow.Enforcement.ToString()))
					{
						newRow.MergeColumn |= RSDMergeColumn.Enforcement;
					}
					if (SHA256Hash.Equals(newRow.Comment, duplicateRow.Comment))
					{
						newRow.MergeColumn |= RSDMergeColumn.Comment;
					}
					if (SHA256Hash.Equals(newRow.OSDeviceID, duplicateRow.OSDeviceID))
					{
						newRow.MergeColumn |= RSDMergeColumn.OSDeviceID;
					}
				}
			}
			return newRow;
		}

		/// <summary>
		/// With no merge set, every report is added straight into this set, and a duplicate is
		/// dropped without a trace.
		/// </summary>
		public void ReadDeviceXml(XmlReader reader)
		{
			DeviceDataSet mergeDataSet = null;
			ReadDeviceXml(reader, ref mergeDataSet);
		}

		/// <summary>
		/// The reader must be positioned on an ESMReportGroup start element, or nothing is read.
		/// Each ESMReport child is sent by its xsi:type to the removable drive or USB reader;
		/// reports of any other type are skipped. A non-null mergeDataSet switches both readers to
		/// validating merge mode.
		/// </summary>
		public void ReadDeviceXml(XmlReader reader, ref DeviceDataSet mergeDataSet)
		{
			if (!reader.IsStartElement("ESMReportGroup"))
			{
				return;
			}
			try
			{
				RSDeviceTable.BeginLoadData();
				USBDeviceTable.BeginLoadData();
				// The first report is reached with ReadToDescendant and every later one with
				// ReadToNextSibling, so nested ESMReport elements deeper in a report are never
				// visited.
				if (reader.ReadToDescendant("ESMReport"))
				{
					if (IsESMReportType(reader, "TCStorageDeviceReport"))
					{
						AddRSDevice(reader, ref mergeDataSet);
					}
					else if (IsESMReportType(reader, "TCUSBDeviceReport"))
					{
						AddUSBDevice(reader, ref mergeDataSet);
					}
					while (reader.ReadToNextSibling("ESMReport"))
					{
						if (IsESMReportType(reader, "TCStorageDeviceReport"))
						{
							AddRSDevice(reader, ref mergeDataSet);
						}
						else if (IsESMReportType(reader, "TCUSBDeviceReport"))
						{
							AddUSBDevice(reader, ref mergeDataSet);
						}
					}
				}
			}
			finally
			{
				RSDeviceTable.EndLoadData();
				USBDeviceTable.EndLoadData();
			}
		}

		/// <summary>
		/// Collects every sibling element with the given name and reads its value, lcid and
		/// language attributes. A missing lcid on the first element gives 0, and one that fails to
		/// parse gives -1 through ReadInt. With no matching element the result is an empty list.
		/// </summary>
		public List<StringDescriptor> ReadStringDescriptors(XmlReader reader, string name)
		{
			List<StringDescriptor> result = new List<StringDescriptor>();
			if (reader.ReadToDescendant(name))
			{
				string value = null;
				if (reader.MoveToAttribute("value"))
				{
					value = ReadString(reader);
				}
				int lcid = 0;
				if (reader.MoveToAttribute("lcid"))
				{
					lcid = ReadInt(reader);
				}
				string language = null;
				if (reader.MoveToAttribute("language"))
				{
					language = ReadString(reader);
				}
				result.Add(new StringDescriptor(value, lcid, language));

				// Inside the loop the three locals are not cleared, so a sibling that lacks an
				// attribute keeps the previous element's value for it.
				while (reader.ReadToNextSibling(name))
				{
					if (reader.MoveToAttribute("value"))
					{
						value = ReadString(reader);
					}
					if (reader.MoveToAttribute("lcid"))
					{
						lcid = ReadInt(reader);
					}
					if (reader.MoveToAttribute("language"))
					{
						language = ReadString(reader);
					}
					result.Add(new StringDescriptor(value, lcid, language));
				}
			}
			return result;
		}

		/// <summary>
		/// For All with no cells, every removable drive row is written and then every USB row. For
		/// a single type, the whole table is written and cells are ignored.
		/// </summary>
		public void WriteDeviceXml(DeviceType type, DataGridViewCell[] cells, XmlWriter writer)
		{
			switch (type)
			{
				case DeviceType.All:
					if (cells == null || cells.Length == 0)
					{
						foreach (RSDeviceRow row in RSDeviceTable.Rows)
						{
							row.WriteXml(writer);
						}
						foreach (USBDeviceRow row in USBDeviceTable.Rows)
						{
							row.WriteXml(writer);
						}
					}
					else
					{
						// The cells must be ordered with all removable drive grid cells first and
						// then USB grid cells, and the cells of one row must be consecutive. Each
						// grid's kind is read from its DataGridView.Tag, and the first cell from
						// another grid kind ends this loop.
						int prevRow = -2;
						int index = prevRow;
						List<DataColumn> columns = null;
						bool build = true;
						RSDeviceRow rsDevice = null;
						int indexCell = 0;
						// indexCell is not reset between the two loops, so the USB loop starts
						// exactly where the removable drive cells end.
						for (; (indexCell < cells.Length) && (((DeviceType)cells[indexCell].DataGridView.Tag) == DeviceType.RemovableDrive); indexCell++)
						{
							index = cells[indexCell].RowIndex;
							// Cells with a negative row index are skipped.
							if (index < 0)
							{
								continue;
							}
							// Another cell of the current row adds its column, but only while
							// build is still true, that is, only for the first row written.
							if ((index == prevRow) && (cells[indexCell].ColumnIndex >= 0))
							{
								if (build)
								{
									columns.Add(RSDeviceTable.Columns[cells[indexCell].OwningColumn.DataPropertyName]);
								}
							}
							else
							{
								if ((rsDevice != null) && (prevRow >= 0))
								{
									// write XML for element and reset columns
									rsDevice.WriteXml(writer, columns);
									// Once the first row is written, build stays false, so every
									// later row is written with the column list taken from the
									// first selected row. For example, cells (row 3, A), (row 3,
									// B), (row 5, A) write row 3 with [A, B] and then row 5 with
									// [A, B] as well.
									build = false;
								}

								// The data row is reached through the grid row's bound
								// DataRowView, so the grid has to be bound to a view of this
								// table.
								rsDevice = (RSDeviceRow)((DataRowView)cells[indexCell].OwningRow.DataBoundItem).Row;
								if (columns == null)
								{
									columns = new List<DataColumn>();
								}
								// A cell with a negative column index, such as a row header,
								// starts a new row without adding a column.
								if ((build) && (cells[indexCell].ColumnIndex >= 0))
								{
									columns.Add(RSDeviceTable.Columns[cells[indexCell].OwningColumn.DataPropertyName]);
								}
								prevRow = index;
							}
						}
						// Writes the last pending row, which the loop itself never reaches because
						// writing happens only when the next row begins.
						if ((rsDevice != null) && (prevRow >= 0))
						{
							rsDevice.WriteXml(writer, columns);
						}
						// Resets the state between tables, so the USB loop builds a fresh list
						// from USBDeviceTable columns rather than reusing removable drive columns.
						prevRow = -2;
						index = prevRow;
						if (columns != null)
						{
							columns.Clear();
							columns = null;
						}
						build = true;
						USBDeviceRow usbDevice = null;
						for (; (indexCell < cells.Length) && (((DeviceType)cells[indexCell].DataGridView.Tag) == DeviceType.USBDevice); indexCell++)
						{
							index = cells[indexCell].RowIndex;
							if (index < 0)
							{
								continue;
							}
							if ((index == prevRow) && (cells[indexCell].ColumnIndex >= 0))
							{
								if (build)
								{
									columns.Add(USBDeviceTable.Columns[cells[indexCell].OwningColumn.DataPropertyName]);
								}
							}
							else
							{
								if ((usbDevice != null) && (prevRow >= 0))
								{
									// write XML for element and reset columns
									usbDevice.WriteXml(writer, columns);
									build = false;
								}

								usbDevice = (USBDeviceRow)((DataRowView)cells[indexCell].OwningRow.DataBoundItem).Row;
								if (columns == null)
								{
									columns = new List<DataColumn>();
								}
								if ((build) && (cells[indexCell].ColumnIndex >= 0))
								{
									columns.Add(USBDeviceTable.Columns[cells[indexCell].OwningColumn.DataPropertyName]);
								}
								prevRow = index;
							}
						}
						// Writes the last pending USB row, in the same way as for removable
						// drives.
						if ((usbDevice != null) && (prevRow >= 0))
						{
							usbDevice.WriteXml(writer, columns);
						}
					}
					break;
				case DeviceType.USBDevice:
					foreach (USBDeviceRow row in USBDeviceTable.Rows)
					{
						row.WriteXml(writer);
					}
					break;
				case DeviceType.RemovableDrive:
					foreach (RSDeviceRow row in RSDeviceTable.Rows)
					{
						row.WriteXml(writer);
					}
					break;
			}
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// With empty OS ID, class and description, the inner overload falls back to the device's
		/// own instance ID, class GUID and driver description.
		/// </summary>
		private USBDeviceRow AddUSBDevice(USBDevice device,
			ushort deviceClass, ushort deviceSubClass, ushort deviceProtocol, string comment)
		{
			return AddUSBDevice(device, deviceClass, deviceSubClass, deviceProtocol, string.Empty, string.Empty, string.Empty, comment);
		}

		/// <summary>
		/// Copies a row with the caller's class values, keeping the clone's LCIDs and scan date but
		/// marking it scanned. Child string rows are copied directly from the clone's child rows,
		/// and only when the add succeeded.
		/// </summary>
		private USBDeviceRow AddUSBDevice(USBDeviceRow clone,
			ushort deviceClass, ushort deviceSubClass, ushort deviceProtocol, string comment)
		{
			USBDeviceRow row = AddUSBDevice(clone.Name, clone.Access, clone.Manufacturer, clone.ManufacturerLCID,
				clone.Product, clone.ProductLCID, clone.FriendlyName, clone.SerialNumber, clone.usbVersion,
				deviceClass, deviceSubClass, deviceProtocol, clone.VendorID, clone.ProductID, clone.ProductVersion,
				clone.OSDeviceID, clone.OSDeviceClass, comment, true, clone.ScanDate);
			if (row != null)
			{
				// clone child rows
				foreach (ManufacturerRow mfr in clone.GetManufacturerRows())
				{
					ManufacturerTable.AddRow(mfr.Value, mfr.LCID, mfr.Language, row.ID);
				}
				foreach (ProductRow prod in clone.GetProductRows())
				{
					ProductTable.AddRow(prod.Value, prod.LCID, prod.Language, row.ID);
				}
			}
			return row;
		}

		/// <summary>
		/// Turns a live device into a row. Manufacturer and product keep every string descriptor,
		/// while the display value and LCID come from GetDisplayDescriptor. The serial is the first
		/// descriptor's value, or empty when there is none.
		/// </summary>
		private USBDeviceRow AddUSBDevice(USBDevice device,
			ushort devClass, ushort devSubClass, ushort devProtocol,
			string osId, string osClass, string description, string comment)
		{
			// Process strings
			List<StringDescriptor> mfrList = DeviceManager.GetStringDescriptors(device,
				device.Descriptor.Manufacturer_Index);
			StringDescriptor mfr = DeviceManager.GetDisplayDescriptor(mfrList);
			List<StringDescriptor> prodList = DeviceManager.GetStringDescriptors(device,
				device.Descriptor.Product_Index);
			StringDescriptor prod = DeviceManager.GetDisplayDescriptor(prodList);
			string serial = string.Empty;
			List<StringDescriptor> serialList = DeviceManager.GetStringDescriptors(device,
				device.Descriptor.SerialNumber_Index, false);
			if (serialList.Count > 0)
			{
				if (!String.IsNullOrEmpty(serialList[0].Value))
				{
					serial = serialList[0].Value;
				}
			}

			// Override device descriptor data
			ushort deviceClass = device.Descriptor.DeviceClass;
			// An override of 0 means "use the descriptor", so 0 cannot be forced in. For example,
			// with devClass 0 and a descriptor class of 9 the row gets 9; with devClass 3 it gets
			// 3.
			if (devClass > 0)
			{
				deviceClass = devClass;
			}
			ushort deviceSubClass = device.Descriptor.DeviceSubClass;
			if (devSubClass > 0)
			{
				deviceSubClass = devSubClass;
			}
			ushort deviceProtocol = device.Descriptor.DeviceProtocol;
			if (devProtocol > 0)
			{
				deviceProtocol = devProtocol;
			}
			// Null OS values from the device become empty strings, and any non-empty caller value
			// replaces them.
			string osDeviceID = device.InstanceID != null ? device.InstanceID : string.Empty;
			if (!String.IsNullOrEmpty(osId))
			{
				osDeviceID = osId;
			}
			string osClassGuid = device.ClassGUID != null ? device.ClassGUID : string.Empty;
			if (!String.IsNullOrEmpty(osClass))
			{
				osClassGuid = osClass;
			}
			// The friendly name comes from the driver description unless the caller supplies a
			// description, as for child interface rows.
			string friendlyName = device.DriverDescription != null ? device.DriverDescription : string.Empty;
			if (!String.IsNullOrEmpty(description))
			{
				friendlyName = description;
			}

			// Add row
			return AddUSBDevice(string.Empty, USBAccess.Default, mfr.Value, mfr.LCID, prod.Value, prod.LCID,
				friendlyName, serial, device.Descriptor.USBVersion, deviceClass, deviceSubClass,
				deviceProtocol, device.Descriptor.Vendor, device.Descriptor.Product,
				device.Descriptor.ProductVersion, osDeviceID, osClassGuid, comment,
				true, XmlHelper.ToXmlDateTime(), mfrList, prodList);
		}

		/// <summary>
		/// Adds with the given string lists but with no merge flags and the None merge state.
		/// </summary>
		private USBDeviceRow AddUSBDevice(string name, USBAccess access, string manufacturer, int manufacturerLCID,
			string product, int productLCID, string friendlyName, string serialNumber, uint usbVersion,
			ushort deviceClass, ushort deviceSubClass, ushort deviceProtocol, uint idVendor,
			uint idProduct, uint bcdDevice, string osDeviceID, string osDeviceClass, string comment, bool scanned,
			string scanDate, List<StringDescriptor> manufacturerList, List<StringDescriptor> productList)
		{
			return AddUSBDevice(name, access, manufacturer, manufacturerLCID, product, productLCID, friendlyName,
				serialNumber, usbVersion, deviceClass, deviceSubClass, deviceProtocol, idVendor,
				idProduct, bcdDevice, osDeviceID, osDeviceClass, comment, scanned, scanDate,
				manufacturerList, productList, USBMergeColumn.None, MergeRowState.None);
		}

		/// <summary>
		/// Manufacturer and product child rows are added only when the device row was created. On a
		/// duplicate nothing is written, so no child rows are left without a parent.
		/// </summary>
		private USBDeviceRow AddUSBDevice(string name, USBAccess access, string manufacturer, int manufacturerLCID,
			string product, int productLCID, string friendlyName, string serialNumber, uint usbVersion,
			ushort deviceClass, ushort deviceSubClass, ushort deviceProtocol,
			uint idVendor, uint idProduct, uint bcdDevice, string osDeviceID,
			string osDeviceClass, string comment, bool scanned,
			string scanDate, List<StringDescriptor> manufacturerList, List<StringDescriptor> productList,
			USBMergeColumn mergeCol, MergeRowState mergeState)
		{
			USBDeviceRow row = AddUSBDevice(name, access, manufacturer, manufacturerLCID, product, productLCID,
				friendlyName, serialNumber, usbVersion, deviceClass,
				deviceSubClass, deviceProtocol, idVendor, idProduct, bcdDevice, osDeviceID,
				osDeviceClass, comment, scanned, scanDate, mergeCol, mergeState);
			if (row != null)
			{
				// Update strings
				foreach (StringDescriptor mfr in manufacturerList)
				{
					// Each child row takes the new row's ID as its foreign key and keeps its own
					// LCID, which the two LCID relations use to find the display string.
					ManufacturerTable.AddRow(mfr.Value, mfr.LCID, mfr.Language, row.ID);
				}
				foreach (StringDescriptor prod in productList)
				{
					ProductTable.AddRow(prod.Value, prod.LCID, prod.Language, row.ID);
				}
			}
			return row;
		}

		/// <summary>
		/// Adds without child string rows and without merge flags.
		/// </summary>
		private USBDeviceRow AddUSBDevice(string name, USBAccess access, string manufacturer, int manufacturerLCID,
			string product, int productLCID, string friendlyName, string serialNumber, uint usbVersion,
			ushort deviceClass, ushort deviceSubClass, ushort deviceProtocol,
			uint idVendor, uint idProduct, uint bcdDevice, string osDeviceID,
			string osDeviceClass, string comment, bool scanned,
			string scanDate)
		{
			return AddUSBDevice(name, access, manufacturer, manufacturerLCID, product, productLCID,
				friendlyName, serialNumber, usbVersion, deviceClass,
				deviceSubClass, deviceProtocol, idVendor, idProduct, bcdDevice, osDeviceID,
				osDeviceClass, comment, scanned, scanDate, USBMergeColumn.None, MergeRowState.None);
		}

		/// <summary>
		/// The core USB add. The hash check comes first, and a duplicate returns null before
		/// anything changes, including DeviceManager's lookup collections. Otherwise the name, USB
		/// version, product version and OS class are registered in those shared collections with
		/// change events paused, then the device row is added with its hash stored, and then the
		/// hash row that references the device's ID.
		/// </summary>
		private USBDeviceRow AddUSBDevice(string name, USBAccess access, string manufacturer, int manufacturerLCID,
			string product, int productLCID, string friendlyName, string serialNumber, uint usbVersion,
			ushort deviceClass, ushort deviceSubClass, ushort deviceProtocol,
			uint idVendor, uint idProduct, uint bcdDevice, string osDeviceID,
			string osDeviceClass, string comment, bool scanned,
			string scanDate, USBMergeColumn mergeCol, MergeRowState mergeState)
		{
			string newHash = CheckUSBDevice(manufacturer, product, friendlyName, serialNumber, usbVersion,
				deviceClass, deviceSubClass, deviceProtocol, idVendor, idProduct, bcdDevice);
			if (newHash == null)
			{
				return null;
			}

			DeviceManager.RaiseCollectionChangeEvents(false);
			// The indexers return null for a key not present, so each block is a get-or-add that
			// leaves one entry per distinct value.
			KeyedStringCellItem nameCell = DeviceManager.USBNames[name];
			if (nameCell == null)
			{
				nameCell = new KeyedStringCellItem(name);
				DeviceManager.USBNames.Add(nameCell);
			}
			USBVersion usbVer = DeviceManager.USBVersions[usbVersion];
			if (usbVer == null)
			{
				usbVer = new USBVersion(usbVersion);
				DeviceManager.USBVersions.Add(usbVer);
			}
			USBVersion prodVer = DeviceManager.ProductVersions[bcdDevice];
			if (prodVer == null)
			{
				prodVer = new USBVersion(bcdDevice);
				DeviceManager.ProductVersions.Add(prodVer);
			}
			OSDeviceClass osClass = DeviceManager.OSDeviceClasses[osDeviceClass];
			if (osClass == null)
			{
				osClass = new OSDeviceClass(osDeviceClass);
				DeviceManager.OSDeviceClasses.Add(osClass);
			}
			USBDeviceRow newRow = USBDeviceTable.AddRow(name, access, manufacturer,
				manufacturerLCID, product, productLCID, friendlyName, serialNumber, usbVersion, deviceClass,
				deviceSubClass, deviceProtocol, idVendor, idProduct, bcdDevice,
				osDeviceID, osDeviceClass, comment, scanned, scanDate, mergeCol, mergeState, newHash);
			// The hash row must come after the device row, because its USBDeviceId is bound by the
			// USBDevice_hash foreign key to an existing device ID.
			USBHashTable.AddRow(newHash, newRow.ID);
			DeviceManager.RaiseCollectionChangeEvents(true);

			return newRow;
		}

		/// <summary>
		/// In plain reading, any attribute that is missing takes its value from Settings, and
		/// ReportDate becomes the scan date, defaulting to now. Class values are narrowed to a
		/// byte, so deviceClass="259" is stored as 3, and vendor and product IDs to 16 bits, so
		/// 65537 becomes 1.
		/// </summary>
		private USBDeviceRow AddUSBDevice(XmlReader reader, ref DeviceDataSet mergeDataSet)
		{
			if (mergeDataSet != null)
			{
				return MergeUSBDevice(reader, ref mergeDataSet);
			}
			else
			{
				string reportDate = XmlHelper.ToXmlDateTime();
				if (reader.MoveToAttribute("ReportDate"))
				{
					reportDate = reader.ReadContentAsString();
				}
				string name = Settings.Default.Options_Data_Name;
				if (reader.MoveToAttribute("name"))
				{
					name = reader.ReadContentAsString();
				}
				USBAccess access = Settings.Default.Options_Data_Access;
				if (reader.MoveToAttribute("access"))
				{
					// Enum.Parse ignores case but throws on a name that is not in USBAccess, which
					// ends the whole ReadDeviceXml call.
					access = (USBAccess)Enum.Parse(typeof(USBAccess), reader.ReadContentAsString(), true);
				}
				string serialNumber = Settings.Default.Options_Data_SerialNumber;
				if (reader.MoveToAttribute("serialNumber"))
				{
					serialNumber = reader.ReadContentAsString();
				}
				string friendlyName = Settings.Default.Options_Data_FriendlyName;
				if (reader.MoveToAttribute("friendlyName"))
				{
					friendlyName = reader.ReadContentAsString();
				}
				uint usbVersion = Settings.Default.Options_Data_USBVersion;
				if (reader.MoveToAttribute("usbVersion"))
				{
					usbVersion = (uint)reader.ReadContentAsLong();
				}
				ushort deviceClass = Settings.Default.Options_Data_DeviceClass;
				if (reader.MoveToAttribute("deviceClass"))
				{
					deviceClass = (byte)reader.ReadContentAsInt();
				}
				ushort deviceSubClass = Settings.Default.Options_Data_DeviceSubClass;
				if (reader.MoveToAttribute("deviceSubClass"))
				{
					deviceSubClass = (byte)reader.ReadContentAsInt();
				}
				ushort deviceProtocol = Settings.Default.Options_Data_DeviceProtocol;
				if (reader.MoveToAttribute("deviceProtocol"))
				{
					deviceProtocol = (byte)reader.ReadContentAsInt();
				}
				uint idVendor = Settings.Default.Options_Data_VendorID;
				if (reader.MoveToAttribute("idVendor"))
				{
					idVendor = (ushort)reader.ReadContentAsLong();
				}
				uint idProduct = Settings.Default.Options_Data_ProductID;
				if (reader.MoveToAttribute("idProduct"))
				{
					idProduct = (ushort)reader.ReadContentAsLong();
				}
				uint bcdDevice = Settings.Default.Options_Data_ProductVersion;
				if (reader.MoveToAttribute("bcdDevice"))
				{
					bcdDevice = (uint)reader.ReadContentAsLong();
				}
				string osDeviceID = Settings.Default.Options_Data_OSDeviceID;
				if (reader.MoveToAttribute("osDeviceID"))
				{
					osDeviceID = reader.ReadContentAsString();
				}
				string osDeviceClass = Settings.Default.Options_Data_OSDeviceClass;
				if (reader.MoveToAttribute("osDeviceClass"))
				{
					osDeviceClass = reader.ReadContentAsString();
				}
				string comment = Settings.Default.Options_Data_Comment;
				if (reader.MoveToAttribute("comment"))
				{
					comment = reader.ReadContentAsString();
				}
				bool scanned = false;
				if (reader.MoveToAttribute("scanned"))
				{
					scanned = reader.ReadContentAsBoolean();
				}
				// Moves back from the last attribute to the element, so Read steps to its first
				// child. The manufacturerList and productList children are recognized only in that
				// order.
				reader.MoveToElement();
				List<StringDescriptor> manufacturerList = new List<StringDescriptor>();
				if (reader.Read() && reader.IsStartElement("manufacturerList"))
				{
					manufacturerList = ReadStringDescriptors(reader.ReadSubtree(), "manufacturer");
					// ReadEndElement steps past the list's end tag, so the productList check sees
					// the following sibling.
					reader.ReadEndElement();
				}
				StringDescriptor manufacturer = DeviceManager.GetDisplayDescriptor(manufacturerList);
				List<StringDescriptor> productList = new List<StringDescriptor>();
				if (reader.IsStartElement("productList"))
				{
					productList = ReadStringDescriptors(reader.ReadSubtree(), "product");
					reader.ReadEndElement();
				}
				StringDescriptor product = DeviceManager.GetDisplayDescriptor(productList);
				return AddUSBDevice(name, access, manufacturer.Value, manufacturer.LCID, product.Value, product.LCID,
					friendlyName, serialNumber, usbVersion, deviceClass, deviceSubClass, deviceProtocol,
					idVendor, idProduct, bcdDevice, osDeviceID, osDeviceClass, comment, scanned,
					reportDate, manufacturerList, productList);
			}
		}

		/// <summary>
		/// In plain reading, name and enforcement default from Settings and the other fields
		/// default to empty, including ReportDate. The add runs only through the hash check on
		/// serial and description.
		/// </summary>
		private RSDeviceRow AddRSDevice(XmlReader reader, ref DeviceDataSet mergeDataSet)
		{
			if (mergeDataSet != null)
			{
				return MergeRSDevice(reader, ref mergeDataSet);
			}
			else
			{
				string reportDate = string.Empty;
				if (reader.MoveToAttribute("ReportDate"))
				{
					reportDate = reader.ReadContentAsString();
				}
				string name = Settings.Default.Options_Data_Name;
				if (reader.MoveToAttribute("name"))
				{
					name = reader.ReadContentAsString();
				}
				RSDEnforcement enforcement = Settings.Default.Options_Data_Enforcement;
				if (reader.MoveToAttribute("enforcement"))
				{
					enforcement = (RSDEnforcement)Enum.Parse(typeof(RSDEnforcement),
						reader.ReadContentAsString(), true);
				}
				string serialNumber = string.Empty;
				if (reader.MoveToAttribute("serialNumber"))
				{
					serialNumber = reader.ReadContentAsString();
				}
				string description = string.Empty;
				if (reader.MoveToAttribute("description"))
				{
					description = reader.ReadContentAsString();
				}
				string comment = string.Empty;
				if (reader.MoveToAttribute("comment"))
				{
					comment = reader.ReadContentAsString();
				}
				string osDeviceID = string.Empty;
				if (reader.MoveToAttribute("osDeviceID"))
				{
					osDeviceID = reader.ReadContentAsString();
				}
				bool scanned = false;
				if (reader.MoveToAttribute("scanned"))
				{
					scanned = reader.ReadContentAsBoolean();
				}

				return AddRSDevice(name, enforcement, serialNumber, description, comment, osDeviceID, scanned,
					reportDate);
			}
		}

		/// <summary>
		/// Accepts only a non-empty serial and a USBSTOR instance ID containing a disk marker
		/// ("\DISK&amp;", "&amp;Disk&amp;" or "&amp;Disk\", in any case). For example,
		/// "USBSTOR\Disk&amp;Ven_X&amp;Prod_Y\1" is added, while
		/// "USBSTOR\CdRom&amp;Ven_X&amp;Prod_Y\1" returns null.
		/// </summary>
		private RSDeviceRow AddRSDevice(string serialNumber, string description, string comment,
			string osDeviceID, bool scanned)
		{
			if (string.IsNullOrEmpty(serialNumber))
			{
				return null;
			}
			if (!osDeviceID.StartsWith("USBSTOR\\", StringComparison.InvariantCultureIgnoreCase))
			{
				return null;
			}
			if ((osDeviceID.IndexOf("\\DISK&",
					StringComparison.InvariantCultureIgnoreCase) >= 0) ||
				(osDeviceID.IndexOf("&Disk&",
					StringComparison.InvariantCultureIgnoreCase) >= 0) ||
				(osDeviceID.IndexOf("&Disk\\",
					StringComparison.InvariantCultureIgnoreCase) >= 0))
			{
				return AddRSDevice(string.Empty, RSDEnforcement.Default, serialNumber,
					description, comment, osDeviceID, scanned, XmlHelper.ToXmlDateTime());
			}
			else
			{
				return null;
			}
		}

		private RSDeviceRow AddRSDevice(string name, RSDEnforcement enforcement, string serialNumber,
			string description, string comment, string osDeviceID, bool scanned, string scanDate)
		{
			return AddRSDevice(name, enforcement, serialNumber, description, comment, osDeviceID, scanned, scanDate,
				RSDMergeColumn.None, MergeRowState.None);
		}

		/// <summary>
		/// The core removable drive add. The hash covers only serial number and description, so two
		/// drives that share both collide whatever their name, enforcement or OS ID.
		/// </summary>
		private RSDeviceRow AddRSDevice(string name, RSDEnforcement enforcement, string serialNumber,
			string description, string comment, string osDeviceID, bool scanned,
			string scanDate, RSDMergeColumn mergeCol, MergeRowState mergeState)
		{
			string newHash = CheckRSDevice(serialNumber, description);
			if (newHash == null)
			{
				return null;
			}

			// Process row
			RSDeviceRow newRow = RSDeviceTable.AddRow(name, enforcement, serialNumber, description, comment,
				osDeviceID, scanned, scanDate, mergeCol, mergeState, newHash);
			// As with USB rows, the hash row follows the device row because of the RSDevice_hash
			// foreign key.
			RSDHashTable.AddRow(newHash, newRow.ID);

			return newRow;
		}

		/// <summary>
		/// A merge-mode USB reader. Each field starts from its Settings default unless the matching
		/// Options_Merge_Invalid flag is set, in which case it starts from a NOT_SET or null
		/// marker. A present attribute overrides the start value, and Validate then adds that
		/// field's flag to mergeColumns when it judges the value invalid. Flag indexes: 0 name, 1
		/// access, 2 manufacturer, 3 product, 4 friendly name, 5 serial, 6 USB version, 7 to 9
		/// class, subclass and protocol, 10 vendor, 11 product ID, 12 bcdDevice, 13 OS class, 14 OS
		/// ID, 15 comment.
		/// </summary>
		private USBDeviceRow MergeUSBDevice(XmlReader reader, ref DeviceDataSet mergeDataSet)
		{
			// Parse reportdate (when the values were exported, not imported)
			string reportDate = null;
			if (reader.MoveToAttribute("ReportDate"))
			{
				reportDate = ReadString(reader);
			}
			DateTime result;
			// The report date is kept only if it matches this pattern exactly, to whole seconds
			// with an optional zone designator; fractional seconds or any other layout make it the
			// current time.
			if (!((reportDate != null) &&
				  (DateTime.TryParseExact(reportDate, "yyyy-MM-ddTHH:mm:ss%K", XmlHelper.XmlDateFormatter,
										  System.Globalization.DateTimeStyles.None, out result))))
			{
				reportDate = XmlHelper.ToXmlDateTime();
			}

			// Validate the data for merging
			MergeRowState mergeState = MergeRowState.None;
			USBMergeColumn mergeColumns = USBMergeColumn.None;

			string stringValue = null;
			if (!Settings.Default.Options_Merge_Invalid[0])
			{
				stringValue = Settings.Default.Options_Data_Name;
			}
			if (reader.MoveToAttribute("name"))
			{
				stringValue = ReadString(reader);
			}
			string tempName = USBDeviceTable.Validate(stringValue, USBMergeColumn.Name, ref mergeColumns);

			int defaultAccess = -1;
			if (!Settings.Default.Options_Merge_Invalid[1])
			{
				defaultAccess = (int)Settings.Default.Options_Data_Access;
			}
			USBAccess access;
			if (reader.MoveToAttribute("access"))
			{
				access = (USBAccess)Enum.Parse(typeof(USBAccess), reader.ReadContentAsString(), true);
			}
			else
			{
				// Access is validated only when the attribute is missing; a present value is
				// parsed as is and throws if it is not a USBAccess name. With flag 1 set, Validate
				// receives -1.
				access = (USBAccess)USBDeviceTable.Validate(defaultAccess, USBMergeColumn.Access, ref mergeColumns);
			}

			stringValue = null;
			if (!Settings.Default.Options_Merge_Invalid[4])
			{
				stringValue = Settings.Default.Options_Data_FriendlyName;
			}
			if (reader.MoveToAttribute("friendlyName"))
			{
				stringValue = ReadString(reader);
			}
			string friendlyName = USBDeviceTable.Validate(stringValue, USBMergeColumn.FriendlyName, ref mergeColumns);
			stringValue = null;
			if (!Settings.Default.Options_Merge_Invalid[5])
			{
				stringValue = Settings.Default.Options_Data_SerialNumber;
			}
			if (reader.MoveToAttribute("serialNumber"))
			{
				stringValue = ReadString(reader);
			}
			string serialNumber = USBDeviceTable.Validate(stringValue, USBMergeColumn.SerialNumber, ref mergeColumns);

			uint uintValue = USBVersion.NOT_SET;
			if (!Settings.Default.Options_Merge_Invalid[6])
			{
				uintValue = Settings.Default.Options_Data_USBVersion;
			}
			if (reader.MoveToAttribute("usbVersion"))
			{
				// ReadUInt turns unreadable text into 0xFFFFFFFF; the class fields below narrow
				// that to 0xFFFF through their ushort cast.
				uintValue = ReadUInt(reader);
			}
			uint usbVersion = USBDeviceTable.Validate(uintValue, USBMergeColumn.USBVersion, ref mergeColumns);

			ushort classValue = USBClassCode.NOT_SET;
			if (!Settings.Default.Options_Merge_Invalid[7])
			{
				classValue = Settings.Default.Options_Data_DeviceClass;
			}
			if (reader.MoveToAttribute("deviceClass"))
			{
				classValue = (ushort)ReadUInt(reader);
			}
			ushort deviceClass = USBDeviceTable.Validate(classValue, USBMergeColumn.DeviceClass, ref mergeColumns);

			classValue = USBClassCode.NOT_SET;
			if (!Settings.Default.Options_Merge_Invalid[8])
			{
				classValue = Settings.Default.Options_Data_DeviceSubClass;
			}
			if (reader.MoveToAttribute("deviceSubClass"))
			{
				classValue = (ushort)ReadUInt(reader);
			}
			ushort deviceSubClass = USBDeviceTable.Validate(classValue, USBMergeColumn.DeviceSubClass, ref mergeColumns);

			classValue = USBClassCode.NOT_SET;
			if (!Settings.Default.Options_Merge_Invalid[9])
			{
				classValue = Settings.Default.Options_Data_DeviceProtocol;
			}
			if (reader.MoveToAttribute("deviceProtocol"))
			{
				classValue = (ushort)ReadUInt(reader);
			}
			ushort deviceProtocol = USBDeviceTable.Validate(classValue, USBMergeColumn.DeviceProtocol, ref mergeColumns);

			uintValue = USBVendorID.NOT_SET;
			if (!Settings.Default.Options_Merge_Invalid[10])
			{
				uintValue = Settings.Default.Options_Data_VendorID;
			}
			if (reader.MoveToAttribute("idVendor"))
			{
				uintValue = ReadUInt(reader);
			}
			uint idVendor = USBDeviceTable.Validate(uintValue, USBMergeColumn.VendorID, ref mergeColumns);

			uintValue = USBProductID.NOT_SET;
			if (!Settings.Default.Options_Merge_Invalid[11])
			{
				uintValue = Settings.Default.Options_Data_ProductID;
			}
			if (reader.MoveToAttribute("idProduct"))
			{
				uintValue = ReadUInt(reader);
			}
			uint idProduct = USBDeviceTable.Validate(uintValue, USBMergeColumn.ProductID, ref mergeColumns);

			uintValue = USBVersion.NOT_SET;
			if (!Settings.Default.Options_Merge_Invalid[12])
			{
				uintValue = Settings.Default.Options_Data_ProductVersion;
			}
			if (reader.MoveToAttribute("bcdDevice"))
			{
				uintValue = ReadUInt(reader);
			}
			uint bcdDevice = USBDeviceTable.Validate(uintValue, USBMergeColumn.ProductVersion, ref mergeColumns);

			stringValue = null;
			if (!Settings.Default.Options_Merge_Invalid[14])
			{
				stringValue = Settings.Default.Options_Data_OSDeviceID;
			}
			if (reader.MoveToAttribute("osDeviceID"))
			{
				stringValue = ReadString(reader);
			}
			string osDeviceID = USBDeviceTable.Validate(stringValue, USBMergeColumn.OSDeviceID, ref mergeColumns);
			stringValue = null;
			if (!Settings.Default.Options_Merge_Invalid[13])
			{
				stringValue = Settings.Default.Options_Data_OSDeviceClass;
			}
			if (reader.MoveToAttribute("osDeviceClass"))
			{
				stringValue = ReadString(reader);
			}
			string osDeviceClass = USBDeviceTable.Validate(stringValue, USBMergeColumn.OSDeviceClass, ref mergeColumns);

			stringValue = null;
			if (!Settings.Default.Options_Merge_Invalid[15])
			{
				stringValue = Settings.Default.Options_Data_Comment;
			}
			if (reader.MoveToAttribute("comment"))
			{
				stringValue = ReadString(reader);
			}
			string comment = USBDeviceTable.Validate(stringValue, USBMergeColumn.Comment, ref mergeColumns);

			bool scanned = false;
			if (reader.MoveToAttribute("scanned"))
			{
				scanned = ReadBool(reader);
			}
			// Returns from the attributes to the element before Read steps into its child lists.
			reader.MoveToElement();
			
			stringValue = null;
			if (!Settings.Default.Options_Merge_Invalid[2])
			{
				stringValue = Settings.Default.Options_Data_Manufacturer;
			}
			List<StringDescriptor> manufacturerList = new List<StringDescriptor>();
			if (reader.Read() && reader.IsStartElement("manufacturerList"))
			{
				manufacturerList = ReadStringDescriptors(reader.ReadSubtree(), "manufacturer");
				reader.ReadEndElement();
			}
			StringDescriptor manufacturer = DeviceManager.GetDisplayDescriptor(manufacturerList);
			// Only a non-empty list replaces the default. An empty or missing list leaves the
			// Settings value, or null when flag 2 is set, for Validate.
			if (manufacturerList.Count > 0)
			{
				stringValue = manufacturer.Value;
			}
			manufacturer.Value = USBDeviceTable.Validate(stringValue, USBMergeColumn.Manufacturer, ref mergeColumns);
			
			stringValue = null;
			if (!Settings.Default.Options_Merge_Invalid[3])
			{
				stringValue = Settings.Default.Options_Data_Product;
			}
			List<StringDescriptor> productList = new List<StringDescriptor>();
			if (reader.IsStartElement("productList"))
			{
				productList = ReadStringDescriptors(reader.ReadSubtree(), "product");
				reader.ReadEndElement();
			}
			StringDescriptor product = DeviceManager.GetDisplayDescriptor(productList);
			if (productList.Count > 0)
			{
				stringValue = product.Value;
			}
			product.Value = USBDeviceTable.Validate(stringValue, USBMergeColumn.Product, ref mergeColumns);

			// Merge the record
			USBDeviceRow newRow = null;
			// Any flagged column marks the record Invalid, and it is not added to this set.
			// Otherwise it is added, and a null result means a hash match, so it becomes a
			// Duplicate flagged on every hashed column.
			if (mergeColumns != USBMergeColumn.None)
			{
				mergeState = MergeRowState.Invalid;
			}
			else
			{
				newRow = AddUSBDevice(tempName, access, manufacturer.Value, manufacturer.LCID, product.Value,
					product.LCID, friendlyName, serialNumber, usbVersion, deviceClass, deviceSubClass,
					deviceProtocol, idVendor, idProduct, bcdDevice, osDeviceID, osDeviceClass, comment,
					scanned, reportDate, manufacturerList, productList);
				if (newRow == null)
				{
					mergeState = MergeRowState.Duplicate;
					mergeColumns = USBMergeColumn.Manufacturer | USBMergeColumn.Product | USBMergeColumn.FriendlyName |
						USBMergeColumn.SerialNumber | USBMergeColumn.USBVersion | USBMergeColumn.DeviceClass |
						USBMergeColumn.DeviceSubClass | USBMergeColumn.DeviceProtocol | USBMergeColumn.VendorID |
						USBMergeColumn.ProductID | USBMergeColumn.ProductVersion;
				}
			}

			// Handle a duplicate or invalid merge column(s)
			if (mergeState > MergeRowState.None)
			{
				// Allow duplicate rows into the merge dataset if the source device descriptions don't match
				USBDeviceRow duplicateRow = null;
				USBHashRow duplicateHashRow = USBDeviceDuplicate;
				// Invalid records always go to the merge set. Duplicates go only when the existing
				// row was found and its comment differs.
				bool differentComments = true;
				if (mergeState == MergeRowState.Duplicate)
				{
					differentComments = false;
					if (duplicateHashRow != null)
					{
						duplicateRow = duplicateHashRow.ParentRow;
					}
					if (duplicateRow != null)
					{
						differentComments = !SHA256Hash.Equals(comment, duplicateRow.Comment);
					}
				}
				if (differentComments)
				{
					// Uses the overload that takes merge flags and state, so the row carries them
					// into the merge set. It still passes the merge set's own hash check and can
					// come back null.
					newRow = mergeDataSet.AddUSBDevice(tempName, access,
						manufacturer.Value, manufacturer.LCID, product.Value, product.LCID, friendlyName,
						serialNumber, usbVersion, deviceClass, deviceSubClass,
						deviceProtocol, idVendor, idProduct, bcdDevice, osDeviceID, osDeviceClass,
						comment, scanned, reportDate, manufacturerList, productList, mergeColumns, mergeState);
				}
				if ((differentComments) && (newRow != null))
				{
					if (newRow.MergeState == MergeRowState.Invalid)
					{
						mergeDataSet.USBDeviceTable.InvalidCount += 1;
					}
					else
					{
						mergeDataSet.USBDeviceTable.DuplicateCount += 1;
						// duplicateHashRow here is the one read from USBDeviceDuplicate above,
						// from the hash check of this record's own add.
						newRow.MergeHashID = duplicateHashRow.Hash;
						if (SHA256Hash.Equals(newRow.Name, duplicateRow.Name))
						{
							newRow.MergeColumn |= USBMergeColumn.Name;
						}
						if (SHA256Hash.Equals(newRow.Access.ToString(), duplicateRow.Access.ToString()))
						{
							newRow.MergeColumn |= USBMergeColumn.Access;
						}
						if (SHA256Hash.Equals(newRow.Comment, duplicateRow.Comment))
						{
							newRow.MergeColumn |= USBMergeColumn.Comment;
						}
						if (SHA256Hash.Equals(newRow.OSDeviceClass, duplicateRow.OSDeviceClass))
						{
							newRow.MergeColumn |= USBMergeColumn.OSDeviceClass;
						}
						if (SHA256Hash.Equals(newRow.OSDeviceID, duplicateRow.OSDeviceID))
						{
							newRow.MergeColumn |= USBMergeColumn.OSDeviceID;
						}
					}
				}
			}

			return newRow;
		}

		/// <summary>
		/// The merge-mode removable drive reader follows the same scheme, with flag indexes 0 name,
		/// 1 enforcement, 2 serial, 3 description, 4 comment. The OS ID always starts from Settings
		/// and is validated only when the attribute is present.
		/// </summary>
		private RSDeviceRow MergeRSDevice(XmlReader reader, ref DeviceDataSet mergeDataSet)
		{
			// Parse reportdate (when the values were exported, not imported)
			string reportDate = null;
			if (reader.MoveToAttribute("ReportDate"))
			{
				reportDate = ReadString(reader);
			}
			DateTime result;
			if (!((reportDate != null) &&
				  (DateTime.TryParseExact(reportDate, "yyyy-MM-ddTHH:mm:ss%K", XmlHelper.XmlDateFormatter,
										  System.Globalization.DateTimeStyles.None, out result))))
			{
				reportDate = XmlHelper.ToXmlDateTime();
			}

			// Validate the data for merging
			MergeRowState mergeState = MergeRowState.None;
			RSDMergeColumn mergeColumns = RSDMergeColumn.None;

			string stringValue = null;
			if (!Settings.Default.Options_Merge_Invalid[0])
			{
				stringValue = Settings.Default.Options_Data_Name;
			}
			if (reader.MoveToAttribute("name"))
			{
				stringValue = ReadString(reader);
			}
			string tempName = RSDeviceTable.Validate(stringValue, RSDMergeColumn.Name, ref mergeColumns);

			int defaultEnforcement = -1;
			if (!Settings.Default.Options_Merge_Invalid[1])
			{
				defaultEnforcement = (int)Settings.Default.Options_Data_Enforcement;
			}
			RSDEnforcement enforcement;

			if (reader.MoveToAttribute("enforcement"))
			{
				enforcement = (RSDEnforcement)Enum.Parse(typeof(RSDEnforcement),
					reader.ReadContentAsString(), true);
			}
			else
			{
				enforcement = (RSDEnforcement)RSDeviceTable.Validate(defaultEnforcement,
					RSDMergeColumn.Enforcement, ref mergeColumns);
			}

			stringValue = null;
			if (!Settings.Default.Options_Merge_Invalid[2])
			{
				stringValue = Settings.Default.Options_Data_SerialNumber;
			}
			if (reader.MoveToAttribute("serialNumber"))
			{
				stringValue = ReadString(reader);
			}
			string serialNumber = RSDeviceTable.Validate(stringValue,
				RSDMergeColumn.SerialNumber, ref mergeColumns);

			stringValue = null;
			if (!Settings.Default.Options_Merge_Invalid[3])
			{
				stringValue = Settings.Default.Options_Data_Description;
			}
			if (reader.MoveToAttribute("description"))
			{
				stringValue = ReadString(reader);
			}
			string description = RSDeviceTable.Validate(stringValue,
				RSDMergeColumn.Description, ref mergeColumns);

			stringValue = null;
			if (!Settings.Default.Options_Merge_Invalid[4])
			{
				stringValue = Settings.Default.Options_Data_Comment;
			}
			if (reader.MoveToAttribute("comment"))
			{
				stringValue = ReadString(reader);
			}
			string comment = RSDeviceTable.Validate(stringValue,
				RSDMergeColumn.Comment, ref mergeColumns);

			string osDeviceID = Settings.Default.Options_Data_OSDeviceID;
			if (reader.MoveToAttribute("osDeviceID"))
			{
				osDeviceID = RSDeviceTable.Validate(ReadString(reader),
					RSDMergeColumn.OSDeviceID, ref mergeColumns);
			}

			bool scanned = false;
			if (reader.MoveToAttribute("scanned"))
			{
				scanned = ReadBool(reader);
			}

			// Merge the record
			RSDeviceRow newRow = null;
			// As for USB: a flagged column means Invalid, and a failed add means Duplicate on the
			// two hashed columns.
			if (mergeColumns != RSDMergeColumn.None)
			{
				mergeState = MergeRowState.Invalid;
			}
			else
			{
				newRow = AddRSDevice(tempName, enforcement, serialNumber, description, comment, osDeviceID,
					scanned, reportDate);
				if (newRow == null)
				{
					mergeState = MergeRowState.Duplicate;
					mergeColumns = RSDMergeColumn.SerialNumber | RSDMergeColumn.Description;
				}
			}

			// Handle a duplicate or invalid merge column(s)
			if (mergeState > MergeRowState.None)
			{
				// Allow duplicate rows into the merge dataset if the source device description don't match
				RSDeviceRow duplicateRow = null;
				RSDHashRow duplicateHashRow = RSDeviceDuplicate;
				// Invalid records always go to the merge set; duplicates go only when their
				// comment differs from the existing row's.
				bool differentComments = true;
				if (mergeState == MergeRowState.Duplicate)
				{
					differentComments = false;
					if (duplicateHashRow != null)
					{
						duplicateRow = duplicateHashRow.ParentRow;
					}
					if (duplicateRow != null)
					{
						differentComments = !SHA256Hash.Equals(comment, duplicateRow.Comment);
					}
				}
				if (differentComments)
				{
					newRow = mergeDataSet.AddRSDevice(tempName, enforcement, serialNumber, description,
						comment, osDeviceID, scanned, reportDate, mergeColumns, mergeState);
				}
				if ((differentComments) && (newRow != null))
				{
					if (newRow.MergeState == MergeRowState.Invalid)
					{
						mergeDataSet.RSDeviceTable.InvalidCount += 1;
					}
					else
					{
						mergeDataSet.RSDeviceTable.DuplicateCount += 1;
						newRow.MergeHashID = duplicateHashRow.Hash;
						if (SHA256Hash.Equals(newRow.Name, duplicateRow.Name))
						{
							newRow.MergeColumn |= RSDMergeColumn.Name;
						}
						if (SHA256Hash.Equals(newRow.Enforcement.ToString(), duplicateRow.Enforcement.ToString()))
						{
							newRow.MergeColumn |= RSDMergeColumn.Enforcement;
						}
						if (SHA256Hash.Equals(newRow.Comment, duplicateRow.Comment))
						{
							newRow.MergeColumn |= RSDMergeColumn.Comment;
						}
						if (SHA256Hash.Equals(newRow.OSDeviceID, duplicateRow.OSDeviceID))
						{
							newRow.MergeColumn |= RSDMergeColumn.OSDeviceID;
						}
					}
				}
			}

			return newRow;
		}

		/// <summary>
		/// Recomputes a row's hash after an edit. If the new hash already exists in unique mode,
		/// the method returns with the hash table unchanged, and that includes a row whose hashed
		/// fields did not change, since its own hash is found. Otherwise it removes the hash row
		/// that Find returns for row.MergeHashID, registers the row's name and versions in the
		/// lookup collections, and adds a hash row for row.ID.
		/// </summary>
		public void UpdateUSBDevice(USBDeviceRow row)
		{
			string newHash = CheckUSBDevice(row.Manufacturer, row.Product, row.FriendlyName, row.SerialNumber,
				row.usbVersion, row.DeviceClass, row.DeviceSubClass, row.DeviceProtocol,
				row.VendorID, row.ProductID, row.ProductVersion);
			if (newHash == null)
			{
				return;
			}

			// Update hash
			USBHashRow hashRow = USBHashTable.Find(row.MergeHashID);
			if (hashRow != null)
			{
				USBHashTable.RemoveRow(hashRow);
			}

			// Change events are paused while the lookup collections are updated and turned back on
			// after the hash row is added.
			DeviceManager.RaiseCollectionChangeEvents(false);
			KeyedStringCellItem nameCell = DeviceManager.USBNames[row.Name];
			if (nameCell == null)
			{
				nameCell = new KeyedStringCellItem(row.Name);
				DeviceManager.USBNames.Add(nameCell);
			}
			USBVersion usbVer = DeviceManager.USBVersions[row.usbVersion];
			if (usbVer == null)
			{
				usbVer = new USBVersion(row.usbVersion);
				DeviceManager.USBVersions.Add(usbVer);
			}
			USBVersion prodVer = DeviceManager.ProductVersions[row.ProductVersion];
			if (prodVer == null)
			{
				prodVer = new USBVersion(row.ProductVersion);
				DeviceManager.ProductVersions.Add(prodVer);
			}
			USBHashTable.AddRow(newHash, row.ID);
			DeviceManager.RaiseCollectionChangeEvents(true);
		}

		/// <summary>
		/// Recomputes the removable drive hash in the same way: a hash that already exists returns
		/// early, and otherwise the hash row found by MergeHashID is replaced with one for row.ID.
		/// </summary>
		public void UpdateRSDevice(RSDeviceRow row)
		{
			string newHash = CheckRSDevice(row.SerialNumber, row.Description);
			if (newHash == null)
			{
				return;
			}

			// Update hash
			RSDHashRow hashRow = RSDHashTable.Find(row.MergeHashID);
			if (hashRow != null)
			{
				RSDHashTable.RemoveRow(hashRow);
			}
			RSDHashTable.AddRow(newHash, row.ID);
		}

		/// <summary>
		/// Hashes serial and description through SHA256Hash.Create. The lookup, and the update of
		/// RSDeviceDuplicate, happen only when the hash column is unique; in non-unique mode the
		/// hash is always returned and the recorded duplicate keeps its old value.
		/// </summary>
		private string CheckRSDevice(string serialNumber, string description)
		{
			RSDHashRow exists;
			string newHash = SHA256Hash.Create(new object[] { serialNumber, description });

			if (RSDHashTable.Hash.Unique)
			{
				exists = RSDHashTable.Find(newHash);
				this.RSDeviceDuplicate = exists;
				if (exists != null)
				{
					return null;
				}
			}

			return newHash;
		}

		/// <summary>
		/// Hashes eleven descriptive fields. Name, access, comment, OS device ID and OS device
		/// class are left out, which is why the merge code compares those five separately.
		/// </summary>
		private string CheckUSBDevice(string manufacturer, string product, string friendlyName, string serialNumber,
			uint usbVersion, ushort deviceClass, ushort deviceSubClass, ushort deviceProtocol,
			uint idVendor, uint idProduct, uint bcdDevice)
		{
			object[] hashObjs = { manufacturer, product, friendlyName, serialNumber, usbVersion, deviceClass,
				deviceSubClass, deviceProtocol, idVendor, idProduct, bcdDevice };
			USBHashRow exists;
			string newHash = SHA256Hash.Create(hashObjs);

			if (USBHashTable.Hash.Unique)
			{
				exists = USBHashTable.Find(newHash);
				this.USBDeviceDuplicate = exists;
				if (exists != null)
				{
					return null;
				}
			}

			return newHash;
		}

		/// <summary>
		/// The strings of a row's manufacturer or product child rows, so that a copy of the row
		/// gets child rows of its own.
		/// </summary>
		private static List<StringDescriptor> GetStringDescriptors(DataRow[] rows)
		{
			// Each row must have value, lcid and language columns; a DBNull in any of them makes
			// its cast throw.
			List<StringDescriptor> result = new List<StringDescriptor>();
			foreach (DataRow row in rows)
			{
				result.Add(new StringDescriptor((string)row["value"], (int)row["lcid"], (string)row["language"]));
			}
			return result;
		}

		/// <summary>
		/// Every Read helper swallows a conversion error and returns a default instead: false, -1,
		/// 0xFFFFFFFF and null.
		/// </summary>
		private bool ReadBool(XmlReader reader)
		{
			bool val = false;
			try { val = reader.ReadContentAsBoolean(); }
			catch { }
			return val;
		}

		private int ReadInt(XmlReader reader)
		{
			int val = -1;
			try { val = reader.ReadContentAsInt(); }
			catch { }
			return val;
		}

		private uint ReadUInt(XmlReader reader)
		{
			// Reads a long and truncates it to 32 bits, so "4294967296" becomes 0 and an
			// unparsable value becomes uint.MaxValue.
			long val = 0xFFFFFFFF;
			try { val = reader.ReadContentAsLong(); }
			catch { }
			return (uint)val;
		}

		private string ReadString(XmlReader reader)
		{
			string val = null;
			try { val = reader.ReadContentAsString(); }
			catch { }
			return val;
		}

		/// <summary>
		/// Reads the report's xsi:type attribute from the XML Schema instance namespace and
		/// compares it ignoring case; a missing attribute gives an empty string, which matches
		/// neither report type.
		/// </summary>
		private bool IsESMReportType(XmlReader reader, string reportType)
		{
			string result = String.Empty;
			if (reader.MoveToAttribute("type", "http://www.w3.org/2001/XMLSchema-instance"))
			{
				result = reader.ReadContentAsString();
			}
			return String.Equals(result, reportType, StringComparison.InvariantCultureIgnoreCase);
		}
		#endregion

		#region Initialization Methods
		internal void InitVars()
		{
			InitVars(true);
		}

		/// <summary>
		/// Rebinds the typed properties to tables found by name; a missing table leaves its
		/// property null. With initTable false, each table's own InitVars is skipped.
		/// </summary>
		internal void InitVars(bool initTable)
		{
			USBDeviceTable = ((USBDeviceTable)(base.Tables["USBDevice"]));
			if (((initTable) && (USBDeviceTable != null)))
			{
				USBDeviceTable.InitVars();
			}
			
			ManufacturerTable = ((ManufacturerTable)(base.Tables["Manufacturer"]));
			if (((initTable) && (ManufacturerTable != null)))
			{
				ManufacturerTable.InitVars();
			}
			
			ProductTable = ((ProductTable)(base.Tables["Product"]));
			if (((initTable) && (ProductTable != null)))
			{
				ProductTable.InitVars();
			}
			
			RSDeviceTable = ((RSDeviceTable)(base.Tables["RSDevice"]));
			if (((initTable) && (RSDeviceTable != null)))
			{
				RSDeviceTable.InitVars();
			}
			
			USBHashTable = ((USBHashTable)(base.Tables["USBHash"]));
			if (((initTable) && (USBHashTable != null)))
			{
				USBHashTable.InitVars();
			}
			
			RSDHashTable = ((RSDHashTable)(base.Tables["RSDHash"]));
			if (((initTable) && (RSDHashTable != null)))
			{
				RSDHashTable.InitVars();
			}
		}

		private void InitClass()
		{
			InitClass(true);
		}

		/// <summary>
		/// Sets an empty culture (invariant) so formatting and comparisons do not depend on the
		/// machine's locale, and enforces constraints. It then adds the six tables, four cascading
		/// foreign keys and seven relations.
		/// </summary>
		private void InitClass(bool uniqueHash)
		{
			this.Prefix = "";
			Namespace = "http://www.reporting.example/XSD/DALTALIX/Reporting";
			Locale = new System.Globalization.CultureInfo("");
			EnforceConstraints = true;
			this.USBDeviceTable = new USBDeviceTable();
			base.Tables.Add(this.USBDeviceTable);
			this.ManufacturerTable = new ManufacturerTable();
			base.Tables.Add(this.ManufacturerTable);
			this.ProductTable = new ProductTable();
			base.Tables.Add(this.ProductTable);
			this.RSDeviceTable = new RSDeviceTable();
			base.Tables.Add(this.RSDeviceTable);
			this.USBHashTable = new USBHashTable(uniqueHash);
			base.Tables.Add(this.USBHashTable);
			this.RSDHashTable = new RSDHashTable(uniqueHash);
			base.Tables.Add(this.RSDHashTable);

			ForeignKeyConstraint fkc;
			fkc = new ForeignKeyConstraint("USBDevice_manufacturer", new DataColumn[] {this.USBDeviceTable.ID},
				new DataColumn[] {this.ManufacturerTable.USBDeviceId});
			this.ManufacturerTable.Constraints.Add(fkc);
			// AcceptRejectRule.None keeps AcceptChanges or RejectChanges on a device row from
			// cascading to its string and hash rows, while deletes and ID updates do cascade.
			fkc.AcceptRejectRule = AcceptRejectRule.None;
			fkc.DeleteRule = Rule.Cascade;
			fkc.UpdateRule = Rule.Cascade;
			fkc = new ForeignKeyConstraint("USBDevice_product", new DataColumn[] {this.USBDeviceTable.ID},
				new DataColumn[] {this.ProductTable.USBDeviceId});
			this.ProductTable.Constraints.Add(fkc);
			fkc.AcceptRejectRule = AcceptRejectRule.None;
			fkc.DeleteRule = Rule.Cascade;
			fkc.UpdateRule = Rule.Cascade;
			fkc = new ForeignKeyConstraint("USBDevice_hash", new DataColumn[] {this.USBDeviceTable.ID},
				new DataColumn[] {this.USBHashTable.USBDeviceId});
			this.USBHashTable.Constraints.Add(fkc);
			fkc.AcceptRejectRule = AcceptRejectRule.None;
			fkc.DeleteRule = Rule.Cascade;
			fkc.UpdateRule = Rule.Cascade;
			fkc = new ForeignKeyConstraint("RSDevice_hash",	new DataColumn[] {this.RSDeviceTable.ID},
				new DataColumn[] {this.RSDHashTable.RSDeviceId});
			this.RSDHashTable.Constraints.Add(fkc);
			fkc.AcceptRejectRule = AcceptRejectRule.None;
			fkc.DeleteRule = Rule.Cascade;
			fkc.UpdateRule = Rule.Cascade;

			// The relations are created with createConstraints false because the foreign keys
			// above already exist. The two LCID relations match on device ID plus LCID, picking
			// the child string that carries the device's display LCID.
			DataRelation relation = new DataRelation("USBDevice_manufacturer", 
				new DataColumn[] {this.USBDeviceTable.ID},
				new DataColumn[] {this.ManufacturerTable.USBDeviceId}, false);
			Relations.Add(relation);
			relation = new DataRelation("USBDevice_manufacturerLCID", 
				new DataColumn[] { this.USBDeviceTable.ID, this.USBDeviceTable.ManufacturerLCID },
				new DataColumn[] { this.ManufacturerTable.USBDeviceId, this.ManufacturerTable.LCID }, false);
			Relations.Add(relation);
			relation = new DataRelation("USBDevice_product", new DataColumn[] {this.USBDeviceTable.ID},
				new DataColumn[] {this.ProductTable.USBDeviceId}, false);
			Relations.Add(relation);
			relation = new DataRelation("USBDevice_productLCID",
				new DataColumn[] {this.USBDeviceTable.ID, this.USBDeviceTable.ProductLCID},
				new DataColumn[] {this.ProductTable.USBDeviceId, this.ProductTable.LCID}, false);
			Relations.Add(relation);
			// This relation joins USB and removable drive rows on OSDeviceID with no constraint
			// behind it, so a removable drive row needs no matching USB row.
			relation = new DataRelation("USBDevice_rsDevice", new DataColumn[] {this.USBDeviceTable.OSDeviceID},
				new DataColumn[] {this.RSDeviceTable.OSDeviceID}, false);
			Relations.Add(relation);
			relation = new DataRelation("USBDevice_hash", new DataColumn[] {this.USBDeviceTable.ID},
				new DataColumn[] {this.USBHashTable.USBDeviceId}, false);
			Relations.Add(relation);
			relation = new DataRelation("RSDevice_hash", new DataColumn[] {this.RSDeviceTable.ID},
				new DataColumn[] {this.RSDHashTable.RSDeviceId}, false);
			Relations.Add(relation);

			// Sorts each hash table's default view by its hash column.
			this.USBHashTable.DefaultView.Sort = this.USBHashTable.Hash.ColumnName;
			this.RSDHashTable.DefaultView.Sort = this.RSDHashTable.Hash.ColumnName;
		}
		#endregion
	}
}
