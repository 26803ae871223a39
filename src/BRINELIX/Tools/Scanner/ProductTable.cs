/*
 * Defines a typed "Product" DataTable whose rows each hold a string value with an LCID, a language
 * name and a USB device id. A new table gets its four columns from InitClass, while Clone rebinds
 * the column fields by name through InitVars. NewRowFromBuilder makes NewRow produce ProductRow
 * objects, so the indexer, NewProductRow and AddRow can cast their results. The four typed events
 * repeat the standard row events after the base class has raised them.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;

namespace BRINELIX.Tools.Scanner {

	public class ProductTable : DataTable, IEnumerable {
		
		/// <summary>
		/// These delegate fields stay null until a handler is added through the matching event
		/// accessor.
		/// </summary>
		private ProductRowChangeEventHandler productRowChangingHandler;
		
		private ProductRowChangeEventHandler productRowChangedHandler;
		
		private ProductRowChangeEventHandler productRowDeletingHandler;
		
		private ProductRowChangeEventHandler productRowDeletedHandler;

		/// <summary>
		/// The column fields are filled by InitClass or InitVars; until one of them runs, the
		/// public column properties return null.
		/// </summary>
		private DataColumn columnValue;
		
		private DataColumn columnLCID;
		
		private DataColumn columnLanguage;
		
		private DataColumn columnUSBDeviceId;

		public ProductTable() {
			TableName = "Product";
			BeginInit();
			InitClass();
			EndInit();
		}
		
		/// <summary>
		/// Creates no columns and takes only table-level settings from table, which must belong to
		/// a DataSet, since table.DataSet is dereferenced directly. CaseSensitive, Locale and
		/// Namespace are copied only where they differ from the DataSet's setting.
		/// </summary>
		internal ProductTable(DataTable table) {
			TableName = table.TableName;
			if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
				CaseSensitive = table.CaseSensitive;
			}
			if ((table.Locale.ToString() != table.DataSet.Locale.ToString())) {
				Locale = table.Locale;
			}
			if ((table.Namespace != table.DataSet.Namespace)) {
				Namespace = table.Namespace;
			}
			Prefix = table.Prefix;
			MinimumCapacity = table.MinimumCapacity;
		}
		
		public DataColumn Value {
			get {
				return this.columnValue;
			}
		}
		
		public DataColumn LCID {
			get {
				return this.columnLCID;
			}
		}
		
		public DataColumn Language {
			get {
				return this.columnLanguage;
			}
		}
		
		public DataColumn USBDeviceId {
			get {
				return this.columnUSBDeviceId;
			}
		}

		public int Count {
			get {
				return this.Rows.Count;
			}
		}
		
		/// <summary>
		/// The index follows the order of the Rows collection; the cast holds because this table
		/// creates only ProductRow rows.
		/// </summary>
		public ProductRow this[int index] {
			get {
				return ((ProductRow)(this.Rows[index]));
			}
		}
		
		public event ProductRowChangeEventHandler ProductRowChanging {
			add {
				this.productRowChangingHandler = ((ProductRowChangeEventHandler)(System.Delegate.Combine(this.productRowChangingHandler, value)));
			}
			remove {
				this.productRowChangingHandler = ((ProductRowChangeEventHandler)(System.Delegate.Remove(this.productRowChangingHandler, value)));
			}
		}
		
		public event ProductRowChangeEventHandler ProductRowChanged {
			add {
				this.productRowChangedHandler = ((ProductRowChangeEventHandler)(System.Delegate.Combine(this.productRowChangedHandler, value)));
			}
			remove {
				this.productRowChangedHandler = ((ProductRowChangeEventHandler)(System.Delegate.Remove(this.productRowChangedHandler, value)));
			}
		}
		
		public event ProductRowChangeEventHandler ProductRowDeleting {
			add {
				this.productRowDeletingHandler = ((ProductRowChangeEventHandler)(System.Delegate.Combine(this.productRowDeletingHandler, value)));
			}
			remove {
				this.productRowDeletingHandler = ((ProductRowChangeEventHandler)(System.Delegate.Remove(this.productRowDeletingHandler, value)));
			}
		}
		
		public event ProductRowChangeEventHandler ProductRowDeleted {
			add {
				this.productRowDeletedHandler = ((ProductRowChangeEventHandler)(System.Delegate.Combine(this.productRowDeletedHandler, value)));
			}
			remove {
				this.productRowDeletedHandler = ((ProductRowChangeEventHandler)(System.Delegate.Remove(this.productRowDeletedHandler, value)));
			}
		}

		public virtual IEnumerator GetEnumerator() {
			return this.Rows.GetEnumerator();
		}
		
		/// <summary>
		/// InitVars rebinds the column fields by name, so the copy made by base.Clone exposes its
		/// own columns through the properties.
		/// </summary>
		public override DataTable Clone() {
			ProductTable cln = ((ProductTable)(base.Clone()));
			cln.InitVars();
			return cln;
		}
		
		protected override DataTable CreateInstance() {
			return new ProductTable();
		}
		
		protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
			return new ProductRow(builder);
		}

		protected override System.Type GetRowType() {
			return typeof(ProductRow);
		}
		
		/// <summary>
		/// Typed subscribers are called only after base.OnRowChanged, so ordinary RowChanged
		/// listeners run first; the other three overrides follow the same order.
		/// </summary>
		protected override void OnRowChanged(DataRowChangeEventArgs e) {
			base.OnRowChanged(e);
			if ((this.productRowChangedHandler != null)) {
				this.productRowChangedHandler(this, new ProductRowChangeEvent(((ProductRow)(e.Row)), e.Action));
			}
		}
		
		protected override void OnRowChanging(DataRowChangeEventArgs e) {
			base.OnRowChanging(e);
			if ((this.productRowChangingHandler != null)) {
				this.productRowChangingHandler(this, new ProductRowChangeEvent(((ProductRow)(e.Row)), e.Action));
			}
		}
		
		protected override void OnRowDeleted(DataRowChangeEventArgs e) {
			base.OnRowDeleted(e);
			if ((this.productRowDeletedHandler != null)) {
				this.productRowDeletedHandler(this, new ProductRowChangeEvent(((ProductRow)(e.Row)), e.Action));
			}
		}
		
		protected override void OnRowDeleting(DataRowChangeEventArgs e) {
			base.OnRowDeleting(e);
			if ((this.productRowDeletingHandler != null)) {
				this.productRowDeletingHandler(this, new ProductRowChangeEvent(((ProductRow)(e.Row)), e.Action));
			}
		}

		public void AddRow(ProductRow row) {
			this.Rows.Add(row);
		}
		
		/// <summary>
		/// The values go in column order: value, lcid, language, usbDeviceId. For example
		/// AddRow("Name", 1033, lang, 3) sets those four columns and then appends the row to Rows.
		/// </summary>
		public ProductRow AddRow(string value, int lcid, string language, int usbDeviceId) {
			ProductRow rowProductRow = ((ProductRow)(this.NewRow()));
			rowProductRow.ItemArray = new object[] {
					value,
					lcid,
					language,
					usbDeviceId};
			this.Rows.Add(rowProductRow);
			return rowProductRow;
		}

		/// <summary>
		/// Copies the first N values of src, where N is this table's column count, into a new
		/// detached row; src must have at least N items. The copy is not added to Rows.
		/// </summary>
		public ProductRow CloneProductRow(ProductRow src) {
			ProductRow result = ((ProductRow)(this.NewRow()));
			object[] objs = new object[result.ItemArray.Length];
			System.Array.Copy(src.ItemArray, objs, objs.Length);
			result.ItemArray = objs;
			return result;
		}
		
		public ProductRow NewProductRow() {
			return ((ProductRow)(this.NewRow()));
		}

		public void RemoveRow(ProductRow row) {
			this.Rows.Remove(row);
		}
		
		/// <summary>
		/// Removes each row in array order through RemoveRow; a null array throws as soon as the
		/// foreach starts.
		/// </summary>
		public void RemoveRows(ProductRow[] rows) {
			foreach (ProductRow row in rows) {
				RemoveRow(row);
			}
		}

		/// <summary>
		/// If a name has no matching column, the indexer returns null and that field stays null.
		/// </summary>
		internal void InitVars() {
			this.columnValue = base.Columns["value"];
			
			this.columnLCID = base.Columns["lcid"];
			
			this.columnLanguage = base.Columns["language"];

			this.columnUSBDeviceId = base.Columns["usbDeviceId"];
		}
		
		private void InitClass() {
			this.columnValue = new DataColumn("value", typeof(string), null, MappingType.Hidden);
			base.Columns.Add(this.columnValue);
			this.columnLCID = new DataColumn("lcid", typeof(int), null, MappingType.Hidden);
			base.Columns.Add(this.columnLCID);
			this.columnLanguage = new DataColumn("language", typeof(string), null, MappingType.Hidden);
			base.Columns.Add(this.columnLanguage);
			this.columnUSBDeviceId = new DataColumn("usbDeviceId", typeof(int), null, MappingType.Hidden);
			base.Columns.Add(this.columnUSBDeviceId);

			// usbDeviceId is left out here, so it keeps the DataColumn defaults: DBNull is allowed
			// and there is no default value.
			this.columnValue.AllowDBNull = false;
			this.columnValue.Namespace = "";
			this.columnValue.DefaultValue = "";
			
			this.columnLCID.AllowDBNull = false;
			this.columnLCID.Namespace = "";
			this.columnLCID.DefaultValue = 1033;
			
			this.columnLanguage.AllowDBNull = false;
			this.columnLanguage.Namespace = "";
			// Indexing [0] requires DeviceManager.SupportedLanguages to have an entry whenever a
			// ProductTable is constructed.
			this.columnLanguage.DefaultValue = DeviceManager.SupportedLanguages[0].Language;
		}
	}
}
