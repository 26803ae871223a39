/*
 * Stores scanned USB device records in a typed DataTable with 24 columns, which InitClass builds
 * in a fixed order that sets the ItemArray positions AddRow and CloneUSBDeviceRow fill, with the
 * auto-increment id column last. Raw report values are meant to go through the Validate overloads
 * first. Each overload swaps a missing or out-of-range value for a Settings.Default fallback and
 * ORs the matching USBMergeColumn flag into a mask the caller keeps, which AddRow can then store
 * in mergeColumn. Row changes and deletions raise the base DataTable events and then the typed
 * USBDeviceRow events declared here. Clone and InitVars look columns up by name so the typed
 * column properties stay bound to the table's own columns.
 */
namespace BRINELIX.Tools.Scanner {
    using System;
    using System.Data;
    using System.Xml.Serialization;
    
    public class USBDeviceTable : DataTable, System.Collections.IEnumerable {
        
        /// <summary>
        /// Mask of eleven USBMergeColumn flags covering the descriptor strings and the numeric IDs
        /// and versions; it leaves out Name, Access, OSDeviceID, OSDeviceClass and Comment, which
        /// Validate can also flag.
        /// </summary>
        public const USBMergeColumn USBDeviceDuplicate = USBMergeColumn.Manufacturer | 
                USBMergeColumn.Product | USBMergeColumn.FriendlyName | USBMergeColumn.SerialNumber | 
                USBMergeColumn.USBVersion | USBMergeColumn.DeviceClass | USBMergeColumn.DeviceSubClass | 
                USBMergeColumn.DeviceProtocol | USBMergeColumn.VendorID | USBMergeColumn.ProductID | 
                USBMergeColumn.ProductVersion;

        /// <summary>
        /// Holds the same text the default constructor assigns to TableName, although that
        /// constructor writes a literal rather than using this constant.
        /// </summary>
        public const string TABLENAME = "USBDevice";
        /// <summary>
        /// The COL_ values index ColumnNames, not DataColumn ordinals: COL_PRODUCT is 3 and names
        /// product, while Columns[3] is manufacturerLCID. COL_OSDEVICECLASS (13) comes before
        /// COL_OSDEVICEID (14), although InitClass adds osDeviceID first; the LCID, scan, merge and
        /// id columns have no index here.
        /// </summary>
        public const int COL_FIRST = 0;
        public const int COL_NAME = 0;
        public const int COL_ACCESS = 1;
        public const int COL_MANUFACTURER = 2;
        public const int COL_PRODUCT = 3;
        public const int COL_FRIENDLYNAME = 4;
        public const int COL_SERIALNUMBER = 5;
        public const int COL_USBVERSION = 6;
        public const int COL_DEVICECLASS = 7;
        public const int COL_DEVICESUBCLASS = 8;
        public const int COL_DEVICEPROTOCOL = 9;
        public const int COL_IDVENDOR = 10;
        public const int COL_IDPRODUCT = 11;
        public const int COL_BCDDEVICE = 12;
        public const int COL_OSDEVICECLASS = 13;
        public const int COL_OSDEVICEID = 14;
        public const int COL_COMMENT = 15;
        /// <summary>
        /// COL_LAST is COL_TOTAL - 1, so a loop from COL_FIRST to COL_LAST inclusive visits all 16
        /// ColumnNames entries.
        /// </summary>
        public const int COL_LAST = 15;
        public const int COL_TOTAL = 16;
        
        /// <summary>
        /// Backing delegates for the four typed row events; each is null until a handler is added,
        /// and the OnRow overrides test for null before invoking.
        /// </summary>
        private USBDeviceRowChangeEventHandler rowChangingHandler;
        
        private USBDeviceRowChangeEventHandler rowChangedHandler;
        
        private USBDeviceRowChangeEventHandler rowDeletingHandler;
        
        private USBDeviceRowChangeEventHandler rowDeletedHandler;

        /// <summary>
        /// Schema names in COL_ order; every entry matches a DataColumn name created in InitClass,
        /// so Columns[ColumnNames[i]] finds the column for index i.
        /// </summary>
        public static readonly string[] ColumnNames = new string[] {
                   "name",
                   "access",
                   "manufacturer",
                   "product",
                   "friendlyName",
                   "serialNumber",
                   "usbVersion",
                   "deviceClass",
                   "deviceSubClass",
                   "deviceProtocol",
                   "idVendor",
                   "idProduct",
                   "bcdDevice",
                   "osDeviceClass",
                   "osDeviceID",
                   "comment"
        };
        
        /// <summary>
        /// Built once when the type is initialised by splitting a resource string at every comma;
        /// the entries are not trimmed, so any space after a comma stays in the header text.
        /// </summary>
        public static readonly string[] ColumnDisplayNames = Properties.Resources.GRID_USB_HEADERS.Split(",".ToCharArray());
        
        public event USBDeviceRowChangeEventHandler USBDeviceRowChanging {
            // Adds without a lock: it reads the current delegate, combines it with value, and
            // stores the result only if the field still holds what was read. If another thread
            // changed the field in between, CompareExchange returns the newer delegate, and the
            // loop retries on that, so neither subscription is lost.
            add {
                USBDeviceRowChangeEventHandler h = this.rowChangingHandler;
                USBDeviceRowChangeEventHandler p;
                do {
                    p = h;
                    USBDeviceRowChangeEventHandler tmp = (USBDeviceRowChangeEventHandler)System.Delegate.Combine(p, value);
                    h = System.Threading.Interlocked.CompareExchange<USBDeviceRowChangeEventHandler>(ref this.rowChangingHandler, tmp, p);
                }
                while ((object)(h) != (object)(p));
            }
            // Uses the same retry loop with Delegate.Remove; removing a handler that was never
            // added leaves the list as it was, and removing the last one puts null back in the
            // field.
            remove {
                USBDeviceRowChangeEventHandler h = this.rowChangingHandler;
                USBDeviceRowChangeEventHandler p;
                do {
                    p = h;
                    USBDeviceRowChangeEventHandler tmp = (USBDeviceRowChangeEventHandler)System.Delegate.Remove(p, value);
                    h = System.Threading.Interlocked.CompareExchange<USBDeviceRowChangeEventHandler>(ref this.rowChangingHandler, tmp, p);
                }
                while ((object)(h) != (object)(p));
            }
        }
        
        public event USBDeviceRowChangeEventHandler USBDeviceRowChanged {
            // Same compare-and-swap accessors as USBDeviceRowChanging, here on rowChangedHandler,
            // which OnRowChanged invokes after a change is applied.
            add {
                USBDeviceRowChangeEventHandler h = this.rowChangedHandler;
                USBDeviceRowChangeEventHandler p;
                do {
                    p = h;
                    USBDeviceRowChangeEventHandler tmp = (USBDeviceRowChangeEventHandler)System.Delegate.Combine(p, value);
                    h = System.Threading.Interlocked.CompareExchange<USBDeviceRowChangeEventHandler>(ref this.rowChangedHandler, tmp, p);
                }
                while ((object)(h) != (object)(p));
            }
            remove {
                USBDeviceRowChangeEventHandler h = this.rowChangedHandler;
                USBDeviceRowChangeEventHandler p;
                do {
                    p = h;
                    USBDeviceRowChangeEventHandler tmp = (USBDeviceRowChangeEventHandler)System.Delegate.Remove(p, value);
                    h = System.Threading.Interlocked.CompareExchange<USBDeviceRowChangeEventHandler>(ref this.rowChangedHandler, tmp, p);
                }
                while ((object)(h) != (object)(p));
            }
        }
        
        public event USBDeviceRowChangeEventHandler USBDeviceRowDeleting {
            // Same compare-and-swap pattern on rowDeletingHandler, which OnRowDeleting invokes
            // before a row is marked deleted.
            add {
                USBDeviceRowChangeEventHandler h = this.rowDeletingHandler;
                USBDeviceRowChangeEventHandler p;
                do {
                    p = h;
                    USBDeviceRowChangeEventHandler tmp = (USBDeviceRowChangeEventHandler)System.Delegate.Combine(p, value);
                    h = System.Threading.Interlocked.CompareExchange<USBDeviceRowChangeEventHandler>(ref this.rowDeletingHandler, tmp, p);
                }
                while ((object)(h) != (object)(p));
            }
            remove {
                USBDeviceRowChangeEventHandler h = this.rowDeletingHandler;
                USBDeviceRowChangeEventHandler p;
                do {
                    p = h;
                    USBDeviceRowChangeEventHandler tmp = (USBDeviceRowChangeEventHandler)System.Delegate.Remove(p, value);
                    h = System.Threading.Interlocked.CompareExchange<USBDeviceRowChangeEventHandler>(ref this.rowDeletingHandler, tmp, p);
                }
                while ((object)(h) != (object)(p));
            }
        }
        
        public event USBDeviceRowChangeEventHandler USBDeviceRowDeleted {
            // Same compare-and-swap pattern on rowDeletedHandler, which OnRowDeleted invokes after
            // the deletion.
            add {
                USBDeviceRowChangeEventHandler h = this.rowDeletedHandler;
                USBDeviceRowChangeEventHandler p;
                do {
                    p = h;
                    USBDeviceRowChangeEventHandler tmp = (USBDeviceRowChangeEventHandler)System.Delegate.Combine(p, value);
                    h = System.Threading.Interlocked.CompareExchange<USBDeviceRowChangeEventHandler>(ref this.rowDeletedHandler, tmp, p);
                }
                while ((object)(h) != (object)(p));
            }
            remove {
                USBDeviceRowChangeEventHandler h = this.rowDeletedHandler;
                USBDeviceRowChangeEventHandler p;
                do {
                    p = h;
                    USBDeviceRowChangeEventHandler tmp = (USBDeviceRowChangeEventHandler)System.Delegate.Remove(p, value);
                    h = System.Threading.Interlocked.CompareExchange<USBDeviceRowChangeEventHandler>(ref this.rowDeletedHandler, tmp, p);
                }
                while ((object)(h) != (object)(p));
            }
        }
        
        /// <summary>Initializes a new instance of the <see cref="USBDeviceTable"/> class. </summary>
        public USBDeviceTable() {
            this.TableName = "USBDevice";
            // InitClass runs inside the BeginInit/EndInit bracket and creates all 24 columns and
            // the primary key on id.
            this.BeginInit();
            this.InitClass();
            this.EndInit();
        }
        
        /// <summary>Initializes a new instance of the <see cref="USBDeviceTable"/> class with the specified values. </summary>
        internal USBDeviceTable(System.Data.DataTable table) {
            // Copies naming and capacity settings from a table that must belong to a DataSet,
            // because table.DataSet is dereferenced. CaseSensitive, Locale and Namespace are
            // copied only where the table differs from its DataSet. No columns are created or
            // looked up here, so the typed column properties stay null until InitVars runs.
            this.TableName = table.TableName;
            if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
                this.CaseSensitive = table.CaseSensitive;
            }
            // Locales are compared by their string names, not by reference.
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
                // Null when the table stands alone or belongs to a DataSet of another type.
                return (this.DataSet as DeviceDataSet);
            }
        }
        
        /// <summary>Duplicate USB rows in the database.</summary>
        public int DuplicateCount { get; set; }
        
        public int InvalidCount { get; set; }

        /// <summary>
        /// Typed handles to the columns: InitClass assigns them at construction, and InitVars
        /// reassigns them by name.
        /// </summary>
        public DataColumn Name { get; private set; }
        public DataColumn Access { get; private set; }
        public DataColumn Manufacturer { get; private set; }
        public DataColumn ManufacturerLCID { get; private set; }
        public DataColumn Product { get; private set; }
        public DataColumn ProductLCID { get; private set; }
        public DataColumn SerialNumber { get; private set; }
        public DataColumn USBVersion { get; private set; }
        public DataColumn DeviceClass { get; private set; }
        public DataColumn DeviceSubClass { get; private set; }
        public DataColumn DeviceProtocol { get; private set; }
        public DataColumn VendorID { get; private set; }
        public DataColumn ProductID { get; private set; }
        public DataColumn ProductVersion { get; private set; }
        public DataColumn FriendlyName { get; private set; }
        public DataColumn OSDeviceID { get; private set; }
        public DataColumn OSDeviceClass { get; private set; }
        public DataColumn Comment { get; private set; }
        public DataColumn Scanned { get; private set; }
        public DataColumn ScanDate { get; private set; }
        public DataColumn MergeColumn { get; private set; }
        public DataColumn MergeState { get; private set; }
        public DataColumn MergeHashID { get; private set; }
        public DataColumn ID { get; private set; }
        
        public int Count {
            get {
                // Counts every entry in Rows, including rows marked deleted whose changes have not
                // yet been accepted.
                return this.Rows.Count;
            }
        }
        
        public USBDeviceRow this[int index] {
            get {
                // The cast holds because NewRowFromBuilder makes every row of this table a
                // USBDeviceRow; an index outside 0 to Count - 1 throws from Rows.
                return ((USBDeviceRow)(this.Rows[index]));
            }
        }

        public virtual System.Collections.IEnumerator GetEnumerator() {
            // Yields the rows as untyped objects in Rows order; callers cast each one to
            // USBDeviceRow.
            return this.Rows.GetEnumerator();
        }
        
        public override System.Data.DataTable Clone() {
            USBDeviceTable cln = ((USBDeviceTable)(base.Clone()));
            // InitVars looks every column up by name in the copy, so the clone's typed properties
            // point at its own DataColumn objects rather than at this table's.
            cln.InitVars();
            return cln;
        }
        
        protected override System.Data.DataTable CreateInstance() {
            // DataTable calls this to create the empty instance behind Clone, which makes a clone
            // a USBDeviceTable and not a plain DataTable.
            return new USBDeviceTable();
        }
        
        protected override System.Data.DataRow NewRowFromBuilder(DataRowBuilder builder) {
            // Every row this table creates, through NewRow or otherwise, is a USBDeviceRow; the
            // casts in the indexer and in the event overrides depend on that.
            return new USBDeviceRow(builder);
        }
        
        protected override global::System.Type GetRowType() {
            return typeof(USBDeviceRow);
        }
        
        protected override void OnRowChanged(System.Data.DataRowChangeEventArgs e) {
            // The base call raises the standard RowChanged event first; the typed event follows
            // with the same row and action.
            base.OnRowChanged(e);
            if ((this.rowChangedHandler != null)) {
                this.rowChangedHandler(this, new USBDeviceRowChangeEvent(((USBDeviceRow)(e.Row)), e.Action));
            }
        }
        
        protected override void OnRowChanging(System.Data.DataRowChangeEventArgs e) {
            // Raised before the change is committed; an exception thrown by a handler propagates
            // out of the edit and stops it, as with the base RowChanging event.
            base.OnRowChanging(e);
            if ((this.rowChangingHandler != null)) {
                this.rowChangingHandler(this, new USBDeviceRowChangeEvent(((USBDeviceRow)(e.Row)), e.Action));
            }
        }
        
        protected override void OnRowDeleted(System.Data.DataRowChangeEventArgs e) {
            // Raised once the row is in the Deleted state; the row is wrapped in
            // USBDeviceRowChangeEvent as in the change handlers.
            base.OnRowDeleted(e);
            if ((this.rowDeletedHandler != null)) {
                this.rowDeletedHandler(this, new USBDeviceRowChangeEvent(((USBDeviceRow)(e.Row)), e.Action));
            }
        }
        
        protected override void OnRowDeleting(System.Data.DataRowChangeEventArgs e) {
            // Raised before the row is marked deleted; the base event fires first, then the typed
            // one.
            base.OnRowDeleting(e);
            if ((this.rowDeletingHandler != null)) {
                this.rowDeletingHandler(this, new USBDeviceRowChangeEvent(((USBDeviceRow)(e.Row)), e.Action));
            }
        }
        
        public void AddRow(USBDeviceRow row) {
            // The row must come from this table's NewUSBDeviceRow. Rows.Add throws if the row
            // already belongs to a table, breaks a MaxLength or null rule, or repeats an id.
            this.Rows.Add(row);
        }
        
        public USBDeviceRow AddRow(string name, USBAccess access, string manufacturer, int manufacturerLCID, string product, int productLCID, string friendlyName, string serialNumber, uint usbVersion, ushort deviceClass, ushort deviceSubClass, ushort deviceProtocol, uint idVendor, uint idProduct, uint bcdDevice, string osDeviceID, string osDeviceClass, string comment, bool scanned, string scanDate, USBMergeColumn mergeCol, MergeRowState mergeState, string hash) {
            // Nothing here calls Validate, so every argument must already fit its column: strings
            // within MaxLength, and no nulls in non-null columns. A null or empty comment is
            // replaced by the text DeviceManager.BuildCommentString builds from deviceClass.
            if (string.IsNullOrEmpty(comment))
                comment = DeviceManager.BuildCommentString(deviceClass);
            // The array holds 23 values in InitClass column order and leaves out the trailing id,
            // which auto-increment supplies. Adding or reordering a column means changing this
            // list to match.
            return this.AddRow(new object[] {
                        name,
                        access,
                        manufacturer,
                        manufacturerLCID,
                        product,
                        productLCID,
                        friendlyName,
                        serialNumber,
                        usbVersion,
                        deviceClass,
                        deviceSubClass,
                        deviceProtocol,
                        idVendor,
                        idProduct,
                        bcdDevice,
                        osDeviceID,
                        osDeviceClass,
                        comment
                    , scanned
                    , scanDate
                    ,mergeCol
                    ,mergeState
                    ,hash});
        }

        /// <summary>
        /// Copies src into a new detached row that keeps its own id. NewUSBDeviceRow hands out a
        /// fresh auto-increment id, that id goes into the last slot, and every earlier slot is
        /// copied from src. The copy is not added to Rows, and src must have the same column layout
        /// with id last.
        /// </summary>
        public USBDeviceRow CloneUSBDeviceRow(USBDeviceRow src) {
            USBDeviceRow usb = NewUSBDeviceRow();
            object[] obj = new object[usb.ItemArray.Length];
            // With 24 columns, obj[23] receives usb.ID, and the next line copies src values 0 to
            // 22 into obj[0] to obj[22].
            obj.SetValue(usb.ID, usb.ItemArray.Length-1);
            Array.Copy(src.ItemArray, obj, obj.Length - 1);
            usb.ItemArray = obj;
            return usb;
        }
        
        public USBDeviceRow NewUSBDeviceRow() {
            // Returns a detached row filled with column defaults; it joins the table only when
            // passed to AddRow or Rows.Add.
            return ((USBDeviceRow)(this.NewRow()));
        }
        
        private USBDeviceRow AddRow(object[] itemArray) {
            USBDeviceRow newRow = NewUSBDeviceRow();
            newRow.ItemArray = itemArray;
            // Any exception from Rows.Add, such as a MaxLength, null or duplicate-id violation,
            // reaches the caller, and the row stays out of the table.
            try {
                Rows.Add(newRow);
            } catch (Exception ex) {
                throw ex;
            }
            return newRow;
        }
        
        public void RemoveRow(USBDeviceRow row) {
            // Rows.Remove takes the row out of the collection at once, instead of leaving it
            // marked deleted until changes are accepted.
            this.Rows.Remove(row);
        }

        public USBDeviceRow Find(object key) {
            // DataView.Find searches on DefaultView's sort key, so DefaultView.Sort must be set
            // before this is called, and Find throws when there is no sort order. A key that
            // matches no row gives -1, and null is returned.
            int ndx = DefaultView.Find(key);
            if (ndx < 0) return null;
            return (USBDeviceRow)DefaultView[ndx].Row;
        }

        /// <summary>
        /// Keeps 32-bit fields within 0 to 65535. A larger value is replaced by that column's
        /// Settings.Default fallback, and validateCol is ORed into mergeCol. The USBVersion.NOT_SET
        /// sentinel (USBVersion, ProductVersion) and UInt32.MaxValue (VendorID, ProductID) pass
        /// through unchanged. For example, a VendorID of 70000 returns Options_Data_VendorID and
        /// adds the VendorID flag, while any other validateCol returns value untouched.
        /// </summary>
        public uint Validate(uint value, USBMergeColumn validateCol,
                ref USBMergeColumn mergeCol) {
            switch (validateCol) {
                case USBMergeColumn.USBVersion:
                    if (value != BRINELIX.Tools.Scanner.USBVersion.NOT_SET)
                        if (value < 0 || value > 65535) {
                            value = Settings.Default.Options_Data_USBVersion;
                            // mergeCol is only ever ORed, so one mask carried across several
                            // Validate calls records every field replaced in the same row.
                            mergeCol |= validateCol;
                        }
                    break;
                case USBMergeColumn.VendorID:
                    if (value != UInt32.MaxValue)
                        if (value < 0 || value > 65535) {
                            value = Settings.Default.Options_Data_VendorID;
                            mergeCol |= validateCol;
                        }
                    break;
                case USBMergeColumn.ProductID:
                    if (value != UInt32.MaxValue)
                        if (value < 0 || value > 65535) {
                            value = Settings.Default.Options_Data_ProductID;
                            mergeCol |= validateCol;
                        }
                    break;
                case USBMergeColumn.ProductVersion:
                    if (value != BRINELIX.Tools.Scanner.USBVersion.NOT_SET)
                        if (value < 0 || value > 65535) {
                            value = Settings.Default.Options_Data_ProductVersion;
                            mergeCol |= validateCol;
                        }
                    break;
            }
            return value;
        }

        /// <summary>
        /// Same pattern for class, subclass and protocol, with a range of 0 to 255, and
        /// USBClassCode.NOT_SET passing through; a DeviceClass of 300 returns
        /// Options_Data_DeviceClass and sets the DeviceClass flag.
        /// </summary>
        public ushort Validate(ushort value, USBMergeColumn validateCol,
                ref USBMergeColumn mergeCol) {
            switch (validateCol) {
                case USBMergeColumn.DeviceClass:
                    if (value != USBClassCode.NOT_SET)
                        if (value < 0 || value > 255) {
                            value = Settings.Default.Options_Data_DeviceClass;
                            mergeCol |= validateCol;
                        }
                    break;
                case USBMergeColumn.DeviceSubClass:
                    if (value != USBClassCode.NOT_SET)
                        if (value < 0 || value > 255) {
                            value = Settings.Default.Options_Data_DeviceSubClass;
                            mergeCol |= validateCol;
                        }
                    break;
                case USBMergeColumn.DeviceProtocol:
                    if (value != USBClassCode.NOT_SET)
                        if (value < 0 || value > 255) {
                            value = Settings.Default.Options_Data_DeviceProtocol;
                            mergeCol |= validateCol;
                        }
                    break;
            }
            return value;
        }

        /// <summary>
        /// Only Access is checked: a value that names no USBAccess member is replaced by
        /// Options_Data_Access cast to int and flagged, and any other column returns value
        /// unchanged.
        /// </summary>
        public int Validate(int value, USBMergeColumn validateCol,
                ref USBMergeColumn mergeCol) {
            switch (validateCol) {
                case USBMergeColumn.Access:
                    if (!Enum.IsDefined(typeof(USBAccess), value)) {
                        value = (int)Settings.Default.Options_Data_Access;
                        mergeCol |= validateCol;
                    }
                    break;
            }
            return value;
        }

        /// <summary>
        /// Empty strings skip the length checks and return unchanged. Null, a value the report
        /// left out while its Options_Merge_Invalid flag is on, is replaced and flagged like an
        /// overlong one; only the default case turns null into an empty string. The limits here
        /// must stay equal to the MaxLength values set in InitClass, or Rows.Add will throw for a
        /// string that passed validation.
        /// </summary>
        public string Validate(string value, USBMergeColumn validateCol,
                ref USBMergeColumn mergeCol) {
            // The || tests short-circuit, so null never reaches Length or IsValidGuid. For
            // example, a 130-character FriendlyName exceeds 126, so it returns
            // Options_Data_FriendlyName and adds the FriendlyName flag.
            switch (validateCol) {
                case USBMergeColumn.Name:
                    if (value != string.Empty)
                        if (value == null || value.Length > 1024) {
                            value = Settings.Default.Options_Data_Name;
                            mergeCol |= validateCol;
                        }
                    break;
                case USBMergeColumn.Manufacturer:
                    if (value != string.Empty)
                        if (value == null || value.Length > DeviceManager.USBSTR_MAXLEN) {
                            value = Settings.Default.Options_Data_Manufacturer;
                            mergeCol |= validateCol;
                        }
                    break;
                case USBMergeColumn.Product:
                    if (value != string.Empty)
                        if (value == null || value.Length > DeviceManager.USBSTR_MAXLEN) {
                            value = Settings.Default.Options_Data_Product;
                            mergeCol |= validateCol;
                        }
                    break;
                case USBMergeColumn.SerialNumber:
                    if (value != string.Empty)
                        if (value == null || value.Length > DeviceManager.USBSTR_MAXLEN) {
                            value = Settings.Default.Options_Data_SerialNumber;
                            mergeCol |= validateCol;
                        }
                    break;
                case USBMergeColumn.FriendlyName:
                    if (value != string.Empty)
                        if (value == null || value.Length > 126) {
                            value = Settings.Default.Options_Data_FriendlyName;
                            mergeCol |= validateCol;
                        }
                    break;
                case USBMergeColumn.OSDeviceID:
                    if (value != string.Empty)
                        if (value == null || value.Length > DeviceManager.OSDEVICE_MAXLEN) {
                            value = Settings.Default.Options_Data_OSDeviceID;
                            mergeCol |= validateCol;
                        }
                    break;
                case USBMergeColumn.OSDeviceClass:
                    if (value != string.Empty)
                        if (value == null || value.Length > DeviceManager.OSDEVICE_MAXLEN || !BRINELIX.Tools.Scanner.OSDeviceClass.IsValidGuid(value)) {
                            value = Settings.Default.Options_Data_OSDeviceClass;
                            mergeCol |= validateCol;
                        }
                    break;
                case USBMergeColumn.Comment:
                    if (value != string.Empty)
                        if (value == null || value.Length > DeviceManager.COMMENT_MAXLEN) {
                            // The fallback is Options_Data_Comment, not the empty string the
                            // Comment column uses as its default.
                            value = Settings.Default.Options_Data_Comment;
                            mergeCol |= validateCol;
                        }
                    break;
                default:
                    // Columns not listed get no length check and never change mergeCol.
                    if (value == null)
                        value = string.Empty;
                    break;
            }
            return value;
        }

        internal void InitVars() {
            // Each column is looked up by the exact name InitClass gave it. Columns[name] returns
            // null for a missing name, so a misspelt or renamed column leaves its property null
            // instead of failing here.
            this.Name = base.Columns["name"];
            this.Access = base.Columns["access"];
            this.Manufacturer = base.Columns["manufacturer"];
            this.ManufacturerLCID = base.Columns["manufacturerLCID"];
            this.Product = base.Columns["product"];
            this.ProductLCID = base.Columns["productLCID"];
            this.FriendlyName = base.Columns["friendlyName"];
            this.SerialNumber = base.Columns["serialNumber"];
            this.USBVersion = base.Columns["usbVersion"];
            this.DeviceClass = base.Columns["deviceClass"];
            this.DeviceSubClass = base.Columns["deviceSubClass"];
            this.DeviceProtocol = base.Columns["deviceProtocol"];
            this.VendorID = base.Columns["idVendor"];
            this.ProductID = base.Columns["idProduct"];
            this.ProductVersion = base.Columns["bcdDevice"];
            this.OSDeviceID = base.Columns["osDeviceID"];
            this.OSDeviceClass = base.Columns["osDeviceClass"];
            this.Comment = base.Columns["comment"];
            this.Scanned = base.Columns["scanned"];
            this.ScanDate = base.Columns["scanDate"];
            this.MergeColumn = base.Columns["mergeColumn"];
            this.MergeState = base.Columns["mergeState"];
            this.MergeHashID = base.Columns["mergeHashID"];
            this.ID = base.Columns["id"];
        }
        
        private void InitClass() {
            // The order of these additions fixes the ItemArray positions: the first 23 columns
            // line up with AddRow's array, and id must stay last for CloneUSBDeviceRow.
            this.Name = new System.Data.DataColumn("name", typeof(string), null, System.Data.MappingType.Hidden);
            base.Columns.Add(this.Name);
            this.Access = new System.Data.DataColumn("access", typeof(byte), null, System.Data.MappingType.Hidden);
            base.Columns.Add(this.Access);
            this.Manufacturer = new System.Data.DataColumn("manufacturer", typeof(string), null, System.Data.MappingType.Hidden);
            base.Columns.Add(this.Manufacturer);
            this.ManufacturerLCID = new System.Data.DataColumn("manufacturerLCID", typeof(int), null, System.Data.MappingType.Hidden);
            base.Columns.Add(this.ManufacturerLCID);
            this.Product = new System.Data.DataColumn("product", typeof(string), null, System.Data.MappingType.Hidden);
            base.Columns.Add(this.Product);
            this.ProductLCID = new System.Data.DataColumn("productLCID", typeof(int), null, System.Data.MappingType.Hidden);
            base.Columns.Add(this.ProductLCID);
            this.FriendlyName = new System.Data.DataColumn("friendlyName", typeof(string), null, System.Data.MappingType.Hidden);
            base.Columns.Add(this.FriendlyName);
            this.SerialNumber = new System.Data.DataColumn("serialNumber", typeof(string), null, System.Data.MappingType.Hidden);
            base.Columns.Add(this.SerialNumber);
            this.USBVersion = new System.Data.DataColumn("usbVersion", typeof(uint), null, System.Data.MappingType.Hidden);
            base.Columns.Add(this.USBVersion);
            this.DeviceClass = new System.Data.DataColumn("deviceClass", typeof(ushort), null, System.Data.MappingType.Hidden);
            base.Columns.Add(this.DeviceClass);
            this.DeviceSubClass = new System.Data.DataColumn("deviceSubClass", typeof(ushort), null, System.Data.MappingType.Hidden);
            base.Columns.Add(this.DeviceSubClass);
            this.DeviceProtocol = new System.Data.DataColumn("deviceProtocol", typeof(ushort), null, System.Data.MappingType.Hidden);
            base.Columns.Add(this.DeviceProtocol);
            this.VendorID = new System.Data.DataColumn("idVendor", typeof(uint), null, System.Data.MappingType.Hidden);
            base.Columns.Add(this.VendorID);
            this.ProductID = new System.Data.DataColumn("idProduct", typeof(uint), null, System.Data.MappingType.Hidden);
            base.Columns.Add(this.ProductID);
            this.ProductVersion = new System.Data.DataColumn("bcdDevice", typeof(uint), null, System.Data.MappingType.Hidden);
            base.Columns.Add(this.ProductVersion);
            this.OSDeviceID = new System.Data.DataColumn("osDeviceID", typeof(string), null, System.Data.MappingType.Hidden);
            base.Columns.Add(this.OSDeviceID);
            this.OSDeviceClass = new System.Data.DataColumn("osDeviceClass", typeof(string), null, System.Data.MappingType.Hidden);
            base.Columns.Add(this.OSDeviceClass);
            this.Comment = new System.Data.DataColumn("comment", typeof(string), null, System.Data.MappingType.Hidden);
            base.Columns.Add(this.Comment);
            this.Scanned = new System.Data.DataColumn("scanned", typeof(bool), null, System.Data.MappingType.Hidden);
            base.Columns.Add(this.Scanned);
            this.ScanDate = new System.Data.DataColumn("scanDate", typeof(string), null, System.Data.MappingType.Hidden);
            base.Columns.Add(this.ScanDate);
            this.MergeColumn = new System.Data.DataColumn("mergeColumn", typeof(uint), null, System.Data.MappingType.Hidden);
            base.Columns.Add(this.MergeColumn);
            this.MergeState = new System.Data.DataColumn("mergeState", typeof(byte), null, System.Data.MappingType.Hidden);
            base.Columns.Add(this.MergeState);
            this.MergeHashID = new System.Data.DataColumn("mergeHashID", typeof(string), null, System.Data.MappingType.Hidden);
            base.Columns.Add(this.MergeHashID);
            this.ID = new System.Data.DataColumn("id", typeof(int), null, System.Data.MappingType.Hidden);
            base.Columns.Add(this.ID);
            // The true argument makes this unique constraint on id the primary key, so adding a
            // row whose id another row already holds throws.
            this.Constraints.Add(new System.Data.UniqueConstraint("Constraint1", new System.Data.DataColumn[] {
                            this.ID}, true));

            this.Name.AllowDBNull = false;
            this.Name.Namespace = "";
            // Defaults are read from Settings once, when the table is built, so changing a setting
            // later does not change this table's defaults.
            this.Name.DefaultValue = Settings.Default.Options_Data_Name;
            // Validate checks Name against the same literal 1024.
            this.Name.MaxLength = 1024;
            this.Access.AllowDBNull = false;
            this.Access.Namespace = "";
            this.Access.DefaultValue = Settings.Default.Options_Data_Access; ;
            this.Manufacturer.AllowDBNull = false;
            this.Manufacturer.Namespace = "";
            this.Manufacturer.DefaultValue = Settings.Default.Options_Data_Manufacturer;
            this.Manufacturer.MaxLength = 126;
            this.Product.AllowDBNull = false;
            this.Product.Namespace = "";
            this.Product.DefaultValue = Settings.Default.Options_Data_Product;
            this.Product.MaxLength = 126;
            this.ManufacturerLCID.AllowDBNull = false;
            this.ManufacturerLCID.Namespace = "";
            // Both LCID columns default to 0 and have no setting of their own, and no Validate
            // overload checks them.
            this.ManufacturerLCID.DefaultValue = 0; 
            this.ProductLCID.AllowDBNull = false;
            this.ProductLCID.Namespace = "";
            this.ProductLCID.DefaultValue = 0;
            this.FriendlyName.AllowDBNull = false;
            this.FriendlyName.Namespace = "";
            this.FriendlyName.DefaultValue = Settings.Default.Options_Data_FriendlyName;
            this.FriendlyName.MaxLength = 126;
            this.SerialNumber.AllowDBNull = false;
            this.SerialNumber.Namespace = "";
            this.SerialNumber.DefaultValue = Settings.Default.Options_Data_SerialNumber;
            this.SerialNumber.MaxLength = 126;
            this.USBVersion.AllowDBNull = false;
            this.USBVersion.Namespace = "";
            this.USBVersion.DefaultValue = Settings.Default.Options_Data_USBVersion;
            this.DeviceClass.AllowDBNull = false;
            this.DeviceClass.Namespace = "";
            this.DeviceClass.DefaultValue = Settings.Default.Options_Data_DeviceClass;
            this.DeviceSubClass.AllowDBNull = false;
            this.DeviceSubClass.Namespace = "";
            this.DeviceSubClass.DefaultValue = Settings.Default.Options_Data_DeviceSubClass;
            this.DeviceProtocol.AllowDBNull = false;
            this.DeviceProtocol.Namespace = "";
            this.DeviceProtocol.DefaultValue = Settings.Default.Options_Data_DeviceProtocol;
            this.VendorID.AllowDBNull = false;
            this.VendorID.Namespace = "";
            this.VendorID.DefaultValue = Settings.Default.Options_Data_VendorID;
            this.ProductID.AllowDBNull = false;
            this.ProductID.Namespace = "";
            this.ProductID.DefaultValue = Settings.Default.Options_Data_ProductID;
            this.ProductVersion.AllowDBNull = false;
            this.ProductVersion.Namespace = "";
            this.ProductVersion.DefaultValue = Settings.Default.Options_Data_ProductVersion;
            this.OSDeviceID.AllowDBNull = false;
            this.OSDeviceID.Namespace = "";
            this.OSDeviceID.DefaultValue = Settings.Default.Options_Data_OSDeviceID;
            this.OSDeviceID.MaxLength = 256;
            this.OSDeviceClass.AllowDBNull = false;
            this.OSDeviceClass.Namespace = "";
            this.OSDeviceClass.DefaultValue = Settings.Default.Options_Data_OSDeviceClass;
            this.OSDeviceClass.MaxLength = 256;
            this.Comment.AllowDBNull = false;
            this.Comment.Namespace = "";
            // Rows from NewUSBDeviceRow start with an empty comment, whereas the parameterised
            // AddRow swaps an empty comment for BuildCommentString's text.
            this.Comment.DefaultValue = string.Empty;
            this.Comment.MaxLength = 1024;
            
            this.Scanned.AllowDBNull = false;
            this.Scanned.Namespace = "";
            this.Scanned.DefaultValue = false;
            this.ScanDate.AllowDBNull = false;
            this.ScanDate.Namespace = "";
            // Computed once here, so every row not given a scanDate carries the same value, fixed
            // when the table was built rather than when the row was added.
            this.ScanDate.DefaultValue = DALTALIX.XmlHelper.ToXmlDateTime();
            
            this.MergeColumn.AllowDBNull = false;
            this.MergeColumn.Namespace = "";
            this.MergeColumn.DefaultValue = USBMergeColumn.None;
            this.MergeState.AllowDBNull = false;
            this.MergeState.Namespace = "";
            this.MergeState.DefaultValue = MergeRowState.None;
            this.MergeHashID.AllowDBNull = false;
            this.MergeHashID.Namespace = "";
            this.MergeHashID.DefaultValue = "";
            this.ID.AllowDBNull = false;
            // Ids start at 1 and step by the default increment of 1, so the first three rows
            // created get 1, 2 and 3.
            this.ID.AutoIncrement = true;
            this.ID.AutoIncrementSeed = 1;
            this.ID.Unique = true;
        }
        

    }
}
