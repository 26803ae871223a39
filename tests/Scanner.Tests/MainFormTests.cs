/*
 * Drives MainForm end to end against the shared DeviceManager that TestSetup provides. Each test
 * opens a form, usually loads a fresh copy of a sample report from a per-test temporary directory,
 * and checks the USB and removable-drive grids, saved XML, sort, filter, find, clearing, recent
 * files and window bounds. TestSetup initializes the manager once per process under a lock. The
 * test class constructor resets the Settings.Default options the tests depend on, and Dispose
 * disposes every opened form, clears the manager's data and deletes the temporary directory.
 * Environment variables the form reads steer the scan source (SCANNER_DEVICES) and Save As
 * (SCANNER_SAVEAS).
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml.Linq;
using BRINELIX.Tools.Scanner;
using Xunit;

namespace Scanner.Tests
{
    /// <summary>
    /// Sets up what Program.Main sets up once per process: the one DeviceManager, initialized.
    /// Every test class that needs the device tables calls Init().
    /// </summary>
    internal static class TestSetup
    {
        private static readonly object Lock = new object();

        /// <summary>
        /// Null until Init runs; after that it is the one instance every MainForm in this class is
        /// built on.
        /// </summary>
        private static DeviceManager _deviceManager;

        public static DeviceManager DeviceManager
        {
            // Reading the property runs Init first, so callers get the shared instance without
            // calling Init themselves.
            get { Init(); return _deviceManager; }
        }

        public static void Init()
        {
            lock (Lock)
            {
                if (_deviceManager == null)
                {
                    // The lookup lists are static: Initialize fills them once per process.
                    var manager = new DeviceManager();
                    // A non-empty USBClassCodes means another DeviceManager already filled the
                    // static lists in this process, so only this instance's DataSet is initialized
                    // instead of repeating the full Initialize.
                    if (DeviceManager.USBClassCodes.Count == 0)
                        manager.Initialize();
                    else
                        manager.DataSet.Initialize();
                    _deviceManager = manager;
                }
            }
        }
    }

    /// <summary>
    /// xUnit creates a new instance for each test, so every test gets its own directory and form
    /// list while sharing the static manager.
    /// </summary>
    public class MainFormTests : IDisposable
    {
        /// <summary>
        /// Built from this source file's directory, so the sample is read from the Data folder
        /// beside the test sources rather than from the build output.
        /// </summary>
        private static readonly string SampleReport = Path.Combine(SourceDirectory(), "Data", "sample-report.xml");

        /// <summary>
        /// A fresh Guid in "N" format (hex digits, no dashes) gives each test instance its own
        /// temporary directory.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "mainform-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Every form opened by a test is kept here so Dispose can release it even when an assert
        /// fails partway.
        /// </summary>
        private readonly List<Form> _forms = new List<Form>();

        public MainFormTests()
        {
            TestSetup.Init();
            Directory.CreateDirectory(_dir);
            // Settings.Default is shared by the whole process, and several tests change these
            // options, so each test starts from the same values.
            var s = Settings.Default;
            // An empty workspace at startup keeps Open from loading a file; only the startup test
            // switches this to OpenFile.
            s.Options_Gen_AtStartup = OptionAtStartup.EmptyWorkspace;
            s.Options_Gen_StartView = DeviceType.USBDevice;
            s.Options_Gen_RecentFileValue = 4;
            s.Options_Gen_EditReadOnly = false;
            s.Options_Find_DisplayWarning = false;
            s.Options_Find_DisplayInfo = false;
            s.Options_Find_Hide = false;
            // Clearing the recent-file list makes the order asserts in the recent-file tests start
            // from nothing.
            s.MainForm_MRU.Clear();
        }

        public void Dispose()
        {
            foreach (var form in _forms)
            {
                form.Dispose();
            }

            // Clearing the shared tables keeps rows from this test out of the next test's grids.
            TestSetup.DeviceManager.Clear();
            // The recursive delete also removes every copy and saved file the test wrote.
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// The compiler fills file with the calling source file's path, so calling with no argument
        /// yields this file's folder.
        /// </summary>
        private static string SourceDirectory([CallerFilePath] string file = null)
        {
            return Path.GetDirectoryName(file);
        }

        private MainForm Open()
        {
            // The form works on the shared manager, so edits made through it show up in the tables
            // the tests read via TestSetup, and the reverse.
            var form = new MainForm(TestSetup.DeviceManager);
            _forms.Add(form);
            form.Show();
            Application.DoEvents();
            return form;
        }

        private MainForm OpenSample()
        {
            var form = Open();
            // Tests open a copy so saves never touch the sample itself. Asserting the return value
            // stops the test early if loading fails.
            Assert.True(form.OpenFile(Copy("sample.xml")));
            return form;
        }

        private string Copy(string name)
        {
            var path = Path.Combine(_dir, name);
            // Overwriting lets the same name be copied again without an error.
            File.Copy(SampleReport, path, true);
            return path;
        }

        private static DataGridViewColumn Column(DataGridView grid, string name)
        {
            // Columns are matched by DataPropertyName, not header text. First throws if no column
            // matches.
            return grid.Columns.Cast<DataGridViewColumn>().First(c => c.DataPropertyName == name);
        }

        private static List<string> Values(DataGridView grid, string column)
        {
            var col = Column(grid, column);
            // Convert.ToString turns null and DBNull cell values into an empty string, which is
            // why cleared comments compare equal to "".
            return grid.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells[col.Index].Value)).ToList();
        }

        private static List<XElement> Reports(string path)
        {
            // Only direct children of the root with the local name ESMReport are counted, whatever
            // their namespace; each saved device row is one such element.
            return XDocument.Load(path).Root.Elements().Where(e => e.Name.LocalName == "ESMReport").ToList();
        }

        private static DataGridView Grid(MainForm form, DeviceType type)
        {
            // ActiveGridView returns whichever grid is shown, so the view is switched first.
            form.ShowView(type);
            return form.ActiveGridView;
        }

        [Fact]
        public void WindowShowsBothGridsAndScanFillsThem()
        {
            var form = Open();
            var usb = Grid(form, DeviceType.USBDevice);
            var rsd = Grid(form, DeviceType.RemovableDrive);
            Assert.Equal(USBDeviceTable.ColumnNames, usb.Columns.Cast<DataGridViewColumn>().Select(c => c.DataPropertyName));
            Assert.Equal(RSDeviceTable.ColumnNames, rsd.Columns.Cast<DataGridViewColumn>().Select(c => c.DataPropertyName));
            Assert.Equal(DeviceType.USBDevice, (DeviceType)usb.Tag);
            Assert.Equal(DeviceType.RemovableDrive, (DeviceType)rsd.Tag);

            // The scan reads devices from the stub file this variable names, resolved relative to
            // the test sources.
            Environment.SetEnvironmentVariable("SCANNER_DEVICES", Path.Combine(SourceDirectory(), "..", "..", "stubs", "devices.xml"));
            int added = form.Scan();

            Assert.True(added > 0);
            Assert.True(usb.RowCount > 0);
            Assert.True(rsd.RowCount > 0);
            // Every device the scan adds lands in exactly one of the two grids.
            Assert.Equal(added, usb.RowCount + rsd.RowCount);
            Assert.True(form.Modified);
        }

        [Fact]
        public void StartViewAllShowsUsbDevices()
        {
            // With All as the start view, the form is expected to open on the USB grid.
            Settings.Default.Options_Gen_StartView = DeviceType.All;
            var form = Open();
            Assert.Equal(DeviceType.USBDevice, form.ActiveGridView.DeviceType);
        }

        [Fact]
        public void EditSavedAsUsbOnlyReopensWithOnlyUsbDevicesAndTheEdit()
        {
            var form = OpenSample();
            var usb = Grid(form, DeviceType.USBDevice);
            // The sample holds two USB devices and one removable drive, three reports in all.
            Assert.Equal(2, usb.RowCount);
            Assert.Equal(1, Grid(form, DeviceType.RemovableDrive).RowCount);
            Assert.False(form.Modified);

            ((USBDeviceRow)TestSetup.DeviceManager.USBDeviceTable.Rows[1]).Access = USBAccess.Block;
            // Changing the data row directly, outside the grid, still marks the document modified.
            Assert.True(form.Modified);
            var all = Path.Combine(_dir, "all.xml");
            var usbOnly = Path.Combine(_dir, "usb.xml");
            // SCANNER_SAVEAS carries the target path and the device type to save, separated by
            // '|'. It is cleared in finally so later Save As calls are unaffected.
            Environment.SetEnvironmentVariable("SCANNER_SAVEAS", usbOnly + "|USBDevice");
            try
            {
                Assert.True(form.SaveFileAs());
            }
            finally
            {
                Environment.SetEnvironmentVariable("SCANNER_SAVEAS", null);
            }

            // Saving only the USB part leaves the document modified. The full save to all.xml then
            // clears the flag and writes all three devices.
            Assert.True(form.Modified);
            Assert.True(form.SaveFile(all, SaveData.All));
            Assert.False(form.Modified);
            Assert.Equal(3, Reports(all).Count);

            // Reopening the USB-only file must bring back both USB rows, no removable drives and
            // the Block access set above.
            Assert.True(form.OpenFile(usbOnly));

            Assert.Equal(2, Grid(form, DeviceType.USBDevice).RowCount);
            Assert.Equal(0, Grid(form, DeviceType.RemovableDrive).RowCount);
            Assert.Equal(USBAccess.Block, ((USBDeviceRow)TestSetup.DeviceManager.USBDeviceTable.Rows[1]).Access);
        }

        /// <summary>
        /// Opens the cell's list, picks the entry with the given text as the user does, and moves
        /// on (commit) or presses Escape (cancel).
        /// </summary>
        private static void ChooseFromList(DataGridView grid, string column, string text, bool commit = true)
        {
            grid.CurrentCell = grid.Rows[0].Cells[Column(grid, column).Index];
            Assert.True(grid.BeginEdit(false));
            var combo = (ComboBox)grid.EditingControl;
            // The drop-down list must be at least as wide as the cell so entries are not cut off.
            Assert.True(combo.DropDownWidth >= combo.Width, column + " list is narrower than its cell");
            // FindStringExact returns -1 when no entry has exactly this text, which the next
            // assert reports by name.
            combo.SelectedIndex = combo.FindStringExact(text);
            Assert.True(combo.SelectedIndex >= 0, text + " is not in the " + column + " list");
            // EndEdit commits the choice to the data row, while CancelEdit leaves the value
            // committed before.
            if (commit)
                Assert.True(grid.EndEdit());
            else
                grid.CancelEdit();
        }

        [Fact]
        public void EntriesChosenFromComboListsAreStoredShownSavedAndReopened()
        {
            var form = OpenSample();
            var usb = Grid(form, DeviceType.USBDevice);
            ChooseFromList(usb, "access", "Block");
            ChooseFromList(usb, "idVendor", "05AC - Apple, Inc.");
            // Cancelling this choice leaves the Block chosen first, as the asserts below expect.
            ChooseFromList(usb, "access", "Always Allow", false);

            var row = (USBDeviceRow)TestSetup.DeviceManager.USBDeviceTable.Rows[0];
            Assert.Equal(USBAccess.Block, row.Access);
            // The vendor entry is stored as the number 0x05AC and shown as the list entry's text.
            Assert.Equal(0x05ACu, row.VendorID);
            Assert.Equal("Block", usb.Rows[0].Cells[Column(usb, "access").Index].FormattedValue);
            var path = Path.Combine(_dir, "edited.xml");
            Assert.True(form.SaveFile(path, SaveData.All));
            // NewDocument empties the tables, so the values checked after reopening can only come
            // from the saved file.
            Assert.True(form.NewDocument());

            Assert.True(form.OpenFile(path));

            row = (USBDeviceRow)TestSetup.DeviceManager.USBDeviceTable.Rows[0];
            Assert.Equal(USBAccess.Block, row.Access);
            Assert.Equal(0x05ACu, row.VendorID);
            Assert.Equal("Block", usb.Rows[0].Cells[Column(usb, "access").Index].FormattedValue);
            Assert.Equal("05AC - Apple, Inc.", usb.Rows[0].Cells[Column(usb, "idVendor").Index].FormattedValue);
        }

        [Fact]
        public void SaveSelectionWritesOnlyTheShownGridsSelectedRowsAndColumns()
        {
            var form = OpenSample();
            var rsd = Grid(form, DeviceType.RemovableDrive);
            // A cell is selected in the removable-drive grid first; it must not be saved because
            // that grid is not shown at save time.
            rsd.Rows[0].Cells[Column(rsd, "description").Index].Selected = true;
            var usb = Grid(form, DeviceType.USBDevice);
            usb.ClearSelection();
            // Two cells of USB row 1 make one report holding only those two columns, so unselected
            // columns such as comment and idVendor are absent.
            usb.Rows[1].Cells[Column(usb, "serialNumber").Index].Selected = true;
            usb.Rows[1].Cells[Column(usb, "friendlyName").Index].Selected = true;
            var path = Path.Combine(_dir, "selection.xml");

            Assert.True(form.SaveFile(path, SaveData.Selection));

            var report = Assert.Single(Reports(path));
            Assert.Equal("USB Mass Storage Device", (string)report.Attribute("friendlyName"));
            Assert.Equal("4C530001230517112345", (string)report.Attribute("serialNumber"));
            Assert.Null(report.Attribute("comment"));
            Assert.Null(report.Attribute("idVendor"));
        }

        [Fact]
        public void SaveSelectionOfASortedGridWritesTheShownRow()
        {
            var form = OpenSample();
            var usb = Grid(form, DeviceType.USBDevice);
            var sort = new SortItem("test");
            // Sort criteria name the column by its header text, not by its data name.
            sort.Criteria.Add(new SortCriteria(Column(usb, "friendlyName").HeaderText, SortDirection.Descending));
            form.ApplySort(sort);
            usb.ClearSelection();
            // After the descending sort, row 0 of the grid is a different device from the table's
            // first row; the saved report must be the one shown.
            usb.Rows[0].Cells[Column(usb, "friendlyName").Index].Selected = true;
            var path = Path.Combine(_dir, "sorted-selection.xml");

            Assert.True(form.SaveFile(path, SaveData.Selection));

            Assert.Equal("USB Mass Storage Device", (string)Assert.Single(Reports(path)).Attribute("friendlyName"));
        }

        [Fact]
        public void SortOrdersTheGridByHeaderTextColumn()
        {
            var form = OpenSample();
            var usb = Grid(form, DeviceType.USBDevice);
            var sort = new SortItem("test");
            sort.Criteria.Add(new SortCriteria(Column(usb, "friendlyName").HeaderText, SortDirection.Descending));

            form.ApplySort(sort);

            // Descending order by friendlyName puts "USB Mass Storage Device" above "USB Input
            // Device".
            Assert.Equal(new[] { "USB Mass Storage Device", "USB Input Device" }, Values(usb, "friendlyName"));
        }

        [Fact]
        public void FilterKeepsMatchingRowsUntilRemoved()
        {
            var form = OpenSample();
            var usb = Grid(form, DeviceType.USBDevice);
            var filter = new FilterItem("test");
            // Keeps only USB rows whose comment contains "HID"; in the sample that is a single
            // row.
            filter.Criteria.Add(new FilterCriteria { Column = "comment", Operator = FilterOperator.Contains, Value = "HID" });

            form.ApplyFilter(filter);
            Assert.Equal(new[] { "PC-042\\jdoe - HID" }, Values(usb, "comment"));

            form.RemoveFilter();
            // Removing the filter brings back both sample rows.
            Assert.Equal(2, usb.RowCount);
        }

        [Fact]
        public void FindNextMovesToMatchesInTheChosenColumnAndWraps()
        {
            var form = OpenSample();
            var usb = Grid(form, DeviceType.USBDevice);
            var comment = Column(usb, "comment");
            usb.CurrentCell = usb.Rows[0].Cells[0];
            var info = form.SearchInfo;
            info.SearchString = "jdoe";
            // The search column is given as DisplayIndex, while CurrentCellAddress reports Index,
            // so each value is passed where it is used.
            info.SearchColumnIndex = comment.DisplayIndex;
            info.FindEvent = FindEvent.Find;
            info.WrapSearch = true;
            info.NewSearch = true;

            // Starting from cell (0, 0), the first match is the comment cell of row 0, so the
            // current row itself is searched.
            form.Search();
            Assert.Equal(new Point(comment.Index, 0), usb.CurrentCellAddress);
            form.FindNext();
            Assert.Equal(new Point(comment.Index, 1), usb.CurrentCellAddress);
            // With wrapping on, the search moves from row 1, the last match, back to row 0.
            form.FindNext();
            Assert.Equal(new Point(comment.Index, 0), usb.CurrentCellAddress);

            info.WrapSearch = false;
            // Without wrapping, the first FindNext moves from row 0 to row 1 and the second finds
            // nothing further, so the current cell stays on row 1.
            form.FindNext();
            form.FindNext();
            Assert.Equal(new Point(comment.Index, 1), usb.CurrentCellAddress);
        }

        [Fact]
        public void FindAllCollectsMatchesOfWholeCellsWithCase()
        {
            var form = OpenSample();
            var info = form.SearchInfo;
            info.SearchString = "USB Input Device";
            // LOOKIN_ALL_COLUMNS searches every column of the grid instead of a single one.
            info.SearchColumnIndex = SearchInfo.LOOKIN_ALL_COLUMNS;
            info.FindEvent = FindEvent.Find;
            info.SearchAll = true;
            // MatchContents requires the whole cell to equal the search string; only the
            // friendlyName cell does.
            info.MatchContents = true;

            form.Search();
            Assert.Single(info.MatchCells);
            Assert.Equal("friendlyName", info.MatchCells[0].OwningColumn.DataPropertyName);

            info.SearchString = "usb input";
            info.MatchContents = false;
            // A lower-case fragment with partial matching but MatchCase on finds nothing, because
            // the cell text is capitalized.
            info.MatchCase = true;
            form.Search();
            Assert.Empty(info.MatchCells);
        }

        [Fact]
        public void FindOpensTheModelessDialogOnce()
        {
            var form = Open();
            form.NewDocument();
            form.ShowFind(FindEvent.Find);
            // The find dialog is opened modeless and owned by the main form, which is how it is
            // found here.
            var dialog = form.OwnedForms.OfType<FindDlg>().Single();
            Assert.True(dialog.Visible);
            // A second ShowFind reuses the open dialog instead of creating another.
            form.ShowFind(FindEvent.Find);
            Assert.Same(dialog, form.OwnedForms.OfType<FindDlg>().Single());
        }

        [Fact]
        public void ClearCommentsEmptiesOnlyTheSelectedRowsCommentColumn()
        {
            var form = OpenSample();
            var usb = Grid(form, DeviceType.USBDevice);
            // The names are captured first to show that clearing comments leaves other columns
            // untouched.
            var names = Values(usb, "friendlyName");
            usb.ClearSelection();
            usb.Rows[1].Cells[Column(usb, "friendlyName").Index].Selected = true;

            // Only the friendlyName cell of row 1 is selected, yet its comment is cleared, so the
            // clear acts on selected rows rather than selected cells.
            form.ClearCells(ClearCellEvent.Comments);

            Assert.Equal(new[] { "PC-042\\jdoe - HID", "" }, Values(usb, "comment"));
            Assert.Equal(names, Values(usb, "friendlyName"));

            // AllComments ignores the selection and clears the comment column in both grids.
            form.ClearCells(ClearCellEvent.AllComments);
            Assert.Equal(new[] { "", "" }, Values(usb, "comment"));
            Assert.Equal(new[] { "" }, Values(Grid(form, DeviceType.RemovableDrive), "comment"));
            Assert.True(form.Modified);
        }

        [Fact]
        public void RecentFilesHoldOpenedFilesNewestFirstUpToTheCount()
        {
            // With a limit of 2, opening three files keeps only the two newest.
            Settings.Default.Options_Gen_RecentFileValue = 2;
            var form = Open();
            string a = Copy("a.xml"), b = Copy("b.xml"), c = Copy("c.xml");

            form.OpenFile(a);
            form.OpenFile(b);
            form.OpenFile(c);
            // The newest file comes first, and a, the oldest, falls off.
            Assert.Equal(new[] { c, b }, Settings.Default.MainForm_MRU);
            // Reopening b moves it to the front without adding a second entry.
            form.OpenFile(b);
            Assert.Equal(new[] { b, c }, Settings.Default.MainForm_MRU);

            // The first top-level menu holds the recent-file items, whose Tag is the file path;
            // OfType<string> skips items without a path.
            var file = form.MainMenuStrip.Items.Cast<ToolStripMenuItem>().First();
            Assert.Equal(new[] { b, c }, file.DropDownItems.Cast<ToolStripItem>().Select(i => i.Tag).OfType<string>());
        }

        [Fact]
        public void StartupOpenFileOpensTheLastRecentFile()
        {
            var path = Copy("last.xml");
            Settings.Default.MainForm_MRU.Add(path);
            // With OpenFile at startup, showing the form loads the last recent file, so the grid
            // holds the sample's two USB rows and the title names the file.
            Settings.Default.Options_Gen_AtStartup = OptionAtStartup.OpenFile;

            var form = Open();

            Assert.Equal(2, Grid(form, DeviceType.USBDevice).RowCount);
            Assert.Contains("last.xml", form.Text);
        }

        [Fact]
        public void WindowBoundsAreSavedAtCloseAndRestored()
        {
            var form = Open();
            form.Bounds = new Rectangle(40, 30, 700, 500);
            // Closing the form stores its bounds in settings, which the next form restores.
            form.Close();

            var again = Open();
            Assert.Equal(new Rectangle(40, 30, 700, 500), again.Bounds);

            again.Close();
            Settings.Default.MainForm_Size = Size.Empty;
            // An empty size and a far off-screen location must not be restored as is: the fallback
            // keeps at least the minimum width and stays on the primary screen.
            Settings.Default.MainForm_Location = new Point(-30000, -30000);
            var fallback = Open();
            Assert.True(fallback.Width >= fallback.MinimumSize.Width);
            Assert.True(Screen.PrimaryScreen.WorkingArea.IntersectsWith(fallback.Bounds));
        }

        [Fact]
        public void GridChangeEventsDetachAndRefreshTheGrids()
        {
            var form = OpenSample();
            // Turning grid change events off detaches the DataSource, and a row deleted meanwhile
            // does not mark the document modified.
            form.EnableGridChangeEvents(false);
            Assert.Null(form.ActiveGridView.DataSource);
            TestSetup.DeviceManager.USBDeviceTable.Rows[0].Delete();
            Assert.False(form.Modified);

            // Turning them back on with the refresh argument rebinds the grid, so it shows one
            // remaining row and the document is marked modified.
            form.EnableGridChangeEvents(true, true);

            Assert.Equal(1, form.ActiveGridView.RowCount);
            Assert.True(form.Modified);
        }
    }
}
