using System;

using System.Windows.Forms;
using System.ComponentModel;



namespace BRINELIX.Tools.Scanner
{
  /// <summary>
  /// Displays editable fields.
  /// </summary>
  public class USBAccessComboBoxCell : DALTALIXDataGridViewComboBoxItemCell
	{
		public USBAccessComboBoxCell() : base()
		{
		}

    /// <summary>
    /// Overrides method to allow proper cell cloning
    /// </summary>
    /// <param name="newRow">New row</param>
    /// <returns>Cloned comboBox cell with format type</returns>
    protected override DALTALIXDataGridViewComboBoxCell CloneInternal(bool newRow)
    {
      // The cast yields null if the base clone is not of this type.
      return base.CloneInternal(newRow) as USBAccessComboBoxCell;
    }
    /// <summary>
    /// Returns the formatted value of the USB access.
    /// </summary>
    /// <param name="value">Current entry (USBAccess)</param>
    /// <param name="rowIndex">Current rowIndex</param>
    /// <param name="cellStyle">Cell style</param>
    /// <param name="valueTypeConverter">Value type converter</param>
    /// <param name="formattedValueTypeConverter">Formatted value type converter</param>
    /// <param name="context">Row data error context</param>
    /// <returns>Blank if the row is empty; otherwise, the access in display format</returns>
    protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle,
        TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
    {
      /// If we have a child collection, return formatted display of those items
      if (this.Item != null)
      {
        /// We need to blank out Banned Enforcement if whole row is empty
        if ((byte)this.Item.DataValue == (byte)USBAccess.Default)
        {
          // The row lookup is only needed for USBAccess.Default; every other access value is shown
          // without it.
          USBDeviceRow usbDeviceRow = null;
          // A missing grid, a bad row index or a row of another type all fall through to the catch
          // and are treated as no row.
          try
          {
            DALTALIXDataGridViewUSBDeviceRow daltalixRow = (DALTALIXDataGridViewUSBDeviceRow)this.DataGridView.Rows[rowIndex];
            usbDeviceRow = daltalixRow.USBDeviceRow;
          }
          catch (Exception)
          {
            usbDeviceRow = null;
          }

          // With no row, or with every column empty, the cell shows blank, so an empty row shows
          // no access value.
          if ((usbDeviceRow == null) || usbDeviceRow.AllColumnsAreEmpty())
          {
            return string.Empty;
          }
        }
        return this.Item.FormattedValue;
      }

      /// Else we don't have a child collection. In this case, we could
      /// have zero or more values to which we preserve our state privately.
      USBDeviceRow usbdeviceRow = null;
      // Without a shared item, the row is looked up the same way, and any failure leaves
      // usbdeviceRow null.
      try
      {
        DALTALIXDataGridViewUSBDeviceRow daltalixDataGridViewUSBDeviceRow = (DALTALIXDataGridViewUSBDeviceRow)this.DataGridView.Rows[rowIndex];
        usbdeviceRow = daltalixDataGridViewUSBDeviceRow.USBDeviceRow;
      }
      catch (Exception)
      {
        usbdeviceRow = null;
      }

      // Blank when there is no row, the row is empty, or there is no value, which keeps the byte
      // cast below from seeing null.
      if ((usbdeviceRow == null) || usbdeviceRow.AllColumnsAreEmpty() || (value == null))
      {
        return string.Empty;
      }

      // The cast needs a boxed byte; a value of another boxed type throws here.
      return new USBAccessItem((byte)value).FormattedValue;
    }

    /// <summary>
    /// Returns display text based on current edit state
    /// </summary>
    /// <returns>Display text</returns>
    protected override string GetText()
    {
      if (this.Item == null)
      {
        return base.GetText();
      }
      return (string)this.Item.FormattedValue;
    }
    /// <summary>
    /// The result is the Access field of the parsed item, not the item itself.
    /// </summary>
    public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle,
      TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
    {
      return USBAccessItem.ParseValue((string)formattedValue).Access;
    }
	}
}
