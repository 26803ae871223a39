using System;

namespace BRINELIX.Tools.Scanner
{
    /// <summary>
    /// One removable drive enforcement choice for the combo box cell, keyed by its RSDEnforcement value.
    /// </summary>
    public class RSDEnforcementItem : ComboBoxCellItem<Byte, RSDEnforcementItem>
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
            return new RSDEnforcementItem(IndexOfText(EnforcementStrings, text, (int)RSDEnforcement.Default));
        }

        #endregion

        #region IZESComboBoxCellItem Members

        /// <summary>The text from EnforcementStrings; empty for a value it does not hold.</summary>
        public override Object FormattedValue
        {
            get { return TextAt(EnforcementStrings, this.Item); }
        }

        #endregion
    }
}
