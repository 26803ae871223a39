using System.Windows.Forms;
using System.ComponentModel;

namespace BRINELIX.Tools.Scanner
{
	/// <summary>
	/// Displays editable fields.
	/// </summary>
  public class USBDeviceClassComboBoxCell : DALTALIXDataGridViewComboBoxItemCell, IZESValidateControl
	{
		public USBDeviceClassComboBoxCell() : base()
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
      return base.CloneInternal(newRow) as USBDeviceClassComboBoxCell;
    }

    /// <summary>
    /// Returns the formatted value of the USB device class.
    /// </summary>
    /// <param name="value">Current entry (USBClassCode)</param>
    /// <param name="rowIndex">Current rowIndex</param>
    /// <param name="cellStyle">Cell style</param>
    /// <param name="valueTypeConverter">Value type converter</param>
    /// <param name="formattedValueTypeConverter">Formatted value type converter</param>
    /// <param name="context">Row data error context</param>
    /// <returns>Invalid text if the value is out of range; otherwise, the class in display format</returns>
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

      // A null value has already returned blank, so the ushort cast only sees a value.
      return USBClassCode.GetFormattedValue((ushort)value);
    }

    /// <summary>
    /// Returns display text based on current edit state
    /// </summary>
    /// <returns>Display text</returns>
    protected override string GetText()
    {
      // Rejected text wins over the item and the base text until the entry validates.
      if (!string.IsNullOrEmpty(this.InvalidValue))
      {
        return this.InvalidValue;
      }
      if (this.Item == null)
      {
        return base.GetText();
      }
      return (string)((USBClassCode)Item).FormattedValue;
    }

    public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle,
      TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
    {
      return USBClassCode.ParseValue((string)formattedValue);
    }
    #endregion

    /// <summary>
    /// Device classes are never added to the list from typed text.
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

      /// Special case
      if (USBClassCode.Validate(value))
      {
        // Passing validation clears any earlier rejected text.
        this.InvalidValue = string.Empty;
        return true;
      }

      errorText = Properties.Resources.INVALID_FORMAT_DEVICE_CLASS;
      return false;
    }

    public string InvalidValue { get; set; }
  }
}
