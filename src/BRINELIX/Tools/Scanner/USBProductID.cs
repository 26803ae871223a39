using System;

namespace BRINELIX.Tools.Scanner
{
    /// <summary>
    /// A USB product ID of one vendor with its name, shown as "C52B - Name". The key holds the
    /// vendor ID in its high 32 bits, so the same product ID under two vendors gives two keys.
    /// </summary>
    public class USBProductID : ComboBoxCellItem<UInt64, USBProductID>
    {
        /// <summary>Marks a product ID that was not read or not given; shown blank.</summary>
        public const UInt32 NOT_SET = 0xFFFFFFFF;

        /// <summary>Marks text that does not parse as a product ID.</summary>
        public const UInt32 INVALID_VALUE = 0xFFFFFFFE;

        #region Constructors

        /// <summary>
        /// The blank (NOT_SET) product of a vendor, for a vendor that lists no products.
        /// </summary>
        public USBProductID(USBVendorID vendor)
            : this(vendor, NOT_SET, string.Empty)
        {
        }

        public USBProductID(USBVendorID vendor, UInt32 productID, String name)
            : base(CreateKey(vendor.Item, productID))
        {
            this.Vendor = vendor;
            this.ProductID = productID;
            this.Name = (name != null) ? name : string.Empty;
            this.Parent = vendor;
        }

        #endregion

        #region Public Properties

        public USBVendorID Vendor { get; private set; }

        public UInt32 ProductID { get; private set; }

        public String Name { get; private set; }

        #endregion

        #region Public Methods

        public static UInt64 CreateKey(UInt32 vendorID, UInt32 productID)
        {
            return ((UInt64)vendorID << 32) | productID;
        }

        public static Boolean CanWriteToXml(UInt32 value)
        {
            return value <= 0xFFFF;
        }

        /// <summary>
        /// A product listed for the vendor shows its list text; any other its four hex digits.
        /// NOT_SET gives an empty string and any other value above 0xFFFF gives invalidText.
        /// </summary>
        public static String GetFormattedValue(UInt32 vendorID, UInt32 value, String invalidText)
        {
            if (value == NOT_SET)
            {
                return string.Empty;
            }
            if (value > 0xFFFF)
            {
                return invalidText;
            }
            USBProductID product = DeviceManager.ProductIDs[CreateKey(vendorID, value)];
            if (product != null)
            {
                return (string)product.FormattedValue;
            }
            return USBVendorID.FormatID(value, null);
        }

        /// <summary>
        /// Takes the leading hex ID ("C52B", "0xC52B" or the list text "C52B - Name"), or the name
        /// of a product listed for the vendor. Empty text is NOT_SET; anything else gives
        /// INVALID_VALUE.
        /// </summary>
        public static Object ParseValue(String text, UInt32 vendorID)
        {
            if (string.IsNullOrEmpty(text) || text.Trim().Length == 0)
            {
                return NOT_SET;
            }
            uint value = USBVendorID.ParseID(text);
            if (value == INVALID_VALUE)
            {
                USBVendorID vendor = DeviceManager.VendorIDs[vendorID];
                if (vendor != null)
                {
                    foreach (USBProductID product in vendor.ProductIDs)
                    {
                        if (string.Equals(product.Name, text.Trim(), StringComparison.OrdinalIgnoreCase))
                        {
                            return product.ProductID;
                        }
                    }
                }
            }
            return value;
        }

        public static Boolean Validate(String text, UInt32 vendorID)
        {
            return (uint)ParseValue(text, vendorID) != INVALID_VALUE;
        }

        #endregion

        #region IZESComboBoxCellItem Members

        /// <summary>The product ID alone, as the idProduct column stores it.</summary>
        public override Object DataValue
        {
            get { return this.ProductID; }
        }

        public override Object FormattedValue
        {
            get { return USBVendorID.FormatID(this.ProductID, this.Name); }
        }

        #endregion
    }
}
