using System;
using System.Collections.Generic;
using DALTALIX.Collections.Generic;

namespace BRINELIX.Tools.Scanner
{
    /// <summary>
    /// One USB device access choice for the combo box cell, keyed by its USBAccess value.
    /// </summary>
    public class USBAccessItem : KeyedCollectionItem<Byte>, IZESComboBoxCellItem, IComparable<USBAccessItem>, IEquatable<USBAccessItem>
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
            int index = Array.FindIndex(AccessStrings, s => string.Equals(s, (text != null) ? text.Trim() : null, StringComparison.OrdinalIgnoreCase));
            if (index < 0)
            {
                index = (int)USBAccess.Default;
            }
            return new USBAccessItem(index);
        }

        public Int32 CompareTo(USBAccessItem other)
        {
            if (other == null)
            {
                return 1;
            }
            return this.Item.CompareTo(other.Item);
        }

        public Boolean Equals(USBAccessItem other)
        {
            return base.Equals((KeyedCollectionItem<Byte>)other);
        }

        /// <summary>
        /// Also equal to its own display text, so typed text selects the item in a combo box.
        /// </summary>
        public override Boolean Equals(Object obj)
        {
            string text = obj as string;
            if (text != null)
            {
                return string.Equals(text, (string)this.FormattedValue, StringComparison.OrdinalIgnoreCase);
            }
            return base.Equals(obj);
        }

        public override Int32 GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion

        #region IZESComboBoxCellItem Members

        public IList<IZESComboBoxCellItem> Children
        {
            get { return null; }
        }

        public Object DataSource
        {
            get;
            set;
        }

        /// <summary>The boxed Byte value, as the column stores it.</summary>
        public Object DataValue
        {
            get { return this.Item; }
        }

        /// <summary>The text from AccessStrings; empty for a value it does not hold.</summary>
        public Object FormattedValue
        {
            get { return (this.Item < AccessStrings.Length) ? AccessStrings[this.Item] : string.Empty; }
        }

        public Object KeyValue
        {
            get { return this.Key; }
        }

        public IZESComboBoxCellItem Parent
        {
            get;
            set;
        }

        #endregion
    }
}
