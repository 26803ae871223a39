using System;
using System.Collections.Generic;
using DALTALIX.Collections.Generic;

namespace BRINELIX.Tools.Scanner
{
    /// <summary>
    /// The shared part of a combo box cell's lookup item keyed by its value: ordered by the key,
    /// equal to an item with the same key or to its own display text, and linked into the item
    /// tree through Parent and Children. TItem is the derived item class itself.
    /// </summary>
    public abstract class ComboBoxCellItem<TKey, TItem> : KeyedCollectionItem<TKey>, IZESComboBoxCellItem, IComparable<TItem>, IEquatable<TItem>
        where TKey : IEquatable<TKey>, IComparable<TKey>
        where TItem : ComboBoxCellItem<TKey, TItem>
    {
        #region Constructors

        protected ComboBoxCellItem(TKey key)
            : base(key)
        {
        }

        #endregion

        #region Public Methods

        public Int32 CompareTo(TItem other)
        {
            if (other == null)
            {
                return 1;
            }
            return this.CompareValue(other);
        }

        public Boolean Equals(TItem other)
        {
            return base.Equals((KeyedCollectionItem<TKey>)other);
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

        /// <summary>
        /// The display text: the editing combo box shows it, and the cells parse it back.
        /// </summary>
        public override String ToString()
        {
            return Convert.ToString(this.FormattedValue);
        }

        #endregion

        #region Protected Methods

        /// <summary>Orders by the key; other is never null here.</summary>
        protected virtual Int32 CompareValue(TItem other)
        {
            return this.Item.CompareTo(other.Item);
        }

        /// <summary>
        /// The index of the text in texts, ignoring case and the text's outer spaces; notFound for
        /// empty or unknown text.
        /// </summary>
        protected static Int32 IndexOfText(String[] texts, String text, Int32 notFound)
        {
            int index = Array.FindIndex(texts, s => string.Equals(s, (text != null) ? text.Trim() : null, StringComparison.OrdinalIgnoreCase));
            return (index < 0) ? notFound : index;
        }

        /// <summary>The text at the index of texts; empty for an index past its end.</summary>
        protected static String TextAt(String[] texts, Int32 index)
        {
            return (index < texts.Length) ? texts[index] : string.Empty;
        }

        #endregion

        #region IZESComboBoxCellItem Members

        /// <summary>None by default; an item with a level below overrides it.</summary>
        public virtual IList<IZESComboBoxCellItem> Children
        {
            get { return null; }
        }

        public Object DataSource
        {
            get;
            set;
        }

        /// <summary>The boxed key by default, as the column stores it.</summary>
        public virtual Object DataValue
        {
            get { return this.Item; }
        }

        public abstract Object FormattedValue
        {
            get;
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
