using System.Windows.Forms;
using System.ComponentModel;

namespace BRINELIX.Tools.Scanner
{
	/// <summary>
	/// Displays editable fields.
	/// </summary>
  public class OSDeviceClassComboBoxCell : DALTALIXDataGridViewComboBoxItemCell, IZESValidateControl
	{
		public OSDeviceClassComboBoxCell() : base()
		{
      // An empty InvalidValue means the cell holds no rejected text.
      this.InvalidValue = string.Empty;
		}

    #region DALTALIXDataGridViewComboBoxCell overrides

    /// <summary>
    /// Returns the formatted value of OS Device Class
    /// </summary>
    /// <param name="value">Current entry (OSDeviceClass)</param>
    /// <param name="rowIndex">Current rowIndex</param>
    /// <param name="cellStyle">Cell style</param>
    /// <param name="valueTypeConverter">Value type converter</param>
    /// <param name="formattedValueTypeConverter">Formatted value type converter</param>
    /// <param name="context">Row data error context</param>
    /// <returns>Blank if there is no value; otherwise, the OS device class in display format</returns>
    protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle,
        TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
    {
      /// Return formatted display of those items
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

      // OS classes are strings, so there is no numeric range check as in the USB cells.
      return OSDeviceClass.GetFormattedValue((string)value, this.InvalidValue);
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
      return (string)((OSDeviceClass)Item).FormattedValue;
    }

    public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle,
      TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
    {
      // Text that fails to parse yields NOT_SET, since classValue starts with that value.
      string classValue = OSDeviceClass.NOT_SET;
      OSDeviceClass.TryParseValue((string)formattedValue, ref classValue);
      return classValue;
    }
    #endregion

    public void UpdateIfNeeded(int rowIndex, int col, string value)
    {
    }

    /// <summary>
    /// Validation logic.  Empty string and OSDeviceClass.NOT_SET are legal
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
      if (OSDeviceClass.Validate(value))
      {
        // Passing validation clears any earlier rejected text.
        this.InvalidValue = string.Empty;
        return true;
      }

      errorText = Properties.Resources.INVALID_FORMAT_OS_DEVICE_CLASS;
      return false;
    }

    public string InvalidValue { get; set; }
  }
}
