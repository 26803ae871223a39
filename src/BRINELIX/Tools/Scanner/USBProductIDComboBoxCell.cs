using System.Windows.Forms;
using System.ComponentModel;

namespace BRINELIX.Tools.Scanner
{
	/// <summary>
	/// Displays editable fields.
	/// </summary>
  public class USBProductIDComboBoxCell : DALTALIXDataGridViewComboBoxItemCell, IZESValidateControl, IZESChildControl
	{
		public USBProductIDComboBoxCell() : base()
		{
      // An empty InvalidValue means the cell holds no rejected text.
      this.InvalidValue = string.Empty;
		}

    #region DALTALIXDataGridViewComboBoxCell overrides

    /// <summary>
    /// Overrides method to allow proper cell cloning
    /// </summary>
    /// <param name="newRow">New row</param>
    /// <returns>Cloned comboBox cell with format type</returns>
    protected override DALTALIXDataGridViewComboBoxCell CloneInternal(bool newRow)
    {
      return base.CloneInternal(newRow) as USBProductIDComboBoxCell;
    }

    /// <summary>
    /// Returns the formatted value of the USB product ID.
    /// </summary>
    /// <param name="value">Current entry (USBProductID)</param>
    /// <param name="rowIndex">Current rowIndex</param>
    /// <param name="cellStyle">Cell style</param>
    /// <param name="valueTypeConverter">Value type converter</param>
    /// <param name="formattedValueTypeConverter">Formatted value type converter</param>
    /// <param name="context">Row data error context</param>
    /// <returns>Invalid text if the value is out of range; otherwise, the product ID in display format</returns>
    protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle,
        TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
    {
      /// Special case
      if ((value != null) && (((uint)value == USBProductID.INVALID_VALUE) || ((uint)value > 65535u)))
      {
        return this.InvalidValue;
      }

      /// If we have a child collection, return formatted display of those items
      if (this.Item != null)
      {
        return this.Item.FormattedValue;
      }

      /// Else we don't have a child collection. In this case, we could
      /// have zero or more values to which we preserve our state privately.
      if (value == null)
      {
        return string.Empty;
      }

      // A product ID is formatted against its row's vendor; without a row, uint.MaxValue is used
      // as the vendor.
      DALTALIXDataGridViewUSBDeviceRow daltalixRow = (DALTALIXDataGridViewUSBDeviceRow)this.DataGridView.Rows[rowIndex];
      USBDeviceRow usbDeviceRow = daltalixRow.USBDeviceRow;
      uint vendorValue = uint.MaxValue;
      if (usbDeviceRow != null)
      {
        vendorValue = usbDeviceRow.VendorID;
      }

      // The same product number can show different text under different vendors.
      return USBProductID.GetFormattedValue(vendorValue, (uint)value, this.InvalidValue);
    }

    /// <summary>
    /// Returns display text based on current edit state
    /// </summary>
    /// <returns>Display text</returns>
    protected override string GetText()
    {
      if (!string.IsNullOrEmpty(this.InvalidValue))
      {
        return this.InvalidValue;
      }
      if (this.Item == null)
      {
        return base.GetText();
      }
      return (string)((USBProductID)Item).FormattedValue;
    }

    public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle,
      TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
    {
      // Parsing reads the vendor from this cell's own row, so the vendor must already be committed
      // there.
      DALTALIXDataGridViewUSBDeviceRow daltalixRow = (DALTALIXDataGridViewUSBDeviceRow)this.DataGridView.Rows[this.RowIndex];
      USBDeviceRow usbDeviceRow = daltalixRow.USBDeviceRow;
      uint vendorValue = uint.MaxValue;
      if (usbDeviceRow != null)
      {
        vendorValue = usbDeviceRow.VendorID;
      }

      return USBProductID.ParseValue((string)formattedValue, vendorValue);
    }
    #endregion

    /// <summary>
    /// Item update logic.  Note, for performance reasons, we do not allow
    /// item creation retroactively for composite devices
    /// </summary>
    public void UpdateIfNeeded(int rowIndex, int col, string value)
    {
    }

    /// <summary>
    /// Validation logic.  Empty string and USBProductID.INVALID_VALUE are legal
    /// </summary>
    /// <param name="rowIndex">Row index</param>
    /// <param name="col">Column index</param>
    /// <param name="value">Value to validate</param>
    /// <param name="errorText">Error message</param>
    /// <returns>False if invalid</returns>
    public bool Validate(int rowIndex, int col, string value, out string errorText)
    {
      errorText = string.Empty;

      // Validation depends on the row's vendor, so a product ID can pass under one vendor and fail
      // under another.
      DALTALIXDataGridViewUSBDeviceRow daltalixRow = (DALTALIXDataGridViewUSBDeviceRow)this.DataGridView.Rows[rowIndex];
      USBDeviceRow usbDeviceRow = daltalixRow.USBDeviceRow;
      uint vendorValue = uint.MaxValue;
      if (usbDeviceRow != null)
      {
        vendorValue = usbDeviceRow.VendorID;
      }

      /// Special case
      if (USBProductID.Validate(value, vendorValue))
      {
        // Passing validation clears any earlier rejected text.
        this.InvalidValue = string.Empty;
        return true;
      }

      errorText = Properties.Resources.INVALID_FORMAT_PRODUCT_ID;
      return false;
    }

    public string InvalidValue { get; set; }

    /// <summary>
    /// Parent cell (column) updated.  Refill combo box with children (if any)
    /// </summary>
    /// <param name="rowIndex">Row being edited</param>
    /// <param name="col">Column index</param>
    /// <param name="cell">Cell being updated (not necessarily current cell)</param>
    public void ParentUpdate(int rowIndex, DataGridViewRow row, int parentCol, DataGridViewCell parentCell, int col, DataGridViewCell cell)
    {
      DALTALIXDataGridViewUSBDeviceRow daltalixRow = (DALTALIXDataGridViewUSBDeviceRow)row;
      USBDeviceRow usbDeviceRow = daltalixRow.USBDeviceRow;

      // usbDeviceRow is used without a null check, so the row must carry a USBDeviceRow.
      USBVendorID vendorID = DeviceManager.VendorIDs[usbDeviceRow.VendorID];
      // Since we're here, key should exist if value is 'Not Set'
      if (vendorID == null)
      {
        // An unknown vendor gets a new USBVendorID, which is not added to the shared table.
        vendorID = new USBVendorID(usbDeviceRow.VendorID);
      }

      if (vendorID != null)
      {
        // The list is rebound only when the vendor list changes, so an unchanged vendor keeps the
        // current selection.
        if (this.DataSource != vendorID.ProductIDs)
        {
          /// Important.  Clearing VALUE also resets column
          this.ClearItem();
          this.DataSource = vendorID.ProductIDs;
        }
      }
      else
      {
        /// Important.  Clearing VALUE also resets column
        this.ClearItem();
        this.DataSource = null;
      }
    }
  }
}
