/*
 * Edits a list of sort levels, each a column header text and a direction, in a grid bound through
 * _sortBinding to _criteria, and opens or saves them as named SortItem entries through
 * DataItemDlg. Toolbar clicks go to the On* methods; each first commits a dirty row with EndEdit,
 * then changes the bound list rather than the grid rows, and sets _modified. CheckModified asks to
 * save before another item is opened or the dialog closes, and OnSave copies the grid rows into
 * _sortItem through InitializeSortItem. The caller reads the result from Sort after the dialog
 * closes.
 */
namespace BRINELIX.Tools.Scanner {
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    /// <summary>
    ///  Class for providing user interface for sorting setup.
    /// </summary>
    public partial class SortDlg : Form {

        #region Private Constants
        /// <summary>
        /// Positions of the two combo box columns in the grid, in the order the designer adds them:
        /// the column name first, then the direction.
        /// </summary>
        private const Byte
            COLUMN_INDEX = 0,
            ORDER_INDEX = 1;
        #endregion

        #region Private Data
        /// <summary>
        /// Backing list of _sortBinding; grid row i shows entry i, which OnRemove, OnCopy and
        /// OnMove rely on when they use a row index as a binding position.
        /// </summary>
        List<SortCriteria>
            _criteria = new List<SortCriteria>();

        BindingSource
            _sortBinding = new BindingSource();

        /// <summary>
        /// Set by any cell change and by add, remove, copy and move; cleared only by a successful
        /// open or save. When it is set, CheckModified asks whether to save.
        /// </summary>
        private Boolean
            _modified;

        /// <summary>
        /// Shown in the title and in the save prompt; it starts as a generated name and is replaced
        /// by the item's name on open or save.
        /// </summary>
        private String
            _sortName;

        /// <summary>
        /// Null until an item is opened, saved or built on closing; OnSave overwrites it in place
        /// when set and asks for a name when it is null.
        /// </summary>
        private SortItem
            _sortItem;

        /// <summary>
        /// Static, so it is shared by every instance and never reset: the first dialog is named
        /// LABEL_SORT followed by 1, the second LABEL_SORT followed by 2, and so on.
        /// </summary>
        private static Int32
            _itemCounter;
        #endregion

        #region Public Constructors
        /// <summary>
        ///  Constructor for sort dialog.
        /// </summary>
        /// <param name="e">Indicates what document event this dialog was called to handle.</param>
        /// <param name="cols">Top level columns.</param>
        public SortDlg(DocumentEvent e, DataGridViewColumnCollection cols) {
            // The designer must build grdSort before InitializeGrid casts its columns.
            InitializeComponent();
            InitializeGrid(cols);

            _sortName = GetNextSortName();

            Text = Properties.Resources.LABEL_SORT;

            // InitializeGrid has already set _modified for its blank level, so a new dialog's
            // title shows the generated name with a "*".
            if (!String.IsNullOrEmpty(_sortName)) {
                Text = String.Format(
                    "{0}{1} - {2}",
                    _sortName,
                    _modified ? "*" : "",
                    Properties.Resources.LABEL_SORT);
            }

        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Current sort item.
        /// </summary>
        public SortItem Sort {
            // Null until an item is opened or saved, or until the closing handler builds one.
            get { return _sortItem; }
        }
        #endregion

        #region Public Event Handlers
        private void SortDlg_Load(object sender, EventArgs e) {

        }

        /// <summary>
        /// A false result from CheckModified (Cancel in the prompt, or a cancelled naming dialog)
        /// keeps the form open.
        /// </summary>
        private void SortDlg_FormClosing(object sender, FormClosingEventArgs e) {
            e.Cancel = !CheckModified();

            // With no opened or saved item, a "Temp" item is built from the grid rows so Sort has
            // a value; unlike a saved item it is not added to Settings.Default.SortItems.
            if (_sortItem == null) {
                _sortItem = new SortItem("Temp");
                InitializeSortItem();
            }
        }

        private void SortDlg_HelpRequested(object sender, HelpEventArgs hlpevent) {
            Help.ShowHelp(this, HelpTopic.FILE, HelpNavigator.TopicId, HelpTopic.SORT_DLG_ID);
        }

        private void tsBtnOpenItem_Click(object sender, EventArgs e) {
            OnOpen();
        }

        private void tsBtnSaveItem_Click(object sender, EventArgs e) {
            OnSave();
        }

        private void tsBtnDeleteItem_Click(object sender, EventArgs e) {
            OnDelete();
        }

        private void tsBtnAddLevel_Click(object sender, EventArgs e) {
            OnAdd();
        }

        private void tsBtnRemoveLevel_Click(object sender, EventArgs e) {
            OnRemove();
        }

        private void tsBtnCopyLevel_Click(object sender, EventArgs e) {
            OnCopy();
        }

        private void tsBtnMoveUp_Click(object sender, EventArgs e) {
            OnMove(true);
        }

        private void tsBtnMoveDown_Click(object sender, EventArgs e) {
            OnMove(false);
        }

        /// <summary>
        /// Attached in InitializeGrid; it runs whenever a cell is left, so moving through cells
        /// without changing them leaves _modified as it was.
        /// </summary>
        private void grdSort_CellValidating(object sender, DataGridViewCellValidatingEventArgs e) {
            Int32
                column = e.ColumnIndex,
                row = e.RowIndex;

            Object
                cell = e.FormattedValue;

            // A cell left with another value than it holds marks the dialog modified.
            if (!Object.Equals(cell, grdSort[column, row].FormattedValue)) {
                _modified = true;
            }
        }

        /// <summary>
        /// Attached in InitializeGrid; while a handler is attached the grid does not show its
        /// default error dialog for a value it cannot format or parse.
        /// </summary>
        private void grdSort_DataError(object sender, DataGridViewDataErrorEventArgs e) {
            Int32
                column = e.ColumnIndex,
                row = e.RowIndex;

            String
                context = e.Context.ToString();

            Exception
                exception = e.Exception;
        }

        /// <summary>
        /// Keeps the move buttons in step with the selection.
        /// </summary>
        private void grdSort_SelectionChanged(object sender, EventArgs e) {
            UpdateUI();
        }
        #endregion

        #region Private Methods
        private void InitializeGrid(DataGridViewColumnCollection cols) {

            DataGridViewComboBoxColumn
                cbox = (DataGridViewComboBoxColumn)grdSort.Columns[COLUMN_INDEX];

            // The column combo lists the caller's grid columns; display and value are both
            // HeaderText, so SortCriteria.Column stores the header text, not the column name.
            cbox.DataSource = cols;
            cbox.DisplayMember = "HeaderText";
            cbox.ValueMember = "HeaderText";
            cbox.DataPropertyName = "Column";

            // SORT_DIRECTION holds comma-separated labels, and label i gets the SortDirection
            // whose numeric value is i, so the labels must follow the enum's numeric order: with
            // two labels, the first maps to value 0 and the second to value 1.
            String[]
                directions = Properties.Resources.SORT_DIRECTION.Split(",".ToCharArray());

            ListBoxItemCollection<SortDirection>
                dirList = new ListBoxItemCollection<SortDirection>(directions.Length);

            for (Int32 i = 0; i < directions.Length; i++) {
                dirList.Add(new ListBoxItem<SortDirection>(directions[i], (SortDirection)(Enum.Parse(typeof(SortDirection), i.ToString()))));
            }

            DataGridViewComboBoxColumn
                list = (DataGridViewComboBoxColumn)grdSort.Columns[ORDER_INDEX];

            // The label is shown, while the SortDirection in Item is written to
            // SortCriteria.Direction.
            list.DataSource = dirList;
            list.DisplayMember = "Name";
            list.ValueMember = "Item";
            list.DataPropertyName = "Direction";

            // The user cannot add rows (AllowUserToAddRows is false), so AddNew and EndEdit commit
            // one blank level to start with; InitializeSortItem skips it while its column stays
            // empty.
            _sortBinding.DataSource = _criteria;
            _sortBinding.AddNew();
            _sortBinding.EndEdit();
            _modified = true;
            grdSort.DataSource = _sortBinding;

            grdSort.CellValidating += new DataGridViewCellValidatingEventHandler(grdSort_CellValidating);
            grdSort.DataError += new DataGridViewDataErrorEventHandler(grdSort_DataError);
        }

        private String GetNextSortName() {
            // Incremented before formatting, so numbering starts at 1.
            _itemCounter++;
            return String.Format(
                "{0}{1}", Properties.Resources.LABEL_SORT, _itemCounter);
        }

        /// <summary>
        /// Returns true when the caller may go on: nothing is modified, the user chose No and the
        /// changes are dropped, or chose Yes and the save completed; Cancel returns false.
        /// </summary>
        private Boolean CheckModified() {
            Boolean
                ok = true;

            if (_modified) {
                DialogResult
                    dr = MessageBox.Show(
                        this,
                        String.Format(
                            "{0}{1}?",
                            Properties.Resources.FILE_SAVE_CHANGES,
                            _sortName),
                        Properties.Resources.LABEL_SORT,
                        MessageBoxButtons.YesNoCancel,
                        MessageBoxIcon.Question);

                if (dr == DialogResult.Yes) {
                    // Cancelling the naming dialog leaves the changes unsaved, so the caller stops.
                    OnSave();
                    ok = !_modified;
                } else if (dr == DialogResult.Cancel) {
                    ok = false;
                }
            }

            return ok;
        }

        private void UpdateUI() {
            // Up is off when the first row is selected, Down when the last is, and both are off
            // for an empty grid or no selection; this keeps OnMove from moving a level past either
            // end.
            tsBtnMoveUp.Enabled =
                grdSort.RowCount > 0 &&
                grdSort.Rows.GetRowCount(DataGridViewElementStates.Selected) > 0 &&
                !grdSort.Rows[0].Selected;
            tsBtnMoveDown.Enabled =
                grdSort.RowCount > 0 &&
                grdSort.Rows.GetRowCount(DataGridViewElementStates.Selected) > 0 &&
                !grdSort.Rows[grdSort.RowCount - 1].Selected;
        }

        /// <summary>
        /// Runs only when CheckModified allows it; the chosen item's criteria replace every level
        /// through the binding, and clearing _modified drops the "*" from the title.
        /// </summary>
        private void OnOpen() {

            if (CheckModified()) {
                DataItemDlg
                    list = new DataItemDlg(DocumentEvent.Open, DataItemType.Sort);

                if (DialogResult.OK == list.ShowDialog()) {
                    _sortItem = list.Item as SortItem;
                    _sortName = _sortItem.Name;

                    _sortBinding.Clear();

                    foreach (SortCriteria item in _sortItem.Criteria) {
                        _sortBinding.Add(item);
                    }

                    _modified = false;

                    Text = Properties.Resources.LABEL_SORT;

                    if (!String.IsNullOrEmpty(_sortName)) {
                        Text = String.Format(
                            "{0}{1} - {2}",
                            _sortName,
                            _modified ? "*" : "",
                            Properties.Resources.LABEL_SORT);
                    }
                }

                list.Dispose();
            }
        }

        private void OnSave() {

            // Commits the edit in progress so InitializeSortItem reads final cell values.
            if (grdSort.IsCurrentRowDirty) {
                grdSort.EndEdit();
            }

            if (_sortItem != null) {
                InitializeSortItem();
                _modified = false;
                // The title carries no "*" because the item has just been saved.
                Text = String.Format("{0} - {1}", _sortName, Properties.Resources.LABEL_SORT);
            } else {
                DataItemDlg
                    name = new DataItemDlg(DocumentEvent.Save, DataItemType.Sort);

                // If the naming dialog is cancelled, _sortItem stays null and _modified stays set,
                // which CheckModified reads as an unsaved change.
                if (DialogResult.OK == name.ShowDialog()) {
                    _sortItem = name.Item as SortItem;
                    _sortName = _sortItem.Name;

                    InitializeSortItem();
                    Settings.Default.SortItems.Add(_sortItem);
                    _modified = false;

                    Text = Properties.Resources.LABEL_SORT;

                    if (!String.IsNullOrEmpty(_sortName)) {
                        Text = String.Format(
                            "{0}{1} - {2}",
                            _sortName,
                            _modified ? "*" : "",
                            Properties.Resources.LABEL_SORT);
                    }
                }

                name.Dispose();
            }
        }

        private void InitializeSortItem() {

            // Criteria are rebuilt in grid row order, so the first row is the first sort level.
            // Rows without a column, such as a blank level, are skipped.
            _sortItem.Criteria.Clear();

            for (Int32 i = 0; i < grdSort.RowCount; i++) {
                DataGridViewRow
                    dr = grdSort.Rows[i];

                if (dr.Cells[COLUMN_INDEX].Value == null) {
                    continue;
                }

                String
                    column = dr.Cells[COLUMN_INDEX].Value.ToString();
                // The direction cell holds the SortDirection taken from the order combo's Item
                // value, so it is cast directly.
                SortDirection
                    sortDir = (SortDirection)dr.Cells[ORDER_INDEX].Value;

                _sortItem.Criteria.Add(new SortCriteria(column, sortDir));
            }

        }

        /// <summary>
        /// Commits any pending edit, then shows DataItemDlg in Delete mode; its result is not read,
        /// so the grid and _sortItem are left as they are.
        /// </summary>
        private void OnDelete() {

            if (grdSort.IsCurrentRowDirty) {
                grdSort.EndEdit();
            }

            DataItemDlg
                dlg = new DataItemDlg(DocumentEvent.Delete, DataItemType.Sort);

            dlg.ShowDialog();
            dlg.Dispose();
        }

        private void OnAdd() {

            if (grdSort.IsCurrentRowDirty) {
                grdSort.EndEdit();
            }

            // Appends a blank level at the end; EndEdit commits it so it becomes a real row.
            _sortBinding.AddNew();
            _sortBinding.EndEdit();
            _modified = true;
        }

        private void OnRemove() {

            if (grdSort.IsCurrentRowDirty) {
                grdSort.EndEdit();
            }

            // The selected levels are taken first, because leaving the current cell clears the
            // selection. Passing false means only displayed cells must be selected; then all
            // levels go in one call.
            Boolean
                all = grdSort.AreAllCellsSelected(false);
            List<Object>
                items = new List<Object>();

            // A row index is also the binding position, so each selected level's bound object is
            // collected before the list changes.
            foreach (DataGridViewRow row in grdSort.SelectedRows) {
                items.Add(_sortBinding[row.Index]);
            }

            // The grid is bound, so levels are taken out of the bound list. As in OnMove, the
            // current cell is left first and no editor opens while the list changes.
            DataGridViewEditMode
                editMode = grdSort.EditMode;

            grdSort.CurrentCell = null;
            grdSort.EditMode = DataGridViewEditMode.EditProgrammatically;

            if (all) {
                _sortBinding.Clear();
            } else {
                foreach (Object item in items) {
                    _sortBinding.Remove(item);
                }
            }

            // Restores the edit mode saved before the list changed.
            grdSort.EditMode = editMode;
            _modified = true;
        }

        private void OnCopy() {

            if (grdSort.IsCurrentRowDirty) {
                grdSort.EndEdit();
            }

            // Counted once before the loop, so copies appended during it are not copied again;
            // selecting levels 0 and 2 out of three appends their copies as rows 3 and 4.
            Int32
                rCount = grdSort.Rows.GetRowCount(
                    DataGridViewElementStates.Selected);

            // The grid is bound, so the copies are added to the bound list.
            for (Int32 i = 0; i < rCount; i++) {
                SortCriteria
                    item = (SortCriteria)_sortBinding[grdSort.SelectedRows[i].Index];

                _sortBinding.Add(new SortCriteria(item.Column, item.Direction));
            }

            _modified = true;
        }

        private void OnMove(Boolean up) {

            if (grdSort.IsCurrentRowDirty) {
                grdSort.EndEdit();
            }

            Int32
                rCount = grdSort.Rows.GetRowCount(
                    DataGridViewElementStates.Selected);

            // The selected indexes are taken first and moved nearest the target end first, so a
            // moved level never passes another selected one.
            List<Int32>
                rows = new List<Int32>(rCount);

            for (Int32 i = 0; i < rCount; i++) {
                rows.Add(grdSort.SelectedRows[i].Index);
            }

            // Ascending order serves Up, and the reversed order serves Down: with rows 1 and 2
            // selected, Up moves 1 to 0 and then 2 to 1, while Down moves 2 to 3 and then 1 to 2.
            rows.Sort();
            if (!up) {
                rows.Reverse();
            }

            // The current cell is left first, so its editor cannot write into the level that
            // moves into its row. No editor opens while the bound list changes: one opened then
            // holds the entry of another level and writes it in when the current cell moves.
            DataGridViewEditMode
                editMode = grdSort.EditMode;

            grdSort.CurrentCell = null;
            grdSort.EditMode = DataGridViewEditMode.EditProgrammatically;
            grdSort.ClearSelection();

            foreach (Int32 curRowIndex in rows) {
                Int32
                    newRowIndex = up ? curRowIndex - 1 : curRowIndex + 1;

                // The grid is bound, so a level moves by taking its criterion out of the bound
                // list and inserting it at the neighbouring index; it stays selected.
                Object
                    item = _sortBinding[curRowIndex];

                _sortBinding.RemoveAt(curRowIndex);
                _sortBinding.Insert(newRowIndex, item);
                // Reselects the moved row after ClearSelection, so the selected block stays
                // selected and can be moved again.
                grdSort.Rows[newRowIndex].Selected = true;
            }

            grdSort.EditMode = editMode;
            _modified = true;
        }
        #endregion
    }

}
