using System;
using System.Collections.Generic;

namespace BRINELIX.Tools.Scanner
{
    /// <summary>
    /// A USB subclass code of one class, with the protocols defined for it, shown as its two hex
    /// digits. The key combines class and subclass, so it is unique across all classes.
    /// </summary>
    public class USBSubClassCode : ComboBoxCellItem<UInt32, USBSubClassCode>
    {
        #region Constructors

        /// <summary>
        /// A subclass with only the blank protocol, as made for a subclass the class list does not
        /// define.
        /// </summary>
        public USBSubClassCode(UInt16 subClass, USBClassCode parent)
            : this(subClass, parent, new UInt16[0])
        {
        }

        public USBSubClassCode(UInt16 subClass, USBClassCode parent, IEnumerable<UInt16> protocols)
            : base(CreateKey(parent.Code, subClass))
        {
            this.SubClass = subClass;
            this.ClassCode = parent;
            this.Parent = parent;
            this.Protocols = new NoThrowUIntKeyCollection<USBProtocolCode>();
            this.Protocols.Add(new USBProtocolCode(USBClassCode.NOT_SET, this));
            foreach (UInt16 protocol in protocols)
            {
                this.Protocols.Add(new USBProtocolCode(protocol, this));
            }
        }

        #endregion

        #region Public Properties

        public UInt16 SubClass { get; private set; }

        public USBClassCode ClassCode { get; private set; }

        public NoThrowUIntKeyCollection<USBProtocolCode> Protocols { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>Class in the high 16 bits, subclass in the low 16 bits.</summary>
        public static UInt32 CreateKey(UInt16 classCode, UInt16 subClass)
        {
            return ((UInt32)classCode << 16) | subClass;
        }

        public static Boolean CanWriteToXml(UInt16 value)
        {
            return value <= 0xFF;
        }

        /// <summary>
        /// Two hex digits; NOT_SET gives an empty string and any other value above 0xFF gives
        /// invalidText. The class does not change the text.
        /// </summary>
        public static String GetFormattedValue(UInt16 classCode, UInt16 value, String invalidText)
        {
            if (value == USBClassCode.NOT_SET)
            {
                return string.Empty;
            }
            if (value > 0xFF)
            {
                return invalidText;
            }
            return USBClassCode.FormatCode(value);
        }

        /// <summary>
        /// Reads a hex code up to 0xFF; empty text is NOT_SET and anything else INVALID_VALUE
        /// (USBClassCode's). Returns a boxed UInt16.
        /// </summary>
        public static Object ParseValue(String text, UInt16 classCode)
        {
            return USBClassCode.ParseCode(text);
        }

        public static Boolean Validate(String text, UInt16 classCode)
        {
            return (UInt16)ParseValue(text, classCode) != USBClassCode.INVALID_VALUE;
        }

        #endregion

        #region IZESComboBoxCellItem Members

        /// <summary>The subclass's protocols, which the protocol cell lists.</summary>
        public override IList<IZESComboBoxCellItem> Children
        {
            get { return new List<IZESComboBoxCellItem>(this.Protocols); }
        }

        public override Object DataValue
        {
            get { return this.SubClass; }
        }

        public override Object FormattedValue
        {
            get { return USBClassCode.FormatCode(this.SubClass); }
        }

        #endregion
    }
}
