/*
 * Tests for the scanner's data model. They build DeviceManager instances through a locked helper,
 * read a sample XML report kept beside this source file, write devices out and read them back,
 * save and reload settings, run filter expressions against the device view, exercise the keyed
 * collections, and check how merging flags records. Each test instance gets its own temp folder,
 * created in the constructor and deleted in Dispose. Tests that touch the settings file go through
 * a wrapper that clears the file first and afterward writes back whatever was there before.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Xml;
using BRINELIX.Tools.Scanner;
using Xunit;

namespace Scanner.Tests
{
    /// <summary>
    /// The data model: lookups, device reports, settings, filters and the mended slips.
    /// </summary>
    public class ModelTests : IDisposable
    {
        /// <summary>
        /// Guards the check-then-initialize step in NewManager, so two callers at once cannot both
        /// see empty lookup lists and both call Initialize.
        /// </summary>
        private static readonly object Sync = new object();

        /// <summary>
        /// Built from the compile-time path of this source file, so the report is read from the
        /// source tree's Data folder and not from the build output.
        /// </summary>
        private static readonly string Report = Path.Combine(SourceDirectory(), "Data", "model-report.xml");

        /// <summary>
        /// One folder per test instance; the "N" format gives the Guid as 32 hex digits with no
        /// dashes.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "model-" + Guid.NewGuid().ToString("N"));

        public ModelTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            // Deleted recursively, so files a test wrote there go with it.
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// A manager with an empty data set. The lookup lists are static, so Initialize fills them
        /// only once per process; later managers only set up their own tables.
        /// </summary>
        private static DeviceManager NewManager()
        {
            lock (Sync)
            {
                DeviceManager manager = new DeviceManager();
                // An empty class-code list means no manager in this process has loaded the static
                // lookups yet.
                if (DeviceManager.USBClassCodes.Count == 0)
                {
                    manager.Initialize();
                }
                else
                {
                    // Only the instance tables are set up here, so each test still starts with no
                    // devices.
                    manager.DataSet.Initialize();
                }
                return manager;
            }
        }

        private static string SourceDirectory([CallerFilePath] string file = null)
        {
            return Path.GetDirectoryName(file);
        }

        /// <summary>
        /// Runs a test on the settings file and puts back what was there before.
        /// </summary>
        private static void WithSettingsFile(Action test)
        {
            // Settings.Default is read before the file is deleted, so the shared instance exists
            // while the earlier file is still in place.
            Assert.NotNull(Settings.Default);
            // A null here means there was no file, and the finally block then leaves none.
            string saved = File.Exists(Settings.FilePath) ? File.ReadAllText(Settings.FilePath) : null;
            try
            {
                // The test starts with no settings file, so Load meets the missing-file case
                // unless the test writes one itself.
                File.Delete(Settings.FilePath);
                test();
            }
            finally
            {
                // Runs even when an assertion fails, so the test's file is removed before the
                // saved text is written back.
                File.Delete(Settings.FilePath);
                if (saved != null)
                {
                    File.WriteAllText(Settings.FilePath, saved);
                }
            }
        }

        private string WriteFile(string name, string text)
        {
            string file = Path.Combine(_dir, name);
            File.WriteAllText(file, text);
            return file;
        }

        private static string[] Strings(DataRow[] rows)
        {
            // Turns each string row into "value|lcid|language", for example "Logitech|1033|English
            // U.S.", and sorts the results so comparisons do not depend on row order.
            return rows.Select(r => string.Format("{0}|{1}|{2}", r["value"], r["lcid"], r["language"])).OrderBy(s => s).ToArray();
        }

        /// <summary>The row's values without its own id, and its string rows.</summary>
        private static string Describe(DataRow row)
        {
            // The "id" column is skipped because a copy gets a new id. Convert.ToString turns
            // DBNull into an empty string, so null columns still compare.
            string values = string.Join("|", row.Table.Columns.Cast<DataColumn>().Where(c => c.ColumnName != "id").Select(c => Convert.ToString(row[c])));
            USBDeviceRow usb = row as USBDeviceRow;
            // For USB rows, the manufacturer and product strings are added after '#' separators,
            // so a comparison also covers the child rows.
            return usb == null ? values : values + "#" + string.Join(";", Strings(usb.GetManufacturerRows())) + "#" + string.Join(";", Strings(usb.GetProductRows()));
        }

        [Fact]
        public void InitializeFillsTheLookupsFromTheResources()
        {
            NewManager();

            // Each name is looked up in lists filled from the assembly's resources; class 0x08
            // must resolve to "Mass Storage".
            Assert.Equal("Mass Storage", DeviceManager.GetUSBClass(0x08));
            Assert.Equal("USB Devices", OSDeviceClass.GetFormattedValue("{36fc9e60-c465-11cf-8056-444553540000}", "?"));
            Assert.Equal("C52B - Unifying Receiver", USBProductID.GetFormattedValue(0x046D, 0xC52B, "?"));
            // Reads the "Open" image straight from the resources and disposes it once its 16x16
            // size is checked.
            ResourceManager resources = new ResourceManager("BRINELIX.Tools.Scanner.Properties.Resources", typeof(DeviceManager).Assembly);
            using (Bitmap image = (Bitmap)resources.GetObject("Open"))
            {
                Assert.Equal(new Size(16, 16), image.Size);
            }
        }

        [Fact]
        public void ClassTreeKeysAreUniqueAndFindTheSubclass()
        {
            NewManager();
            List<uint> subKeys = new List<uint>();
            List<uint> protocolKeys = new List<uint>();
            // Collects subclass and protocol keys across several class codes, 0xFFFF among them.
            // The later Distinct checks show that no two keys collide across classes.
            foreach (ushort code in new ushort[] { 0xFFFF, 0x00, 0x02, 0x08, 0xEF, 0xFE })
            {
                foreach (USBSubClassCode sub in new USBClassCode(code).SubClasses)
                {
                    subKeys.Add(sub.Key);
                    protocolKeys.AddRange(sub.Protocols.Select(p => p.Key));
                }
            }

            Assert.Equal(subKeys.Count, subKeys.Distinct().Count());
            Assert.Equal(protocolKeys.Count, protocolKeys.Distinct().Count());
            // CreateKey(0x08, 0x06) looks up subclass 0x06 of class 0x08 in the static dictionary,
            // and that subclass must list protocol 0x50.
            USBSubClassCode scsi = DeviceManager.USBSubClassCodes[USBSubClassCode.CreateKey(0x08, 0x06)];
            Assert.Contains(scsi.Protocols, p => p.Protocol == 0x50);
            // Class 0xFFFF must itself hold a subclass keyed by 0xFFFF, 0xFFFF.
            Assert.NotNull(DeviceManager.USBClassCodes[0xFFFFu].SubClasses[USBSubClassCode.CreateKey(0xFFFF, 0xFFFF)]);
        }

        [Fact]
        public void USBVersionTextAndValueConvert()
        {
            uint value;
            // "2.1" parses to 0x0210: the major number 2 goes in the high byte (0x02) and the
            // minor digit 1 in the next nibble (0x1_), giving 0x0210.
            Assert.True(USBVersion.TryParseValue("2.1", out value));
            Assert.Equal(0x0210u, value);
            Assert.Equal("02.00", USBVersion.GetFormattedValue(0x0200, "?"));
            // Empty text gives NOT_SET, while unparsable text such as "123" gives INVALID_VALUE.
            // NOT_SET is then never written to XML.
            Assert.Equal(USBVersion.NOT_SET, USBVersion.ParseValue(""));
            Assert.Equal(USBVersion.INVALID_VALUE, USBVersion.ParseValue("123"));
            Assert.False(USBVersion.CanWriteToXml(USBVersion.NOT_SET));
        }

        [Fact]
        public void ReadDeviceXmlFillsTheTables()
        {
            DeviceManager manager = NewManager();

            manager.ReadDeviceXml(Report);

            // The sample report holds two USB devices and one removable drive. The receiver's
            // manufacturer strings come in two languages, and the second USB device has two
            // product rows.
            Assert.Equal(2, manager.USBDeviceTable.Count);
            Assert.Single(manager.RSDeviceTable.Rows);
            USBDeviceRow receiver = manager.USBDeviceTable[0];
            Assert.Equal("Office receiver", receiver.Name);
            Assert.Equal(USBAccess.Block, receiver.Access);
            Assert.Equal(new[] { "Logitech GmbH|1031|German", "Logitech|1033|English U.S." }, Strings(receiver.GetManufacturerRows()));
            Assert.Equal(2, manager.USBDeviceTable[1].GetProductRows().Length);
            Assert.Equal(RSDEnforcement.ReadOnlyAccess, manager.RSDeviceTable[0].Enforcement);
        }

        [Theory]
        [InlineData(DeviceType.All, 2, 1)]
        [InlineData(DeviceType.USBDevice, 2, 0)]
        [InlineData(DeviceType.RemovableDrive, 0, 1)]
        public void WriteDeviceXmlWritesTheChosenDevicesAndReadsBack(DeviceType type, int usbCount, int rsdCount)
        {
            DeviceManager source = NewManager();
            source.ReadDeviceXml(Report);
            string file = Path.Combine(_dir, "written.xml");

            source.WriteDeviceXml(type, file);
            DeviceManager copy = NewManager();
            copy.ReadDeviceXml(file);

            Assert.Equal(usbCount, copy.USBDeviceTable.Count);
            Assert.Equal(rsdCount, copy.RSDeviceTable.Count);
            // Rows are compared by position, so writing and reading must keep table order.
            // Describe leaves out the ids, which may differ in the copy.
            for (int i = 0; i < usbCount; i++)
            {
                Assert.Equal(Describe(source.USBDeviceTable[i]), Describe(copy.USBDeviceTable[i]));
            }
            for (int i = 0; i < rsdCount; i++)
            {
                Assert.Equal(Describe(source.RSDeviceTable[i]), Describe(copy.RSDeviceTable[i]));
            }
        }

        [Fact]
        public void SettingsSavedAndLoadedKeepTheirValues()
        {
            WithSettingsFile(() =>
            {
                // There is no file at this point, so Load returns the defaults, and the test then
                // changes values on top of them.
                Settings settings = Settings.Load();
                settings.Options_Data_Name = "Lab";
                settings.Options_Data_DeviceClass = 8;
                settings.Options_Data_USBVersion_Format = DisplayFormat.Hex;
                settings.Options_Gen_StartView = DeviceType.RemovableDrive;
                settings.MainForm_MRU.Add("a.xml");
                // Index 17 is the last of the 18 entries that the later Count assertion expects.
                settings.Options_Merge_Invalid[17] = true;
                SortItem sort = new SortItem("By class");
                sort.Criteria.Add(new SortCriteria("deviceClass", SortDirection.Descending));
                settings.SortItems.Add(sort);
                FilterItem filter = new FilterItem("HID");
                filter.Criteria.Add(new FilterCriteria { Column = "deviceClass", Operator = FilterOperator.EqualTo, Value = "3" });
                settings.FilterItems.Add(filter);

                // Save followed by a new Load makes every assertion below a full round trip
                // through the file.
                settings.Save();
                Settings read = Settings.Load();

                Assert.Equal("Lab", read.Options_Data_Name);
                Assert.Equal((ushort)8, read.Options_Data_DeviceClass);
                // The version was never set, so after the round trip it must still read as NOT_SET
                // and not as some parsed value.
                Assert.Equal(USBVersion.NOT_SET, read.Options_Data_USBVersion);
                Assert.Equal(DisplayFormat.Hex, read.Options_Data_USBVersion_Format);
                Assert.Equal(DeviceType.RemovableDrive, read.Options_Gen_StartView);
                Assert.Equal(new[] { "a.xml" }, read.MainForm_MRU);
                Assert.Equal(18, read.Options_Merge_Invalid.Count);
                Assert.True(read.Options_Merge_Invalid[17]);
                Assert.Equal("deviceClass", read.SortItems.Single().Criteria.Single().Column);
                Assert.Equal(SortDirection.Descending, read.SortItems[0].Criteria[0].Direction);
                Assert.Equal("HID", read.FilterItems.Single().Name);
                Assert.Equal("3", read.FilterItems[0].Criteria.Single().Value);
            });
        }

        [Theory]
        [InlineData(null)]
        [InlineData("<Settings")]
        [InlineData("<Settings><Options_Gen_RecentFileValue>many</Options_Gen_RecentFileValue></Settings>")]
        public void MissingOrBrokenSettingsFileGivesTheDefaults(string content)
        {
            WithSettingsFile(() =>
            {
                if (content != null)
                {
                    // The settings folder may not exist yet, so it is created before the broken
                    // content is written.
                    Directory.CreateDirectory(Path.GetDirectoryName(Settings.FilePath));
                    File.WriteAllText(Settings.FilePath, content);
                }

                Settings settings = Settings.Load();

                Assert.Equal(18, settings.Options_Merge_Invalid.Count);
                Assert.NotNull(settings.SortItems);
                Assert.Equal(string.Empty, settings.Options_Data_Name);
                Assert.Equal(USBAccess.Default, settings.Options_Data_Access);
                Assert.Equal((ushort)0xFFFF, settings.Options_Data_DeviceClass);
                // Only a range is checked here, not one exact default value.
                Assert.InRange(settings.Options_Gen_RecentFileValue, 0, 20);
            });
        }

        [Fact]
        public void FilterExpressionJoinsCriteriaForTheRowFilter()
        {
            DeviceManager manager = NewManager();
            manager.ReadDeviceXml(Report);
            FilterItem and = new FilterItem("and");
            and.Criteria.Add(new FilterCriteria { Column = "comment", Operator = FilterOperator.Contains, Value = "jdoe" });
            and.Criteria.Add(new FilterCriteria { Column = "deviceClass", Operator = FilterOperator.EqualTo, Value = "8", LogicalOperator = LogicalOperator.And });
            FilterItem or = new FilterItem("or");
            or.Criteria.Add(new FilterCriteria { Column = "name", Operator = FilterOperator.EqualTo, Value = "Office receiver" });
            or.Criteria.Add(new FilterCriteria { Column = "deviceClass", Operator = FilterOperator.EqualTo, Value = "8", LogicalOperator = LogicalOperator.Or });

            // The first criterion's LogicalOperator is not emitted. Contains becomes LIKE with '*'
            // on both sides, values are quoted, and each later criterion's operator joins it to
            // the one before.
            Assert.Equal("comment LIKE '*jdoe*' And deviceClass = '8'", and.BuildExpression());
            DataView view = manager.USBDeviceDataSource;
            // The expression is used directly as a DataView RowFilter. The And filter leaves one
            // USB row, and the Or filter leaves both.
            view.RowFilter = and.BuildExpression();
            Assert.Single(view);
            view.RowFilter = or.BuildExpression();
            Assert.Equal(2, view.Count);
        }

        /// <summary>
        /// A minimal item with a string index key and an int key, where equality compares Key only.
        /// </summary>
        private class Port : DALTALIX.Collections.Generic.IIndexKeyedCollectionItem<string, int>, IEquatable<Port>
        {
            public Port(string indexKey, int key)
            {
                IndexKey = indexKey;
                Key = key;
            }

            public string IndexKey { get; private set; }

            public int Key { get; private set; }

            public bool Equals(Port other)
            {
                return other != null && Key == other.Key;
            }
        }

        [Fact]
        public void KeyedCollectionsKeepRangeOrderAndFindOnlyKnownKeys()
        {
            // The string comparer ignores case, which is what lets Remove("B") below find "b".
            var names = new DALTALIX.Collections.Generic.NoThrowKeyedCollection<string, DALTALIX.Collections.Generic.KeyedCollectionItem<string>>(StringComparer.OrdinalIgnoreCase);
            names.AddRange(new[] { "c", "d" }.Select(n => new DALTALIX.Collections.Generic.KeyedCollectionItem<string>(n)));
            // InsertRange at 0 puts "a" and "b" ahead of the items AddRange appended, keeping each
            // range's own order.
            names.InsertRange(0, new[] { "a", "b" }.Select(n => new DALTALIX.Collections.Generic.KeyedCollectionItem<string>(n)).ToList());
            Assert.Equal(new[] { "a", "b", "c", "d" }, names.Select(n => n.Key));
            // Remove finds the key as Contains does, through the collection's comparer.
            Assert.True(names.Remove("B"));
            Assert.Equal(new[] { "a", "c", "d" }, names.Select(n => n.Key));

            // An index key never added finds nothing, even with an item under the default key.
            var ports = new DALTALIX.Collections.Generic.NoThrowIndexKeyedCollection<string, int, Port>();
            ports.Add(new Port("root", 0));
            // "root" has key 0 and sits at position 0, so both readings of ports[0] give the same
            // item that ports["root"] finds.
            Assert.Same(ports[0], ports["root"]);
            Assert.False(ports.Contains("hub"));
            Assert.Null(ports["hub"]);
            Assert.Equal(-1, ports.IndexOf("hub"));
            Assert.Equal(-1, ports.LastIndexOf("hub"));
            // Setting an unknown index key throws instead of adding, and the next line shows the
            // existing item is unchanged.
            Assert.Throws<ArgumentOutOfRangeException>(() => ports["hub"] = new Port("hub", 1));
            Assert.Equal("root", ports[0].IndexKey);
        }

        [Fact]
        public void CopiedOrMergedUSBDeviceKeepsItsStringsUnderItsOwnRow()
        {
            DeviceManager source = NewManager();
            source.ReadDeviceXml(Report);
            // The target's tables are empty, and merge starts out null and is passed by ref.
            DeviceDataSet target = NewManager().DataSet;
            DeviceDataSet merge = null;

            USBDeviceRow copied = target.AddUSBDevice(source.USBDeviceTable[1]);
            USBDeviceRow merged = target.MergeUSBDevice(source.USBDeviceTable[0], ref merge);

            // The copy takes a new ID in the target, yet its strings must match the source's. That
            // shows the strings were re-parented under the new row.
            Assert.NotEqual(source.USBDeviceTable[1].ID, copied.ID);
            Assert.Equal(Strings(source.USBDeviceTable[1].GetManufacturerRows()), Strings(copied.GetManufacturerRows()));
            Assert.Equal(Strings(source.USBDeviceTable[1].GetProductRows()), Strings(copied.GetProductRows()));
            Assert.Equal(Strings(source.USBDeviceTable[0].GetManufacturerRows()), Strings(merged.GetManufacturerRows()));
            // Four manufacturer rows means the two devices' strings were each added exactly once,
            // with nothing left out or doubled.
            Assert.Equal(4, target.ManufacturerTable.Rows.Count);
        }

        [Fact]
        public void RemovableDriveSelectionWritesNameAndEnforcement()
        {
            DeviceManager manager = NewManager();
            manager.ReadDeviceXml(Report);
            RSDeviceTable table = manager.RSDeviceTable;
            StringWriter text = new StringWriter();

            using (XmlWriter writer = XmlWriter.Create(text))
            {
                // A root element wraps the single record, so the output is a well-formed document
                // that LoadXml accepts.
                writer.WriteStartElement("ESMReportGroup");
                // Only the listed columns become attributes. Description is not in the list, so it
                // must be missing, and Enforcement is written as the enum name.
                table[0].WriteXml(writer, new List<DataColumn> { table.Name, table.Enforcement, table.SerialNumber });
                writer.WriteEndElement();
            }

            XmlElement record = (XmlElement)LoadXml(text.ToString()).DocumentElement.FirstChild;
            Assert.Equal("Team stick", record.GetAttribute("name"));
            Assert.Equal("ReadOnlyAccess", record.GetAttribute("enforcement"));
            Assert.False(record.HasAttribute("description"));
        }

        private static XmlDocument LoadXml(string xml)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(xml);
            return document;
        }

        [Fact]
        public void MergeFlagsARecordThatLacksAValueTheOptionsRequire()
        {
            // Both records, one USB and one storage, lack a name attribute.
            string file = WriteFile("no-name.xml",
                "<ESMReportGroup xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">" +
                "<ESMReport xsi:type=\"TCUSBDeviceReport\" access=\"Allow\" serialNumber=\"S1\" idVendor=\"1921\" idProduct=\"21863\" comment=\"c\"></ESMReport>" +
                "<ESMReport xsi:type=\"TCStorageDeviceReport\" enforcement=\"Default\" serialNumber=\"S1\" description=\"d\" comment=\"c\"/>" +
                "</ESMReportGroup>");
            DeviceManager manager = NewManager();
            DeviceDataSet merge = new DeviceDataSet(false);
            merge.Initialize();
            // Turns on the first merge-invalid option on the shared Settings.Default; the finally
            // block turns it back off so other tests see the default.
            Settings.Default.Options_Merge_Invalid[0] = true;
            try
            {
                manager.ReadDeviceXml(file, ref merge);
            }
            finally
            {
                Settings.Default.Options_Merge_Invalid[0] = false;
            }

            // Neither record reaches the manager. Both land in the merge set marked Invalid, and
            // their MergeColumn bit masks include the Name flag.
            Assert.Equal(0, manager.DataSet.DeviceCount);
            Assert.Equal(MergeRowState.Invalid, merge.USBDeviceTable[0].MergeState);
            Assert.Equal(USBMergeColumn.Name, merge.USBDeviceTable[0].MergeColumn & USBMergeColumn.Name);
            Assert.Equal(MergeRowState.Invalid, merge.RSDeviceTable[0].MergeState);
            Assert.Equal(RSDMergeColumn.Name, merge.RSDeviceTable[0].MergeColumn & RSDMergeColumn.Name);
        }
    }
}
