using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

using BRINELIX.Tools.Scanner.Properties;

namespace BRINELIX.Tools.Scanner
{
    /// <summary>
    /// The main window of the device scanner: one grid for USB devices and one for removable
    /// drives over the data set of the DeviceManager, with the commands that open, save, scan,
    /// merge, find, sort, filter and clear the document.
    /// </summary>
    public class MainForm : Form
    {
        private const string REPORT_FILTER = "Device reports (*.xml)|*.xml";

        private const string COMMENT_COLUMN = "comment";

        private static readonly Size DEFAULT_SIZE = new Size(900, 600);

        private readonly DeviceManager _deviceManager;

        private readonly SearchInfo _searchInfo = new SearchInfo();

        private DeviceDataGridView _usbGridView;

        private DeviceDataGridView _rsdGridView;

        private TabControl _tabViews;

        private TabPage _tpUSB;

        private TabPage _tpRSD;

        private MenuStrip _menu;

        private ToolStripMenuItem _mnuFile;

        private ToolStripSeparator _sepRecent;

        private ToolStripSeparator _sepExit;

        private ToolStripMenuItem _mnuViewUSB;

        private ToolStripMenuItem _mnuViewRSD;

        private ToolStripStatusLabel _lblStatus;

        private FindDlg _findDlg;

        /// <summary>
        /// The cells selected when the Find dialog was opened: the scope of a "look in the
        /// selection" search (SearchInfo.LOOKIN_SELECTION).
        /// </summary>
        private List<DataGridViewCell> _searchSelection = new List<DataGridViewCell>();

        private string _fileName;

        private bool _hasDocument;

        private bool _modified;

        /// <summary>
        /// Off while a file is read or a merge writes into the data set, so those changes do not
        /// count as edits.
        /// </summary>
        private bool _gridChangeEvents = true;

        public MainForm(DeviceManager deviceManager)
        {
            _deviceManager = deviceManager;
            InitializeComponent();
            RestoreWindow();
            _deviceManager.USBDeviceTable.RowChanged += Table_Changed;
            _deviceManager.USBDeviceTable.RowDeleted += Table_Changed;
            _deviceManager.RSDeviceTable.RowChanged += Table_Changed;
            _deviceManager.RSDeviceTable.RowDeleted += Table_Changed;
            ApplyOptions();
            ShowView(Settings.Default.Options_Gen_StartView);
            UpdateUI();
        }

        #region Members used by the dialogs

        /// <summary>
        /// The one device manager; MergeDlg reads it from its worker threads.
        /// </summary>
        public DeviceManager DeviceManager
        {
            get { return _deviceManager; }
        }

        /// <summary>
        /// The grid of the view that is shown.
        /// </summary>
        public DeviceDataGridView ActiveGridView
        {
            get { return _tabViews.SelectedTab == _tpRSD ? _rsdGridView : _usbGridView; }
        }

        /// <summary>
        /// The search state the Find dialog fills and Search reads.
        /// </summary>
        public SearchInfo SearchInfo
        {
            get { return _searchInfo; }
        }

        public bool Modified
        {
            get { return _modified; }
        }

        /// <summary>
        /// False detaches both grids from their views, so a merge can write into the data set
        /// from a worker thread; true binds them again, and refresh marks the document modified.
        /// </summary>
        public void EnableGridChangeEvents(bool enable, bool refresh = false)
        {
            _gridChangeEvents = enable;
            if (!enable)
            {
                _usbGridView.DataSource = null;
                _rsdGridView.DataSource = null;
                return;
            }

            _usbGridView.DataSource = _deviceManager.USBDeviceDataSource;
            _rsdGridView.DataSource = _deviceManager.RSDeviceDataSource;
            if (refresh)
            {
                _hasDocument = true;
                _modified = true;
                UpdateUI();
            }
        }

        /// <summary>
        /// Called each time the Find dialog hides itself; the saved selection ends with it.
        /// </summary>
        public void FindClose()
        {
            _searchSelection.Clear();
        }

        #endregion

        #region Document commands

        /// <summary>
        /// Drops the document (asking first when it is modified) and starts an empty one.
        /// </summary>
        public bool NewDocument()
        {
            if (!ConfirmDiscard())
            {
                return false;
            }

            ClearDocument();
            _hasDocument = true;
            UpdateUI();
            return true;
        }

        /// <summary>
        /// Replaces the document with the report in the file. Returns false when the user keeps
        /// the modified document or the file cannot be read (an error message is shown).
        /// </summary>
        public bool OpenFile(string fileName)
        {
            if (!ConfirmDiscard())
            {
                return false;
            }

            ClearDocument();
            _gridChangeEvents = false;
            try
            {
                _deviceManager.ReadDeviceXml(fileName);
            }
            catch (Exception ex)
            {
                _deviceManager.Clear();
                _deviceManager.DataSet.AcceptChanges();
                UpdateUI();
                string message = ex is IOException || ex is UnauthorizedAccessException ? Resources.ERR_FILE_OPEN : Resources.ERR_FILE_INVALID;
                MessageBox.Show(this, string.Format("{0}{3}{1}{3}{2}", message, fileName, ex.Message, Environment.NewLine), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            finally
            {
                _gridChangeEvents = true;
            }

            // Changes made after this point are the ones a cancelled merge may reject.
            _deviceManager.DataSet.AcceptChanges();
            _hasDocument = true;
            _fileName = fileName;
            AddRecentFile(fileName);
            UpdateUI();
            return true;
        }

        /// <summary>
        /// Saves the whole document to its file, or asks for one when it has none.
        /// </summary>
        public bool SaveFile()
        {
            if (string.IsNullOrEmpty(_fileName))
            {
                return SaveFileAs();
            }

            return SaveFile(_fileName, SaveData.All);
        }

        /// <summary>
        /// Asks for a file and what to save in it (SaveAsFileDialog), then saves.
        /// </summary>
        public bool SaveFileAs()
        {
            SaveAsFileDialog dlg = new SaveAsFileDialog();
            dlg.Filter = REPORT_FILTER;
            dlg.FilterIndex = 1;
            dlg.DefaultExt = "xml";
            dlg.FileName = _fileName;
            dlg.OverwritePrompt = true;
            dlg.Title = "Save As";
            if (dlg.ShowDialog(this) != DialogResult.OK)
            {
                return false;
            }

            return SaveFile(dlg.FileName, dlg.Data);
        }

        /// <summary>
        /// Writes the devices chosen by data to the file. Only a save of everything makes the
        /// file the document's file and clears the modified mark; the others write a part.
        /// </summary>
        public bool SaveFile(string fileName, SaveData data)
        {
            ActiveGridView.EndEdit();
            try
            {
                switch (data)
                {
                    case SaveData.USBDevice:
                        _deviceManager.WriteDeviceXml(DeviceType.USBDevice, fileName);
                        break;
                    case SaveData.RemovableDrive:
                        _deviceManager.WriteDeviceXml(DeviceType.RemovableDrive, fileName);
                        break;
                    case SaveData.Selection:
                        _deviceManager.WriteDeviceXml(DeviceType.All, fileName, GetSelectedCells());
                        break;
                    default:
                        _deviceManager.WriteDeviceXml(DeviceType.All, fileName);
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, string.Format("{0}{1}{2}", fileName, Environment.NewLine, ex.Message), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            if (data == SaveData.All)
            {
                _deviceManager.DataSet.AcceptChanges();
                _fileName = fileName;
                _modified = false;
                AddRecentFile(fileName);
                UpdateUI();
            }

            return true;
        }

        /// <summary>
        /// The selected cells of the shown grid, by row and then column, the order
        /// DeviceDataSet.WriteDeviceXml reads them in (removable-drive cells before USB cells).
        /// The hidden grid is left out: it keeps the cell selected when it was bound, which the
        /// user does not see.
        /// </summary>
        public DataGridViewCell[] GetSelectedCells()
        {
            List<DataGridViewCell> cells = new List<DataGridViewCell>();
            foreach (DataGridViewCell cell in ActiveGridView.SelectedCells)
            {
                cells.Add(cell);
            }

            cells.Sort(delegate(DataGridViewCell c1, DataGridViewCell c2)
            {
                int result = c1.RowIndex.CompareTo(c2.RowIndex);
                return result != 0 ? result : c1.ColumnIndex.CompareTo(c2.ColumnIndex);
            });
            return cells.ToArray();
        }

        /// <summary>
        /// Scans the connected devices into the document and reports how many rows were added.
        /// </summary>
        public int Scan()
        {
            Cursor = Cursors.WaitCursor;
            int added;
            try
            {
                added = _deviceManager.ScanDevices(DeviceManager.BuildCommentString());
            }
            finally
            {
                Cursor = Cursors.Default;
            }

            _hasDocument = true;
            UpdateUI();
            _lblStatus.Text = string.Format("{0} device(s) added.", added);
            return added;
        }

        #endregion

        #region Recent files

        /// <summary>
        /// Puts the file first in the recent-files list and cuts the list to the configured
        /// length.
        /// </summary>
        private void AddRecentFile(string fileName)
        {
            List<string> mru = Settings.Default.MainForm_MRU;
            mru.RemoveAll(delegate(string s) { return string.Equals(s, fileName, StringComparison.OrdinalIgnoreCase); });
            mru.Insert(0, fileName);
            UpdateRecentFiles();
        }

        private void UpdateRecentFiles()
        {
            List<string> mru = Settings.Default.MainForm_MRU;
            int count = Math.Max(0, Settings.Default.Options_Gen_RecentFileValue);
            if (mru.Count > count)
            {
                mru.RemoveRange(count, mru.Count - count);
            }

            // The recent files sit between the separator after Save As and the one before Exit.
            int start = _mnuFile.DropDownItems.IndexOf(_sepRecent) + 1;
            while (_mnuFile.DropDownItems[start] != _sepExit)
            {
                _mnuFile.DropDownItems.RemoveAt(start);
            }

            for (int i = 0; i < mru.Count; i++)
            {
                ToolStripMenuItem item = new ToolStripMenuItem(string.Format("&{0} {1}", i + 1, mru[i]));
                item.Tag = mru[i];
                item.Click += mnuRecentFile_Click;
                _mnuFile.DropDownItems.Insert(start + i, item);
            }

            _sepExit.Available = mru.Count > 0;
        }

        #endregion

        #region Find

        /// <summary>
        /// Opens the modeless Find dialog (one instance for the window's life) on the active grid.
        /// </summary>
        public void ShowFind(FindEvent action)
        {
            DeviceDataGridView grid = ActiveGridView;
            if (_findDlg == null)
            {
                _findDlg = new FindDlg(this, grid.DeviceType);
            }

            _searchSelection.Clear();
            foreach (DataGridViewCell cell in grid.SelectedCells)
            {
                _searchSelection.Add(cell);
            }

            _findDlg.Find(action, grid, grid.CurrentCell);
        }

        /// <summary>
        /// Repeats the last search, or opens the Find dialog when there was none.
        /// </summary>
        public void FindNext()
        {
            if (string.IsNullOrEmpty(_searchInfo.SearchString))
            {
                ShowFind(FindEvent.Find);
                return;
            }

            _searchInfo.FindEvent = FindEvent.FindNext;
            _searchInfo.SearchAll = false;
            Search();
        }

        /// <summary>
        /// Runs the search described by SearchInfo on the active grid: all matches into
        /// MatchCells ("find all", and the cells a replace-all changed), the next match made the
        /// current cell, or a replace.
        /// </summary>
        public void Search()
        {
            DeviceDataGridView grid = ActiveGridView;
            grid.EndEdit();
            List<DataGridViewCell> cells = GetSearchCells(grid);
            bool replace = _searchInfo.FindEvent == FindEvent.Replace;

            if (_searchInfo.SearchAll)
            {
                _searchInfo.MatchCells.Clear();
                foreach (DataGridViewCell cell in cells)
                {
                    if (IsMatch(cell))
                    {
                        if (replace)
                        {
                            ReplaceValue(cell);
                        }

                        _searchInfo.MatchCells.Add(cell);
                    }
                }

                if (_searchInfo.MatchCells.Count == 0)
                {
                    ShowNotFound();
                }

                return;
            }

            DataGridViewCell current = grid.CurrentCell;
            if (_searchInfo.NewSearch)
            {
                _searchInfo.NewSearch = false;
                _searchInfo.StartCellAddress = current != null ? new Point(current.ColumnIndex, current.RowIndex) : new Point(-1, -1);
            }

            int position = current != null ? cells.IndexOf(current) : -1;
            // A replace works on the current cell when it matches, then moves on to the next one.
            if (replace && position >= 0 && IsMatch(current))
            {
                ReplaceValue(current);
            }

            int count = cells.Count;
            int step = _searchInfo.SearchUp ? -1 : 1;
            if (position < 0)
            {
                position = _searchInfo.SearchUp ? count : -1;
            }

            for (int i = 1; i <= count; i++)
            {
                int index = position + (step * i);
                bool wrapped = index < 0 || index >= count;
                if (wrapped && !_searchInfo.WrapSearch)
                {
                    break;
                }

                DataGridViewCell cell = cells[(index + count) % count];
                if (IsMatch(cell))
                {
                    grid.CurrentCell = cell;
                    if (wrapped && Settings.Default.Options_Find_DisplayInfo)
                    {
                        MessageBox.Show(this, "The search went past the end of the list and continued from the other end.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }

                    if (Settings.Default.Options_Find_Hide && _findDlg != null && _findDlg.Visible)
                    {
                        _findDlg.Hide();
                        FindClose();
                    }

                    return;
                }
            }

            ShowNotFound();
        }

        /// <summary>
        /// The cells the search looks at, in search order: the saved selection, every column, or
        /// the column whose DisplayIndex is SearchColumnIndex, row by row in display order.
        /// </summary>
        private List<DataGridViewCell> GetSearchCells(DeviceDataGridView grid)
        {
            List<DataGridViewCell> cells = new List<DataGridViewCell>();
            if (_searchInfo.SearchColumnIndex == SearchInfo.LOOKIN_SELECTION)
            {
                cells.AddRange(_searchSelection);
                cells.RemoveAll(delegate(DataGridViewCell c) { return c.DataGridView != grid || c.RowIndex < 0; });
                cells.Sort(delegate(DataGridViewCell c1, DataGridViewCell c2)
                {
                    int result = c1.RowIndex.CompareTo(c2.RowIndex);
                    return result != 0 ? result : c1.OwningColumn.DisplayIndex.CompareTo(c2.OwningColumn.DisplayIndex);
                });
                return cells;
            }

            List<DataGridViewColumn> columns = new List<DataGridViewColumn>();
            foreach (DataGridViewColumn column in grid.Columns)
            {
                if (_searchInfo.SearchColumnIndex == SearchInfo.LOOKIN_ALL_COLUMNS ? column.Visible : column.DisplayIndex == _searchInfo.SearchColumnIndex)
                {
                    columns.Add(column);
                }
            }

            columns.Sort(delegate(DataGridViewColumn c1, DataGridViewColumn c2) { return c1.DisplayIndex.CompareTo(c2.DisplayIndex); });
            foreach (DataGridViewRow row in grid.Rows)
            {
                if (row.IsNewRow)
                {
                    continue;
                }

                foreach (DataGridViewColumn column in columns)
                {
                    cells.Add(row.Cells[column.Index]);
                }
            }

            return cells;
        }

        private bool IsMatch(DataGridViewCell cell)
        {
            string value = Convert.ToString(cell.FormattedValue);
            StringComparison comparison = _searchInfo.MatchCase ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase;
            if (_searchInfo.MatchContents)
            {
                return string.Equals(value, _searchInfo.SearchString, comparison);
            }

            return value.IndexOf(_searchInfo.SearchString, comparison) >= 0;
        }

        /// <summary>
        /// Puts SearchInfo.ReplaceString in place of the whole value (match contents) or of each
        /// occurrence of the search string.
        /// </summary>
        private void ReplaceValue(DataGridViewCell cell)
        {
            if (cell.ReadOnly)
            {
                return;
            }

            string value = Convert.ToString(cell.FormattedValue);
            string replacement = _searchInfo.ReplaceString ?? string.Empty;
            if (_searchInfo.MatchContents)
            {
                value = replacement;
            }
            else
            {
                StringComparison comparison = _searchInfo.MatchCase ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase;
                StringBuilder result = new StringBuilder();
                int start = 0;
                int index;
                while ((index = value.IndexOf(_searchInfo.SearchString, start, comparison)) >= 0)
                {
                    result.Append(value, start, index - start).Append(replacement);
                    start = index + _searchInfo.SearchString.Length;
                }

                value = result.Append(value.Substring(start)).ToString();
            }

            cell.Value = cell.ParseFormattedValue(value, cell.InheritedStyle, null, null);
        }

        private void ShowNotFound()
        {
            if (Settings.Default.Options_Find_DisplayWarning)
            {
                MessageBox.Show(this, string.Format("\"{0}\" was not found.", _searchInfo.SearchString), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        #endregion

        #region Data commands

        /// <summary>
        /// Opens the merge dialog; it writes into the document itself.
        /// </summary>
        public void ShowMerge()
        {
            ActiveGridView.EndEdit();
            using (MergeDlg dlg = new MergeDlg(this))
            {
                dlg.ShowDialog(this);
            }
        }

        public void ShowSort()
        {
            using (SortDlg dlg = new SortDlg(DocumentEvent.New, ActiveGridView.Columns))
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    ApplySort(dlg.Sort);
                }
            }
        }

        /// <summary>
        /// Sorts the active grid's view by the item's levels; a level names its column by header
        /// text.
        /// </summary>
        public void ApplySort(SortItem sort)
        {
            DeviceDataGridView grid = ActiveGridView;
            StringBuilder expression = new StringBuilder();
            foreach (SortCriteria criteria in sort.Criteria)
            {
                foreach (DataGridViewColumn column in grid.Columns)
                {
                    if (column.HeaderText == criteria.Column && !string.IsNullOrEmpty(column.DataPropertyName))
                    {
                        if (expression.Length > 0)
                        {
                            expression.Append(", ");
                        }

                        expression.AppendFormat("[{0}] {1}", column.DataPropertyName, criteria.Direction == SortDirection.Descending ? "DESC" : "ASC");
                        break;
                    }
                }
            }

            GetView(grid).Sort = expression.ToString();
        }

        /// <summary>
        /// Lets the user pick a saved filter and applies it to the active grid.
        /// </summary>
        public void ShowFilter()
        {
            using (DataItemDlg dlg = new DataItemDlg(DocumentEvent.Open, DataItemType.Filter))
            {
                if (dlg.ShowDialog(this) == DialogResult.OK && dlg.Item is FilterItem)
                {
                    ApplyFilter((FilterItem)dlg.Item);
                }
            }
        }

        public void ApplyFilter(FilterItem filter)
        {
            GetView(ActiveGridView).RowFilter = filter.BuildExpression();
        }

        public void RemoveFilter()
        {
            GetView(ActiveGridView).RowFilter = string.Empty;
        }

        /// <summary>
        /// Clears the selected cells, the comments of the selected rows, or every comment of the
        /// document. A string field becomes empty, any other field takes its column default.
        /// </summary>
        public void ClearCells(ClearCellEvent what)
        {
            DeviceDataGridView grid = ActiveGridView;
            if (grid.ReadOnly)
            {
                return;
            }

            grid.EndEdit();
            if (what == ClearCellEvent.AllComments)
            {
                foreach (DataTable table in new DataTable[] { _deviceManager.USBDeviceTable, _deviceManager.RSDeviceTable })
                {
                    foreach (DataRow row in table.Rows)
                    {
                        ClearField(row, table.Columns[COMMENT_COLUMN]);
                    }
                }

                return;
            }

            foreach (DataGridViewCell cell in grid.SelectedCells)
            {
                DataRowView rowView = cell.RowIndex >= 0 ? grid.Rows[cell.RowIndex].DataBoundItem as DataRowView : null;
                if (rowView == null)
                {
                    continue;
                }

                string columnName = what == ClearCellEvent.Cells ? cell.OwningColumn.DataPropertyName : COMMENT_COLUMN;
                if (what == ClearCellEvent.Comments || (!string.IsNullOrEmpty(columnName) && !cell.ReadOnly))
                {
                    ClearField(rowView.Row, rowView.Row.Table.Columns[columnName]);
                }
            }
        }

        private static void ClearField(DataRow row, DataColumn column)
        {
            row[column] = column.DataType == typeof(string) ? string.Empty : column.DefaultValue;
        }

        private DataView GetView(DeviceDataGridView grid)
        {
            return grid == _rsdGridView ? _deviceManager.RSDeviceDataSource : _deviceManager.USBDeviceDataSource;
        }

        #endregion

        #region Options, view and window

        public void ShowOptions()
        {
            using (OptionsDlg dlg = new OptionsDlg())
            {
                dlg.ShowDialog(this);
            }

            ApplyOptions();
        }

        /// <summary>
        /// Applies the options the window reads: the recent-files count and read-only editing.
        /// </summary>
        public void ApplyOptions()
        {
            UpdateRecentFiles();
            _usbGridView.ReadOnly = Settings.Default.Options_Gen_EditReadOnly;
            _rsdGridView.ReadOnly = Settings.Default.Options_Gen_EditReadOnly;
        }

        /// <summary>
        /// Shows the grid of the type; All or an unknown value shows the USB devices.
        /// </summary>
        public void ShowView(DeviceType type)
        {
            _tabViews.SelectedTab = type == DeviceType.RemovableDrive ? _tpRSD : _tpUSB;
            UpdateViewMenu();
        }

        private void UpdateViewMenu()
        {
            _mnuViewUSB.Checked = _tabViews.SelectedTab == _tpUSB;
            _mnuViewRSD.Checked = _tabViews.SelectedTab == _tpRSD;
        }

        /// <summary>
        /// Takes size, location and state from the settings; an unset size or a window off every
        /// screen falls back to the default size in the middle of the primary screen.
        /// </summary>
        private void RestoreWindow()
        {
            StartPosition = FormStartPosition.Manual;
            Size size = Settings.Default.MainForm_Size;
            if (size.Width < MinimumSize.Width || size.Height < MinimumSize.Height || size.Width <= 0 || size.Height <= 0)
            {
                size = DEFAULT_SIZE;
            }

            Rectangle bounds = new Rectangle(Settings.Default.MainForm_Location, size);
            bool onScreen = false;
            foreach (Screen screen in Screen.AllScreens)
            {
                onScreen |= screen.WorkingArea.IntersectsWith(bounds);
            }

            if (!onScreen)
            {
                Rectangle area = Screen.PrimaryScreen.WorkingArea;
                size = new Size(Math.Min(size.Width, area.Width), Math.Min(size.Height, area.Height));
                bounds = new Rectangle(area.Left + ((area.Width - size.Width) / 2), area.Top + ((area.Height - size.Height) / 2), size.Width, size.Height);
            }

            Bounds = bounds;
            if (Settings.Default.MainForm_WindowState == FormWindowState.Maximized)
            {
                WindowState = FormWindowState.Maximized;
            }
        }

        private void SaveWindow()
        {
            Rectangle bounds = WindowState == FormWindowState.Normal ? Bounds : RestoreBounds;
            Settings.Default.MainForm_Size = bounds.Size;
            Settings.Default.MainForm_Location = bounds.Location;
            Settings.Default.MainForm_WindowState = WindowState == FormWindowState.Minimized ? FormWindowState.Normal : WindowState;
        }

        /// <summary>
        /// Runs the start-up option: an empty workspace, a new document, or the last recent file.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            switch (Settings.Default.Options_Gen_AtStartup)
            {
                case OptionAtStartup.NewDocument:
                    NewDocument();
                    break;
                case OptionAtStartup.OpenFile:
                    List<string> mru = Settings.Default.MainForm_MRU;
                    if (mru.Count > 0 && File.Exists(mru[0]))
                    {
                        OpenFile(mru[0]);
                    }

                    break;
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (!e.Cancel && !ConfirmDiscard())
            {
                e.Cancel = true;
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            SaveWindow();
            if (_findDlg != null)
            {
                _findDlg.Dispose();
                _findDlg = null;
            }

            base.OnFormClosed(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _deviceManager.USBDeviceTable.RowChanged -= Table_Changed;
                _deviceManager.USBDeviceTable.RowDeleted -= Table_Changed;
                _deviceManager.RSDeviceTable.RowChanged -= Table_Changed;
                _deviceManager.RSDeviceTable.RowDeleted -= Table_Changed;
                if (_findDlg != null)
                {
                    _findDlg.Dispose();
                    _findDlg = null;
                }
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Private helpers

        /// <summary>
        /// True when the document may be dropped: it is not modified, or the user saved it or
        /// chose not to.
        /// </summary>
        private bool ConfirmDiscard()
        {
            if (!_modified)
            {
                return true;
            }

            DialogResult result = MessageBox.Show(
                this,
                string.Format("{0}{1}?", Resources.FILE_SAVE_CHANGES, DocumentName),
                Text,
                MessageBoxButtons.YesNoCancel,
                MessageBoxIcon.Question);
            if (result == DialogResult.Yes)
            {
                return SaveFile();
            }

            return result == DialogResult.No;
        }

        private void ClearDocument()
        {
            // An edit still open would hold on to a row that is about to go; Mono starts one on a
            // shortcut key such as Ctrl+S, and its grid then shows no rows again.
            _usbGridView.CancelEdit();
            _rsdGridView.CancelEdit();
            _gridChangeEvents = false;
            try
            {
                _deviceManager.USBDeviceDataSource.Sort = string.Empty;
                _deviceManager.RSDeviceDataSource.Sort = string.Empty;
                _deviceManager.USBDeviceDataSource.RowFilter = string.Empty;
                _deviceManager.RSDeviceDataSource.RowFilter = string.Empty;
                _deviceManager.Clear();
                _deviceManager.DataSet.AcceptChanges();
            }
            finally
            {
                _gridChangeEvents = true;
            }

            _fileName = null;
            _modified = false;
            _hasDocument = false;
        }

        private string DocumentName
        {
            get { return string.IsNullOrEmpty(_fileName) ? "Untitled" : Path.GetFileName(_fileName); }
        }

        private void Table_Changed(object sender, DataRowChangeEventArgs e)
        {
            if (_gridChangeEvents && e.Action != DataRowAction.Commit && e.Action != DataRowAction.Rollback && !_modified)
            {
                _modified = true;
                if (!InvokeRequired)
                {
                    UpdateUI();
                }
            }
        }

        private void UpdateUI()
        {
            Text = string.Format("{0}{1} - {2}", DocumentName, _modified ? "*" : string.Empty, Application.ProductName);
            _tabViews.Visible = _hasDocument;
        }

        #endregion

        #region Layout

        private void InitializeComponent()
        {
            SuspendLayout();
            Text = Application.ProductName;
            MinimumSize = new Size(400, 300);

            _usbGridView = CreateGrid(DeviceType.USBDevice, "grdUSB", USBDeviceTable.ColumnNames, USBDeviceTable.ColumnDisplayNames, _deviceManager.USBDeviceDataSource);
            _rsdGridView = CreateGrid(DeviceType.RemovableDrive, "grdRSD", RSDeviceTable.ColumnNames, RSDeviceTable.ColumnDisplayNames, _deviceManager.RSDeviceDataSource);

            _tpUSB = new TabPage(Resources.LABEL_USB);
            _tpUSB.Controls.Add(_usbGridView);
            _tpRSD = new TabPage(Resources.LABEL_RSD);
            _tpRSD.Controls.Add(_rsdGridView);
            _tabViews = new TabControl();
            _tabViews.Name = "tabViews";
            _tabViews.Dock = DockStyle.Fill;
            _tabViews.TabPages.Add(_tpUSB);
            _tabViews.TabPages.Add(_tpRSD);
            _tabViews.SelectedIndexChanged += delegate { UpdateViewMenu(); };

            _menu = new MenuStrip();
            _menu.Name = "menuMain";
            _mnuFile = new ToolStripMenuItem("&File");
            _sepRecent = new ToolStripSeparator();
            _sepExit = new ToolStripSeparator();
            _mnuFile.DropDownItems.AddRange(new ToolStripItem[] {
                MenuItem("&New", Keys.Control | Keys.N, delegate { NewDocument(); }),
                MenuItem("&Open...", Keys.Control | Keys.O, delegate { OnOpen(); }, Resources.Open),
                MenuItem("&Save", Keys.Control | Keys.S, delegate { SaveFile(); }, Resources.Save),
                MenuItem("Save &As...", Keys.None, delegate { SaveFileAs(); }),
                _sepRecent,
                _sepExit,
                MenuItem("E&xit", Keys.None, delegate { Close(); })
            });

            ToolStripMenuItem mnuClear = new ToolStripMenuItem("C&lear");
            mnuClear.DropDownItems.AddRange(new ToolStripItem[] {
                MenuItem("&Cells", Keys.None, delegate { ClearCells(ClearCellEvent.Cells); }),
                MenuItem("C&omments", Keys.None, delegate { ClearCells(ClearCellEvent.Comments); }),
                MenuItem("&All Comments", Keys.None, delegate { ClearCells(ClearCellEvent.AllComments); })
            });
            ToolStripMenuItem mnuEdit = new ToolStripMenuItem("&Edit");
            mnuEdit.DropDownItems.AddRange(new ToolStripItem[] {
                MenuItem("&Find...", Keys.Control | Keys.F, delegate { ShowFind(FindEvent.Find); }),
                MenuItem("Find &Next", Keys.F3, delegate { FindNext(); }),
                MenuItem("&Replace...", Keys.Control | Keys.H, delegate { ShowFind(FindEvent.Replace); }),
                new ToolStripSeparator(),
                mnuClear
            });

            _mnuViewUSB = MenuItem(Resources.LABEL_USB, Keys.None, delegate { ShowView(DeviceType.USBDevice); }, Resources.USBDevice16x16);
            _mnuViewRSD = MenuItem(Resources.LABEL_RSD, Keys.None, delegate { ShowView(DeviceType.RemovableDrive); }, Resources.RSDevice16x16);
            ToolStripMenuItem mnuView = new ToolStripMenuItem("&View");
            mnuView.DropDownItems.AddRange(new ToolStripItem[] { _mnuViewUSB, _mnuViewRSD });

            ToolStripMenuItem mnuData = new ToolStripMenuItem("&Data");
            mnuData.DropDownItems.AddRange(new ToolStripItem[] {
                MenuItem("&Scan Devices", Keys.F5, delegate { Scan(); }),
                MenuItem("&Merge...", Keys.Control | Keys.M, delegate { ShowMerge(); }),
                new ToolStripSeparator(),
                MenuItem("S&ort...", Keys.None, delegate { ShowSort(); }),
                MenuItem("&Filter...", Keys.None, delegate { ShowFilter(); }),
                MenuItem("&Remove Filter", Keys.None, delegate { RemoveFilter(); })
            });

            ToolStripMenuItem mnuTools = new ToolStripMenuItem("&Tools");
            mnuTools.DropDownItems.Add(MenuItem("&Options...", Keys.None, delegate { ShowOptions(); }));

            ToolStripMenuItem mnuHelp = new ToolStripMenuItem("&Help");
            mnuHelp.DropDownItems.Add(MenuItem("&About...", Keys.None, delegate { OnAbout(); }));

            _menu.Items.AddRange(new ToolStripItem[] { _mnuFile, mnuEdit, mnuView, mnuData, mnuTools, mnuHelp });

            StatusStrip status = new StatusStrip();
            _lblStatus = new ToolStripStatusLabel(Resources.STATUS_READY);
            status.Items.Add(_lblStatus);

            Controls.Add(_tabViews);
            Controls.Add(status);
            Controls.Add(_menu);
            MainMenuStrip = _menu;
            ResumeLayout(true);
        }

        private DeviceDataGridView CreateGrid(DeviceType type, string name, string[] columnNames, string[] displayNames, DataView view)
        {
            DeviceDataGridView grid = new DeviceDataGridView();
            grid.Name = name;
            grid.DeviceType = type;
            // DeviceDataSet.WriteDeviceXml reads the type of a selected cell's grid from Tag.
            grid.Tag = type;
            grid.Dock = DockStyle.Fill;
            grid.AllowUserToAddRows = false;
            grid.AddColumns(columnNames, displayNames);
            grid.DataSource = view;
            return grid;
        }

        private static ToolStripMenuItem MenuItem(string text, Keys keys, EventHandler click, Image image = null)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text, image, click);
            item.ShortcutKeys = keys;
            return item;
        }

        private void OnOpen()
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = REPORT_FILTER;
                dlg.DefaultExt = "xml";
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    OpenFile(dlg.FileName);
                }
            }
        }

        private void OnAbout()
        {
            using (AboutDlg dlg = new AboutDlg())
            {
                dlg.ShowDialog(this);
            }
        }

        private void mnuRecentFile_Click(object sender, EventArgs e)
        {
            OpenFile((string)((ToolStripItem)sender).Tag);
        }

        #endregion
    }
}
