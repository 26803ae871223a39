/*
 * Defines the typed DataTable of removable drives. InitClass builds twelve columns, with an
 * auto-increment primary key id last, and the table adds typed row access and typed change events
 * that fire after the base DataTable events. Rows come in through AddRow, which maps positional
 * values onto the columns, or through CloneRSDeviceRow, which copies a row under a fresh id; both
 * depend on the column order InitClass sets. Validate checks incoming values against length and
 * range limits and replaces bad ones with defaults from Settings, ORing a flag for each replaced
 * field into a mask the caller keeps. Column defaults are read from Settings once, when the table
 * is built.
 */
namespace BRINELIX.Tools.Scanner {
    using System;
    using System.Data;
    using System.Xml.Serialization;
    
    /// <summary>
    /// The removable drive table, the counterpart of <see cref="USBDeviceTable"/>: one row per drive
    /// with its name, enforcement, serial number, description, comment and OS device ID.
    /// </summary>
    public class RSDeviceTable : DataTable, System.Collections.IEnumerable {
        
        /// <summary>
        /// The four handler fields hold the subscribers of the typed events below. Each stays null
        /// until something subscribes, and the matching OnRow override checks for null before
        /// invoking it.
        /// </summary>
        private RSDeviceRowChangeEventHandler rowChangingHandler;
        
        private RSDeviceRowChangeEventHandler rowChangedHandler;
        
        private RSDeviceRowChangeEventHandler rowDeletingHandler;
        
        private RSDeviceRowChangeEventHandler rowDeletedHandler;

        /// <summary>
        /// Names of the first six columns only, those shown to users. Entry i pairs with
        /// ColumnDisplayNames[i]. The scan, merge and id columns are left out.
        /// </summary>
        public static readonly string[] ColumnNames = new string[] {
                   "name",
                   "enforcement",
                   "serialNumber",
                   "description",
                   "comment",
                   "osDeviceID"
        };
        
        /// <summary>
        /// One display header per comma-separated entry, expected in the same order and count (6)
        /// as ColumnNames.
        /// </summary>
        public static readonly string[] ColumnDisplayNames = Properties.Resources.GRID_RSD_HEADERS.Split(",".ToCharArray());
        
        /// <summary>
        /// Adds a subscriber without a lock. It combines the handler with the delegate it read,
        /// swaps the result in with CompareExchange only if the field still holds what was read,
        /// and otherwise retries with the newer value. This keeps two threads subscribing at once
        /// from losing one of the handlers. The other three events repeat this pattern on their own
        /// fields.
        /// </summary>
        public event RSDeviceRowChangeEventHandler RSDeviceRowChanging {
            add {
                RSDeviceRowChangeEventHandler h = this.rowChangingHandler;
                RSDeviceRowChangeEventHandler p;
                do {
                    p = h;
                    RSDeviceRowChangeEventHandler tmp = (RSDeviceRowChangeEventHandler)System.Delegate.Combine(p, value);
                    h = System.Threading.Interlocked.CompareExchange<RSDeviceRowChangeEventHandler>(ref this.rowChangingHandler, tmp, p);
                }
                while ((object)(h) != (object)(p));
            }
            // Uses the same retry loop for removal. Delegate.Remove returns the list unchanged
            // when the handler was never added, so removing an unknown handler is a no-op.
            remove {
                RSDeviceRowChangeEventHandler h = this.rowChangingHandler;
                RSDeviceRowChangeEventHandler p;
                do {
                    p = h;
                    RSDeviceRowChangeEventHandler tmp = (RSDeviceRowChangeEventHandler)System.Delegate.Remove(p, value);
                    h = System.Threading.Interlocked.CompareExchange<RSDeviceRowChangeEventHandler>(ref this.rowChangingHandler, tmp, p);
                }
                while ((object)(h) != (object)(p));
            }
        }
        
        public event RSDeviceRowChangeEventHandler RSDeviceRowChanged {
            add {
                RSDeviceRowChangeEventHandler h = this.rowChangedHandler;
                RSDeviceRowChangeEventHandler p;
                do {
                    p = h;
                    RSDeviceRowChangeEventHandler tmp = (RSDeviceRowChangeEventHandler)System.Delegate.Combine(p, value);
                    h = System.Threading.Interlocked.CompareExchange<RSDeviceRowChangeEventHandler>(ref this.rowChangedHandler, tmp, p);
                }
                while ((object)(h) != (object)(p));
            }
            remove {
                RSDeviceRowChangeEventHandler h = this.rowChangedHandler;
                RSDeviceRowChangeEventHandler p;
                do {
                    p = h;
                    RSDeviceRowChangeEventHandler tmp = (RSDeviceRowChangeEventHandler)System.Delegate.Remove(p, value);
                    h = System.Threading.Interlocked.CompareExchange<RSDeviceRowChangeEventHandler>(ref this.rowChangedHandler, tmp, p);
                }
                while ((object)(h) != (object)(p));
            }
        }
        
        public event RSDeviceRowChangeEventHandler RSDeviceRowDeleting {
            add {
                RSDeviceRowChangeEventHandler h = this.rowDeletingHandler;
                RSDeviceRowChangeEventHandler p;
                do {
                    p = h;
                    RSDeviceRowChangeEventHandler tmp = (RSDeviceRowChangeEventHandler)System.Delegate.Combine(p, value);
                    h = System.Threading.Interlocked.CompareExchange<RSDeviceRowChangeEventHandler>(ref this.rowDeletingHandler, tmp, p);
                }
                while ((object)(h) != (object)(p));
            }
            remove {
                RSDeviceRowChangeEventHandler h = this.rowDeletingHandler;
                RSDeviceRowChangeEventHandler p;
                do {
                    p = h;
                    RSDeviceRowChangeEventHandler tmp = (RSDeviceRowChangeEventHandler)System.Delegate.Remove(p, value);
                    h = System.Threading.Interlocked.CompareExchange<RSDeviceRowChangeEventHandler>(ref this.rowDeletingHandler, tmp, p);
                }
                while ((object)(h) != (object)(p));
            }
        }
        
        public event RSDeviceRowChangeEventHandler RSDeviceRowDeleted {
            add {
                RSDeviceRowChangeEventHandler h = this.rowDeletedHandler;
                RSDeviceRowChangeEventHandler p;
                do {
                    p = h;
                    RSDeviceRowChangeEventHandler tmp = (RSDeviceRowChangeEventHandler)System.Delegate.Combine(p, value);
                    h = System.Threading.Interlocked.CompareExchange<RSDeviceRowChangeEventHandler>(ref this.rowDeletedHandler, tmp, p);
                }
                while ((object)(h) != (object)(p));
            }
            remove {
                RSDeviceRowChangeEventHandler h = this.rowDeletedHandler;
                RSDeviceRowChangeEventHandler p;
                do {
                    p = h;
                    RSDeviceRowChangeEventHandler tmp = (RSDeviceRowChangeEventHandler)System.Delegate.Remove(p, value);
                    h = System.Threading.Interlocked.CompareExchange<RSDeviceRowChangeEventHandler>(ref this.rowDeletedHandler, tmp, p);
                }
                while ((object)(h) != (object)(p));
            }
        }
        
        /// <summary>Initializes a new instance of the <see cref="RSDeviceTable"/> class. </summary>
        public RSDeviceTable() {
            // BeginInit and EndInit bracket InitClass, so the columns, defaults and id constraint
            // are set up as one initialization.
            this.TableName = "RSDevice";
            this.BeginInit();
            this.InitClass();
            this.EndInit();
        }
        
        /// <summary>Initializes a new instance of the <see cref="RSDeviceTable"/> class with the specified values. </summary>
        internal RSDeviceTable(System.Data.DataTable table) {
            // Copies only table-level settings from a table that must be in a data set. No columns
            // are made, so every column property stays null until InitVars binds them.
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
        
        public DeviceDataSet DeviceDataSet {
            get {
                // Null when the table is in no data set or in one that is not a DeviceDataSet.
                return (this.DataSet as DeviceDataSet);
            }
        }
        
        /// <summary>Duplicate removable drive rows in the database.</summary>
        public int DuplicateCount { get; set; }
        
        public int InvalidCount { get; set; }

        /// <summary>
        /// Column handles set by InitClass or InitVars. In a table built by the internal
        /// constructor they are null until InitVars runs.
        /// </summary>
        public DataColumn Name { get; private set; }
        public DataColumn Enforcement { get; private set; }
        public DataColumn SerialNumber { get; private set; }
        public DataColumn Description { get; private set; }
        public DataColumn Comment { get; private set; }
        public DataColumn OSDeviceID { get; private set; }
        /// <summary>
        /// Scan and merge bookkeeping columns, kept out of ColumnNames. MergeColumn holds an
        /// RSDMergeColumn mask and MergeState a MergeRowState, both stored as bytes.
        /// </summary>
        public DataColumn Scanned { get; private set; }
        public DataColumn ScanDate { get; private set; }
        public DataColumn MergeColumn { get; private set; }
        public DataColumn MergeState { get; private set; }
        public DataColumn MergeHashID { get; private set; }
        public DataColumn ID { get; private set; }
        
        /// <summary>
        /// Rows.Count includes rows marked deleted until AcceptChanges removes them.
        /// </summary>
        public int Count {
            get {
                return this.Rows.Count;
            }
        }
        
        /// <summary>
        /// Positional access over Rows from 0 to Count-1. The cast holds because NewRowFromBuilder
        /// makes every row an RSDeviceRow.
        /// </summary>
        public RSDeviceRow this[int index] {
            get {
                return ((RSDeviceRow)(this.Rows[index]));
            }
        }

        public virtual System.Collections.IEnumerator GetEnumerator() {
            return this.Rows.GetEnumerator();
        }
        
        /// <summary>
        /// InitVars makes the column properties refer to the clone's own columns, found by name.
        /// </summary>
        public override System.Data.DataTable Clone() {
            RSDeviceTable cln = ((RSDeviceTable)(base.Clone()));
            cln.InitVars();
            return cln;
        }
        
        protected override System.Data.DataTable CreateInstance() {
            return new RSDeviceTable();
        }
        
        /// <summary>
        /// Makes every row created by NewRow a RSDeviceRow, which the casts in the indexer and the
        /// event overrides depend on.
        /// </summary>
        protected override System.Data.DataRow NewRowFromBuilder(DataRowBuilder builder) {
            return new RSDeviceRow(builder);
        }
        
        protected override global::System.Type GetRowType() {
            return typeof(RSDeviceRow);
        }
        
        /// <summary>
        /// Raises the base RowChanged first, then the typed event with the same row and action.
        /// Plain DataTable listeners therefore see each change before RSDeviceRowChanged
        /// subscribers do.
        /// </summary>
        protected override void OnRowChanged(System.Data.DataRowChangeEventArgs e) {
            base.OnRowChanged(e);
            if ((this.rowChangedHandler != null)) {
                this.rowChangedHandler(this, new RSDeviceRowChangeEvent(((RSDeviceRow)(e.Row)), e.Action));
            }
        }
        
        protected override void OnRowChanging(System.Data.DataRowChangeEventArgs e) {
            base.OnRowChanging(e);
            if ((this.rowChangingHandler != null)) {
                this.rowChangingHandler(this, new RSDeviceRowChangeEvent(((RSDeviceRow)(e.Row)), e.Action));
            }
        }
        
        /// <summary>
        /// By the time RSDeviceRowDeleted runs, the row is marked deleted, and reading its current
        /// values throws. Handlers that need the values should use RSDeviceRowDeleting.
        /// </summary>
        protected override void OnRowDeleted(System.Data.DataRowChangeEventArgs e) {
            base.OnRowDeleted(e);
            if ((this.rowDeletedHandler != null)) {
                this.rowDeletedHandler(this, new RSDeviceRowChangeEvent(((RSDeviceRow)(e.Row)), e.Action));
            }
        }
        
        protected override void OnRowDeleting(System.Data.DataRowChangeEventArgs e) {
            base.OnRowDeleting(e);
            if ((this.rowDeletingHandler != null)) {
                this.rowDeletingHandler(this, new RSDeviceRowChangeEvent(((RSDeviceRow)(e.Row)), e.Action));
            }
        }
        
        /// <summary>
        /// Arguments map by position onto the columns in InitClass order, from name through
        /// mergeHashID. The id column is left out, so the new row keeps its auto-increment value.
        /// Values are not passed through Validate here.
        /// </summary>
        public RSDeviceRow AddRow(string name, RSDEnforcement enforcement, string serialNumber, string description, string comment, string osDeviceID, bool scanned, string scanDate, RSDMergeColumn mergeCol, MergeRowState mergeState, string hash) {
            return this.AddRow(new object[] {
                        name,
                        enforcement,
                        serialNumber,
                        description,
                        comment,
                        osDeviceID,
                        scanned,
                        scanDate,
                        mergeCol,
                        mergeState,
                        hash});
        }

        /// <summary>
        /// The returned row is detached. It is not in Rows until the caller adds it, and its id
        /// comes from the NewRSDeviceRow call below.
        /// </summary>
        public RSDeviceRow CloneRSDeviceRow(RSDeviceRow src) {
            RSDeviceRow rsd = NewRSDeviceRow();
            object[] obj = new object[rsd.ItemArray.Length];
            // The new row's own auto-increment id is put in the last slot before copying, so the
            // copy keeps a fresh key. This relies on "id" being the last column, as InitClass adds
            // it. With 12 columns, slots 0 to 10 come from src and slot 11 keeps the new id.
            // Adding a column after "id" would copy the source id instead and break the unique
            // key.
            obj.SetValue(rsd.ID, rsd.ItemArray.Length-1);
            Array.Copy(src.ItemArray, obj, obj.Length - 1);
            // Assigning the whole array keeps src's scan date and merge values as they are.
            // Constraints such as the unique id are checked only when the row is added.
            rsd.ItemArray = obj;
            return rsd;
        }
        
        public RSDeviceRow NewRSDeviceRow() {
            return ((RSDeviceRow)(this.NewRow()));
        }
        
        /// <summary>
        /// Called by the public AddRow with 11 values for the 12 columns. Assigning a shorter
        /// ItemArray leaves the remaining column, id, at the value the new row got from
        /// NewRSDeviceRow.
        /// </summary>
        private RSDeviceRow AddRow(object[] itemArray) {
            RSDeviceRow newRow = NewRSDeviceRow();
            newRow.ItemArray = itemArray;
            try {
                // Rows.Add enforces the column rules from InitClass. A null in a non-null column,
                // a string over its MaxLength or a repeated id makes it throw, and the row is then
                // not added.
                Rows.Add(newRow);
            } catch (Exception ex) {
                throw ex;
            }
            return newRow;
        }
        
        /// <summary>
        /// Each overload checks one field, named by validateCol, as USBDeviceTable.Validate does.
        /// An out-of-range value is replaced with the configured default, and the field's flag is
        /// ORed into mergeCol.
        /// </summary>
        public int Validate(int value, RSDMergeColumn validateCol,
                ref RSDMergeColumn mergeCol) {
            // Only the Enforcement field is checked. For any other validateCol, value comes back
            // as given and mergeCol is left unchanged.
            switch (validateCol) {
                case RSDMergeColumn.Enforcement:
                    // A number with no RSDEnforcement member is replaced by the configured default
                    // enforcement, and the Enforcement flag is added to mergeCol.
                    if (!Enum.IsDefined(typeof(RSDEnforcement), value)) {
                        value = (int)Settings.Default.Options_Data_Enforcement;
                        mergeCol |= validateCol;
                    }
                    break;
            }
            return value;
        }

        /// <summary>
        /// Empty strings skip the length checks and return unchanged. Null, a value the report
        /// left out while its Options_Merge_Invalid flag is on, is replaced and flagged like an
        /// overlong one. The limits here must stay equal to the MaxLength values set in InitClass.
        /// </summary>
        public string Validate(string value, RSDMergeColumn validateCol,
                ref RSDMergeColumn mergeCol) {
            // Example: with mergeCol at RSDMergeColumn.None, a 127-character description becomes
            // Options_Data_Description and mergeCol gains the Description flag. A later call for
            // an overlong comment on the same row adds the Comment flag as well, so one mask
            // collects every replaced field. A validateCol not listed here, such as Enforcement,
            // returns the string unchanged.
            switch (validateCol) {
                case RSDMergeColumn.Name:
                    if (value != string.Empty)
                        if (value == null || value.Length > 1024) {
                            // The replacement default is not itself checked against the limit, so
                            // a default longer than the column's MaxLength would still make
                            // Rows.Add throw.
                            value = Settings.Default.Options_Data_Name;
                            mergeCol |= validateCol;
                        }
                    break;
                case RSDMergeColumn.SerialNumber:
                    // This limit comes from DeviceManager.USBSTR_MAXLEN, while the column's
                    // MaxLength is 126. A string that passes here but is longer than the column
                    // allows makes Rows.Add throw.
                    if (value != string.Empty)
                        if (value == null || value.Length > DeviceManager.USBSTR_MAXLEN) {
                            value = Settings.Default.Options_Data_SerialNumber;
                            mergeCol |= validateCol;
                        }
                    break;
                case RSDMergeColumn.Description:
                    if (value != string.Empty)
                        if (value == null || value.Length > 126) {
                            value = Settings.Default.Options_Data_Description;
                            mergeCol |= validateCol;
                        }
                    break;
                // The OS device ID limit comes from DeviceManager.OSDEVICE_MAXLEN and is checked
                // against the column's MaxLength of 256 only when the row is added.
                case RSDMergeColumn.OSDeviceID:
                    if (value != string.Empty)
                        if (value == null || value.Length > DeviceManager.OSDEVICE_MAXLEN) {
                            value = Settings.Default.Options_Data_OSDeviceID;
                            mergeCol |= validateCol;
                        }
                    break;
                case RSDMergeColumn.Comment:
                    if (value != string.Empty)
                        if (value == null || value.Length > DeviceManager.COMMENT_MAXLEN) {
                            value = Settings.Default.Options_Data_Comment;
                            mergeCol |= validateCol;
                        }
                    break;
            }
            return value;
        }

        /// <summary>
        /// Rebinds the column properties by name after a clone or schema load.
        /// </summary>
        internal void InitVars() {
            this.Name = base.Columns["name"];
            this.Enforcement = base.Columns["enforcement"];
            this.SerialNumber = base.Columns["serialNumber"];
            this.Description = base.Columns["description"];
            this.Comment = base.Columns["comment"];
            this.OSDeviceID = base.Columns["osDeviceID"];
            this.Scanned = base.Columns["scanned"];
            this.ScanDate = base.Columns["scanDate"];
            this.MergeColumn = base.Columns["mergeColumn"];
            this.MergeState = base.Columns["mergeState"];
            this.MergeHashID = base.Columns["mergeHashID"];
            this.ID = base.Columns["id"];
        }
        
        private void InitClass() {
            // The column order here defines ItemArray positions used by AddRow and
            // CloneRSDeviceRow, so new columns must go before "id", never after it.
            this.Name = new System.Data.DataColumn("name", typeof(string), null, System.Data.MappingType.Hidden);
            base.Columns.Add(this.Name);
            this.Enforcement = new System.Data.DataColumn("enforcement", typeof(byte), null, System.Data.MappingType.Hidden);
            base.Columns.Add(this.Enforcement);
            this.SerialNumber = new System.Data.DataColumn("serialNumber", typeof(string), null, System.Data.MappingType.Hidden);
            base.Columns.Add(this.SerialNumber);
            this.Description = new System.Data.DataColumn("description", typeof(string), null, System.Data.MappingType.Hidden);
            base.Columns.Add(this.Description);
            this.Comment = new System.Data.DataColumn("comment", typeof(string), null, System.Data.MappingType.Hidden);
            base.Columns.Add(this.Comment);
            this.OSDeviceID = new System.Data.DataColumn("osDeviceID", typeof(string), null, System.Data.MappingType.Hidden);
            base.Columns.Add(this.OSDeviceID);
            this.Scanned = new System.Data.DataColumn("scanned", typeof(bool), null, System.Data.MappingType.Hidden);
            base.Columns.Add(this.Scanned);
            this.ScanDate = new System.Data.DataColumn("scanDate", typeof(string), null, System.Data.MappingType.Hidden);
            base.Columns.Add(this.ScanDate);
            this.MergeColumn = new System.Data.DataColumn("mergeColumn", typeof(byte), null, System.Data.MappingType.Hidden);
            base.Columns.Add(this.MergeColumn);
            this.MergeState = new System.Data.DataColumn("mergeState", typeof(byte), null, System.Data.MappingType.Hidden);
            base.Columns.Add(this.MergeState);
            this.MergeHashID = new System.Data.DataColumn("mergeHashID", typeof(string), null, System.Data.MappingType.Hidden);
            base.Columns.Add(this.MergeHashID);
            this.ID = new System.Data.DataColumn("id", typeof(int), null, System.Data.MappingType.Hidden);
            base.Columns.Add(this.ID);
            // The third argument makes this constraint the primary key, so ID becomes the table's
            // PrimaryKey and Rows.Find can look a row up by id.
            this.Constraints.Add(new System.Data.UniqueConstraint("Constraint1", new System.Data.DataColumn[] {
                            this.ID}, true));

            // Defaults come from settings read once when the table is built.
            this.Name.AllowDBNull = false;
            this.Name.Namespace = "";
            this.Name.DefaultValue = Settings.Default.Options_Data_Name;
            this.Name.MaxLength = 1024;
            this.Enforcement.AllowDBNull = false;
            this.Enforcement.Namespace = "";
            this.Enforcement.DefaultValue = Settings.Default.Options_Data_Enforcement;
            this.SerialNumber.AllowDBNull = false;
            this.SerialNumber.Namespace = "";
            this.SerialNumber.DefaultValue = Settings.Default.Options_Data_SerialNumber;
            this.SerialNumber.MaxLength = 126;
            this.Description.AllowDBNull = false;
            this.Description.Namespace = "";
            this.Description.DefaultValue = Settings.Default.Options_Data_Description;
            this.Description.MaxLength = 126;
            this.Comment.AllowDBNull = false;
            this.Comment.Namespace = "";
            // Unlike the other text columns, Comment defaults to an empty string, not to a
            // setting, while Validate replaces a bad comment with Options_Data_Comment.
            this.Comment.DefaultValue = string.Empty;
            this.Comment.MaxLength = 1024;
            this.OSDeviceID.AllowDBNull = false;
            this.OSDeviceID.Namespace = "";
            this.OSDeviceID.DefaultValue = Settings.Default.Options_Data_OSDeviceID;
            this.OSDeviceID.MaxLength = 256;

            this.Scanned.AllowDBNull = false;
            this.Scanned.Namespace = "";
            this.Scanned.DefaultValue = false;
            this.ScanDate.AllowDBNull = false;
            this.ScanDate.Namespace = "";
            // Evaluated once, when the table is built. Every row added later without a scan date
            // gets the table's creation time, not the time the row was added.
            this.ScanDate.DefaultValue = DALTALIX.XmlHelper.ToXmlDateTime();

            this.MergeColumn.AllowDBNull = false;
            this.MergeColumn.Namespace = "";
            // New rows start with no flagged columns and no merge state. AddRow and
            // CloneRSDeviceRow overwrite these with the values they pass.
            this.MergeColumn.DefaultValue = RSDMergeColumn.None;
            this.MergeState.AllowDBNull = false;
            this.MergeState.Namespace = "";
            this.MergeState.DefaultValue = MergeRowState.None;
            this.MergeHashID.AllowDBNull = false;
            this.MergeHashID.Namespace = "";
            this.MergeHashID.DefaultValue = "";
            this.ID.AllowDBNull = false;
            // Ids start at 1 and rise by the default step of 1, so the first three rows added get
            // 1, 2 and 3.
            this.ID.AutoIncrement = true;
            this.ID.AutoIncrementSeed = 1;
            this.ID.Unique = true;
        }
    }
}
