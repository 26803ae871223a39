using System;
using System.Collections.Generic;
using System.Globalization;

namespace BRINELIX.Tools.Scanner
{
    /// <summary>
    /// A USB class code with its description and the tree of its defined subclasses and their
    /// protocols. 0xFFFF is the blank (not set) class and 0xFFFE marks an invalid entry.
    /// </summary>
    public class USBClassCode : ComboBoxCellItem<UInt32, USBClassCode>
    {
        public const UInt16 NOT_SET = 0xFFFF;

        public const UInt16 INVALID_VALUE = 0xFFFE;

        /// <summary>
        /// The subclass and protocol codes defined for each class by the USB class code list, as
        /// "class:subclass=protocol,protocol;subclass=protocol" in hex. Classes not listed, or whose
        /// codes are all vendor or class defined, have only the blank subclass and protocol.
        /// </summary>
        private static readonly String[] DefinedCodes = new String[] {
            "00:00=00",
            "01:01=00,20,30;02=00,20,30;03=00",
            "02:01=00;02=00,01,02,03,04,05,06,07,FE,FF;03=00;04=00;05=00;06=00;07=00;08=00;09=00;0A=00;0B=00,01;0C=00,07;0D=00",
            "03:00=00;01=00,01,02",
            "06:01=01",
            "07:01=01,02,03,04",
            "08:00=00,01,02,50,62;01=00,01,02,50,62;02=00,01,02,50,62;03=00,01,02,50,62;04=00,01,02,50,62;05=00,01,02,50,62;06=00,01,02,50,62;07=00,01,02,50,62;08=00,01,02,50,62",
            "09:00=00,01,02,03",
            "0A:00=00",
            "0B:00=00",
            "0D:00=00",
            "0E:01=00,01;02=00,01;03=00,01",
            "DC:01=01;02=00,01;03=00,01;04=00,01;05=00,01;06=00,01;07=00,01;08=00",
            "E0:01=01,02,03,04;02=01,02,03",
            "EF:01=01,02;02=01,02;03=01;04=01,02,03,04,05,06,07;05=00,01,02;06=01,02,03;07=01",
            "FE:01=01;02=00;03=00,01"
        };

        #region Constructors

        public USBClassCode(UInt16 code)
            : this(code, string.Empty)
        {
        }

        /// <summary>
        /// Builds the class's subclass tree: the blank subclass first, then the defined ones.
        /// </summary>
        public USBClassCode(UInt16 code, String description)
            : base(code)
        {
            this.Code = code;
            this.Description = (description != null) ? description : string.Empty;
            this.SubClasses = new NoThrowUIntKeyCollection<USBSubClassCode>();
            this.SubClasses.Add(new USBSubClassCode(NOT_SET, this));
            string prefix = string.Format(CultureInfo.InvariantCulture, "{0:X2}:", code);
            foreach (string codes in DefinedCodes)
            {
                if (!codes.StartsWith(prefix, StringComparison.Ordinal))
                {
                    continue;
                }
                foreach (string subClass in codes.Substring(prefix.Length).Split(';'))
                {
                    string[] parts = subClass.Split('=');
                    List<UInt16> protocols = new List<UInt16>();
                    foreach (string protocol in parts[1].Split(','))
                    {
                        protocols.Add(UInt16.Parse(protocol, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture));
                    }
                    this.SubClasses.Add(new USBSubClassCode(
                        UInt16.Parse(parts[0], NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture), this, protocols));
                }
            }
        }

        #endregion

        #region Public Properties

        public UInt16 Code { get; private set; }

        public String Description { get; private set; }

        public NoThrowUIntKeyCollection<USBSubClassCode> SubClasses { get; private set; }

        #endregion

        #region Public Methods

        public static Boolean CanWriteToXml(UInt16 value)
        {
            return value <= 0xFF;
        }

        /// <summary>
        /// A listed class shows its description; an unlisted one its two hex digits. NOT_SET and
        /// INVALID_VALUE give an empty string.
        /// </summary>
        public static String GetFormattedValue(UInt16 value)
        {
            if (value > 0xFF)
            {
                return string.Empty;
            }
            USBClassCode classCode = DeviceManager.USBClassCodes[(UInt32)value];
            if (classCode != null)
            {
                return (string)classCode.FormattedValue;
            }
            return FormatCode(value);
        }

        /// <summary>
        /// Takes a listed class's description or a hex code ("08" or "0x08") up to 0xFF. Empty text
        /// is NOT_SET; anything else gives INVALID_VALUE. Returns a boxed UInt16.
        /// </summary>
        public static Object ParseValue(String text)
        {
            if (string.IsNullOrEmpty(text) || text.Trim().Length == 0)
            {
                return NOT_SET;
            }
            int index = DeviceManager.USBClassCodes.FindIndex(item =>
                string.Equals(((USBClassCode)item).Description, text.Trim(), StringComparison.OrdinalIgnoreCase));
            if (index >= 0)
            {
                return DeviceManager.USBClassCodes[index].Code;
            }
            return ParseCode(text);
        }

        public static Boolean Validate(String text)
        {
            return (UInt16)ParseValue(text) != INVALID_VALUE;
        }

        /// <summary>Two hex digits; empty for values above 0xFF.</summary>
        internal static String FormatCode(UInt16 value)
        {
            if (value > 0xFF)
            {
                return string.Empty;
            }
            return string.Format(CultureInfo.InvariantCulture, "{0:X2}", value);
        }

        /// <summary>
        /// Reads a hex code up to 0xFF ("50" or "0x50"); empty text is NOT_SET and anything else
        /// INVALID_VALUE. Returns a boxed UInt16.
        /// </summary>
        internal static Object ParseCode(String text)
        {
            if (string.IsNullOrEmpty(text) || text.Trim().Length == 0)
            {
                return NOT_SET;
            }
            string token = text.Trim();
            if (token.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                token = token.Substring(2);
            }
            UInt16 value;
            if ((token.Length == 0) || (token.Length > 2) ||
                !UInt16.TryParse(token, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value))
            {
                return INVALID_VALUE;
            }
            return value;
        }

        #endregion

        #region IZESComboBoxCellItem Members

        /// <summary>The class's subclasses, which the subclass cell lists.</summary>
        public override IList<IZESComboBoxCellItem> Children
        {
            get { return new List<IZESComboBoxCellItem>(this.SubClasses); }
        }

        public override Object DataValue
        {
            get { return this.Code; }
        }

        /// <summary>The description, or the hex code when there is none; empty for NOT_SET.</summary>
        public override Object FormattedValue
        {
            get { return (this.Description.Length > 0) ? this.Description : FormatCode(this.Code); }
        }

        #endregion
    }
}
