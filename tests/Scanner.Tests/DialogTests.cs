/*
 * Drives the program's dialogs in-process through their controls and asserts on their layout,
 * their settings and their effect on the main form's grid and device tables. Each test builds
 * forms with Show, which records them for Dispose and pumps the message loop so load and layout
 * handlers run before any assertion. The constructor resets the shared Settings.Default options
 * the tests depend on and makes a temporary folder per test; Dispose deletes that folder and
 * clears the shared TestSetup.DeviceManager. Merge tests write small reports with Report and
 * NewDevice, and WaitFor pumps messages until the merge dialog enables OK again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using BRINELIX.Tools.Scanner;
using Xunit;

namespace Scanner.Tests
{
    /// <summary>
    /// The dialogs with their layouts: About, Options, Sort, Merge and the Find option it reads.
    /// Dialogs are shown modeless and driven through their controls; private members are reached
    /// by reflection, as the dialogs keep them private.
    /// </summary>
    public class DialogTests : IDisposable
    {
        /// <summary>
        /// Instance members only: it finds the private constructors of MergeDlg and FindDlg, the
        /// _modified field and the methods Call invokes, but never a static member.
        /// </summary>
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        /// <summary>
        /// Built from the source file's folder, not the output folder, so the sample is read from
        /// beside this file wherever the tests run.
        /// </summary>
        private static readonly string SampleReport = Path.Combine(SourceDirectory(), "Data", "sample-report.xml");

        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own folder; "N" gives
        /// the GUID as 32 hex digits without hyphens.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "dialogs-" + Guid.NewGuid().ToString("N"));

        private readonly List<Form> _forms = new List<Form>();

        /// <summary>
        /// Runs before every test, because of the instance-per-test rule above.
        /// </summary>
        public DialogTests()
        {
            TestSetup.Init();
            Directory.CreateDirectory(_dir);
            // Work posted through SynchronizationContext.Current then lands in this thread's
            // message queue and runs while Application.DoEvents pumps in Show, Click and WaitFor.
            if (!(SynchronizationContext.Current is WindowsFormsSynchronizationContext))
            {
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            }

            // Settings.Default is shared by all tests, so the options a test depends on are set
            // here to fixed values to make the outcome independent of test order.
            Settings s = Settings.Default;
            s.Options_Gen_AtStartup = OptionAtStartup.EmptyWorkspace;
            s.Options_Gen_StartView = DeviceType.USBDevice;
            s.Options_Gen_RecentFileValue = 4;
            s.Options_Find_Hide = false;
            s.Options_Find_DisplayWarning = false;
            s.Options_Find_DisplayInfo = false;
            // Every merge invalid flag is cleared, including the one
            // OptionsKeepAGeneralOptionAndADeviceDefault sets.
            for (int i = 0; i < s.Options_Merge_Invalid.Count; i++)
            {
                s.Options_Merge_Invalid[i] = false;
            }
        }

        /// <summary>
        /// Disposes every form Show or the layout test recorded, including dialogs that were never
        /// shown.
        /// </summary>
        public void Dispose()
        {
            foreach (Form form in _forms)
            {
                form.Dispose();
            }

            // Every MainForm the tests build is given this one shared manager, so it is cleared
            // before the next test opens the sample again.
            TestSetup.DeviceManager.Clear();
            // Recursive, so the reports written by Report and the file written by SaveFile go with
            // the folder.
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// The compiler fills file with the path of this source file at the call site, since no
        /// argument is passed.
        /// </summary>
        private static string SourceDirectory([CallerFilePath] string file = null)
        {
            return Path.GetDirectoryName(file);
        }

        /// <summary>
        /// Shows the form modeless and pumps pending messages once, so its Load and layout handlers
        /// have run when the form is returned.
        /// </summary>
        private T Show<T>(T form) where T : Form
        {
            _forms.Add(form);
            form.Show();
            Application.DoEvents();
            return form;
        }

        private MainForm OpenSample()
        {
            MainForm form = Show(new MainForm(TestSetup.DeviceManager));
            // OpenFile must return true, so a failure to load the sample stops the test here
            // rather than in a later assertion.
            Assert.True(form.OpenFile(SampleReport));
            return form;
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches all descendants; Single throws when the name is missing or used twice, so a
            // layout change fails at the lookup.
            return (T)parent.Controls.Find(name, true).Single();
        }

        private static void Click(Control parent, string toolStrip, string button)
        {
            // The click handler may post further messages, so they are pumped before the caller
            // asserts.
            Find<ToolStrip>(parent, toolStrip).Items[button].PerformClick();
            Application.DoEvents();
        }

        private static object Call(object target, string method, params object[] args)
        {
            // GetMethod gives null for a missing name, which throws at Invoke, and throws
            // AmbiguousMatchException if the name is overloaded.
            return target.GetType().GetMethod(method, Private).Invoke(target, args);
        }

        private static void WaitFor(Func<bool> done)
        {
            // Polls every 10 ms for at most 30 seconds; the final assertion fails the test on
            // timeout instead of letting it hang.
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }

            Assert.True(done());
        }

        /// <summary>
        /// A report of copies of the sample's first USB device, each changed by one edit.
        /// </summary>
        private string Report(string name, params Action<XElement>[] edits)
        {
            // Example: Report("a.xml", commentEdit, NewDevice("1")) gives a report with two
            // devices, the sample's first device with a new comment and the same device with
            // idProduct 1 and osDeviceID USB\NEW\1.
            XDocument doc = XDocument.Load(SampleReport);
            XElement first = doc.Root.Elements().First();
            // All sample devices are removed, so the report holds only the edited copies, one per
            // edit.
            doc.Root.Elements().Remove();
            foreach (Action<XElement> edit in edits)
            {
                // The copy constructor makes a deep copy, so an edit never changes the template or
                // another copy.
                XElement device = new XElement(first);
                edit(device);
                doc.Root.Add(device);
            }

            string path = Path.Combine(_dir, name);
            doc.Save(path);
            return path;
        }

        private static Action<XElement> NewDevice(string idProduct)
        {
            // A new idProduct and osDeviceID make the copy a different device, so merging adds it
            // as a new row.
            return e =>
            {
                e.SetAttributeValue("idProduct", idProduct);
                e.SetAttributeValue("osDeviceID", "USB\\NEW\\" + idProduct);
            };
        }

        [Fact]
        public void EachDialogLoadsItsLayout()
        {
            AboutDlg about = Show(new AboutDlg());
            // The label must show the assembly version exactly as Version.ToString gives it.
            Assert.Equal(typeof(AboutDlg).Assembly.GetName().Version.ToString(), Find<Label>(about, "versionValue").Text);
            Assert.Equal("OK", Find<Button>(about, "btnOK").Text);

            MainForm main = Show(new MainForm(TestSetup.DeviceManager));
            Type message = typeof(MergeDlg).Assembly.GetType("BRINELIX.Tools.Scanner.DALTALIXMessageDlg");
            // MergeDlg and FindDlg are created through their non-public constructors with the main
            // form as owner argument; the message dialog type is looked up by name and built with
            // its parameterless constructor.
            Form[] dialogs =
            {
                new OptionsDlg(), new SortDlg(DocumentEvent.New, main.ActiveGridView.Columns), new WizardDialog(),
                (Form)Activator.CreateInstance(message),
                (Form)Activator.CreateInstance(typeof(MergeDlg), Private, null, new object[] { main }, null),
                (Form)Activator.CreateInstance(typeof(FindDlg), Private, null, new object[] { main, DeviceType.USBDevice }, null),
            };
            foreach (Form dialog in dialogs)
            {
                // Recorded before the assertions so Dispose still frees the dialog when one of
                // them fails.
                _forms.Add(dialog);
                Assert.True(dialog.ClientSize.Width >= 300, dialog.Name);
                // Some dialogs close through btnCancel and others through btnClose; First throws
                // if a dialog has neither.
                Control button = dialog.Controls.Find("btnCancel", true).Concat(dialog.Controls.Find("btnClose", true)).First();
                Assert.False(string.IsNullOrEmpty(button.Text), dialog.Name);
                Assert.True(button.Width > 0 && button.Height > 0, dialog.Name);
            }

            // dialogs[4] is the MergeDlg.
            Assert.Equal(4, Find<TabControl>(dialogs[4], "tabMerge").TabCount);

            // The message box shows the buttons it is given; Escape answers Cancel, or OK alone.
            Form okCancel = Show((Form)Activator.CreateInstance(message, "Text", "Caption", MessageBoxButtons.OKCancel,
                MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, (MessageBoxOptions)0, "", HelpNavigator.TableOfContents, null));
            // With OKCancel the Cancel button shows and the Yes button stays hidden.
            Assert.True(Find<Button>(okCancel, "btnCancel").Visible);
            Assert.False(Find<Button>(okCancel, "btnYes").Visible);
            Assert.Same(Find<Button>(okCancel, "btnCancel"), okCancel.CancelButton);
            // dialogs[3] is the message dialog from its parameterless constructor, which gets only
            // an OK button.
            Form ok = Show((Form)dialogs[3]);
            Assert.False(Find<Button>(ok, "btnCancel").Visible);
            Assert.Same(Find<Button>(ok, "btnOK"), ok.CancelButton);
        }

        [Fact]
        public void OptionsKeepAGeneralOptionAndADeviceDefault()
        {
            // The entry at index ColumnNames.Length follows the USB column entries and shows as
            // the last row of grdInvalid, which is checked below.
            Settings.Default.Options_Merge_Invalid[USBDeviceTable.ColumnNames.Length] = true;
            // The opposite of the current value, so the later check proves a change was saved
            // whichever value the setting had.
            bool readOnly = !Settings.Default.Options_Gen_EditReadOnly;
            OptionsDlg dlg = Show(new OptionsDlg());
            DataGridView invalid = Find<DataGridView>(dlg, "grdInvalid");
            Assert.Equal(true, invalid.Rows[invalid.RowCount - 1].Cells[1].Value);

            Find<CheckBox>(dlg, "chkReadOnly").Checked = readOnly;
            // The third tab holds grdDefault; it is selected so the grid is on a visible page and
            // can begin editing.
            Find<TabControl>(dlg, "tabOptions").SelectedIndex = 2;
            DataGridView defaults = Find<DataGridView>(dlg, "grdDefault");
            // Column 1 of row 0 holds the value of the first device default.
            defaults.CurrentCell = defaults[1, 0];
            Assert.True(defaults.BeginEdit(false));
            ComboBox combo = (ComboBox)defaults.EditingControl;
            // The DropDown style lets text that is not in the list be typed, as "Lab device" is.
            Assert.Equal(ComboBoxStyle.DropDown, combo.DropDownStyle);
            combo.Text = "Lab device";
            // Commits the typed text to the cell before the dialog closes.
            Assert.True(defaults.EndEdit());
            dlg.Close();

            // A second dialog reads the values back from the settings, so these checks show the
            // first dialog stored them.
            dlg = Show(new OptionsDlg());
            Assert.Equal(readOnly, Find<CheckBox>(dlg, "chkReadOnly").Checked);
            Assert.Equal("Lab device", Find<DataGridView>(dlg, "grdDefault")[1, 0].Value);
            invalid = Find<DataGridView>(dlg, "grdInvalid");
            Assert.Equal(true, invalid.Rows[invalid.RowCount - 1].Cells[1].Value);
            dlg.Close();

            // Settings.Load reads the stored settings, not Settings.Default, so all three values
            // must have been written when the dialog closed.
            Settings saved = Settings.Load();
            Assert.Equal(readOnly, saved.Options_Gen_EditReadOnly);
            Assert.Equal("Lab device", saved.Options_Data_Device_Defaults[0].Value);
            Assert.True(saved.Options_Merge_Invalid[USBDeviceTable.ColumnNames.Length]);
        }

        [Fact]
        public void DataTabViewButtonsShowTheRowsOfTheirDeviceType()
        {
            OptionsDlg dlg = Show(new OptionsDlg());
            DataGridView defaults = Find<DataGridView>(dlg, "grdDefault");
            // The names in column 0 of the rows the current view leaves visible.
            Func<List<string>> shown = () => defaults.Rows.Cast<DataGridViewRow>().Where(r => r.Visible)
                .Select(r => (string)r.Cells[0].Value).ToList();

            Click(dlg, "tsDataTab", "tsBtnViewRSD");
            // The RSD view shows five rows, including the fourth RSD display name, and no USB
            // vendor column.
            List<string> rsd = shown();
            Assert.Equal(5, rsd.Count);
            Assert.Contains(RSDeviceTable.ColumnDisplayNames[3], rsd);
            Assert.DoesNotContain(USBDeviceTable.ColumnDisplayNames[USBDeviceTable.COL_IDVENDOR], rsd);

            Click(dlg, "tsDataTab", "tsBtnViewUSB");
            // The USB view shows exactly the USB display names, in their order.
            Assert.Equal(USBDeviceTable.ColumnDisplayNames, shown());
            dlg.Close();
        }

        [Fact]
        public void SortLevelsSortTheGridAndCanBeCopiedAndMoved()
        {
            MainForm form = OpenSample();
            DeviceDataGridView grid = form.ActiveGridView;
            string friendlyName = grid.Columns.Cast<DataGridViewColumn>().First(c => c.DataPropertyName == "friendlyName").HeaderText;
            string serial = grid.Columns.Cast<DataGridViewColumn>().First(c => c.DataPropertyName == "serialNumber").HeaderText;
            SortDlg dlg = Show(new SortDlg(DocumentEvent.New, grid.Columns));
            DataGridView levels = Find<DataGridView>(dlg, "grdSort");
            // With no current cell and the grid editing on enter, no editor is open while values
            // are written straight into the cells.
            levels.CurrentCell = null;

            // Builds serial ascending, then friendly name descending, then copies the selected
            // second level as a third one.
            levels[0, 0].Value = serial;
            Click(dlg, "tsSort", "tsBtnAddLevel");
            levels[0, 1].Value = friendlyName;
            levels[1, 1].Value = SortDirection.Descending;
            levels.ClearSelection();
            levels.Rows[1].Selected = true;
            Click(dlg, "tsSort", "tsBtnCopyLevel");
            Assert.Equal(friendlyName, levels[0, 2].Value);
            Assert.Equal(SortDirection.Descending, levels[1, 2].Value);

            levels.ClearSelection();
            levels.Rows[1].Selected = true;
            // Moving the second level up gives friendly, serial, friendly, and the selection
            // follows the moved level to row 0.
            Click(dlg, "tsSort", "tsBtnMoveUp");
            Assert.Equal(new object[] { friendlyName, serial, friendlyName }, new[] { levels[0, 0].Value, levels[0, 1].Value, levels[0, 2].Value });
            Assert.True(levels.Rows[0].Selected);

            // Down at once after Up puts the level back; no editor writes into another level.
            Click(dlg, "tsSort", "tsBtnMoveDown");
            Assert.Equal(new object[] { serial, friendlyName, friendlyName }, new[] { levels[0, 0].Value, levels[0, 1].Value, levels[0, 2].Value });
            // Back to friendly, serial, friendly, so row 1 below is the serial level.
            Click(dlg, "tsSort", "tsBtnMoveUp");

            // Leaving a cell edited to another value, and removing a level, mark the dialog
            // modified. The grid edits on enter, so making the cell current opens its editor; the
            // move left no editor behind to write into another level when the cell changes.
            FieldInfo modified = typeof(SortDlg).GetField("_modified", Private);
            // Cleared before each action so each assertion sees only the action just taken.
            modified.SetValue(dlg, false);
            levels.CurrentCell = levels[1, 1];
            ((ComboBox)levels.EditingControl).SelectedIndex = 1;
            levels.EndEdit();
            Assert.True((bool)modified.GetValue(dlg));
            modified.SetValue(dlg, false);
            levels.ClearSelection();
            levels.Rows[1].Selected = true;
            // Removing the serial level in row 1 leaves the two friendly name levels.
            Click(dlg, "tsSort", "tsBtnRemoveLevel");
            Assert.True((bool)modified.GetValue(dlg));
            Assert.Equal(new object[] { friendlyName, friendlyName }, new[] { levels[0, 0].Value, levels[0, 1].Value });
            modified.SetValue(dlg, false);
            dlg.Close();
            // The dialog's Sort carries the two remaining levels in grid order.
            Assert.Equal(new[] { friendlyName, friendlyName }, dlg.Sort.Criteria.Select(c => c.Column));
            form.ApplySort(dlg.Sort);

            // Both levels sort friendly names descending, so "USB Mass Storage Device" comes
            // before "USB Input Device", as M sorts after I.
            List<string> names = grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[grid.Columns["friendlyName"].Index].Value).ToList();
            Assert.Equal(new[] { "USB Mass Storage Device", "USB Input Device" }, names);

            // Open Sort shows the opened item's levels in place of the blank first level. The
            // open dialog is modal, so a timer picks the item in it.
            SortItem saved = new SortItem("DialogTests by name");
            // Added to the shared settings so the open list offers it, and removed again right
            // after the dialog returns.
            saved.Criteria.Add(new SortCriteria(friendlyName, SortDirection.Descending));
            Settings.Default.SortItems.Add(saved);
            SortDlg opening = Show(new SortDlg(DocumentEvent.New, grid.Columns));
            modified.SetValue(opening, false);
            // The open dialog runs its own message loop inside Click, and the timer ticks within
            // that loop; it stops itself before answering so it acts only once.
            System.Windows.Forms.Timer answer = new System.Windows.Forms.Timer { Interval = 50 };
            answer.Tick += (s, e) =>
            {
                Form list = Application.OpenForms.OfType<DataItemDlg>().FirstOrDefault();
                if (list != null)
                {
                    answer.Stop();
                    Find<ListBox>(list, "lstItems").SelectedItem = saved.Name;
                    Find<Button>(list, "btnOK").PerformClick();
                }
            };
            answer.Start();
            // Returns only after the timer has picked the item and the modal list has closed.
            Click(opening, "tsSort", "tsBtnOpenItem");
            answer.Dispose();
            Settings.Default.SortItems.Remove(saved);
            levels = Find<DataGridView>(opening, "grdSort");
            // The opened item's single level replaces the blank first level instead of being added
            // after it.
            Assert.Equal(1, levels.RowCount);
            Assert.Equal(new object[] { friendlyName, SortDirection.Descending }, new[] { levels[0, 0].Value, levels[1, 0].Value });
        }

        [Fact]
        public void MergeAddsNewDevicesAndListsDuplicateAndInvalidRows()
        {
            Settings.Default.Options_Merge_Comment = true;
            MainForm form = OpenSample();
            DeviceManager manager = form.DeviceManager;
            // a.xml holds the sample's first device with another comment, a duplicate, and a new
            // device; b.xml holds the first device with class 300, which does not fit a byte and
            // is listed as invalid.
            string a = Report("a.xml", e => e.SetAttributeValue("comment", "second desk"), NewDevice("1"));
            string b = Report("b.xml", e => e.SetAttributeValue("deviceClass", "300"));
            MergeDlg dlg = Show((MergeDlg)Activator.CreateInstance(typeof(MergeDlg), Private, null, new object[] { form }, null));
            Button ok = Find<Button>(dlg, "btnOK");
            ListView files = Find<ListView>(dlg, "lsvFiles");

            // The cast passes the array as the single argument; without it params would spread the
            // two paths over two arguments.
            Call(dlg, "PopulateFileList", (object)new[] { a, b });
            Click(dlg, "tsMergeFile", "tsBtnFileMergeAll");
            // The merge enables OK again when it has finished.
            WaitFor(() => ok.Enabled);

            // The sample's two USB rows plus the new device from a.xml give three.
            Assert.Equal(3, manager.USBDeviceTable.Rows.Count);
            Assert.Equal(MergeDlg.STATE_IMG_DUPLICATE, files.Items[0].StateImageIndex);
            Assert.Equal(MergeDlg.STATE_IMG_INVALID, files.Items[1].StateImageIndex);
            DataGridView duplicates = Find<DataGridView>(dlg, "grdUSBDuplicate");
            DataGridView invalids = Find<DataGridView>(dlg, "grdUSBInvalid");
            Assert.Equal(1, duplicates.RowCount);
            Assert.Equal(1, invalids.RowCount);
            Assert.Equal("second desk", duplicates[duplicates.Columns["comment"].Index, 0].Value);

            // Only the file added since is merged, and its own list item is marked.
            Call(dlg, "PopulateFileList", (object)new[] { Report("c.xml", NewDevice("2")) });
            Click(dlg, "tsMergeFile", "tsBtnFileMergeAll");
            WaitFor(() => ok.Enabled);
            Assert.Equal(4, manager.USBDeviceTable.Rows.Count);
            Assert.Equal(MergeDlg.STATE_IMG_DUPLICATE, files.Items[0].StateImageIndex);
            Assert.Equal(MergeDlg.STATE_IMG_SUCCESS, files.Items[2].StateImageIndex);

            TabControl tabs = Find<TabControl>(dlg, "tabMerge");
            tabs.SelectedIndex = MergeDlg.TABPAGE_DUPLICATE_INDEX;
            // Selecting the duplicate's comment cell chooses what is merged: afterwards the first
            // USB row's comment ends with the duplicate's.
            duplicates.Rows[0].Cells[duplicates.Columns["comment"].Index].Selected = true;
            Click(dlg, "tsDuplicate", "tsDupBtnMergeDevice");
            WaitFor(() => ok.Enabled);
            Assert.EndsWith("second desk", ((USBDeviceRow)manager.USBDeviceTable.Rows[0]).Comment);
            Assert.Equal(0, duplicates.RowCount);

            tabs.SelectedIndex = MergeDlg.TABPAGE_INVALID_INDEX;
            // Merging the invalid row adds it as a fifth device and empties the invalid list.
            invalids.Rows[0].Cells[invalids.Columns["comment"].Index].Selected = true;
            Click(dlg, "tsInvalid", "tsInvalidBtnMergeDevice");
            WaitFor(() => ok.Enabled);
            Assert.Equal(5, manager.USBDeviceTable.Rows.Count);
            Assert.Equal(0, invalids.RowCount);
        }

        [Fact]
        public void FindStartsWithTheCurrentCellWhenTheOptionIsSet()
        {
            // The constructor does not reset this option, so the test turns it off again at the
            // end.
            Settings.Default.Options_Find_Populate = true;
            MainForm form = OpenSample();
            DeviceDataGridView grid = form.ActiveGridView;
            // Row 1 of the friendly name column holds "USB Mass Storage Device", which the Find
            // field must show.
            grid.CurrentCell = grid[grid.Columns["friendlyName"].Index, 1];

            form.ShowFind(FindEvent.Find);
            Application.DoEvents();

            Form find = form.OwnedForms.OfType<FindDlg>().Single();
            Assert.Equal("USB Mass Storage Device", Find<ComboBox>(find, "cmbFindWhat").Text);
            // Hidden rather than closed, as the dialog is owned by the form and ShowFind reuses
            // it, as the next test shows across several calls.
            find.Hide();
            Settings.Default.Options_Find_Populate = false;
        }

        [Fact]
        public void ReplaceChangesTheCurrentMatchAndReplaceAllEveryMatchWithTheOptions()
        {
            // Replacing needs editable cells; the constructor does not reset this option.
            Settings.Default.Options_Gen_EditReadOnly = false;
            MainForm form = OpenSample();
            DeviceDataGridView grid = form.ActiveGridView;
            DataGridViewColumn friendlyName = grid.Columns["friendlyName"];
            grid.CurrentCell = grid[grid.Columns["name"].Index, 0];
            // Opened first on the Replace tab: its field and buttons show, the options do not.
            form.ShowFind(FindEvent.Replace);
            Application.DoEvents();
            Form find = form.OwnedForms.OfType<FindDlg>().Single();
            Assert.True(Find<ComboBox>(find, "cmbReplace").Visible);
            Assert.True(Find<Button>(find, "btnReplaceAll").Visible);
            Assert.False(Find<ComboBox>(find, "cmbLookIn").Visible);
            form.ShowFind(FindEvent.Find);
            Application.DoEvents();
            Assert.False(Find<ComboBox>(find, "cmbReplace").Visible);
            form.ShowFind(FindEvent.Replace);
            Application.DoEvents();

            ComboBox lookIn = Find<ComboBox>(find, "cmbLookIn");
            // Limits the search to the friendly name column.
            lookIn.SelectedIndex = lookIn.FindStringExact(friendlyName.HeaderText);
            Find<ComboBox>(find, "cmbFindWhat").Text = "usb";
            Find<ComboBox>(find, "cmbReplace").Text = "Usb";
            Button replace = Find<Button>(find, "btnReplace");
            Button replaceAll = Find<Button>(find, "btnReplaceAll");

            // The first click finds the first match, the second replaces it and moves on.
            replace.PerformClick();
            // The first click only moves to the first match, row 0, and leaves its value
            // unchanged.
            Assert.Equal("USB Input Device", grid.CurrentCell.Value);
            replace.PerformClick();
            // The second click changes "USB" in row 0 to "Usb" and moves on to the match in row 1.
            Assert.Equal(new[] { "Usb Input Device", "USB Mass Storage Device" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[friendlyName.Index].Value));
            Assert.Equal(friendlyName.Index, grid.CurrentCell.ColumnIndex);
            Assert.Equal(1, grid.CurrentCell.RowIndex);

            // With Match case, "usb" is found in neither "Usb Input Device" nor "USB Mass Storage
            // Device", so Replace All changes nothing.
            Find<CheckBox>(find, "chkMatchCase").Checked = true;
            replaceAll.PerformClick();
            Assert.Equal("USB Mass Storage Device", grid[friendlyName.Index, 1].Value);
            Find<CheckBox>(find, "chkMatchCase").Checked = false;
            // Matching whole contents without case: "usb mass storage device" equals all of "USB
            // Mass Storage Device", which becomes "Stick", while "Usb Input Device" is not a whole
            // match.
            Find<CheckBox>(find, "chkMatchContents").Checked = true;
            Find<ComboBox>(find, "cmbFindWhat").Text = "usb mass storage device";
            Find<ComboBox>(find, "cmbReplace").Text = "Stick";
            replaceAll.PerformClick();
            find.Hide();

            Assert.True(form.Modified);
            string path = Path.Combine(_dir, "replaced.xml");
            // A missing friendlyName attribute reads as null through the string cast.
            Assert.True(form.SaveFile(path, SaveData.All));
            // The removable drive, without a friendly name, is written first.
            Assert.Equal(new[] { null, "Usb Input Device", "Stick" },
                XDocument.Load(path).Root.Elements().Select(e => (string)e.Attribute("friendlyName")));
        }
    }
}
