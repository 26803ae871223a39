using System;

namespace BRINELIX.Tools.Scanner
{
    /// <summary>
    /// A USB protocol code of one class and subclass, shown as its two hex digits. The key packs
    /// class, subclass and protocol in 9 bits each (0x100 for any value above 0xFF), so it is
    /// unique across the whole tree.
    /// </summary>
    public class USBProtocolCode : ComboBoxCellItem<UInt32, USBProtocolCode>
    {
        #region Constructors

        public USBProtocolCode(UInt16 protocol, USBSubClassCode parent)
            : base(CreateKey(parent.ClassCode.Code, parent.SubClass, protocol))
        {
            this.Protocol = protocol;
            this.Parent = parent;
        }

        #endregion

        #region Public Properties

        public UInt16 Protocol { get; private set; }

        #endregion

        #region Public Methods

        public static UInt32 CreateKey(UInt16 classCode, UInt16 subClass, UInt16 protocol)
        {
            return (Pack(classCode) << 18) | (Pack(subClass) << 9) | Pack(protocol);
        }

        public static Boolean CanWriteToXml(UInt16 value)
        {
            return value <= 0xFF;
        }

        /// <summary>
        /// Two hex digits; NOT_SET gives an empty string and any other value above 0xFF gives
        /// invalidText. Class and subclass do not change the text.
        /// </summary>
        public static String GetFormattedValue(UInt16 classCode, UInt16 subClass, UInt16 value, String invalidText)
        {
            return USBSubClassCode.GetFormattedValue(classCode, value, invalidText);
        }

        /// <summary>
        /// Reads a hex code up to 0xFF; empty text is NOT_SET and anything else INVALID_VALUE
        /// (USBClassCode's). Returns a boxed UInt16.
        /// </summary>
        public static Object ParseValue(String text, UInt16 classCode, UInt16 subClass)
        {
            return USBClassCode.ParseCode(text);
        }

        public static Boolean Validate(String text, UInt16 classCode, UInt16 subClass)
        {
            return (UInt16)ParseValue(text, classCode, subClass) != USBClassCode.INVALID_VALUE;
        }

        private static UInt32 Pack(UInt16 value)
        {
            return (value > 0xFF) ? 0x100u : value;
        }

        #endregion

        #region IZESComboBoxCellItem Members

        public override Object DataValue
        {
            get { return this.Protocol; }
        }

        public override Object FormattedValue
        {
            get { return USBClassCode.FormatCode(this.Protocol); }
        }

        #endregion
    }
}
