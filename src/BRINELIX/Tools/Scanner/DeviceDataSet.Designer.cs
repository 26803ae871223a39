namespace BRINELIX.Tools.Scanner {
    using System;
    using System.Data;



    /// <summary>
    ///Represents strongly named DataRow class.
    ///</summary>
    public class USBDeviceRow : DataRow {
        
        private USBDeviceTable tableUSBDevice;
        
        internal USBDeviceRow(DataRowBuilder rb) : base(rb) {
            this.tableUSBDevice = ((USBDeviceTable)(this.Table));
        }

        public string Name {
            get {
                object value = this[this.tableUSBDevice.Name];
                if ((value.GetType() == typeof(string))) {
                    return ((string)(value));
                }
                return string.Empty;
            }
            set {
                this[this.tableUSBDevice.Name] = value;
            }
        }

        public USBAccess Access {
            get {
                return ((USBAccess)(System.Byte)(this[this.tableUSBDevice.Access]));
            }
            set {
                this[this.tableUSBDevice.Access] = value;
            }
        }

        public System.Byte AccessAsByte {
            get {
                return ((System.Byte)(this[this.tableUSBDevice.Access]));
            }
        }

        public string Manufacturer {
            get {
                object value = this[this.tableUSBDevice.Manufacturer];
                if ((value.GetType() == typeof(string))) {
                    return ((string)(value));
                }
                return string.Empty;
            }
            set {
                this[this.tableUSBDevice.Manufacturer] = value;
            }
        }

        public int ManufacturerLCID {
            get {
                return ((int)(this[this.tableUSBDevice.ManufacturerLCID]));
            }
            set {
                this[this.tableUSBDevice.ManufacturerLCID] = value;
            }
        }

        public string Product {
            get {
                object value = this[this.tableUSBDevice.Product];
                if ((value.GetType() == typeof(string))) {
                    return ((string)(value));
                }
                return string.Empty;
            }
            set {
                this[this.tableUSBDevice.Product] = value;
            }
        }

        public int ProductLCID {
            get {
                return ((int)(this[this.tableUSBDevice.ProductLCID]));
            }
            set {
                this[this.tableUSBDevice.ProductLCID] = value;
            }
        }

        public string SerialNumber {
            get {
                object value = this[this.tableUSBDevice.SerialNumber];
                if ((value.GetType() == typeof(string))) {
                    return ((string)(value));
                }
                return string.Empty;
            }
            set {
                this[this.tableUSBDevice.SerialNumber] = value;
            }
        }

        /// <summary>USB spec version given as binary-coded decimal</summary>
        public uint usbVersion {
            get {
                return ((uint)(this[this.tableUSBDevice.USBVersion]));
            }
            set {
                this[this.tableUSBDevice.USBVersion] = value;
            }
        }

        /// <summary>USB class code (assigned by USB org) device, if not device specific</summary>
        public ushort DeviceClass {
            get {
                return ((ushort)(this[this.tableUSBDevice.DeviceClass]));
            }
            set {
                this[this.tableUSBDevice.DeviceClass] = value;
            }
        }

        /// <summary>USB subclass code within USB class</summary>
        public ushort DeviceSubClass {
            get {
                return ((ushort)(this[this.tableUSBDevice.DeviceSubClass]));
            }
            set {
                this[this.tableUSBDevice.DeviceSubClass] = value;
            }
        }

        /// <summary>USB protocol within subclass</summary>
        public ushort DeviceProtocol {
            get {
                return ((ushort)(this[this.tableUSBDevice.DeviceProtocol]));
            }
            set {
                this[this.tableUSBDevice.DeviceProtocol] = value;
            }
        }

        /// <summary>USB assigned vendor ID</summary>
        public uint VendorID {
            get {
                return ((uint)(this[this.tableUSBDevice.VendorID]));
            }
            set {
                this[this.tableUSBDevice.VendorID] = value;
            }
        }

        /// <summary>Vendor-assigned product ID</summary>
        public uint ProductID {
            get {
                return ((uint)(this[this.tableUSBDevice.ProductID]));
            }
            set {
                this[this.tableUSBDevice.ProductID] = value;
            }
        }

        /// <summary>Device version given as binary-coded decimal</summary>
        public uint ProductVersion {
            get {
                return ((uint)(this[this.tableUSBDevice.ProductVersion]));
            }
            set {
                this[this.tableUSBDevice.ProductVersion] = value;
            }
        }

        /// <summary>OS defined friendly name of device</summary>
        public string FriendlyName {
            get {
                object value = this[this.tableUSBDevice.FriendlyName];
                if ((value.GetType() == typeof(string))) {
                    return ((string)(value));
                }
                return string.Empty;
            }
            set {
                this[this.tableUSBDevice.FriendlyName] = value;
            }
        }

        /// <summary>OS defined device name (e.g.  "USB\\VID_046D&PID_C048\\0123456789ABCDEF"</summary>
        public string OSDeviceID {
            get {
                object value = this[this.tableUSBDevice.OSDeviceID];
                if ((value.GetType() == typeof(string))) {
                    return ((string)(value));
                }
                return string.Empty;
            }
            set {
                this[this.tableUSBDevice.OSDeviceID] = value;
            }
        }

        public string OSDeviceClass {
            get {
                object value = this[this.tableUSBDevice.OSDeviceClass];
                if ((value.GetType() == typeof(string))) {
                    return ((string)(value));
                }
                return string.Empty;
            }
            set {
                this[this.tableUSBDevice.OSDeviceClass] = value;
            }
        }

        public string Comment {
            get {
                object value = this[this.tableUSBDevice.Comment];
                if ((value.GetType() == typeof(string))) {
                    return ((string)(this[this.tableUSBDevice.Comment]));
                }
                return string.Empty;
            }
            set {
                this[this.tableUSBDevice.Comment] = value;
            }
        }

        public bool Scanned {
            get {
                return ((bool)(this[this.tableUSBDevice.Scanned]));
            }
            set {
                this[this.tableUSBDevice.Scanned] = value;
            }
        }

        public string ScanDate {
            get {
                object value = this[this.tableUSBDevice.ScanDate];
                if ((value.GetType() == typeof(string))) {
                    return ((string)(value));
                }
                return string.Empty;
            }
            set {
                this[this.tableUSBDevice.ScanDate] = value;
            }
        }

        public USBMergeColumn MergeColumn {
            get {
                return ((USBMergeColumn)(uint)(this[this.tableUSBDevice.MergeColumn]));
            }
            set {
                this[this.tableUSBDevice.MergeColumn] = value;
            }
        }

        public MergeRowState MergeState {
            get {
                return ((MergeRowState)(System.Byte)(this[this.tableUSBDevice.MergeState]));
            }
            set {
                this[this.tableUSBDevice.MergeState] = value;
            }
        }

        /// <summary>the hash ID used to find duplicate rows</summary>
        public string MergeHashID {
            get {
                object value = this[this.tableUSBDevice.MergeHashID];
                if ((value.GetType() == typeof(string))) {
                    return ((string)(value));
                }
                return string.Empty;
            }
            set {
                this[this.tableUSBDevice.MergeHashID] = value;
            }
        }

        /// <summary>
        ///  A helper to read MergeHashID and return the duplicate row.
        ///  Returns null if no duplicate row.
        /// </summary>
        public USBDeviceRow DupMergeRow {
            get {
                string hashID = MergeHashID;
                if (string.IsNullOrEmpty(hashID)) return null;

                USBHashRow hashRow = tableUSBDevice.DeviceDataSet.USBHashTable.Find(hashID);
                if (hashRow == null) {
                    return null;
                }
                else {
                    return hashRow.ParentRow;
                }
            }
        }

        /// <summary>The ID column is the identity primary key for each row.</summary>
        public int ID {
            get {
                return ((int)(this[this.tableUSBDevice.ID]));
            }
            set {
                this[this.tableUSBDevice.ID] = value;
            }
        }

        public ManufacturerRow ManufacturerLCIDRow {
            get {
                ManufacturerRow parentRow = null;
                DataRelation parentRelation = this.Table.ChildRelations["USBDevice_manufacturerLCID"];
                if (parentRelation != null) {
                    ManufacturerRow[] parentRows = (ManufacturerRow[])GetChildRows(parentRelation);
                    if ((parentRows != null) && (parentRows.Length == 1)) {
                        parentRow = parentRows[0];
                    }
                }
                return parentRow;
            }
        }

        public ProductRow ProductLCIDRow {
            get {
                ProductRow parentRow = null;
                DataRelation parentRelation = this.Table.ChildRelations["USBDevice_productLCID"];
                if (parentRelation != null) {
                    ProductRow[] parentRows = (ProductRow[])GetChildRows(parentRelation);
                    if ((parentRows != null) && (parentRows.Length == 1)) {
                        parentRow = parentRows[0];
                    }
                }
                return parentRow;
            }
        }

        public bool AllColumnsAreEmpty() {
            if (Access != USBAccess.Default) return false;

            if (!String.IsNullOrEmpty(Name)) return false;
            
            if (!string.IsNullOrEmpty(Comment)) return false;

            return IsRowEmpty();
        }

        public bool IsRowEmpty() {
            if (!String.IsNullOrEmpty(SerialNumber)) return false;

            if (!String.IsNullOrEmpty(FriendlyName)) return false;

            if (USBVersion.CanWriteToXml(usbVersion)) return false;

            if (USBClassCode.CanWriteToXml(DeviceClass)) return false;

            if (USBSubClassCode.CanWriteToXml(DeviceSubClass)) return false;

            if (USBProtocolCode.CanWriteToXml(DeviceProtocol)) return false;

            if (USBVendorID.CanWriteToXml(VendorID)) return false;

            if (USBProductID.CanWriteToXml(ProductID)) return false;

            if (USBVersion.CanWriteToXml(ProductVersion)) return false;

            if (!String.IsNullOrEmpty(OSDeviceID)) return false;

            if (BRINELIX.Tools.Scanner.OSDeviceClass.CanWriteToXml(this.OSDeviceClass)) return false;
            
            ManufacturerRow[] mnfgRows = GetManufacturerRows();
            if (mnfgRows != null && mnfgRows.Length > 0) return false;

            ProductRow[] prodRows = GetProductRows();
            if (prodRows != null && prodRows.Length > 0) return false;

            return true;
        }

        /// <summary>
        /// Get the rows from the table USBManufacturer
        /// that are children of this row.
        /// </summary>
        /// <returns></returns>
        public ManufacturerRow[] GetManufacturerRows() {
            if (this.Table.ChildRelations["USBDevice_manufacturer"] == null)
                return new ManufacturerRow[0];
            try {
                return (ManufacturerRow[])this.GetChildRows(this.Table.ChildRelations["USBDevice_manufacturer"]);
            } catch(Exception ex) {
                string.Format("Exception in ManufacturerRow[] GetManufacturerRows() else stmt:\n{0}", ex.ToString());
                return new ManufacturerRow[0];
            }
        }

        /// <summary>
        /// Get the rows from the table USBProduct
        /// that are children of this row.
        /// </summary>
        /// <returns></returns>
        public ProductRow[] GetProductRows() {
            if (this.Table.ChildRelations["USBDevice_product"] == null)
                return new ProductRow[0];
            try {
                return (ProductRow[])this.GetChildRows(this.Table.ChildRelations["USBDevice_product"]);
            } catch (Exception ex) {
                string.Format("Exception in ProductRow[] GetProductRows() -> else: \n{0}", ex.ToString());
                return new ProductRow[0];
            }
        }

        public USBHashRow[] GetHashRows() {
            if (this.Table.ChildRelations["USBDevice_hash"] == null)
                return new USBHashRow[0];
            return (USBHashRow[])this.GetChildRows(this.Table.ChildRelations["USBDevice_hash"]);
        }

        private void UpdateManufacturer() {
            ManufacturerRow mnfgRow = ManufacturerLCIDRow;
            if ((mnfgRow != null) && (string.Compare(Manufacturer, mnfgRow.Value, System.Globalization.CultureInfo.GetCultureInfo(ManufacturerLCID), System.Globalization.CompareOptions.Ordinal) != 0)) {
                mnfgRow.Value = Manufacturer;
            }
        }

        private void UpdateProduct() {
            ProductRow prodRow = ProductLCIDRow;
            if ((prodRow != null) && (string.Compare(Product, prodRow.Value, System.Globalization.CultureInfo.GetCultureInfo(ProductLCID), System.Globalization.CompareOptions.Ordinal) != 0)) {
                prodRow.Value = Product;
            }
        }

        #region XML functions

        public void WriteXml(System.Xml.XmlWriter writer) {
            WriteXml(writer, null);
        }

        public void WriteXml(System.Xml.XmlWriter writer, System.Collections.Generic.List<DataColumn> cols) {
            WriteStartXml(writer);
            if (cols == null || cols.Count == 0) {
                WriteAllXml(writer);
            }
            else {
                WriteColumnXml(writer, cols);
            }
            writer.WriteFullEndElement();
        }

        private void WriteAllXml(System.Xml.XmlWriter writer) {
            // if nothing to write, return and don't write this row
            if (IsRowEmpty()) return;

            if (!string.IsNullOrEmpty(Name))
                writer.WriteAttributeString("name",Name );

            writer.WriteAttributeString("access", Access.ToString());

            if (!string.IsNullOrEmpty(SerialNumber))
                writer.WriteAttributeString("serialNumber", SerialNumber);

            if (!string.IsNullOrEmpty(FriendlyName))
                writer.WriteAttributeString("friendlyName", FriendlyName);

            if (USBVersion.CanWriteToXml(usbVersion)) {
                writer.WriteStartAttribute("usbVersion");
                writer.WriteValue(usbVersion);
                writer.WriteEndAttribute();
            }

            if (USBClassCode.CanWriteToXml(DeviceClass)) {
                writer.WriteStartAttribute("deviceClass");
                writer.WriteValue((int)DeviceClass);
                writer.WriteEndAttribute();
            }

            if (USBSubClassCode.CanWriteToXml(DeviceSubClass)) {
                writer.WriteStartAttribute("deviceSubClass");
                writer.WriteValue((int)DeviceSubClass);
                writer.WriteEndAttribute();
            }

            if (USBProtocolCode.CanWriteToXml(DeviceProtocol)) {
                writer.WriteStartAttribute("deviceProtocol");
                writer.WriteValue((int)DeviceProtocol);
                writer.WriteEndAttribute();
            }

            if (USBVendorID.CanWriteToXml(VendorID)) {
                writer.WriteStartAttribute("idVendor");
                writer.WriteValue(VendorID);
                writer.WriteEndAttribute();
            }

            if (USBProductID.CanWriteToXml(ProductID)) {
                writer.WriteStartAttribute("idProduct");
                writer.WriteValue(ProductID);
                writer.WriteEndAttribute();
            }

            if (USBVersion.CanWriteToXml(ProductVersion)) {
                writer.WriteStartAttribute("bcdDevice");
                writer.WriteValue(ProductVersion);
                writer.WriteEndAttribute();
            }

            if (!string.IsNullOrEmpty(OSDeviceID))
                writer.WriteAttributeString("osDeviceID", OSDeviceID);

            if (BRINELIX.Tools.Scanner.OSDeviceClass.CanWriteToXml(this.OSDeviceClass)) {
                writer.WriteAttributeString("osDeviceClass", this.OSDeviceClass);
            }

            if (!string.IsNullOrEmpty(Comment))
                writer.WriteAttributeString("comment", Comment);

            WriteEndAttributeXml(writer);

            WriteManufacturerRows(writer);

            WriteProductRows(writer);
        }

        private void WriteColumnXml(System.Xml.XmlWriter writer, System.Collections.Generic.List<DataColumn> cols) {
            if (cols.Contains(tableUSBDevice.Name) && !string.IsNullOrEmpty(Name))
                writer.WriteAttributeString("name", Name);

            if (cols.Contains(tableUSBDevice.Access)) {
                writer.WriteAttributeString("access", Access.ToString());
            }

            if (cols.Contains(tableUSBDevice.FriendlyName) && !string.IsNullOrEmpty(FriendlyName))
                writer.WriteAttributeString("friendlyName", FriendlyName);

            if (cols.Contains(tableUSBDevice.SerialNumber) && !string.IsNullOrEmpty(SerialNumber))
                writer.WriteAttributeString("serialNumber", SerialNumber);

            if (cols.Contains(tableUSBDevice.USBVersion) && USBVersion.CanWriteToXml(usbVersion)) {
                writer.WriteStartAttribute("usbVersion");
                writer.WriteValue(usbVersion);
                writer.WriteEndAttribute();
            }

            if (cols.Contains(tableUSBDevice.DeviceClass) && USBClassCode.CanWriteToXml(DeviceClass)) {
                writer.WriteStartAttribute("deviceClass");
                writer.WriteValue((int)DeviceClass);
                writer.WriteEndAttribute();
            }

            if (cols.Contains(tableUSBDevice.DeviceSubClass) && USBSubClassCode.CanWriteToXml(DeviceSubClass)) {
                writer.WriteStartAttribute("deviceSubClass");
                writer.WriteValue((int)DeviceSubClass);
                writer.WriteEndAttribute();
            }

            if (cols.Contains(tableUSBDevice.DeviceProtocol) && USBProtocolCode.CanWriteToXml(DeviceProtocol)) {
                writer.WriteStartAttribute("deviceProtocol");
                writer.WriteValue((int)DeviceProtocol);
                writer.WriteEndAttribute();
            }

            if (cols.Contains(tableUSBDevice.VendorID) && USBVendorID.CanWriteToXml(VendorID)) {
                writer.WriteStartAttribute("idVendor");
                writer.WriteValue(VendorID);
                writer.WriteEndAttribute();
            }

            if (cols.Contains(tableUSBDevice.ProductID) && USBProductID.CanWriteToXml(ProductID)) {
                writer.WriteStartAttribute("idProduct");
                writer.WriteValue(ProductID);
                writer.WriteEndAttribute();
            }

            if (cols.Contains(tableUSBDevice.ProductVersion) && USBVersion.CanWriteToXml(ProductVersion)) {
                writer.WriteStartAttribute("bcdDevice");
                writer.WriteValue(ProductVersion);
                writer.WriteEndAttribute();
            }

            if (cols.Contains(tableUSBDevice.OSDeviceID) && !string.IsNullOrEmpty(OSDeviceID)) 
                writer.WriteAttributeString("osDeviceID", OSDeviceID);

            if (cols.Contains(tableUSBDevice.OSDeviceClass) && BRINELIX.Tools.Scanner.OSDeviceClass.CanWriteToXml(this.OSDeviceClass)) {
                writer.WriteAttributeString("osDeviceClass", this.OSDeviceClass);
            }

            if (cols.Contains(tableUSBDevice.Comment) && !string.IsNullOrEmpty(Comment))
                writer.WriteAttributeString("comment", Comment);

            WriteEndAttributeXml(writer);

            if (cols.Contains(tableUSBDevice.Manufacturer))
                WriteManufacturerRows(writer);

            if (cols.Contains(tableUSBDevice.Product))
                WriteProductRows(writer);
        }

        // common end write helper
        private void WriteEndAttributeXml(System.Xml.XmlWriter writer) {
            // add 'scanned' column - always written
            // even if 'not scanned', still want to know that we tried to scan the device
            writer.WriteStartAttribute("scanned");
            writer.WriteValue(this.Scanned);
            writer.WriteEndAttribute();
        }

        // common start write helper
        private void WriteStartXml(System.Xml.XmlWriter writer) {
            writer.WriteStartElement("ESMReport");

            writer.WriteStartAttribute("xsi", "type", "http://www.w3.org/2001/XMLSchema-instance");
            writer.WriteValue("TCUSBDeviceReport");
            writer.WriteEndAttribute();

            writer.WriteAttributeString("ReportDate", this.ScanDate);
        }

        private void WriteManufacturerRows(System.Xml.XmlWriter writer) {
            // this will get the manufacturer name from the OS device table
            // in case General process doesn't
            UpdateManufacturer();
            ManufacturerRow[] rows = GetManufacturerRows();
            if (rows != null && rows.Length > 0) {
                writer.WriteStartElement("manufacturerList");
                foreach (ManufacturerRow row in rows) {
                    row.WriteXml(writer);
                }
                writer.WriteFullEndElement();
            }
        }

        private void WriteProductRows(System.Xml.XmlWriter writer) {
            // this will get the product name from the OS device table
            // in case General process doesn't
            UpdateProduct();
            ProductRow[] rows = GetProductRows();
            if (rows != null && rows.Length > 0) {
                writer.WriteStartElement("productList");
                foreach (ProductRow row in rows) {
                    row.WriteXml(writer);
                }
                writer.WriteFullEndElement();
            }
        }
        
        #endregion
    }






    /// <summary>
    ///Represents strongly named DataRow class.
    ///</summary>
    public class USBHashRow : DataRow {
        
        private USBHashTable tableUSBHash;
        
        internal USBHashRow(DataRowBuilder rb) : base(rb) {
            this.tableUSBHash = ((USBHashTable)(this.Table));
        }

        public string Hash {
            get {
                object value = this[this.tableUSBHash.Hash];
                if ((value.GetType() == typeof(string))) {
                    return ((string)(value));
                }
                return string.Empty;
            }
            set {
                this[this.tableUSBHash.Hash] = value;
            }
        }

        public int USBDeviceID {
            get {
                return ((int)(this[this.tableUSBHash.USBDeviceId]));
            }
            set {
                this[this.tableUSBHash.USBDeviceId] = value;
            }
        }

        public USBDeviceRow ParentRow {
            get {
                return ((USBDeviceRow)(this.GetParentRow(this.Table.ParentRelations["USBDevice_hash"])));
            }
            set {
                this.SetParentRow(value, this.Table.ParentRelations["USBDevice_hash"]);
            }
        }
    }




    /// <summary>
    ///Represents strongly named DataRow class.
    ///</summary>
    public class ManufacturerRow : DataRow {
        
        private ManufacturerTable tablemanufacturer;
        
        internal ManufacturerRow(DataRowBuilder rb) : base(rb) {
            this.tablemanufacturer = ((ManufacturerTable)(this.Table));
        }

        public string Value {
            get {
                object value = this[this.tablemanufacturer.Value];
                if ((value.GetType() == typeof(string))) {
                    return ((string)(value));
                }
                return string.Empty;
            }
            set {
                this[this.tablemanufacturer.Value] = value;
            }
        }

        public int LCID {
            get {
                return ((int)(this[this.tablemanufacturer.LCID]));
            }
            set {
                this[this.tablemanufacturer.LCID] = value;
            }
        }

        public string Language {
            get {
                object value = this[this.tablemanufacturer.Language];
                if ((value.GetType() == typeof(string))) {
                    return ((string)(value));
                }
                return string.Empty;
            }
            set {
                this[this.tablemanufacturer.Language] = value;
            }
        }

        public int USBDeviceID {
            get {
                return ((int)(this[this.tablemanufacturer.USBDeviceId]));
            }
            set {
                this[this.tablemanufacturer.USBDeviceId] = value;
            }
        }

        public USBDeviceRow ParentRow {
            get {
                return ((USBDeviceRow)(this.GetParentRow(this.Table.ParentRelations["USBDevice_manufacturer"])));
            }
            set {
                this.SetParentRow(value, this.Table.ParentRelations["USBDevice_manufacturer"]);
            }
        }

        #region XML

        public void WriteXml(System.Xml.XmlWriter writer) {
            writer.WriteStartElement("manufacturer");
            writer.WriteAttributeString("value", Value);
            writer.WriteStartAttribute("lcid");
            writer.WriteValue(LCID);
            writer.WriteEndAttribute();
            writer.WriteAttributeString("language", Language);
            writer.WriteFullEndElement();
        }

        #endregion
    }





    /// <summary>
    ///Represents strongly named DataRow class.
    ///</summary>
    public class ProductRow : DataRow {
        
        private ProductTable tableproduct;
        
        internal ProductRow(DataRowBuilder rb) : base(rb) {
            this.tableproduct = ((ProductTable)(this.Table));
        }

        public string Value {
            get {
                object value = this[this.tableproduct.Value];
                if ((value.GetType() == typeof(string))) {
                    return ((string)(value));
                }
                return string.Empty;
            }
            set {
                this[this.tableproduct.Value] = value;
            }
        }

        public int LCID {
            get {
                return ((int)(this[this.tableproduct.LCID]));
            }
            set {
                this[this.tableproduct.LCID] = value;
            }
        }

        public string Language {
            get {
                object value = this[this.tableproduct.Language];
                if ((value.GetType() == typeof(string))) {
                    return ((string)(value));
                }
                return string.Empty;
            }
            set {
                this[this.tableproduct.Language] = value;
            }
        }

        public int USBDeviceID {
            get {
                return ((int)(this[this.tableproduct.USBDeviceId]));
            }
            set {
                this[this.tableproduct.USBDeviceId] = value;
            }
        }

        public USBDeviceRow ParentRow {
            get {
                return ((USBDeviceRow)(this.GetParentRow(this.Table.ParentRelations["USBDevice_product"])));
            }
            set {
                this.SetParentRow(value, this.Table.ParentRelations["USBDevice_product"]);
            }
        }

        #region XML

        public void WriteXml(System.Xml.XmlWriter writer) {
            writer.WriteStartElement("product");
            writer.WriteAttributeString("value", Value);
            writer.WriteStartAttribute("lcid");
            writer.WriteValue(LCID);
            writer.WriteEndAttribute();
            writer.WriteAttributeString("language", Language);
            writer.WriteFullEndElement();
        }

        #endregion
    }




    /// <summary>
    ///Represents strongly named DataRow class.
    ///</summary>
    public class RSDeviceRow : DataRow {
        
        private RSDeviceTable tableRSDevice;
        
        internal RSDeviceRow(DataRowBuilder rb) : base(rb) {
            this.tableRSDevice = ((RSDeviceTable)(this.Table));
        }

        public string Name {
            get {
                object value = this[this.tableRSDevice.Name];
                if ((value.GetType() == typeof(string))) {
                    return ((string)(value));
                }
                return string.Empty;
            }
            set {
                this[this.tableRSDevice.Name] = value;
            }
        }

        public RSDEnforcement Enforcement {
            get {
                return ((RSDEnforcement)(System.Byte)(this[this.tableRSDevice.Enforcement]));
            }
            set {
                this[this.tableRSDevice.Enforcement] = value;
            }
        }

        public System.Byte EnforcementAsByte {
            get {
                return ((System.Byte)(this[this.tableRSDevice.Enforcement]));
            }
        }

        public string SerialNumber {
            get {
                object value = this[this.tableRSDevice.SerialNumber];
                if ((value.GetType() == typeof(string))) {
                    return ((string)(value));
                }
                return string.Empty;
            }
            set {
                this[this.tableRSDevice.SerialNumber] = value;
            }
        }

        public string Description {
            get {
                object value = this[this.tableRSDevice.Description];
                if ((value.GetType() == typeof(string))) {
                    return ((string)(value));
                }
                return string.Empty;
            }
            set {
                this[this.tableRSDevice.Description] = value;
            }
        }

        public string Comment {
            get {
                object value = this[this.tableRSDevice.Comment];
                if ((value.GetType() == typeof(string))) {
                    return ((string)(value));
                }
                return string.Empty;
            }
            set {
                this[this.tableRSDevice.Comment] = value;
            }
        }

        public string OSDeviceID {
            get {
                object value = this[this.tableRSDevice.OSDeviceID];
                if ((value.GetType() == typeof(string))) {
                    return ((string)(value));
                }
                return string.Empty;
            }
            set {
                this[this.tableRSDevice.OSDeviceID] = value;
            }
        }

        public bool Scanned {
            get {
                return ((bool)(this[this.tableRSDevice.Scanned]));
            }
            set {
                this[this.tableRSDevice.Scanned] = value;
            }
        }

        public string ScanDate {
            get {
                object value = this[this.tableRSDevice.ScanDate];
                if ((value.GetType() == typeof(string))) {
                    return ((string)(value));
                }
                return string.Empty;
            }
            set {
                this[this.tableRSDevice.ScanDate] = value;
            }
        }

        public RSDMergeColumn MergeColumn {
            get {
                return ((RSDMergeColumn)(System.Byte)(this[this.tableRSDevice.MergeColumn]));
            }
            set {
                this[this.tableRSDevice.MergeColumn] = value;
            }
        }

        public MergeRowState MergeState {
            get {
                return ((MergeRowState)(System.Byte)(this[this.tableRSDevice.MergeState]));
            }
            set {
                this[this.tableRSDevice.MergeState] = value;
            }
        }

        /// <summary>the hash ID used to find duplicate rows</summary>
        public string MergeHashID {
            get {
                object value = this[this.tableRSDevice.MergeHashID];
                if ((value.GetType() == typeof(string))) {
                    return ((string)(value));
                }
                return string.Empty;
            }
            set {
                this[this.tableRSDevice.MergeHashID] = value;
            }
        }

        /// <summary>
        ///  A helper to read MergeHashID and return the duplicate row.
        ///  Returns null if no duplicate row.
        /// </summary>
        public RSDeviceRow DupMergeRow {
            get {
                string hashID = MergeHashID;
                if (string.IsNullOrEmpty(hashID)) return null;

                RSDHashRow row = tableRSDevice.DeviceDataSet.RSDHashTable.Find(hashID);
                if (row == null) {
                    return null;
                }
                else {
                    return row.ParentRow;
                }
            }
        }

        /// <summary>The ID column is the identity primary key for each row.</summary>
        public int ID {
            get {
                return ((int)(this[this.tableRSDevice.ID]));
            }
            set {
                this[this.tableRSDevice.ID] = value;
            }
        }

        /// <summary>
        /// Get the parent row in the table USBDevice
        /// in the Relation USBDevice_rsDevice.
        /// </summary>
        /// <returns></returns>
        public USBDeviceRow ParentRow {
            get {
                return ((USBDeviceRow)(this.GetParentRow(this.Table.ParentRelations["USBDevice_rsDevice"])));
            }
            set {
                this.SetParentRow(value, this.Table.ParentRelations["USBDevice_rsDevice"]);
            }
        }

        /// <summary>
        /// Get the child rows in the table RSDHash 
        /// in the Relation RSDevice_hash.
        /// </summary>
        /// <returns></returns>
        public RSDHashRow[] GetHashRows() {
            if (this.Table.ChildRelations["RSDevice_hash"] == null)
                return new RSDHashRow[0];
            return (RSDHashRow[])this.GetChildRows(this.Table.ChildRelations["RSDevice_hash"]);
        }

        #region helpers

        public bool AllColumnsAreEmpty() {
            if (Enforcement != RSDEnforcement.Default) return false;

            if (!String.IsNullOrEmpty(Name)) return false;

            if (!string.IsNullOrEmpty(Comment)) return false;

            return IsRowEmpty();
        }

        public bool IsRowEmpty() {
            if (!String.IsNullOrEmpty(SerialNumber)) return false;

            if (!String.IsNullOrEmpty(Description)) return false;

            if (!String.IsNullOrEmpty(OSDeviceID)) return false;

            return true;
        }

        #endregion

        #region XML functions

        /// <summary>
        /// The XMLWriter writes all elements in the XML file.
        /// </summary>
        /// <param name="writer">XML writer</param>       
        public void WriteXml(System.Xml.XmlWriter writer) {
            WriteXml(writer, null);
        }

        public void WriteXml(System.Xml.XmlWriter writer, System.Collections.Generic.List<DataColumn> cols) {
            WriteStartXml(writer);
            if (cols == null || cols.Count == 0) {
                WriteAllXml(writer);
            }
            else {
                WriteColumnXml(writer, cols);
            }
            writer.WriteFullEndElement();
        }

        public void WriteAllXml(System.Xml.XmlWriter writer) {
            // if nothing to write, return and don't write this row
            if (IsRowEmpty()) return;

            if (!string.IsNullOrEmpty(Name))
                writer.WriteAttributeString("name", Name);

            writer.WriteAttributeString("enforcement", Enforcement.ToString());

            if (!string.IsNullOrEmpty(SerialNumber))
                writer.WriteAttributeString("serialNumber", SerialNumber);

            if (!string.IsNullOrEmpty(Description))
                writer.WriteAttributeString("description", Description);

            if (!string.IsNullOrEmpty(Comment))
                writer.WriteAttributeString("comment", Comment);

            if (!string.IsNullOrEmpty(OSDeviceID))
                writer.WriteAttributeString("osDeviceID", OSDeviceID);

            WriteEndAttributeXml(writer);
        }

        private void WriteColumnXml(System.Xml.XmlWriter writer, System.Collections.Generic.List<DataColumn> cols) {
            if (cols.Contains(this.tableRSDevice.Name) && !string.IsNullOrEmpty(Name))
                writer.WriteAttributeString("name", Name);

            if (cols.Contains(this.tableRSDevice.Enforcement))
                writer.WriteAttributeString("enforcement", Enforcement.ToString());

            if (cols.Contains(this.tableRSDevice.SerialNumber) && !string.IsNullOrEmpty(SerialNumber))
                writer.WriteAttributeString("serialNumber", SerialNumber);

            if (cols.Contains(this.tableRSDevice.Description) && !string.IsNullOrEmpty(Description))
                writer.WriteAttributeString("description", Description);
            
            if (cols.Contains(this.tableRSDevice.Comment) && !string.IsNullOrEmpty(Comment))
                writer.WriteAttributeString("comment", Comment);

            if (cols.Contains(this.tableRSDevice.OSDeviceID) && !string.IsNullOrEmpty(OSDeviceID))
                writer.WriteAttributeString("osDeviceID", OSDeviceID);
            
            WriteEndAttributeXml(writer);
        }

        // common end write helper
        private void WriteEndAttributeXml(System.Xml.XmlWriter writer) {
            // add 'scanned' column - always written
            // even if 'not scanned', still want to know that we tried to scan the device
            writer.WriteStartAttribute("scanned");
            writer.WriteValue(this.Scanned);
            writer.WriteEndAttribute();
        }

        // common start write helper
        private void WriteStartXml(System.Xml.XmlWriter writer) {
            writer.WriteStartElement("ESMReport");

            writer.WriteStartAttribute("xsi", "type", "http://www.w3.org/2001/XMLSchema-instance");
            writer.WriteValue("TCStorageDeviceReport");
            writer.WriteEndAttribute();

            writer.WriteAttributeString("ReportDate", this.ScanDate);
        }
        #endregion
    }





    /// <summary>
    ///Represents strongly named DataRow class.
    ///</summary>
    public class RSDHashRow : DataRow {
        
        private RSDHashTable tableRSDHash;
        
        internal RSDHashRow(DataRowBuilder rb) : base(rb) {
            this.tableRSDHash = ((RSDHashTable)(this.Table));
        }

        public string Hash {
            get {
                object value = this[this.tableRSDHash.Hash];
                if ((value.GetType() == typeof(string))) {
                    return ((string)(value));
                }
                return string.Empty;
            }
            set {
                this[this.tableRSDHash.Hash] = value;
            }
        }

        public int RSDeviceID {
            get {
                return ((int)(this[this.tableRSDHash.RSDeviceId]));
            }
            set {
                this[this.tableRSDHash.RSDeviceId] = value;
            }
        }

        /// <summary>
        /// Get the parent row in the table RSDevice 
        /// in the Relation RSDevice_hash.
        /// </summary>
        /// <returns></returns>
        public RSDeviceRow ParentRow {
            get {
                return ((RSDeviceRow)(this.GetParentRow(this.Table.ParentRelations["RSDevice_hash"])));
            }
            set {
                this.SetParentRow(value, this.Table.ParentRelations["RSDevice_hash"]);
            }
        }
    }
}


#pragma warning restore 1591
