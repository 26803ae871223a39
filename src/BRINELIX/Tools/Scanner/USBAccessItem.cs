using System;

namespace BRINELIX.Tools.Scanner
{
    /// <summary>
    /// One USB device access choice for the combo box cell, keyed by its USBAccess value.
    /// </summary>
    public class USBAccessItem : ComboBoxCellItem<Byte, USBAccessItem>
    {
        /// <summary>
        /// The display text of each USBAccess value, indexed by the value, so the order must follow
        /// USBAccess.
        /// </summary>
        public static readonly String[] AccessStrings = new String[] { "Allow", "Block", "Always Allow", "Always Block", "Default" };

        #region Constructors

        public USBAccessItem(Int32 value)
            : base((Byte)value)
        {
        }

        #endregion

        #region Public Properties

        public USBAccess Access
        {
            get { return (USBAccess)this.Item; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Matches the text against AccessStrings, ignoring case; empty or unknown text gives
        /// USBAccess.Default.
        /// </summary>
        public static USBAccessItem ParseValue(String text)
        {
            return new USBAccessItem(IndexOfText(AccessStrings, text, (int)USBAccess.Default));
        }

        #endregion

        #region IZESComboBoxCellItem Members

        /// <summary>The text from AccessStrings; empty for a value it does not hold.</summary>
        public override Object FormattedValue
        {
            get { return TextAt(AccessStrings, this.Item); }
        }

        #endregion
    }
}
