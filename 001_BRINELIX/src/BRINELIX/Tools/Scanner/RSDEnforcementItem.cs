using System;
using System.Collections.Generic;
using DALTALIX.Collections.Generic;

namespace BRINELIX.Tools.Scanner
{
    /// <summary>
    /// One removable drive enforcement choice for the combo box cell, keyed by its RSDEnforcement value.
    /// </summary>
    public class RSDEnforcementItem : KeyedCollectionItem<Byte>, IZESComboBoxCellItem, IComparable<RSDEnforcementItem>, IEquatable<RSDEnforcementItem>
    {
        /// <summary>
        /// The display text of each RSDEnforcement value, indexed by the value, so the order must follow
        /// RSDEnforcement.
        /// </summary>
        public static readonly String[] EnforcementStrings = new String[] { "Enable All Access", "Disable All Access", "Read Only Access", "Default" };

        #region Constructors

        public RSDEnforcementItem(Int32 value)
            : base((Byte)value)
        {
        }

        #endregion

        #region Public Properties

        public RSDEnforcement Enforcement
        {
            get { return (RSDEnforcement)this.Item; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Matches the text against EnforcementStrings, ignoring case; empty or unknown text gives
        /// RSDEnforcement.Default.
        /// </summary>
        public static RSDEnforcementItem ParseValue(String text)
        {
            int index = Array.FindIndex(EnforcementStrings, s => string.Equals(s, (text != null) ? text.Trim() : null, StringComparison.OrdinalIgnoreCase));
            if (index < 0)
            {
                index = (int)RSDEnforcement.Default;
            }
            return new RSDEnforcementItem(index);
        }

        public Int32 CompareTo(RSDEnforcementItem other)
        {
            if (other == null)
            {
                return 1;
            }
            return this.Item.CompareTo(other.Item);
        }

        public Boolean Equals(RSDEnforcementItem other)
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

        /// <summary>The text from EnforcementStrings; empty for a value it does not hold.</summary>
        public Object FormattedValue
        {
            get { return (this.Item < EnforcementStrings.Length) ? EnforcementStrings[this.Item] : string.Empty; }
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
