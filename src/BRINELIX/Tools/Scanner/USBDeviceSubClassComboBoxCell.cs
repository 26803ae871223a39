using System.Windows.Forms;
using System.ComponentModel;

namespace BRINELIX.Tools.Scanner
{
	/// <summary>
	/// Displays editable fields.
	/// </summary>
  public class USBDeviceSubClassComboBoxCell : DALTALIXDataGridViewComboBoxItemCell, IZESValidateControl, IZESChildControl
	{
		public USBDeviceSubClassComboBoxCell() : base()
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
      return base.CloneInternal(newRow) as USBDeviceSubClassComboBoxCell;
    }

    /// <summary>
    /// Returns the formatted value of the USB device subclass.
    /// </summary>
    /// <param name="value">Current entry (USBSubClassCode)</param>
    /// <param name="rowIndex">Current rowIndex</param>
    /// <param name="cellStyle">Cell style</param>
    /// <param name="valueTypeConverter">Value type converter</param>
    /// <param name="formattedValueTypeConverter">Formatted value type converter</param>
    /// <param name="context">Row data error context</param>
    /// <returns>Invalid text if the value is out of range; otherwise, the subclass in display format</returns>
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

      // A subclass is formatted against its row's class; without a row, class USBClassCode.NOT_SET is used.
      DALTALIXDataGridViewUSBDeviceRow daltalixRow = (DALTALIXDataGridViewUSBDeviceRow)this.DataGridView.Rows[rowIndex];
      USBDeviceRow usbDeviceRow = daltalixRow.USBDeviceRow;
      ushort deviceClassValue = USBClassCode.NOT_SET;
      if (usbDeviceRow != null)
      {
        deviceClassValue = usbDeviceRow.DeviceClass;
      }

      // The same subclass number can show different text under different classes.
      return USBSubClassCode.GetFormattedValue(deviceClassValue, (ushort)value, this.InvalidValue);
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
      return (string)((USBSubClassCode)Item).FormattedValue;
    }

    public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle,
      TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
    {
      // Parsing uses the row this cell belongs to, so the class must already be committed in that
      // row.
      DALTALIXDataGridViewUSBDeviceRow daltalixRow = (DALTALIXDataGridViewUSBDeviceRow)this.DataGridView.Rows[this.RowIndex];
      USBDeviceRow usbDeviceRow = daltalixRow.USBDeviceRow;
      ushort deviceClassValue = USBClassCode.NOT_SET;
      if (usbDeviceRow != null)
      {
        deviceClassValue = usbDeviceRow.DeviceClass;
      }

      return USBSubClassCode.ParseValue((string)formattedValue, deviceClassValue);
    }
    #endregion

    /// <summary>
    /// Item update logic.  Note, for performance reasons, we do not allow
    /// item creation retroactively.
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
      // Validation depends on the row's class; a subclass can be valid under one class and not
      // another.
      errorText = string.Empty;

      DALTALIXDataGridViewUSBDeviceRow daltalixRow = (DALTALIXDataGridViewUSBDeviceRow)this.DataGridView.Rows[rowIndex];
      USBDeviceRow usbDeviceRow = daltalixRow.USBDeviceRow;
      ushort deviceClassValue = USBClassCode.NOT_SET;
      if (usbDeviceRow != null)
      {
        deviceClassValue = usbDeviceRow.DeviceClass;
      }

      /// Special case
      if (USBSubClassCode.Validate(value, deviceClassValue))
      {
        // Passing validation clears any earlier rejected text.
        this.InvalidValue = string.Empty;
        return true;
      }

      errorText = Properties.Resources.INVALID_FORMAT_DEVICE_SUB_CLASS;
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
      // The row must be a DALTALIXDataGridViewUSBDeviceRow, or the cast throws.
      DALTALIXDataGridViewUSBDeviceRow daltalixRow = (DALTALIXDataGridViewUSBDeviceRow)row;
      USBDeviceRow usbDeviceRow = daltalixRow.USBDeviceRow;
      USBClassCode usbClassCode;

      if (usbDeviceRow != null)
      {
        // The indexer result is checked for null below, so an unknown class falls to the else
        // branch.
        usbClassCode = DeviceManager.USBClassCodes[usbDeviceRow.DeviceClass];
      }
      else
      {
        // No entries so use 'Not Set' anyway
        usbClassCode = DeviceManager.USBClassCodes[USBClassCode.NOT_SET];
      }

      if (usbClassCode != null)
      {
        // The list is rebound only when the class changes, so an unchanged parent keeps the
        // current selection.
        if (this.DataSource != usbClassCode.SubClasses)
        {
          /// Important.  Clearing VALUE also resets column
          this.ClearItem();
          this.DataSource = usbClassCode.SubClasses;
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
