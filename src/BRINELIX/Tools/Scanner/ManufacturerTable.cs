/*
 * Builds a typed "Manufacturer" DataTable of localized strings, each tagged with an LCID, a
 * language name and a USB device id. The public constructor creates the columns between BeginInit
 * and EndInit, while Clone uses InitVars to bind the column fields to columns that already exist.
 * NewRowFromBuilder makes every row from NewRow a ManufacturerRow, which is what lets the indexer
 * and the AddRow helpers cast. Each standard row event is forwarded to a matching typed event
 * after the base class raises it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;

namespace BRINELIX.Tools.Scanner {

	public class ManufacturerTable : DataTable, IEnumerable {
		
		/// <summary>
		/// Each handler field stays null until something subscribes, which is why every On*
		/// override checks for null before invoking it.
		/// </summary>
		private ManufacturerRowChangeEventHandler manufacturerRowChangingHandler;
		
		private ManufacturerRowChangeEventHandler manufacturerRowChangedHandler;
		
		private ManufacturerRowChangeEventHandler manufacturerRowDeletingHandler;
		
		private ManufacturerRowChangeEventHandler manufacturerRowDeletedHandler;
		
		/// <summary>
		/// These fields are set by InitClass for a new table or by InitVars for an existing column
		/// set; the column accessors return them directly.
		/// </summary>
		private DataColumn columnValue;
		
		private DataColumn columnLCID;
		
		private DataColumn columnLanguage;
		
		private DataColumn columnUSBDeviceId;
		
		public ManufacturerTable() {
			TableName = "Manufacturer";
			BeginInit();
			InitClass();
			EndInit();
		}
		
		/// <summary>
		/// Copies only table-level settings and creates no columns, so the column fields stay null
		/// until InitVars runs. table.DataSet is read without a check, so table must belong to a
		/// DataSet. CaseSensitive, Locale and Namespace are copied only where they differ from the
		/// DataSet's value.
		/// </summary>
		internal ManufacturerTable(DataTable table) {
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
		
		public ManufacturerRow this[int index] {
			get {
				return ((ManufacturerRow)(this.Rows[index]));
			}
		}
		
		public event ManufacturerRowChangeEventHandler ManufacturerRowChanging {
			add {
				this.manufacturerRowChangingHandler = ((ManufacturerRowChangeEventHandler)(System.Delegate.Combine(this.manufacturerRowChangingHandler, value)));
			}
			remove {
				this.manufacturerRowChangingHandler = ((ManufacturerRowChangeEventHandler)(System.Delegate.Remove(this.manufacturerRowChangingHandler, value)));
			}
		}
		
		public event ManufacturerRowChangeEventHandler ManufacturerRowChanged {
			add {
				this.manufacturerRowChangedHandler = ((ManufacturerRowChangeEventHandler)(System.Delegate.Combine(this.manufacturerRowChangedHandler, value)));
			}
			remove {
				this.manufacturerRowChangedHandler = ((ManufacturerRowChangeEventHandler)(System.Delegate.Remove(this.manufacturerRowChangedHandler, value)));
			}
		}
		
		public event ManufacturerRowChangeEventHandler ManufacturerRowDeleting {
			add {
				this.manufacturerRowDeletingHandler = ((ManufacturerRowChangeEventHandler)(System.Delegate.Combine(this.manufacturerRowDeletingHandler, value)));
			}
			remove {
				this.manufacturerRowDeletingHandler = ((ManufacturerRowChangeEventHandler)(System.Delegate.Remove(this.manufacturerRowDeletingHandler, value)));
			}
		}
		
		public event ManufacturerRowChangeEventHandler ManufacturerRowDeleted {
			add {
				this.manufacturerRowDeletedHandler = ((ManufacturerRowChangeEventHandler)(System.Delegate.Combine(this.manufacturerRowDeletedHandler, value)));
			}
			remove {
				this.manufacturerRowDeletedHandler = ((ManufacturerRowChangeEventHandler)(System.Delegate.Remove(this.manufacturerRowDeletedHandler, value)));
			}
		}

		public virtual IEnumerator GetEnumerator() {
			return this.Rows.GetEnumerator();
		}
		
		/// <summary>
		/// base.Clone creates the copy through CreateInstance, and InitVars then looks the columns
		/// up by name so that the copy's accessors refer to its own columns.
		/// </summary>
		public override DataTable Clone() {
			ManufacturerTable cln = ((ManufacturerTable)(base.Clone()));
			cln.InitVars();
			return cln;
		}
		
		protected override DataTable CreateInstance() {
			return new ManufacturerTable();
		}
		
		protected override System.Data.DataRow NewRowFromBuilder(System.Data.DataRowBuilder builder) {
			return new ManufacturerRow(builder);
		}
		
		protected override System.Type GetRowType() {
			return typeof(ManufacturerRow);
		}
		
		/// <summary>
		/// Base raises the standard DataTable event first, then the typed handlers receive the same
		/// row and action.
		/// </summary>
		protected override void OnRowChanged(DataRowChangeEventArgs e) {
			base.OnRowChanged(e);
			if ((this.manufacturerRowChangedHandler != null)) {
				this.manufacturerRowChangedHandler(this, new ManufacturerRowChangeEvent(((ManufacturerRow)(e.Row)), e.Action));
			}
		}
		
		protected override void OnRowChanging(DataRowChangeEventArgs e) {
			base.OnRowChanging(e);
			if ((this.manufacturerRowChangingHandler != null)) {
				this.manufacturerRowChangingHandler(this, new ManufacturerRowChangeEvent(((ManufacturerRow)(e.Row)), e.Action));
			}
		}
		
		protected override void OnRowDeleted(DataRowChangeEventArgs e) {
			base.OnRowDeleted(e);
			if ((this.manufacturerRowDeletedHandler != null)) {
				this.manufacturerRowDeletedHandler(this, new ManufacturerRowChangeEvent(((ManufacturerRow)(e.Row)), e.Action));
			}
		}
		
		protected override void OnRowDeleting(DataRowChangeEventArgs e) {
			base.OnRowDeleting(e);
			if ((this.manufacturerRowDeletingHandler != null)) {
				this.manufacturerRowDeletingHandler(this, new ManufacturerRowChangeEvent(((ManufacturerRow)(e.Row)), e.Action));
			}
		}

		public void AddRow(ManufacturerRow row) {
			this.Rows.Add(row);
		}
		
		/// <summary>
		/// The array must follow the column order set up in InitClass: value, lcid, language,
		/// usbDeviceId. AddRow("Name", 1033, lang, 7) fills those four columns in that order,
		/// appends the row and returns it.
		/// </summary>
		public ManufacturerRow AddRow(string value, int lcid, string language, int usbDeviceId) {
			ManufacturerRow rowManufacturerRow = ((ManufacturerRow)(this.NewRow()));
			rowManufacturerRow.ItemArray = new object[] {
					value,
					lcid,
					language,
					usbDeviceId};
			this.Rows.Add(rowManufacturerRow);
			return rowManufacturerRow;
		}
		
		/// <summary>
		/// Copies as many leading values from src as this table has columns, so src needs at least
		/// that many or Array.Copy throws. The row comes back detached and must be added with
		/// AddRow.
		/// </summary>
		public ManufacturerRow CloneManufacturerRow(ManufacturerRow src) {
			ManufacturerRow result = ((ManufacturerRow)(this.NewRow()));
			object[] objs = new object[result.ItemArray.Length];
			System.Array.Copy(src.ItemArray, objs, objs.Length);
			result.ItemArray = objs;
			return result;
		}
		
		public ManufacturerRow NewManufacturerRow() {
			return ((ManufacturerRow)(this.NewRow()));
		}

		/// <summary>
		/// Rows.Remove drops the row from the collection outright instead of marking it deleted.
		/// </summary>
		public void RemoveRow(ManufacturerRow row) {
			this.Rows.Remove(row);
		}
		
		public void RemoveRows(ManufacturerRow[] rows) {
			foreach (ManufacturerRow row in rows) {
				RemoveRow(row);
			}
		}

		/// <summary>
		/// A column name with no match leaves its field null, because the name indexer returns
		/// null.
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

			// value, lcid and language reject DBNull and take their defaults on NewRow, but
			// usbDeviceId gets neither setting, so it allows DBNull.
			this.columnValue.AllowDBNull = false;
			this.columnValue.Namespace = "";
			this.columnValue.DefaultValue = "";
			
			this.columnLCID.AllowDBNull = false;
			this.columnLCID.Namespace = "";
			this.columnLCID.DefaultValue = 1033;
			
			this.columnLanguage.AllowDBNull = false;
			this.columnLanguage.Namespace = "";
			// This reads the first SupportedLanguages entry while the table is being built, so
			// that list must have at least one entry.
			this.columnLanguage.DefaultValue = DeviceManager.SupportedLanguages[0].Language;
		}
	}
}
