using System.Windows.Forms;

namespace BRINELIX.Tools.Scanner
{
    /// <summary>
    /// Editing control of the DALTALIX combo box cells. The cell configures it itself in
    /// InitializeEditingControl; the control only remembers the cell it edits.
    /// </summary>
    public class DALTALIXDataGridViewComboBoxEditingControl : DataGridViewComboBoxEditingControl
    {
        private DALTALIXDataGridViewComboBoxCell _comboBoxCell;

        public DALTALIXDataGridViewComboBoxEditingControl()
            : base()
        {
        }

        /// <summary>
        /// The cell being edited, or null when no cell is attached. When the cell lets go of the
        /// control, its edit has been committed or cancelled (Escape), so its remembered selection
        /// is cleared: the cell then shows the value it holds, not the entry last chosen.
        /// </summary>
        public DALTALIXDataGridViewComboBoxCell ComboBoxCell
        {
            get { return _comboBoxCell; }
            set
            {
                DALTALIXDataGridViewComboBoxItemCell itemCell = _comboBoxCell as DALTALIXDataGridViewComboBoxItemCell;
                if (value == null && itemCell != null)
                {
                    // Without its list the control has no first entry to fall back on.
                    DataSource = null;
                    itemCell.ClearItem();
                }

                _comboBoxCell = value;
            }
        }

        /// <summary>
        /// As on Windows, the list is never narrower than the control. The cell's DropDownWidth of
        /// 1 ("fit the entries") is widened only in its DropDown handler, and Mono has already
        /// sized the list when it raises DropDown.
        /// </summary>
        public override void PrepareEditingControlForEdit(bool selectAll)
        {
            base.PrepareEditingControlForEdit(selectAll);
            if (DropDownWidth < Width)
            {
                DropDownWidth = Width;
            }
        }
    }
}
