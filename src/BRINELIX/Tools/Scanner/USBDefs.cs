/*
 * Defines access, enforcement and merge-conflict enums for USB and removable storage devices, and
 * an internal class of XML names with a not-set marker. Both merge-column enums are bit flags, so
 * one value can name several conflicting columns at once; for example, Name | Access gives 0x0003.
 * USBXml holds only constants.
 */
using System;
using BRINELIX.Tools.Scanner.Properties;

namespace BRINELIX.Tools.Scanner
{
    #region Enums

    /// <summary>
    /// Allow is zero, so a default USBAccess value reads as Allow; Default is four.
    /// </summary>
    public enum USBAccess { Allow, Block, AlwaysAllow, AlwaysBlock, Default }

    /// <summary> USBMerge conflict column. </summary>
	[Flags]
    public enum USBMergeColumn
    {
		/// <summary>
		/// Each member is a distinct single bit, sixteen in all, filling the low 16 bits; None is
		/// the empty set.
		/// </summary>
		None				= 0,
		Name				= 0x0001,
		Access				= 0x0002,
		Manufacturer		= 0x0004,
		Product				= 0x0008,
		FriendlyName		= 0x0010,
		SerialNumber		= 0x0020,
		USBVersion			= 0x0040,
		DeviceClass			= 0x0080,
		DeviceSubClass		= 0x0100,
		DeviceProtocol		= 0x0200,
		VendorID			= 0x0400,
		ProductID			= 0x0800,
		ProductVersion		= 0x1000,
		OSDeviceID			= 0x2000,
		OSDeviceClass		= 0x4000,
		Comment				= 0x8000
    }

	/// <summary>
	/// The values 0 to 3 are explicit, so stored numbers keep their meaning even if the members are
	/// reordered.
	/// </summary>
	public enum RSDEnforcement
	{
		EnableAllAccess = 0,        // Regular
		DisableAllAccess = 1,       // No Write/Read/Exec
		ReadOnlyAccess = 2,         // Read Only
		Default = 3                 // Use Global
	}
	
    /// <summary> RSDMerge conflict column. </summary>
	[Flags]
	public enum RSDMergeColumn
	{
		/// <summary>
		/// Six single-bit flags; setting all of them together gives 0x3F.
		/// </summary>
		None				= 0,
		Name				= 0x01,
		Enforcement			= 0x02,
		SerialNumber		= 0x04,
		Description			= 0x08,
		OSDeviceID			= 0x10,
		Comment				= 0x20
	}

    #endregion

	internal static class USBXml
	{
		/// <summary>
		/// Element names for manufacturer and product entries and for their list wrappers.
		/// </summary>
		public const string XML_MANUFACTURER = "manufacturer";
		public const string XML_MANUFACTURER_LIST = "manufacturerList";
		public const string XML_PRODUCT = "product";
		public const string XML_PRODUCT_LIST = "productList";

		/// <summary>
		/// Attribute names exactly as written in XML; matching is case-sensitive, so idVendor
		/// differs from IdVendor.
		/// </summary>
		public const string XML_ATTR_NAME				= "name";
		public const string XML_ATTR_ACCESS				= "access";
		public const string XML_ATTR_ENFORCEMENT		= "enforcement";
		public const string XML_ATTR_SERIAL_NUMBER		= "serialNumber";
		public const string XML_ATTR_USB_VERSION		= "usbVersion";
		public const string XML_ATTR_DEVICE_CLASS		= "deviceClass";
		public const string XML_ATTR_DEVICE_SUBCLASS	= "deviceSubClass";
		public const string XML_ATTR_DEVICE_PROTOCOL	= "deviceProtocol";
		public const string XML_ATTR_VENDOR_ID			= "idVendor";
		public const string XML_ATTR_PRODUCT_ID			= "idProduct";
		public const string XML_ATTR_BCD_DEVICE			= "bcdDevice";
		public const string XML_ATTR_FRIENDLY_NAME		= "friendlyName";
		public const string XML_ATTR_OS_DEVICE_CLASS	= "osDeviceClass";
		public const string XML_ATTR_OS_DEVICE_ID		= "osDeviceID";
		public const string XML_ATTR_DESCRIPTION		= "description";
		public const string XML_ATTR_COMMENT			= "comment";
		public const string XML_ATTR_STRDESC_VALUE		= "value";
		public const string XML_ATTR_STRDESC_LANG		= "language";
		public const string XML_ATTR_STRDESC_LCID		= "lcid";
		public const string XML_ATTR_SCANNED			= "scanned";

		/// <summary>
		/// Root element names for the two report kinds.
		/// </summary>
		public const string XML_USB_DEVICE_REPORT = "TCUSBDeviceReport";
		public const string XML_STORAGE_DEVICE_REPORT = "TCStorageDeviceReport";

		/// <summary>
		/// Marks a numeric value as not set.
		/// </summary>
		public const int NOT_SET = int.MaxValue;

	}
}
