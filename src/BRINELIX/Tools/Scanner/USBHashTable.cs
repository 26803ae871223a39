/*
 * Pairs hash strings with int device ids in a two-column typed DataTable. The uniqueHash argument
 * of the constructor decides whether the hash column rejects duplicates; the parameterless
 * constructor and CreateInstance both pass true. Find and Contains search DefaultView, so its Sort
 * must be set before either is called.
 */
namespace BRINELIX.Tools.Scanner {
    using System;
    using System.Data;
    using System.Xml.Serialization;
    
    public class USBHashTable : DataTable, System.Collections.IEnumerable {
        public USBHashTable() : this(true) {
        }
    
        public USBHashTable(bool uniqueHash) {
            this.TableName = "USBHash";
            this.BeginInit();
            this.InitClass(uniqueHash);
            this.EndInit();
        }
        
        internal USBHashTable(DataTable table) {
            // Copies settings from a table that must sit in a DataSet, but builds no columns, so
            // Hash and USBDeviceId stay null until InitVars runs.
            this.TableName = table.TableName;
            if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
                this.CaseSensitive = table.CaseSensitive;
            }
            if ((table.Locale.ToString() != table.DataSet.Locale.ToString())) {
                this.Locale = table.Locale;
            }
            if ((table.Namespace != table.DataSet.Namespace)) {
                this.Namespace = table.Namespace;
            }
            this.Prefix = table.Prefix;
            this.MinimumCapacity = table.MinimumCapacity;
        }
        
        public DataColumn Hash { get; private set; }
        public DataColumn USBDeviceId { get; private set; }

        public int Count {
            get {
                return this.Rows.Count;
            }
        }
        
        public USBHashRow this[int index] {
            get {
                return ((USBHashRow)(this.Rows[index]));
            }
        }

        public virtual System.Collections.IEnumerator GetEnumerator() {
            return this.Rows.GetEnumerator();
        }
        
        public override System.Data.DataTable Clone() {
            USBHashTable cln = ((USBHashTable)(base.Clone()));
            cln.InitVars();
            return cln;
        }
        
        protected override System.Data.DataTable CreateInstance() {
            return new USBHashTable();
        }
        
        protected override System.Data.DataRow NewRowFromBuilder(DataRowBuilder builder) {
            return new USBHashRow(builder);
        }
        
        protected override global::System.Type GetRowType() {
            return typeof(USBHashRow);
        }
        
        public void AddRow(USBHashRow row) {
            this.Rows.Add(row);
        }
        
        public USBHashRow AddRow(string hash, int usbDeviceId) {
            USBHashRow rowUSBHashRow = this.NewUSBHashRow();
            // Values go in column order, hash then usbDeviceId; when hash is unique, a repeated
            // hash makes Rows.Add throw and the row is not stored.
            rowUSBHashRow.ItemArray = new object[] {
                        hash,
                        usbDeviceId};
            this.AddRow(rowUSBHashRow);
            return rowUSBHashRow;
        }

        public USBHashRow NewUSBHashRow() {
            return (USBHashRow)NewRow();
        }
        
        public void RemoveRow(USBHashRow row) {
            this.Rows.Remove(row);
        }

        public USBHashRow Find(object key) {
            // FindRows returns every match, so this works whether or not hashes are unique: it
            // returns the first match, or null when there is none.
            DataRowView[] rows = DefaultView.FindRows(key);
            if (rows.Length == 0)
                return null;
            else return (USBHashRow)rows[0].Row;
        }

        public bool Contains(object key) {
            // DataView.Find returns -1 when nothing matches, which gives false here.
            return DefaultView.Find(key) >= 0;
        }

        internal void InitVars() {
            this.Hash = base.Columns["hash"];
            this.USBDeviceId = base.Columns["usbDeviceId"];
        }
        
        private void InitClass() {
            InitClass(true);
        }

        private void InitClass(bool uniqueHash) {
            this.Hash = new System.Data.DataColumn("hash", typeof(string), null, System.Data.MappingType.Hidden);
            base.Columns.Add(this.Hash);
            // usbDeviceId keeps DataColumn's default AllowDBNull of true, so it may hold DBNull;
            // only hash is made non-null, with an empty-string default.
            this.USBDeviceId = new System.Data.DataColumn("usbDeviceId", typeof(int), null, System.Data.MappingType.Hidden);
            base.Columns.Add(this.USBDeviceId);
            this.Hash.AllowDBNull = false;
            this.Hash.Namespace = "";
            this.Hash.DefaultValue = "";
            // With uniqueHash false, several rows may share a hash, and Find then returns only the
            // first of them.
            this.Hash.Unique = uniqueHash;

        }
    }
}
