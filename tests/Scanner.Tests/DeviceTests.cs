using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using BRINELIX.Tools.Scanner;
using Xunit;

namespace Scanner.Tests
{
    /// <summary>
    /// Scanning through the device layer on the Windows stand-in (device file chosen with
    /// SCANNER_DEVICES), and the Save As dialog answered through SCANNER_SAVEAS.
    /// </summary>
    public class DeviceTests
    {
        private static readonly object Sync = new object();

        private static string SourceDirectory([CallerFilePath] string file = null)
        {
            return Path.GetDirectoryName(file);
        }

        /// <summary>
        /// Scans the device file into a fresh data set, then puts SCANNER_DEVICES back. The lookup
        /// lists are static: Initialize fills them once per process (the other test classes check
        /// the same way).
        /// </summary>
        private static DeviceManager Scan(string deviceFile, out int added)
        {
            lock (Sync)
            {
                string saved = Environment.GetEnvironmentVariable("SCANNER_DEVICES");
                Environment.SetEnvironmentVariable("SCANNER_DEVICES", deviceFile);
                try
                {
                    DeviceManager manager = new DeviceManager();
                    if (DeviceManager.USBClassCodes.Count == 0)
                        manager.Initialize();
                    else
                        manager.DataSet.Initialize();
                    added = manager.ScanDevices("scan");
                    return manager;
                }
                finally
                {
                    Environment.SetEnvironmentVariable("SCANNER_DEVICES", saved);
                }
            }
        }

        private static string Data(string name)
        {
            return Path.Combine(SourceDirectory(), "Data", name);
        }

        private static USBDeviceRow Row(DeviceManager manager, string osDeviceID)
        {
            return manager.DataSet.USBDeviceTable.Rows.Cast<USBDeviceRow>().Single(r => (string)r["osDeviceID"] == osDeviceID);
        }

        private static string Classes(DataRow row)
        {
            return string.Format("{0:X2}/{1:X2}/{2:X2}", row["deviceClass"], row["deviceSubClass"], row["deviceProtocol"]);
        }

        private static string[] Strings(DataRow[] rows)
        {
            return rows.Select(r => string.Format("{0}|{1}", r["value"], r["lcid"])).OrderBy(s => s).ToArray();
        }

        [Fact]
        public void ScanListsTheDevicesOfTheDeviceFile()
        {
            int added;
            DeviceManager manager = Scan(Path.Combine(SourceDirectory(), "..", "..", "stubs", "devices.xml"), out added);

            Assert.Equal(5, added);
            string[] usb = manager.DataSet.USBDeviceTable.Rows.Cast<DataRow>().Select(r => string.Format("{0}|{1}|{2:X4}:{3:X4}|{4}|{5}|{6}",
                r["osDeviceID"], r["osDeviceClass"], r["idVendor"], r["idProduct"], Classes(r), r["friendlyName"], r["serialNumber"])).ToArray();
            Assert.Equal(new[]
            {
                @"USB\VID_046D&PID_C52B\5&1a5f0c2d&0&1|{36fc9e60-c465-11cf-8056-444553540000}|046D:C52B|00/00/00|USB Composite Device|",
                @"USB\VID_046D&PID_C52B&MI_00\6&2c0d3b8a&0&0000|{745a17a0-74d3-11d0-b6fe-00a0c90f57da}|046D:C52B|03/01/01|USB Input Device|",
                @"USB\VID_046D&PID_C52B&MI_01\6&2c0d3b8a&0&0001|{745a17a0-74d3-11d0-b6fe-00a0c90f57da}|046D:C52B|03/01/02|USB Input Device|",
                // One interface under class 00/00/00: the device takes the interface's class.
                @"USB\VID_0781&PID_5567\4C530001230518117453|{36fc9e60-c465-11cf-8056-444553540000}|0781:5567|08/06/50|USB Mass Storage Device|4C530001230518117453",
            }, usb);
            Assert.Equal("046D - Logitech, Inc.", USBVendorID.GetFormattedValue(0x046D, "?"));
            Assert.Equal("5567 - Cruzer Blade", USBProductID.GetFormattedValue(0x0781, 0x5567, "?"));

            USBDeviceRow drive = Row(manager, @"USB\VID_0781&PID_5567\4C530001230518117453");
            Assert.Equal(new[] { "SanDisk|1031", "SanDisk|1033" }, Strings(drive.GetManufacturerRows()));
            Assert.Equal(new[] { "Cruzer Blade USB-Stick|1031", "Cruzer Blade|1033" }, Strings(drive.GetProductRows()));
            Assert.Equal(DeviceManager.LCID_OS == DeviceManager.LCID_DE ? "Cruzer Blade USB-Stick" : "Cruzer Blade", drive["product"]);

            DataRow rsd = manager.DataSet.RSDeviceTable.Rows.Cast<DataRow>().Single();
            Assert.Equal(@"4C530001230518117453|SanDisk Cruzer Blade USB Device|USBSTOR\Disk&Ven_SanDisk&Prod_Cruzer_Blade&Rev_1.26\4C530001230518117453&0|scan",
                string.Format("{0}|{1}|{2}|{3}", rsd["serialNumber"], rsd["description"], rsd["osDeviceID"], rsd["comment"]));
        }

        [Fact]
        public void ScanWithNoDevicesAddsNothing()
        {
            int added;
            DeviceManager manager = Scan(Data("devices-empty.xml"), out added);

            Assert.Equal(0, added);
            Assert.Equal(0, manager.DataSet.DeviceCount);
        }

        [Fact]
        public void StringWithACharacterIllegalInXmlIsDropped()
        {
            int added;
            DeviceManager manager = Scan(Data("devices-more.xml"), out added);

            USBDeviceRow disk = Row(manager, @"USB\VID_090C&PID_1000\AA00000000011525");
            // Only the English product string is dropped; the German one is shown instead.
            Assert.Equal(new[] { "USB-Datenträger|1031" }, Strings(disk.GetProductRows()));
            Assert.Equal("USB-Datenträger", disk["product"]);
            Assert.Equal("SMI Corporation", disk["manufacturer"]);
            // A character outside the basic plane, a surrogate pair, is legal and kept.
            USBDeviceRow headset = Row(manager, @"USB\VID_046D&PID_0A44&MI_00\7&1c2d3e4f&0&0000");
            Assert.Equal("Logitech USB Headset H390 \U0001F3A7", headset["product"]);
        }

        [Fact]
        public void InterfaceChildrenTakeTheClassOfTheirInterface()
        {
            int added;
            DeviceManager manager = Scan(Data("devices-more.xml"), out added);

            // The headset behind an external hub: its device node children MI_00 and MI_03 get
            // the class of interfaces 0 and 3; interfaces 1 and 2 (audio streaming, each with an
            // alternate setting) have no device node and get one stub row on the device's ID.
            Assert.Equal("01/01/00", Classes(Row(manager, @"USB\VID_046D&PID_0A44&MI_00\7&1c2d3e4f&0&0000")));
            Assert.Equal("03/00/00", Classes(Row(manager, @"USB\VID_046D&PID_0A44&MI_03\7&1c2d3e4f&0&0003")));
            string[] own = manager.DataSet.USBDeviceTable.Rows.Cast<DataRow>()
                .Where(r => (string)r["osDeviceID"] == @"USB\VID_046D&PID_0A44\6&2f1e0d3c&0&1").Select(Classes).ToArray();
            Assert.Equal(new[] { "00/00/00", "01/02/00" }, own);
            // The hub itself is walked, not listed: 4 headset rows, the drive's USB and RSD rows.
            Assert.Equal(6, added);
        }

        [Fact]
        public void SaveAsReturnsTheChosenFileAndWhatToSave()
        {
            Environment.SetEnvironmentVariable("SCANNER_SAVEAS", "/tmp/report.xml|RemovableDrive");
            try
            {
                SaveAsFileDialog dlg = new SaveAsFileDialog();
                dlg.Filter = "XML|*.xml";
                dlg.FilterIndex = 1;
                dlg.FileName = "devices.xml";

                Assert.Equal(DialogResult.OK, dlg.ShowDialog());
                Assert.Equal("/tmp/report.xml", dlg.FileName);
                // Set by the dialog's own hook from its "save what" combo box on CDN_FILEOK.
                Assert.Equal(SaveData.RemovableDrive, dlg.Data);
            }
            finally
            {
                Environment.SetEnvironmentVariable("SCANNER_SAVEAS", null);
            }
        }

        [Fact]
        public void SaveAsWithoutAnAnswerIsCancelled()
        {
            Environment.SetEnvironmentVariable("SCANNER_SAVEAS", null);
            SaveAsFileDialog dlg = new SaveAsFileDialog();
            dlg.Filter = "XML|*.xml";

            Assert.Equal(DialogResult.Cancel, dlg.ShowDialog());
        }
    }
}
