using System;
using System.Globalization;

namespace BRINELIX.Tools.Scanner
{
    /// <summary>
    /// A USB or product version (bcdUSB, bcdDevice) keyed by its BCD value, shown as "02.00" for
    /// 0x0200.
    /// </summary>
    public class USBVersion : ComboBoxCellItem<UInt32, USBVersion>
    {
        /// <summary>Marks a version that was not read or not given; shown blank, never written to XML.</summary>
        public const UInt32 NOT_SET = (UInt32)USBXml.NOT_SET;

        /// <summary>Marks text that does not parse as a version.</summary>
        public const UInt32 INVALID_VALUE = 0xFFFFFFFE;

        #region Constructors

        public USBVersion(UInt32 version)
            : base(version)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Only values that fit the 16-bit BCD field are written; NOT_SET and INVALID_VALUE are not.
        /// </summary>
        public static Boolean CanWriteToXml(UInt32 value)
        {
            return value <= 0xFFFF;
        }

        /// <summary>
        /// NOT_SET gives an empty string and any other value above 0xFFFF gives invalidText.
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
            return string.Format(CultureInfo.InvariantCulture, "{0:X2}.{1:X2}", value >> 8, value & 0xFF);
        }

        /// <summary>
        /// Reads "MM.mm" (hex digits, as shown): the major part is right-aligned and the minor
        /// part left-aligned, so "2.1" is 0x0210 and "02" is 0x0200. Empty text is NOT_SET.
        /// </summary>
        public static Boolean TryParseValue(String text, out UInt32 value)
        {
            value = NOT_SET;
            if (string.IsNullOrEmpty(text) || text.Trim().Length == 0)
            {
                return true;
            }
            string[] parts = text.Trim().Split('.');
            if (parts.Length > 2 || parts[0].Length == 0 || parts[0].Length > 2)
            {
                return false;
            }
            string minor = (parts.Length == 2) ? parts[1] : string.Empty;
            if (minor.Length > 2)
            {
                return false;
            }
            uint major, min = 0;
            if (!UInt32.TryParse(parts[0], NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out major))
            {
                return false;
            }
            if ((minor.Length > 0) &&
                !UInt32.TryParse(minor.PadRight(2, '0'), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out min))
            {
                return false;
            }
            value = (major << 8) | min;
            return true;
        }

        /// <summary>Returns the boxed UInt32 value, INVALID_VALUE when the text does not parse.</summary>
        public static Object ParseValue(String text)
        {
            uint value;
            if (!TryParseValue(text, out value))
            {
                value = INVALID_VALUE;
            }
            return value;
        }

        public static Boolean Validate(String text)
        {
            uint value;
            return TryParseValue(text, out value);
        }

        #endregion

        #region IZESComboBoxCellItem Members

        public override Object FormattedValue
        {
            get { return GetFormattedValue(this.Item, string.Empty); }
        }

        #endregion
    }
}
