/*
 * Holds pairs of a removable drive hash string and an int drive row id in a typed DataTable, so
 * that a drive already seen can be found again by its hash. The public constructors create the two
 * columns through InitClass, and uniqueHash decides whether a second row with the same hash is
 * refused. The internal constructor copies only table settings, so InitVars must then bind the
 * column properties by name. AddRow adds a row at once, and Find looks a key up through the
 * default view, returning the first match or null.
 */
namespace BRINELIX.Tools.Scanner {
    using System;
    using System.Data;
    using System.Xml.Serialization;
    
    /// <summary>
    /// Links a removable drive hash to its drive row id so repeated drives can be found; the
    /// counterpart of USBHashTable.
    /// </summary>
    public class RSDHashTable : DataTable, System.Collections.IEnumerable {
        public RSDHashTable() : this(true) {
        }
    
        /// <summary>
        /// With uniqueHash false, several rows may share one hash. Find then returns only the first
        /// of them.
        /// </summary>
        public RSDHashTable(bool uniqueHash) {
            this.TableName = "RSDHash";
            this.BeginInit();
            this.InitClass(uniqueHash);
            this.EndInit();
        }
        
        /// <summary>
        /// Reads table.DataSet, so the source table must belong to a data set. CaseSensitive,
        /// Locale and Namespace are copied only where they differ from the data set's. No columns
        /// are created here, so Hash and RSDeviceId stay null until InitVars runs.
        /// </summary>
        internal RSDHashTable(DataTable table) {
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
        public DataColumn RSDeviceId { get; private set; }

        public int Count {
            get {
                return this.Rows.Count;
            }
        }
        
        public RSDHashRow this[int index] {
            get {
                return ((RSDHashRow)(this.Rows[index]));
            }
        }

        public virtual System.Collections.IEnumerator GetEnumerator() {
            return this.Rows.GetEnumerator();
        }
        
        /// <summary>
        /// InitVars rebinds Hash and RSDeviceId to the clone's own columns by name, so the
        /// properties refer to the new table's columns.
        /// </summary>
        public override System.Data.DataTable Clone() {
            RSDHashTable cln = ((RSDHashTable)(base.Clone()));
            cln.InitVars();
            return cln;
        }
        
        /// <summary>
        /// Always builds a table with a unique hash column, whatever the table being cloned was
        /// built with.
        /// </summary>
        protected override System.Data.DataTable CreateInstance() {
            return new RSDHashTable();
        }
        
        protected override System.Data.DataRow NewRowFromBuilder(DataRowBuilder builder) {
            return new RSDHashRow(builder);
        }
        
        protected override global::System.Type GetRowType() {
            return typeof(RSDHashRow);
        }
        
        /// <summary>
        /// The array order, hash then rsDeviceId, must match the column order InitClass adds.
        /// Rows.Add enforces the hash rules and throws on a repeated hash when the column is
        /// unique.
        /// </summary>
        public RSDHashRow AddRow(string hash, int rsDeviceId) {
            RSDHashRow rowRSDHashRow = this.NewRSDHashRow();
            rowRSDHashRow.ItemArray = new object[] {
                        hash,
                        rsDeviceId};
            this.Rows.Add(rowRSDHashRow);
            return rowRSDHashRow;
        }

        public RSDHashRow NewRSDHashRow() {
            return (RSDHashRow)NewRow();
        }
        
        public void RemoveRow(RSDHashRow row) {
            this.Rows.Remove(row);
        }

        /// <summary>
        /// DataView.FindRows searches on the columns DefaultView is sorted by, so the key is
        /// matched against that sort. With non-unique hashes only the first matching row is
        /// returned, and no match gives null.
        /// </summary>
        public RSDHashRow Find(object key) {
            DataRowView[] rows = DefaultView.FindRows(key);
            if (rows.Length == 0)
                return null;
            else return (RSDHashRow)rows[0].Row;
        }

        /// <summary>
        /// Used after Clone and for tables built by the internal constructor. The column names must
        /// match those given in InitClass.
        /// </summary>
        internal void InitVars() {
            this.Hash = base.Columns["hash"];
            this.RSDeviceId = base.Columns["rsDeviceId"];
        }
        
        private void InitClass() {
            InitClass(true);
        }

        private void InitClass(bool uniqueHash) {
            this.Hash = new System.Data.DataColumn("hash", typeof(string), null, System.Data.MappingType.Hidden);
            base.Columns.Add(this.Hash);
            this.RSDeviceId = new System.Data.DataColumn("rsDeviceId", typeof(int), null, System.Data.MappingType.Hidden);
            base.Columns.Add(this.RSDeviceId);
            this.Hash.AllowDBNull = false;
            this.Hash.Namespace = "";
            this.Hash.DefaultValue = "";
            // When unique, adding a row whose hash equals an existing one throws a
            // ConstraintException. Because the default is the empty string, two rows left at the
            // default hash also collide.
            this.Hash.Unique = uniqueHash;

        }
    }
}
