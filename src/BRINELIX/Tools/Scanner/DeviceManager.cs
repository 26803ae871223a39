/*
 * Builds the lookup data a USB device scanner needs and puts scan, import and export calls in
 * front of a device data set. Initialize must run first. With change events muted, it fills static
 * tables of USB class, subclass and protocol codes, OS device class GUIDs, access and enforcement
 * items, USB versions, and vendor and product IDs parsed from an embedded device list, then turns
 * events back on and sets up the data set schema. ScanDevices pulls connected devices from the USB
 * layer into the data set, and ReadDeviceXml and WriteDeviceXml move rows between that data set
 * and XML files. The static tables are shared by every instance, while each instance owns its own
 * data set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;

using Microsoft.Win32.SafeHandles;

using USBLib;

using DALTALIX;
using DALTALIX.Collections.Generic;


namespace BRINELIX.Tools.Scanner
{
    
    
    /// <summary>
    /// Keeps two kinds of state: static lookup collections shared across the process, and one
    /// DeviceDataSet per instance. Clear resets only the instance data set, so the static tables
    /// keep whatever Initialize added.
    /// </summary>
    public class DeviceManager
    {
        // Indexes into the USBClassCode array for faster look up
        public const byte COMP_INDEX = 0x00; // Composite Device
        public const byte AUDIO_INDEX = 0x01; // Audio
        public const byte COMM_INDEX = 0x02; // Communications
        public const byte HID_INDEX = 0x03; // HID
        public const byte PHYS_INDEX = 0x04; // Physical Device
        public const byte IMAGE_INDEX = 0x05; // Image Device
        public const byte PRINT_INDEX = 0x06; // Printer
        public const byte STORAGE_INDEX = 0x07; // Mass Storage
        public const byte HUB_INDEX = 0x08; // Hub
        public const byte CDC_INDEX = 0x09; // CDC Data
        public const byte SMART_INDEX = 0x0a; // Smart Card
        public const byte SEC_INDEX = 0x0b; // Security
        public const byte VID_INDEX = 0x0c; // Video
        public const byte HEALTH_INDEX = 0x0d; // Healthcare
        public const byte DIAG_INDEX = 0x0e; // Diagnostic Device
        public const byte WIRELESS_INDEX = 0x0f; // Wireless Controller
        public const byte MISC_INDEX = 0x10; // Miscellaneous
        public const byte APP_INDEX = 0x11; // Application Specific
        public const byte VENDOR_INDEX = 0x12; // Vendor specific
        
        // String description maximums
        public const int USBSTR_MAXLEN = 126;
        /// <summary>
        /// Length ceilings published for other code to check against; nothing in this class
        /// enforces them.
        /// </summary>
        public const int OSDEVICE_MAXLEN = 256;
        public const int COMMENT_MAXLEN = 1024;
        
        public const int FRIENDLY_NAME_MAXLEN = 1024;

        // LCIDs and indexes
        public const int LCID_EN_INDEX = 0;
        /// <summary>
        /// These positions match the order of the first nine SupportedLanguages entries. For
        /// example, LCID_ES_INDEX 8 is the entry built from LCID_ES2, not LCID_ES.
        /// </summary>
        public const int LCID_ZHS_INDEX = 1;
        public const int LCID_ZHT_INDEX = 2;
        public const int LCID_FR_INDEX = 3;
        public const int LCID_DE_INDEX = 4;
        public const int LCID_IT_INDEX = 5;
        public const int LCID_JA_INDEX = 6;
        public const int LCID_BR_INDEX = 7;
        public const int LCID_ES_INDEX = 8;

        /// <summary>
        /// Standard Windows locale identifiers. GetSupportedLanguage compares against these through
        /// the SupportedLanguages list.
        /// </summary>
        public const int LCID_EN = 1033;
        public const int LCID_ZHS = 8274;
        public const int LCID_ZHT = 1028;
        public const int LCID_FR = 1036;
        public const int LCID_DE = 1031;
        public const int LCID_IT = 1040;
        public const int LCID_JA = 1041;
        public const int LCID_BR = 1046;
        public const int LCID_ES = 1034;

        /// <summary>
        /// Second identifiers for Chinese Simplified and Spanish, so a device reporting either
        /// value of each pair still finds a SupportedLanguage.
        /// </summary>
        public const int LCID_ZHS2 = 2052;
        public const int LCID_ES2 = 3082;

        /// <summary>
        /// Read once, when the type is first used. A later change to CurrentUICulture is not seen
        /// by GetDisplayDescriptor.
        /// </summary>
        public static readonly int LCID_OS = CultureInfo.CurrentUICulture.LCID;

        /// <summary>
        /// Equals 65535, the top of the 16-bit range that the device list parser reads vendor IDs
        /// into.
        /// </summary>
        public static ushort MAX_VENDORID = ushort.MaxValue;

        /// <summary>
        /// Static and readonly: the collection objects are never replaced, but Initialize adds to
        /// them, and every DeviceManager instance sees the same contents.
        /// </summary>
        public static readonly NoThrowStringKeyCollection<KeyedStringCellItem> USBNames = new NoThrowStringKeyCollection<KeyedStringCellItem>();
        public static readonly NoThrowByteKeyCollection<USBAccessItem> USBAccessItems = new NoThrowByteKeyCollection<USBAccessItem>();        
        public static readonly NoThrowByteKeyCollection<RSDEnforcementItem> RSDEnforcementItems = new NoThrowByteKeyCollection<RSDEnforcementItem>();
        /// <summary>
        /// Vendor and product tables filled from application settings and the embedded device list.
        /// These two are left out of RaiseCollectionChangeEvents, so their events are never muted.
        /// </summary>
        public static readonly NoThrowUIntKeyCollection<USBVendorID> VendorIDs = new NoThrowUIntKeyCollection<USBVendorID>();
        public static readonly NoThrowULongKeyCollection<USBProductID> ProductIDs = new NoThrowULongKeyCollection<USBProductID>();
        public static readonly NoThrowUIntKeyCollection<USBVersion> USBVersions = new NoThrowUIntKeyCollection<USBVersion>();

        // USB Classes, SubClasses, and Protocols
        public static readonly NoThrowUIntKeyCollection<USBClassCode> USBClassCodes = new NoThrowUIntKeyCollection<USBClassCode>();
        /// <summary>
        /// Flat views of the subclasses and protocols nested under each USBClassCodes entry, copied
        /// out once in Initialize.
        /// </summary>
        public static readonly NoThrowUIntKeyCollection<USBSubClassCode> USBSubClassCodes = new NoThrowUIntKeyCollection<USBSubClassCode>();
        public static readonly NoThrowUIntKeyCollection<USBProtocolCode> USBProtocolCodes = new NoThrowUIntKeyCollection<USBProtocolCode>();

        // OS Device Classes
        ///
        /// The following GUIDs map to OS device classes:
        /// http://msdn.microsoft.com/en-us/library/windows/hardware/ff553426%28v=vs.85%29.aspx
        ///
        public static readonly NoThrowStringKeyCollection<OSDeviceClass> OSDeviceClasses = new NoThrowStringKeyCollection<OSDeviceClass>(StringComparer.OrdinalIgnoreCase);

        // Options
        public static readonly NoThrowUIntKeyCollection<USBVersion> ProductVersions = new NoThrowUIntKeyCollection<USBVersion>();

        /// <summary>
        /// GetSupportedLanguage returns the first entry whose LCID matches, so list order decides
        /// ties. The last two entries add the alternate Spanish and Chinese Simplified identifiers
        /// after the nine primary ones.
        /// </summary>
        public static readonly List<SupportedLanguage> SupportedLanguages = new List<SupportedLanguage>(new SupportedLanguage[] 
        {
            new SupportedLanguage(LCID_EN, "English U.S."),
            new SupportedLanguage(LCID_ZHS2, "Chinese Simplified"),
            new SupportedLanguage(LCID_ZHT, "Chinese Traditional"),
            new SupportedLanguage(LCID_FR, "French"),
            new SupportedLanguage(LCID_DE, "German"),
            new SupportedLanguage(LCID_IT, "Italian"),
            new SupportedLanguage(LCID_JA, "Japanese"),
            new SupportedLanguage(LCID_BR, "Portuguese-Brazil"),
            new SupportedLanguage(LCID_ES2, "Spanish (Traditional)"),
            new SupportedLanguage(LCID_ES, "Spanish (Traditional)"),
            new SupportedLanguage(LCID_ZHS, "Chinese Simplified")
        });

        /// <summary>
        /// Owned by this instance and created in the constructor, so the table properties below are
        /// usable before Initialize, though the schema is only set up at the end of Initialize.
        /// </summary>
        private DeviceDataSet _deviceDataSet;

        public DeviceManager()
        {
            _deviceDataSet = new DeviceDataSet();
        }

        public DeviceDataSet DataSet
        {
            get
            {
                return _deviceDataSet;
            }
        }

        public DataView USBDeviceDataSource
        {
            get
            {
                // DefaultView is the table's shared view, so any sort or filter set through it
                // also applies to every other control bound to the same default view.
                return _deviceDataSet.USBDeviceTable.DefaultView;
            }
        }

        public DataView RSDeviceDataSource
        {
            get
            {
                return _deviceDataSet.RSDeviceTable.DefaultView;
            }
        }

        public USBDeviceTable USBDeviceTable
        {
            get
            {
                return _deviceDataSet.USBDeviceTable;
            }
        }

        public RSDeviceTable RSDeviceTable
        {
            get
            {
                return _deviceDataSet.RSDeviceTable;
            }
        }
        
        public USBHashTable USBHashTable
        {
            get
            {
                return _deviceDataSet.USBHashTable;
            }
        }

        public RSDHashTable RSDHashTable
        {
            get
            {
                return _deviceDataSet.RSDHashTable;
            }
        }

        public void Clear()
        {
            _deviceDataSet.Clear();
        }

        public void Initialize()
        {
            // Mutes change notifications while hundreds of items are added in bulk. They are
            // switched back on near the end of this method.
            RaiseCollectionChangeEvents(false);

            // USB Hardcoded Stuff
            USBClassCodes.Add(new USBClassCode((ushort)0xFFFF, string.Empty));
            // Entered before the loop, the 0xFFFF entry with an empty description serves as a
            // blank choice. Code 0xFFFF is also the one value for which GetUSBClass returns an
            // empty string instead of "Unknown".
            USBClassCodes.Add(new USBClassCode((ushort)0x00, Properties.Resources.USBCLASSCODE_COMPOSITE_DEVICE)); // Key Intentionally Set
            USBClassCodes.Add(new USBClassCode((ushort)0x01, Properties.Resources.USBCLASSCODE_AUDIO));
            USBClassCodes.Add(new USBClassCode((ushort)0x02, Properties.Resources.USBCLASSCODE_COMMUNICATIONS));
            USBClassCodes.Add(new USBClassCode((ushort)0x03, Properties.Resources.USBCLASSCODE_HID));
            USBClassCodes.Add(new USBClassCode((ushort)0x05, Properties.Resources.USBCLASSCODE_PHYSICAL));
            USBClassCodes.Add(new USBClassCode((ushort)0x06, Properties.Resources.USBCLASSCODE_IMAGE));
            USBClassCodes.Add(new USBClassCode((ushort)0x07, Properties.Resources.USBCLASSCODE_PRINTER));
            USBClassCodes.Add(new USBClassCode((ushort)0x08, Properties.Resources.USBCLASSCODE_MASS_STORAGE));
            USBClassCodes.Add(new USBClassCode((ushort)0x09, Properties.Resources.USBCLASSCODE_HUB));
            USBClassCodes.Add(new USBClassCode((ushort)0x0a, Properties.Resources.USBCLASSCODE_CDC_DATA));
            USBClassCodes.Add(new USBClassCode((ushort)0x0b, Properties.Resources.USBCLASSCODE_SMART_CARD));
            USBClassCodes.Add(new USBClassCode((ushort)0x0d, Properties.Resources.USBCLASSCODE_CONTENT_SECURITY));
            USBClassCodes.Add(new USBClassCode((ushort)0x0e, Properties.Resources.USBCLASSCODE_VIDEO));
            USBClassCodes.Add(new USBClassCode((ushort)0x0f, Properties.Resources.USBCLASSCODE_PERSONAL_HEALTHCARE));
            USBClassCodes.Add(new USBClassCode((ushort)0xdc, Properties.Resources.USBCLASSCODE_DIAGNOSTIC_DEVICE));
            USBClassCodes.Add(new USBClassCode((ushort)0xe0, Properties.Resources.USBCLASSCODE_WIRELESS_CONTROLLER));
            USBClassCodes.Add(new USBClassCode((ushort)0xef, Properties.Resources.USBCLASSCODE_MISCELLANEOUS));
            USBClassCodes.Add(new USBClassCode((ushort)0xfe, Properties.Resources.USBCLASSCODE_APPLICATION_SPECIFIC));
            USBClassCodes.Add(new USBClassCode((ushort)0xff, Properties.Resources.USBCLASSCODE_VENDOR_SPECIFIC));
            // Copies every subclass carried by each class code, and every protocol under those
            // subclasses, into the flat collections, so lookups need not walk the class tree.
            foreach (USBClassCode usbClass in USBClassCodes)
            {
                foreach (USBSubClassCode usbSubClass in usbClass.SubClasses)
                {
                    USBSubClassCodes.Add(usbSubClass);
                    foreach (USBProtocolCode protocol in usbSubClass.Protocols)
                    {
                        USBProtocolCodes.Add(protocol);
                    }
                }
            }

            // OS Device Classes
            OSDeviceClasses.Add(new OSDeviceClass(string.Empty, string.Empty));
            // Each entry pairs a localized description with a device setup class GUID string. The
            // collection compares its string keys ignoring case, so GUIDs spelled in mixed case
            // still match.
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_UNDEFINED, "{00000000-0000-0000-0000-000000000000}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_BATTERY_DEVICE, "{72631e54-78a4-11d0-bcf7-00aa00b7b32a}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_BIOMETRIC_DEVICE, "{53d29ef7-377c-4d14-864b-eb3a85769359}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_BLUETOOTH_DEVICE, "{e0cbf06c-cd8b-4647-bb8a-263b43f0f974}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_CD_ROM_DRIVE, "{4d36e965-e325-11ce-bfc1-08002be10318}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_DISK_DRIVE, "{4d36e967-e325-11ce-bfc1-08002be10318}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_DISPLAY_ADAPTER, "{4d36e968-e325-11ce-bfc1-08002be10318}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_FLOPPY_CONTROLLER, "{4d36e969-e325-11ce-bfc1-08002be10318}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_FLOPPY_DRIVE, "{4d36e980-e325-11ce-bfc1-08002be10318}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_HARD_DISK_CONTROLLER, "{4d36e96a-e325-11ce-bfc1-08002be10318}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_HID, "{745a17a0-74d3-11d0-b6fe-00a0c90f57da}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_1284_4_DEVICE, "{48721b56-6795-11d2-b1a8-0080c72e74a2}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_1284_4_PRINT, "{49ce6ac8-6f86-11d2-b1e5-0080c72e74a2}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_1394_61883, "{7ebefbc0-3200-11d2-b4c2-00a0C9697d07}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_1394_AVC, "{c06ff265-ae09-48f0-812c-16753d7cba83}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_1394_SBP2, "{d48179be-ec20-11d1-b6b8-00c04fa372a7}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_1394_HOST_BUS_CONTROLLER, "{6bdd1fc1-810f-11d0-bec7-08002be2092f}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_INFINIBAND, "{30ef7132-d858-4a0c-ac24-b9028a5cca3f}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_IMAGING, "{6bdd1fc6-810f-11d0-bec7-08002be2092f}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_IRDA, "{6bdd1fc5-810f-11d0-bec7-08002be2092f}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_KEYBOARD, "{4d36e96b-e325-11ce-bfc1-08002be10318}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_MEDIA_CHANGER, "{ce5939ae-ebde-11d0-b181-0000f8753ec4}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_MEMORY_DRIVER, "{4d36e970-e325-11ce-bfc1-08002be10318}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_MODEM, "{4d36e96d-e325-11ce-bfc1-08002be10318}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_MONITOR, "{4d36e96e-e325-11ce-bfc1-08002be10318}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_MOUSE, "{4d36e96f-e325-11ce-bfc1-08002be10318}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_MULTIFUNCTION_DEVICE, "{4d36e971-e325-11ce-bfc1-08002be10318}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_MULTIMEDIA, "{4d36e96c-e325-11ce-bfc1-08002be10318}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_MULTIPORT_SERIAL, "{50906cb8-ba12-11d1-bf5d-0000f805f530}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_NETWORK_ADAPTER, "{4d36e972-e325-11ce-bfc1-08002be10318}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_NETWORK_CLIENT, "{4d36e973-e325-11ce-bfc1-08002be10318}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_NETWORK_SERVICE, "{4d36e974-e325-11ce-bfc1-08002be10318}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_NETWORK_TRANSPORT, "{4d36e975-e325-11ce-bfc1-08002be10318}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_PCI_SSL_ACCELERATOR, "{268c95a1-edfe-11d3-95c3-0010dc4050a5}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_PCMCIA_ADAPTER, "{4d36e977-e325-11ce-bfc1-08002be10318}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_PORT, "{4d36e978-e325-11ce-bfc1-08002be10318}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_PRINTER, "{4d36e979-e325-11ce-bfc1-08002be10318}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_PRINTER_DRIVER, "{4658ee7e-f050-11d1-b6bd-00c04fa372a7}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_PROCESSOR, "{50127dc3-0f36-415e-a6cc-4cb3be910b65}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_SCSI_RAID_CONTROLLER, "{4d36e97b-e325-11ce-bfc1-08002be10318}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_SENSOR, "{5175d334-c371-4806-b3ba-71fd53c9258d}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_SIDE_SHOW, "{997b5d8d-c442-4f2e-baf3-9c8e671e9e21}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_SMART_CARD_READER, "{50dd5230-ba8a-11d1-bf5d-0000f805f530}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_STORAGE_VOLUME, "{71a27cdd-812a-11d0-bec7-08002be2092f}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_SYSTEM_DEVICE, "{4d36e97d-e325-11ce-bfc1-08002be10318}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_TAPE_DEVICE, "{6d807884-7d21-11cf-801c-08002be10318}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_USB_DEVICE, "{36fc9e60-c465-11cf-8056-444553540000}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_USB_ACTIVESYNC, "{25dbce51-6c8f-4a72-8a6d-b54c2b4fc835}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_WINDOWS_PORTABLE_DEVICE, "{eec5ad98-8080-425f-922a-dabf3de3f69a}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_ADAPTER, "{4d36e964-e325-11ce-bfc1-08002be10318}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_APM, "{d45b1c18-c8fa-11d1-9f77-0000f805f530}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_COMPUTER, "{4d36e966-e325-11ce-bfc1-08002be10318}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_DECODER, "{6bdd1fc2-810f-11d0-bec7-08002be2092f}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_GPS_DEVICE, "{6bdd1fc3-810f-11d0-bec7-08002be2092f}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_1394_KERNEL_DEBUGGER, "{66f250d6-7801-4a64-b139-eea80a450b24}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_1394_IP_NETWORK, "{c459df55-db08-11d1-b009-00a0c9081ff6}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_NON_PLUG_AND_PLAY, "{8ecc055d-047f-11d1-a537-0000f8753ed1}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_NO_DRIVER, "{4d36e976-e325-11ce-bfc1-08002be10318}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_PRINTER_UPGRADE, "{4d36e97a-e325-11ce-bfc1-08002be10318}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_SOUND, "{4d36e97c-e325-11ce-bfc1-08002be10318}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_OTHER_DEVICE_UNKNOWN, "{4d36e97e-e325-11ce-bfc1-08002be10318}"));
            OSDeviceClasses.Add(new OSDeviceClass(Properties.Resources.OSDEVICE_CLASS_STORAGE_VOLUME_SNAPSHOT, "{533c5b84-ec70-11d2-9505-00c04f79deaf}"));

            // USB Access Items
            for (int i = 0, c = USBAccessItem.AccessStrings.Length; i < c; i++)
            {
                // One item per entry in USBAccessItem.AccessStrings, so the item count always
                // tracks that string table.
                USBAccessItems.Add(new USBAccessItem(i));
            }

            // RSD Enforcement Items
            for (int i = 0, c = RSDEnforcementItem.EnforcementStrings.Length; i < c; i++)
            {
                // Same pattern as the access items: one enforcement item per string in
                // EnforcementStrings.
                RSDEnforcementItems.Add(new RSDEnforcementItem(i));
            }

            // Values follow the USB binary-coded release format, so 0x0200 is release 2.00.
            // NOT_SET comes first as the unselected choice.
            USBVersions.Add(new USBVersion(USBVersion.NOT_SET));
            USBVersions.Add(new USBVersion(0x0100));
            USBVersions.Add(new USBVersion(0x0110));
            USBVersions.Add(new USBVersion(0x0200));
            USBVersions.Add(new USBVersion(0x0300));

            // Default all devices to this
            USBVendorID vid = new USBVendorID(Settings.Default.Options_Data_VendorID, Settings.Default.Options_Data_Manufacturer);
            USBProductID pid = new USBProductID(vid, Settings.Default.Options_Data_ProductID, Settings.Default.Options_Data_Product);
            vid.ProductIDs.Add(pid);
            VendorIDs.Add(vid);
            ProductIDs.Add(pid);
            ProductVersions.Add(new USBVersion(USBVersion.NOT_SET));

            // USB Vendors
            NoThrowKeyedItemCollection<string> productNames = new NoThrowKeyedItemCollection<string>();
            // Names seen so far, kept only to detect duplicates during parsing. productNames spans
            // all vendors, so a product name repeated under a different vendor is also treated as
            // a duplicate.
            NoThrowKeyedItemCollection<string> vendorNames = new NoThrowKeyedItemCollection<string>();

            string vendorName = null;

            using (StringReader reader = new StringReader(Properties.Resources.DeviceList))
            {
                string line = null;
                // Lines starting with a hex digit are vendor lines ("vvvv  name"), lines starting
                // with a tab are product lines under the latest vendor, and all other lines are
                // skipped.
                while ((line = reader.ReadLine()) != null)
                {
                    if (IsHex(line[0]))
                    {
                        int index = line.IndexOf(" ");
                        if (index >= 0)
                        {
                            // The text before the first space is parsed as base-16 into a ushort.
                            // Text too long for 16 bits makes Convert throw, which ends
                            // Initialize.
                            ushort vendorID = Convert.ToUInt16(line.Substring(0, index), 16);
                            vendorName = line.Substring(index).Trim();
                            vendorName = vendorName.Replace("[hex]", "");

                            // Last VID had no PIDs so make one up.
                            if ((vid != null) && (vid.ProductIDs.Count == 0))
                            {
                                pid = new USBProductID(vid);
                                vid.ProductIDs.Add(pid);
                                ProductIDs.Add(pid);
                            }

                            if (!vendorNames.Contains(vendorName))
                            {
                                vendorNames.Add(new StringKeyedCollectionItem(vendorName));
                            }
                            else
                            {
                                string[] parts = vendorName.Split(new string[] { "Co", "CO", "Corp", "CORP", ",", "." }, 1, StringSplitOptions.RemoveEmptyEntries);
                                if ((parts != null) && (parts.Length == 1) &&
                                    (parts[0] != null) && (parts[0].Length > 0))
                                {
                                    vendorName = parts[0];
                                }

                                // A repeated vendor name gets its ID appended in decimal. For
                                // example, a second "Acme" with ID 0x1234 becomes "Acme VID#4660".
                                vendorName = string.Format("{0} VID#{1}", vendorName, string.Format(CultureInfo.CurrentCulture.NumberFormat, "{0:d}", vendorID));
                            }

                            vid = new USBVendorID((uint)vendorID, vendorName);
                            VendorIDs.Add(vid);
                        }

                        // A vendor line without a space is skipped, leaving vid pointing at the
                        // previous vendor, so following product lines attach to that vendor.
                        continue;
                    }

                    if (IsTab(line[0]))
                    {
                        int index = line.IndexOf(" ");
                        if (index >= 0)
                        {
                            // Trim removes the leading tab before the hex product ID is parsed.
                            ushort productID = Convert.ToUInt16(line.Substring(0, index).Trim(), 16);
                            string productName = line.Substring(index).Trim();

                            if (!productNames.Contains(productName))
                            {
                                productNames.Add(new StringKeyedCollectionItem(productName));
                            }
                            else
                            {
                                // A repeated product name gets its decimal ID and the current
                                // vendor name appended. For example, product 0x0010 named "Mouse"
                                // under "Acme" becomes "Mouse PID#16, Acme".
                                productName = string.Format(
                                    "{0} PID#{1}, {2}",
                                    productName,
                                    string.Format(CultureInfo.CurrentCulture.NumberFormat, "{0:d}", productID),
                                    vendorName);
                            }
                            

                            // A product line that comes before any vendor line attaches to the
                            // settings default vendor, since vid still points there.
                            pid = new USBProductID(vid, (uint)productID, productName);
                            vid.ProductIDs.Add(pid);
                            ProductIDs.Add(pid);
                        }

                        continue;
                    }
                }
            }

            // The last VID had no PIDs either, so make one up too.
            if ((vid != null) && (vid.ProductIDs.Count == 0))
            {
                pid = new USBProductID(vid);
                vid.ProductIDs.Add(pid);
                ProductIDs.Add(pid);
            }

            // The duplicate-name sets are only needed during parsing and are emptied here.
            productNames.Clear();
            productNames = null;

            vendorNames.Clear();
            vendorNames = null;

            // Empty entry for the blank choice in the USB name collection.
            USBNames.Add(new KeyedStringCellItem(string.Empty));

            // Notifications resume only after all tables are filled, so listeners see the finished
            // tables instead of one event per item.
            RaiseCollectionChangeEvents(true);

            // Initialize the table schema
            _deviceDataSet.Initialize();
        }

        public int ScanDevices()
        {
            return ScanDevices(string.Empty);
        }

        public int ScanDevices(string comment)
        {
            // The comment passed in goes to AddDevices along with the devices, which stores it
            // alongside them.
            List<USB.USBDevice> devices = USB.GetConnectedDevices();
            if (devices.Count == 0)
            {
                // Returns early without touching the data set when nothing is connected.
                return 0;
            }

            int oldCount = _deviceDataSet.DeviceCount;
            _deviceDataSet.AddDevices(devices, comment);

            // Returns the growth in DeviceCount, not the number of devices found. Devices that
            // AddDevices does not turn into new entries do not count.
            return _deviceDataSet.DeviceCount - oldCount;
        }

        public void ReadDeviceXml(string filename)
        {
            DeviceDataSet mergeDataSet = null;

            // Passes a null merge set. The ref parameter of the full overload lets
            // DeviceDataSet.ReadDeviceXml hand a data set back.
            ReadDeviceXml(filename, ref mergeDataSet);
        }

        public void ReadDeviceXml(string filename, ref DeviceDataSet mergeDataSet)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            // CloseInput releases the file when the reader is disposed. CheckCharacters false lets
            // characters outside the XML character range through instead of throwing.
            settings.CloseInput = true;
            settings.IgnoreComments = true;
            settings.IgnoreProcessingInstructions = true;
            settings.IgnoreWhitespace = true;
            settings.CheckCharacters = false;

            using (XmlReader reader = XmlReader.Create(filename, settings))
            {
                // The data set does the element-level parsing, and this method only supplies the
                // configured reader.
                _deviceDataSet.ReadDeviceXml(reader, ref mergeDataSet);
            }
        }        

        public void WriteDeviceXml(DeviceType type, string filename)
        {
            // Null cells are passed straight to DeviceDataSet.WriteDeviceXml.
            WriteDeviceXml(type, filename, null);
        }

        public void WriteDeviceXml(DeviceType type, string filename, DataGridViewCell[] cells)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.CheckCharacters = false;
            settings.CloseOutput = true;
            settings.Encoding = Encoding.UTF8;
            settings.Indent = true;
            // UTF-8, indented output with each attribute on its own line. CheckCharacters false
            // stops the writer from rejecting characters outside the XML range.
            settings.NewLineOnAttributes = true;

            using (XmlWriter writer = XmlWriter.Create(filename, settings))
            {
                AssemblyName name = Assembly.GetExecutingAssembly().GetName();

                writer.WriteStartDocument();
                // The root element carries the xsi namespace declaration plus the executing
                // assembly's name and version as Source and Version attributes, then the data set
                // writes its rows inside it.
                writer.WriteStartElement("ESMReportGroup", "http://www.novell.com/XSD/DALTALIX/Reporting");
                writer.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
                writer.WriteAttributeString("Source", name.Name);
                writer.WriteAttributeString("Version", name.Version.ToString());

                _deviceDataSet.WriteDeviceXml(type, cells, writer);

                // WriteFullEndElement always emits an explicit closing tag, even when the data set
                // wrote nothing.
                writer.WriteFullEndElement();
                writer.WriteEndDocument();
                writer.Flush();
            }
        }

        public void UpdateDevicePropertyList(USBDeviceRow row)
        {
            // Both overloads only forward the row to the matching update method on the data set.
            _deviceDataSet.UpdateUSBDevice(row);
        }

        public void UpdateDevicePropertyList(RSDeviceRow row)
        {
            _deviceDataSet.UpdateRSDevice(row);
        }

        public static string BuildCommentString()
        {
            return string.Format("{0}\\{1}", Environment.MachineName, Environment.UserName);
        }

        public static string BuildCommentString(ushort deviceClass)
        {
            return string.Format("{0}\\{1} - {2}", Environment.MachineName, Environment.UserName, GetUSBClass(deviceClass));
        }

        public static string GetUSBClass(ushort code)
        {
            // Linear scan that returns the first matching code. It works only after Initialize has
            // filled USBClassCodes, and before that every code yields "Unknown".
            foreach (USBClassCode classCode in USBClassCodes)
            {
                if (classCode.Code == code)
                {
                    return classCode.Description;
                }
            }

            // Fixed English text, not taken from the localized resources.
            return "Unknown";
        }

        public static StringDescriptor GetDisplayDescriptor(List<StringDescriptor> list)
        {
            // Falls back to the first SupportedLanguages entry when the UI locale is not
            // supported. The descriptor built from that language is returned only when the list is
            // null or empty.
            SupportedLanguage lang = GetSupportedLanguage(LCID_OS);
            if (lang == null)
            {
                lang = SupportedLanguages[0];
            }
            
            StringDescriptor sd = new StringDescriptor(lang);

            if (list != null && list.Count > 0)
            {
                // Preference order: the entry for the UI locale with a non-empty value, then
                // English with a non-empty value, then the first entry even if its value is empty.
                sd = list.Find(delegate(StringDescriptor ls) { return (ls.LCID == DeviceManager.LCID_OS); });
                if (sd == null || string.IsNullOrEmpty(sd.Value))
                {
                    sd = list.Find(delegate(StringDescriptor ls) { return (ls.LCID == DeviceManager.LCID_EN); });
                    if (sd == null || string.IsNullOrEmpty(sd.Value))
                    {
                        sd = list[0];
                    }
                }
            }

            return sd;
        }

        public static SupportedLanguage GetSupportedLanguage(int lcid)
        {
            foreach (SupportedLanguage l in SupportedLanguages)
            {
                if (lcid == l.LCID)
                {
                    return l;
                }
            }

            return null;
        }

        public static List<StringDescriptor> GetStringDescriptors(USB.USBDevice device, int index)
        {
            return GetStringDescriptors(device, index, true);
        }

        public static List<StringDescriptor> GetStringDescriptors(USB.USBDevice device, int index, bool allowDups)
        {
            List<StringDescriptor> rtn = new List<StringDescriptor>();
            // Index 0 returns an empty list without opening the device, so callers can pass a
            // device's zero descriptor index directly.
            if (index == 0)
            {
                return rtn;
            }

            SafeFileHandle handle = null;
            try
            {
                handle = device.Open();
                // Asks the device which language IDs it offers, then reads the descriptor at this
                // index once for each of them.
                int[] languageCodes = USB.USBDevice.LanguageIds(handle, device.PortNumber);
                if (languageCodes != null)
                {
                    foreach (int lcid in languageCodes)
                    {
                        string value = USB.USBDevice.GetStringDescriptor(handle, device.PortNumber, index, lcid);
                        // Values with characters illegal in XML are dropped, so anything returned
                        // can be written by WriteDeviceXml.
                        if (XmlHelper.HasIllegalXmlChar(value))
                        {
                            continue;
                        }

                        SupportedLanguage sl = GetSupportedLanguage(lcid);

                        // Empty values and languages missing from SupportedLanguages are skipped,
                        // so the result may be shorter than the device's language list.
                        if (!string.IsNullOrEmpty(value) && sl != null)
                        {
                            if (allowDups)
                            {
                                rtn.Add(new StringDescriptor(value, sl));
                            }
                            else
                            {
                                // With allowDups false, a value equal to an earlier one under
                                // invariant-culture, case-insensitive comparison is dropped,
                                // keeping the first language that reported it.
                                if (!rtn.Exists(delegate(StringDescriptor sd) { return sd.Value.Equals(value, StringComparison.InvariantCultureIgnoreCase); }))
                                {
                                    rtn.Add(new StringDescriptor(value, sl));
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                // Runs even when reading throws, so the device is closed on every path after Open
                // is called.
                device.Close(handle);
            }

            return rtn;
        }

        public static int HexToDecimal(int hex)
        {
            int dec = 0;
            // Formats the number in decimal, then reads each decimal digit as a base-16 digit. For
            // example, 10 becomes "10" and gives 1×16 + 0 = 16, and 255 gives 2×256 + 5×16 + 5 =
            // 597.
            char[] hexStr = hex.ToString(CultureInfo.CurrentUICulture).ToCharArray();

            int n = hexStr.Length;
            for (int i = 0; i < n; i++)
            {
                dec += (int)(char.GetNumericValue(hexStr[i]) * Math.Pow(16, n - 1 - i));
            }

            return dec;
        }

        public static void RaiseCollectionChangeEvents(bool raise)
        {
            // The flag is static, so it affects these collections for every instance. VendorIDs
            // and ProductIDs are not listed.
            USBAccessItems.RaiseCollectionChangeEvents = raise;
            RSDEnforcementItems.RaiseCollectionChangeEvents = raise;
            USBVersions.RaiseCollectionChangeEvents = raise;
            USBClassCodes.RaiseCollectionChangeEvents = raise;
            USBSubClassCodes.RaiseCollectionChangeEvents = raise;
            USBProtocolCodes.RaiseCollectionChangeEvents = raise;
            OSDeviceClasses.RaiseCollectionChangeEvents = raise;
            USBNames.RaiseCollectionChangeEvents = raise;
            ProductVersions.RaiseCollectionChangeEvents = raise;
        }

        private bool IsHex(char c)
        {
            // Only ASCII hex digits count, which is how the device list parser tells vendor lines
            // apart.
            return ((c >= 'a' && c <= 'f') ||
                (c >= 'A' && c <= 'F') ||
                (c >= '0' && c <= '9'));
        }

        private bool IsTab(char c)
        {
            // Product lines in the device list are the ones starting with a tab.
            return (c == '\t');
        }
    }
}
