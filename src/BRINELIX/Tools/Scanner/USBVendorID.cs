using System;
using System.Collections.Generic;
using System.Globalization;

namespace BRINELIX.Tools.Scanner
{
    /// <summary>
    /// A USB vendor ID with its name and the product IDs listed for it, shown as "046D - Name".
    /// </summary>
    public class USBVendorID : ComboBoxCellItem<UInt32, USBVendorID>
    {
        /// <summary>Marks a vendor ID that was not read or not given; shown blank.</summary>
        public const UInt32 NOT_SET = 0xFFFFFFFF;

        /// <summary>Marks text that does not parse as a vendor ID.</summary>
        public const UInt32 INVALID_VALUE = 0xFFFFFFFE;

        #region Constructors

        public USBVendorID(UInt32 id)
            : this(id, string.Empty)
        {
        }

        public USBVendorID(UInt32 id, String name)
            : base(id)
        {
            this.Name = (name != null) ? name : string.Empty;
            this.ProductIDs = new NoThrowULongKeyCollection<USBProductID>();
        }

        #endregion

        #region Public Properties

        public String Name { get; private set; }

        public NoThrowULongKeyCollection<USBProductID> ProductIDs { get; private set; }

        #endregion

        #region Public Methods

        public static Boolean CanWriteToXml(UInt32 value)
        {
            return value <= 0xFFFF;
        }

        /// <summary>
        /// A listed vendor shows its list text; an unlisted one its four hex digits. NOT_SET gives
        /// an empty string and any other value above 0xFFFF gives invalidText.
        /// </summary>
        public static String GetFormattedValue(UInt32 value, String invalidText)
        {
            if (value == NOT_SET)
            {
                return string.Empty;
            }
            if (value > 0xFFFF)
            {
                return invalidText;
            }
            USBVendorID vendor = DeviceManager.VendorIDs[value];
            if (vendor != null)
            {
                return (string)vendor.FormattedValue;
            }
            return FormatID(value, null);
        }

        /// <summary>
        /// Takes the leading hex ID ("046D", "0x046D" or the list text "046D - Name"), or a listed
        /// vendor's name. Empty text is NOT_SET; anything else gives INVALID_VALUE.
        /// </summary>
        public static Object ParseValue(String text)
        {
            if (string.IsNullOrEmpty(text) || text.Trim().Length == 0)
            {
                return NOT_SET;
            }
            uint value = ParseID(text);
            if (value == INVALID_VALUE)
            {
                int index = DeviceManager.VendorIDs.FindIndex(item =>
                    string.Equals(((USBVendorID)item).Name, text.Trim(), StringComparison.OrdinalIgnoreCase));
                if (index >= 0)
                {
                    value = DeviceManager.VendorIDs[index].Item;
                }
            }
            return value;
        }

        public static Boolean Validate(String text)
        {
            return (uint)ParseValue(text) != INVALID_VALUE;
        }

        /// <summary>
        /// "046D - Name", or the hex digits alone when there is no name; empty for NOT_SET.
        /// </summary>
        internal static String FormatID(UInt32 value, String name)
        {
            if (value > 0xFFFF)
            {
                return string.Empty;
            }
            if (string.IsNullOrEmpty(name))
            {
                return string.Format(CultureInfo.InvariantCulture, "{0:X4}", value);
            }
            return string.Format(CultureInfo.InvariantCulture, "{0:X4} - {1}", value, name);
        }

        /// <summary>
        /// Reads the hex ID at the start of the text, up to the first space; INVALID_VALUE when it
        /// is not one to four hex digits.
        /// </summary>
        internal static UInt32 ParseID(String text)
        {
            string token = text.Trim();
            int space = token.IndexOf(' ');
            if (space > 0)
            {
                token = token.Substring(0, space);
            }
            if (token.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                token = token.Substring(2);
            }
            uint value;
            if ((token.Length == 0) || (token.Length > 4) ||
                !UInt32.TryParse(token, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value))
            {
                return INVALID_VALUE;
            }
            return value;
        }

        #endregion

        #region IZESComboBoxCellItem Members

        /// <summary>The vendor's products, which the product ID cell lists.</summary>
        public override IList<IZESComboBoxCellItem> Children
        {
            get { return new List<IZESComboBoxCellItem>(this.ProductIDs); }
        }

        public override Object FormattedValue
        {
            get { return FormatID(this.Item, this.Name); }
        }

        #endregion
    }
}
