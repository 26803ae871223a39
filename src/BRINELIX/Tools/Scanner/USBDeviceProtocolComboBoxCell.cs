using System.Windows.Forms;
using System.ComponentModel;

namespace BRINELIX.Tools.Scanner
{
	/// <summary>
	/// Displays editable fields.
	/// </summary>
  public class USBDeviceProtocolComboBoxCell : DALTALIXDataGridViewComboBoxItemCell, IZESValidateControl, IZESChildControl
	{
		/// <summary>
		/// An empty InvalidValue means the cell holds no rejected text.
		/// </summary>
		public USBDeviceProtocolComboBoxCell() : base()
		{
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
      return base.CloneInternal(newRow) as USBDeviceProtocolComboBoxCell;
    }

    /// <summary>
    /// Returns the formatted value of the USB device protocol.
    /// </summary>
    /// <param name="value">Current entry (USBProtocolCode)</param>
    /// <param name="rowIndex">Current rowIndex</param>
    /// <param name="cellStyle">Cell style</param>
    /// <param name="valueTypeConverter">Value type converter</param>
    /// <param name="formattedValueTypeConverter">Formatted value type converter</param>
    /// <param name="context">Row data error context</param>
    /// <returns>Invalid text if the value is out of range; otherwise, the protocol in display format</returns>
    protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle,
        TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
    {
      /// Special case
      if ((value != null) && (((ushort)value == USBClassCode.INVALID_VALUE) || ((ushort)value > 255)))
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

      // A protocol is formatted against both the class and the subclass of its row; without a row,
      // both default to USBClassCode.NOT_SET.
      DALTALIXDataGridViewUSBDeviceRow daltalixRow = (DALTALIXDataGridViewUSBDeviceRow)this.DataGridView.Rows[rowIndex];
      USBDeviceRow usbDeviceRow = daltalixRow.USBDeviceRow;
      ushort deviceClassValue = USBClassCode.NOT_SET;
      ushort deviceSubClassValue = USBClassCode.NOT_SET;
      if (usbDeviceRow != null)
      {
        deviceClassValue = usbDeviceRow.DeviceClass;
        deviceSubClassValue = usbDeviceRow.DeviceSubClass;
      }

      // The same protocol number can show different text under different class and subclass pairs.
      return USBProtocolCode.GetFormattedValue(deviceClassValue, deviceSubClassValue, (ushort)value, this.InvalidValue);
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
      return (string)((USBProtocolCode)Item).FormattedValue;
    }

    public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle,
      TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
    {
      // Parsing reads class and subclass from this cell's own row, so both must already be
      // committed.
      DALTALIXDataGridViewUSBDeviceRow daltalixRow = (DALTALIXDataGridViewUSBDeviceRow)this.DataGridView.Rows[this.RowIndex];
      USBDeviceRow usbDeviceRow = daltalixRow.USBDeviceRow;
      ushort deviceClassValue = USBClassCode.NOT_SET;
      ushort deviceSubClassValue = USBClassCode.NOT_SET;
      if (usbDeviceRow != null)
      {
        deviceClassValue = usbDeviceRow.DeviceClass;
        deviceSubClassValue = usbDeviceRow.DeviceSubClass;
      }

      return USBProtocolCode.ParseValue((string)formattedValue, deviceClassValue, deviceSubClassValue);
    }
    #endregion

    /// <summary>
    /// Item update logic.  Note, for performance reasons, we do not allow
    /// item creation retroactively or composite devices
    /// </summary>
    public void UpdateIfNeeded(int rowIndex, int col, string value)
    {
    }

    /// <summary>
    /// Validation logic.  Empty string and USBClassCode.INVALID_VALUE are legal
    /// </summary>
    /// <param name="rowIndex">Row index</param>
    /// <param name="col">Column index</param>
    /// <param name="value">Value to validate</param>
    /// <param name="errorText">Error message</param>
    /// <returns>False if invalid</returns>
    public bool Validate(int rowIndex, int col, string value, out string errorText)
    {
      errorText = string.Empty;

      // Validation depends on the row's class and subclass together.
      DALTALIXDataGridViewUSBDeviceRow daltalixRow = (DALTALIXDataGridViewUSBDeviceRow)this.DataGridView.Rows[rowIndex];
      USBDeviceRow usbDeviceRow = daltalixRow.USBDeviceRow;
      ushort deviceClassValue = USBClassCode.NOT_SET;
      ushort deviceSubClassValue = USBClassCode.NOT_SET;
      if (usbDeviceRow != null)
      {
        deviceClassValue = usbDeviceRow.DeviceClass;
        deviceSubClassValue = usbDeviceRow.DeviceSubClass;
      }

      /// Special case
      if (USBProtocolCode.Validate(value, deviceClassValue, deviceSubClassValue))
      {
        // Passing validation clears any earlier rejected text.
        this.InvalidValue = string.Empty;
        return true;
      }

      errorText = Properties.Resources.INVALID_FORMAT_DEVICE_PROTOCOL;
      return false;
    }

    public string InvalidValue { get; set; }

    /// <summary>
    /// Parent cell (column) updated.  Refill combo box with children (if any)
    /// </summary>
    /// <param name="rowIndex">Row being edited</param>
    /// <param name="parentCol">Parent column position</param>
    /// <param name="parentCell">Parent cell update</param>
    /// <param name="col">Child column position</param>
    /// <param name="cell">Child cell being updated (not necessarily current cell)</param>
    public void ParentUpdate(int rowIndex, DataGridViewRow row, int parentCol, DataGridViewCell parentCell, int col, DataGridViewCell cell)
    {
      // As in the subclass cell, a row with no device record (a new row) takes 'Not Set'.
      DALTALIXDataGridViewUSBDeviceRow daltalixRow = (DALTALIXDataGridViewUSBDeviceRow)row;
      USBDeviceRow usbDeviceRow = daltalixRow.USBDeviceRow;
      ushort deviceClass = (usbDeviceRow != null ? usbDeviceRow.DeviceClass : USBClassCode.NOT_SET);
      ushort deviceSubClass = (usbDeviceRow != null ? usbDeviceRow.DeviceSubClass : USBClassCode.NOT_SET);

      // An unknown class gets a new USBClassCode so a subclass key can still be built.
      USBClassCode usbClassCode = DeviceManager.USBClassCodes[deviceClass];
      if (usbClassCode == null)
      {
        // Since we're here, key should exist if value is 'Not Set'
        usbClassCode = new USBClassCode(deviceClass);
      }

      // Subclass lookup is keyed by class and subclass together, so equal subclass numbers under
      // different classes stay apart.
      uint key = USBSubClassCode.CreateKey(usbClassCode.Code, deviceSubClass);
      USBSubClassCode usbSubClass = DeviceManager.USBSubClassCodes[key];
      if (usbSubClass == null)
      {
        // Since we're here, key should exist if value is 'Not Set'
        usbSubClass = new USBSubClassCode(deviceSubClass, usbClassCode);
      }

      if (usbSubClass != null)
      {
        // The list is rebound only when the subclass list changes, so an unchanged parent keeps
        // the current selection.
        if (this.DataSource != usbSubClass.Protocols)
        {
          /// Important.  Clearing VALUE also resets column
          this.ClearItem();
          this.DataSource = usbSubClass.Protocols;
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
