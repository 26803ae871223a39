/*
 * Wraps a string for use in a combo box cell. Ordering compares keys case-insensitively under the
 * current UI culture, and equality defers to the base keyed item. The cell-facing value properties
 * expose the wrapped item and its key, while Children, Parent, DataSource and HasDataSource are
 * plain settable properties this class never reads.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using DALTALIX.Collections.Generic;

namespace BRINELIX.Tools.Scanner
{
    /// <summary>
    /// Represents a string item keyed by its own value, for use in a combo box cell.
    /// </summary>
    public class KeyedStringCellItem : StringKeyedCollectionItem, IZESComboBoxCellItem, IComparable<KeyedStringCellItem>, IEquatable<KeyedStringCellItem>
    {
        #region Constructors

        public KeyedStringCellItem(String item)
            : base(item)
        {
        }

        #endregion

        #region Public Methods

        public Int32 CompareTo(KeyedStringCellItem other)
        {
            if (other == null)
            {
                // A non-null instance sorts after null.
                return 1;
            }

            // Results follow the current UI culture, so "apple" and "APPLE" compare as 0 and
            // ordering can change with the culture.
            return CultureInfo.CurrentUICulture.CompareInfo.Compare(this.Key, other.Key, CompareOptions.IgnoreCase);
        }

        public Boolean Equals(KeyedStringCellItem other)
        {
            // The cast picks the base overload that takes KeyedCollectionItem<String>.
            return base.Equals((KeyedCollectionItem<String>)other);
        }

        #endregion

        #region IZESComboBoxCellItem Members

        public System.Collections.Generic.IList<IZESComboBoxCellItem> Children
        {
            get;
            set;
        }

        public object DataSource
        {
            get;
            set;
        }

        public Object DataValue
        {
            // DataValue and FormattedValue both return the raw item, so the shown text is the
            // stored value.
            get { return this.Item; }
        }

        public object FormattedValue
        {
            get { return this.Item; }
        }

        public object KeyValue
        {
            get { return this.Key; }
        }

        public Boolean HasDataSource
        {
            get;
            set;
        }

        public IZESComboBoxCellItem Parent
        {
            get;
            set;
        }

        #endregion
    }
}
