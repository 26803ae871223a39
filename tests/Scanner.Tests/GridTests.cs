/*
 * Exercises the device grid against a live DeviceManager. Each grid test shows a form whose
 * DeviceDataGridView is bound to the manager's USB table holding one new row, drives edits through
 * the combo box editing control, and checks both the cell and the underlying USBDeviceRow. The
 * manager is created and initialized lazily under a lock and then shared by every test, so
 * ShowUsbGrid clears its data first. Other tests drive DataItemDlg through its named child
 * controls to save, open and delete sort items in Settings.Default.SortItems. The rest check
 * ComboBox selection by bare value, row selection tracking and DALTALIXBackgroundWorker.Invoke
 * returning to the starting thread.
 */
using System;
using System.Collections;
using System.Threading;
using System.Windows.Forms;
using BRINELIX.Tools.Scanner;
using Xunit;

namespace Scanner.Tests
{
    /// <summary>
    /// The device grid with its combo box cells, the saved-item dialog and the small UI helpers.
    /// </summary>
    public class GridTests
    {
        /// <summary>
        /// Guards the lazy creation in Manager so tests on different threads still end up sharing
        /// one initialized instance.
        /// </summary>
        private static readonly object Sync = new object();
        /// <summary>
        /// Null until Manager is first read; afterwards it holds the single instance every grid
        /// test reuses.
        /// </summary>
        private static DeviceManager _manager;

        /// <summary>
        /// DeviceManager.Initialize fills static lookup lists, so it runs once per process.
        /// </summary>
        private static DeviceManager Manager
        {
            get
            {
                lock (Sync)
                {
                    if (_manager == null)
                    {
                        DeviceManager manager = new DeviceManager();
                        manager.Initialize();
                        // Assigned only after Initialize returns, so if Initialize throws the
                        // field stays null and the next read tries again.
                        _manager = manager;
                    }
                    return _manager;
                }
            }
        }

        /// <summary>
        /// A shown form with a USB grid bound to the manager's USB devices, holding one device.
        /// </summary>
        private static DeviceDataGridView ShowUsbGrid(Form form)
        {
            DeviceManager manager = Manager;
            // Clear drops rows left by earlier tests, so the grid starts with exactly the one row
            // added next, and Rows[0] in every caller refers to it.
            manager.Clear();
            manager.USBDeviceTable.Rows.Add(manager.USBDeviceTable.NewUSBDeviceRow());

            DeviceDataGridView grid = new DeviceDataGridView();
            grid.DeviceType = DeviceType.USBDevice;
            grid.Dock = DockStyle.Fill;
            // Columns are added from the table's name lists before binding; the tests then look
            // combo columns up by those same names.
            grid.AddColumns(USBDeviceTable.ColumnNames, USBDeviceTable.ColumnDisplayNames);
            form.Controls.Add(grid);
            grid.DataSource = manager.USBDeviceDataSource;
            form.Show();
            // Pumping messages after Show lets layout and binding finish, so rows and cells exist
            // before the tests index into them.
            Application.DoEvents();
            return grid;
        }

        /// <summary>
        /// Makes the named cell of row 0 current, starts editing and returns the editor. The cast
        /// fails the test if that column's editor is not the DALTALIX combo editing control.
        /// </summary>
        private static ComboBox Edit(DeviceDataGridView grid, string column)
        {
            grid.CurrentCell = grid[column, 0];
            // Wrapping BeginEdit in an assert fails the test at once if the grid refuses to enter
            // edit mode.
            Assert.True(grid.BeginEdit(false));
            Application.DoEvents();
            return (DALTALIXDataGridViewComboBoxEditingControl)grid.EditingControl;
        }

        [Fact]
        public void UsbGridComboCellsOpenWithTheirLists()
        {
            using (Form form = new Form())
            {
                DeviceDataGridView grid = ShowUsbGrid(form);

                // Only DeviceType was set on the grid, so this checks that setting it also fills
                // Tag.
                Assert.Equal(DeviceType.USBDevice, grid.Tag);
                Assert.IsType<DALTALIXDataGridViewUSBDeviceRow>(grid.Rows[0]);
                Assert.NotNull(((DALTALIXDataGridViewUSBDeviceRow)grid.Rows[0]).USBDeviceRow);

                string[] combos = { "access", "usbVersion", "deviceClass", "deviceSubClass", "deviceProtocol",
                                    "idVendor", "idProduct", "bcdDevice", "osDeviceClass" };
                // Each column is opened, cancelled and ended, so the next pass starts with no
                // pending edit; the list only has to be non-empty.
                foreach (string name in combos)
                {
                    Assert.IsType<DALTALIXDataGridViewComboBoxColumn>(grid.Columns[name]);
                    Assert.Equal(name, grid.Columns[name].DataPropertyName);
                    ComboBox combo = Edit(grid, name);
                    Assert.True(combo.Items.Count > 0, name + " has no list");
                    grid.CancelEdit();
                    grid.EndEdit();
                }
                // The name column stays a plain text column rather than a combo column.
                Assert.IsType<DataGridViewTextBoxColumn>(grid.Columns["name"]);
            }
        }

        [Fact]
        public void SubclassListFollowsTheRowsClass()
        {
            using (Form form = new Form())
            {
                DeviceDataGridView grid = ShowUsbGrid(form);
                USBClassCode massStorage = DeviceManager.USBClassCodes[0x08u];
                USBClassCode hid = DeviceManager.USBClassCodes[0x03u];
                // Class codes 0x08 and 0x03 are used only as keys. This assert ensures their
                // subclass lists differ in length, so the item counts below can tell which list
                // the editor loaded.
                Assert.NotEqual(massStorage.SubClasses.Count, hid.SubClasses.Count);

                // A class already in the data narrows the list when the subclass is edited.
                ((DALTALIXDataGridViewUSBDeviceRow)grid.Rows[0]).USBDeviceRow.DeviceClass = 0x08;
                // The class was written straight into the data row, not through the grid, before
                // the subclass editor opens.
                ComboBox subClasses = Edit(grid, "deviceSubClass");
                Assert.Equal(massStorage.SubClasses.Count, subClasses.Items.Count);
                Assert.True(grid.EndEdit());

                // Choosing a class in the grid narrows it to that class.
                Edit(grid, "deviceClass").SelectedItem = hid;
                // Committing the class edit writes 0x03 back into the data row, which the subclass
                // editor then reads when it opens.
                Assert.True(grid.EndEdit());
                Assert.Equal((ushort)0x03, ((DALTALIXDataGridViewUSBDeviceRow)grid.Rows[0]).USBDeviceRow.DeviceClass);
                subClasses = Edit(grid, "deviceSubClass");
                Assert.Equal(hid.SubClasses.Count, subClasses.Items.Count);
                grid.CancelEdit();
                grid.EndEdit();
            }
        }

        [Fact]
        public void EditedVersionIsValidatedByItsCell()
        {
            using (Form form = new Form())
            {
                DeviceDataGridView grid = ShowUsbGrid(form);
                // The same cell object is read after both edits to see its error state set and
                // then cleared.
                DataGridViewCell cell = grid[USBDeviceTable.COL_USBVERSION, 0];

                Edit(grid, "usbVersion").Text = "9.9.9";
                // EndEdit still returns true for this text, so an invalid version is accepted into
                // the cell with an error instead of keeping the editor open.
                Assert.True(grid.EndEdit());
                Assert.NotEqual(string.Empty, cell.ErrorText);
                Assert.Equal("9.9.9", ((IZESValidateControl)cell).InvalidValue);
                // The data row holds USBVersion.INVALID_VALUE while the cell keeps the typed text
                // in InvalidValue.
                Assert.Equal(USBVersion.INVALID_VALUE, ((DALTALIXDataGridViewUSBDeviceRow)grid.Rows[0]).USBDeviceRow.usbVersion);

                // A valid new version clears the error and joins the version list.
                Edit(grid, "usbVersion").Text = "2.10";
                Assert.True(grid.EndEdit());
                Assert.Equal(string.Empty, cell.ErrorText);
                // The text 2.10 is expected to be stored as 0x0210 and added to the static
                // USBVersions list, which keeps it for the rest of the process.
                Assert.True(DeviceManager.USBVersions.Contains(0x0210u));
            }
        }

        [Fact]
        public void DataItemDlgSavesOpensAndDeletesASortItem()
        {
            IList items = Settings.Default.SortItems;
            // The starting count lets the final assert show that the item added during the test
            // was removed again.
            int count = items.Count;

            SortItem saved;
            // Save mode takes a new name from txtName and returns a SortItem with that name in
            // Item.
            using (DataItemDlg dlg = new DataItemDlg(DocumentEvent.Save, DataItemType.Sort))
            {
                dlg.Show();
                Control("txtName", dlg).Text = "GridTests sort";
                Click("btnOK", dlg);
                Assert.Equal(DialogResult.OK, dlg.DialogResult);
                // IsType both checks the type and returns the cast item for later identity checks.
                saved = Assert.IsType<SortItem>(dlg.Item);
                Assert.Equal("GridTests sort", saved.Name);
            }
            // SortDlg adds the named item itself.
            Settings.Default.SortItems.Add(saved);

            // Open mode must hand back the very instance added above, not a copy.
            using (DataItemDlg dlg = new DataItemDlg(DocumentEvent.Open, DataItemType.Sort))
            {
                dlg.Show();
                ListBox list = (ListBox)Control("lstItems", dlg);
                list.SelectedItem = "GridTests sort";
                Click("btnOK", dlg);
                Assert.Same(saved, dlg.Item);
            }

            // Delete mode removes the entry selected by name from Settings.Default.SortItems.
            using (DataItemDlg dlg = new DataItemDlg(DocumentEvent.Delete, DataItemType.Sort))
            {
                dlg.Show();
                ((ListBox)Control("lstItems", dlg)).SelectedItem = "GridTests sort";
                Click("btnOK", dlg);
            }
            Assert.Equal(count, items.Count);
            Assert.DoesNotContain(saved, Settings.Default.SortItems);
        }

        [Fact]
        public void SavingUnderAnExistingNameReplacesTheItem()
        {
            // The save below uses this name in different letter case. Passing requires the dialog
            // to match names without regard to case, replacing the old instance with a new one.
            SortItem old = new SortItem("GridTests twice");
            Settings.Default.SortItems.Add(old);
            using (DataItemDlg dlg = new DataItemDlg(DocumentEvent.Save, DataItemType.Sort))
            {
                dlg.Show();
                Control("txtName", dlg).Text = "gridtests TWICE";
                Click("btnOK", dlg);
                Assert.NotSame(old, dlg.Item);
            }
            Assert.DoesNotContain(old, Settings.Default.SortItems);
        }

        private static Control Control(string name, Form form)
        {
            // Find searches nested child controls. Indexing [0] throws when no control has the
            // name, which fails the test.
            return form.Controls.Find(name, true)[0];
        }

        private static void Click(string name, Form form)
        {
            ((Button)Control(name, form)).PerformClick();
            // DoEvents lets messages posted by the click handler run before the caller checks the
            // dialog's result.
            Application.DoEvents();
        }

        [Fact]
        public void ComboSelectsAListBoxItemByItsBareValue()
        {
            // FindDlg selects the look-in entry with cmbLookIn.SelectedItem = -2.
            using (ComboBox combo = new ComboBox())
            {
                combo.Items.Add(new ListBoxItem<int>("column", 3));
                combo.Items.Add(new ListBoxItem<int>("all", -2));
                // ComboBox finds the item to select by equality. This passes only if the boxed -2
                // and the ListBoxItem<int> holding -2 compare equal, giving index 1 and its text.
                combo.SelectedItem = -2;
                Assert.Equal(1, combo.SelectedIndex);
                Assert.Equal("all", combo.Text);
            }
        }

        [Fact]
        public void SelectedRowsFollowTheSelectedCells()
        {
            using (Form form = new Form())
            {
                DeviceDataGridView grid = ShowUsbGrid(form);
                // Two more rows make three in the table; DoEvents lets the bound grid pick them
                // up.
                Manager.USBDeviceTable.Rows.Add(Manager.USBDeviceTable.NewUSBDeviceRow());
                Manager.USBDeviceTable.Rows.Add(Manager.USBDeviceTable.NewUSBDeviceRow());
                Application.DoEvents();

                grid.ClearSelection();
                // Three cells on rows 2, 2 and 0 cover two distinct rows. SelectedRowsCore is
                // expected to list them by ascending index even though row 2 was selected first.
                grid[0, 2].Selected = true;
                grid[3, 2].Selected = true;
                grid[1, 0].Selected = true;
                Assert.Equal(2, grid.SelectedRowsCount);
                Assert.Equal(0, grid.SelectedRowsCore[0].Index);
                Assert.Equal(2, grid.SelectedRowsCore[1].Index);

                // ClearRowSelection must bring the count derived from selected cells back to zero.
                grid.ClearRowSelection();
                Assert.Equal(0, grid.SelectedRowsCount);
            }
        }

        [Fact]
        public void WorkerInvokeRunsOnTheStartingThread()
        {
            // A WindowsFormsSynchronizationContext on this thread lets the worker post back here.
            // The previous context is restored in finally so later tests on this thread are not
            // affected.
            SynchronizationContext previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            try
            {
                int uiThread = Thread.CurrentThread.ManagedThreadId;
                int invokedOn = -1;
                bool done = false;
                using (DALTALIXBackgroundWorker worker = new DALTALIXBackgroundWorker())
                {
                    // DoWork runs off this thread. Invoke there must run the delegate on the
                    // thread that called RunWorkerAsync and return its value as the work result.
                    worker.DoWork += delegate(object s, System.ComponentModel.DoWorkEventArgs e)
                    {
                        // A byte argument for an int parameter, as MergeDlg passes its state constants.
                        e.Result = worker.Invoke(new Func<int, int>(delegate(int v)
                        {
                            invokedOn = Thread.CurrentThread.ManagedThreadId;
                            // The byte 4 arrives as the int 4, so the expected result is 5.
                            return v + 1;
                        }), (byte)4);
                    };
                    object result = null;
                    worker.RunWorkerCompleted += delegate(object s, System.ComponentModel.RunWorkerCompletedEventArgs e)
                    {
                        // An error takes precedence over the result, so a thrown exception shows
                        // up in the Equal(5, result) failure.
                        result = e.Error ?? e.Result;
                        done = true;
                    };
                    worker.RunWorkerAsync(null);
                    DateTime end = DateTime.Now.AddSeconds(10);
                    // Messages are pumped here so callbacks posted to this thread through its
                    // context can run. The 10-second deadline ends the wait if completion never
                    // arrives.
                    while (!done && DateTime.Now < end)
                    {
                        Application.DoEvents();
                        Thread.Sleep(5);
                    }
                    Assert.True(done);
                    Assert.Equal(5, result);
                    Assert.Equal(uiThread, invokedOn);
                }
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }
    }
}
