using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace BRINELIX.Tools.Scanner
{
	/// <summary>
	/// Displays editable fields.
	/// </summary>
  public class USBVersionComboBoxCell : DALTALIXDataGridViewComboBoxItemCell, IZESValidateControl, IZESKeyPressControl
	{
		public USBVersionComboBoxCell() : base()
		{
      // An empty InvalidValue means the cell holds no rejected text; GetText relies on this.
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
      return base.CloneInternal(newRow) as USBVersionComboBoxCell;
    }

    /// <summary>
    /// Returns the formatted value of the USB version.
    /// </summary>
    /// <param name="value">Current entry (USBVersion)</param>
    /// <param name="rowIndex">Current rowIndex</param>
    /// <param name="cellStyle">Cell style</param>
    /// <param name="valueTypeConverter">Value type converter</param>
    /// <param name="formattedValueTypeConverter">Formatted value type converter</param>
    /// <param name="context">Row data error context</param>
    /// <returns>Invalid text if the value is out of range; otherwise, the version in display format</returns>
    protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle,
        TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
    {
      // Special case
      if ((value != null) && (((uint)value == USBVersion.INVALID_VALUE) || ((uint)value > 65535u)))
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

      // The invalid text is passed along so the formatter can fall back to it.
      return USBVersion.GetFormattedValue((uint)value, this.InvalidValue);
    }

    /// <summary>
    /// Returns display text based on current edit state
    /// </summary>
    /// <returns>Display text</returns>
    protected override string GetText()
    {
      // Rejected text wins over the item and the base text, so the user sees what they typed until
      // it validates.
      if (!string.IsNullOrEmpty(this.InvalidValue))
      {
        return this.InvalidValue;
      }
      if (this.Item == null)
      {
        return base.GetText();
      }
      return (string)((USBVersion)Item).FormattedValue;
    }

    public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle,
      TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
    {
      return USBVersion.ParseValue((string)formattedValue);
    }
    #endregion

    /// <summary>
    /// Updates item in collection
    /// </summary>
    /// <param name="rowIndex">Row index</param>
    /// <param name="col">Column index</param>
    /// <param name="value">New value</param>
    public void UpdateIfNeeded(int rowIndex, int col, string value)
    {
      uint itemValue;
      // The return value is ignored, so on a failed parse itemValue keeps whatever the out
      // parameter was given.
      USBVersion.TryParseValue(value, out itemValue);

      NoThrowUIntKeyCollection<USBVersion> collection = this.DataSource as NoThrowUIntKeyCollection<USBVersion>;
      if (collection == null)
      {
        return;
      }
      // New versions are added to the shared list only once, keyed by value, so the same version
      // typed twice gives one entry.
      if (!collection.Contains(itemValue))
      {
        collection.Add(new USBVersion(itemValue));
      }
    }

    /// <summary>
    /// Validation logic. Empty string and USBVersion.INVALID_VALUE are legal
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
      if (USBVersion.Validate(value))
      {
        // Passing validation clears any earlier rejected text, so display goes back to the parsed
        // value.
        this.InvalidValue = string.Empty;
        return true;
      }

      // Column 6 gets the USB version message; any other column, such as 12, gets the product
      // version message.
      if (col == USBDeviceTable.COL_USBVERSION)
      {
        errorText = Properties.Resources.INVALID_FORMAT_USB_VERSION;
      }
      else
      {
        // composite device version
        errorText = Properties.Resources.INVALID_FORMAT_PRODUCT_VERSION;
      }
      return false;
    }

    public string InvalidValue { get; set; }

    public void KeyPressed(object sender, KeyPressEventArgs e)
    {
      if (this.DataGridView.CurrentCell == null)
        return;

      // Key filtering applies only to columns 6 and 12; other columns using this cell type accept
      // any key.
      if ((this.DataGridView.CurrentCell.ColumnIndex != 6) &&
          (this.DataGridView.CurrentCell.ColumnIndex != 12))
      {
        return;
      }

      // Control keys such as backspace are always let through, so editing stays possible at the
      // length limit.
      if (char.IsControl(e.KeyChar))
      {
        e.Handled = false;
          return;
      }

      // Only hex digits and '.' are accepted.
      Regex regex = new Regex("[abcdefABCDEF\\d\\.]", RegexOptions.Compiled);
      if (!regex.IsMatch(e.KeyChar.ToString()))
      {
        e.Handled = true;
        return;
      }

      DALTALIXDataGridViewComboBoxEditingControl comboBox = (DALTALIXDataGridViewComboBoxEditingControl)sender;
      string text = comboBox.Text;

      // Text is capped at 5 characters, for example "02.00".
      if (text.Length >= 5)
      {
        e.Handled = true;
        return;
      }

      bool hasDot = text.Contains(".");
      if (e.KeyChar == '.')
      {
        if (hasDot)
        {
          // Don't allow a second '.'
          e.Handled = true;
        }
        return;
      }
      else
      {
        // After two characters without a dot, only a '.' is accepted, so input such as "02" must
        // go on as "02.".
        if ((text.Length >= 2) && !hasDot)
        {
          // need '.' next
          e.Handled = true;
        }
      }
    }
  }
}
