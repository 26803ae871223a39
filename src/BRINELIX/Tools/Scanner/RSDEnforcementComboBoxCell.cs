using System;

using System.Windows.Forms;
using System.ComponentModel;



namespace BRINELIX.Tools.Scanner
{
  /// <summary>
  /// Displays editable fields.
  /// </summary>
  public class RSDEnforcementComboBoxCell : DALTALIXDataGridViewComboBoxItemCell
	{
		public RSDEnforcementComboBoxCell() : base()
		{
		}

    /// <summary>
    /// Overrides method to allow proper cell cloning
    /// </summary>
    /// <param name="newRow">New row</param>
    /// <returns>Cloned comboBox cell with format type</returns>
    protected override DALTALIXDataGridViewComboBoxCell CloneInternal(bool newRow)
    {
      // The cast yields null if the base clone is not of this type, so callers must not assume a
      // non-null result.
      return base.CloneInternal(newRow) as RSDEnforcementComboBoxCell;
    }
    /// <summary>
    /// Returns the formatted value of the removable storage enforcement.
    /// </summary>
    /// <param name="value">Current entry (RSDEnforcement)</param>
    /// <param name="rowIndex">Current rowIndex</param>
    /// <param name="cellStyle">Cell style</param>
    /// <param name="valueTypeConverter">Value type converter</param>
    /// <param name="formattedValueTypeConverter">Formatted value type converter</param>
    /// <param name="context">Row data error context</param>
    /// <returns>Enforcement type in display format</returns>
    protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle,
        TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
    {
      /// If we have a child collection, return formatted display of those items
      if (this.Item != null)
      {
        // The row lookup is only needed for RSDEnforcement.Default; every other item value is shown as is.
        RSDeviceRow rsdRow = null;
        /// We need to blank out Banned Enforcement if whole row is empty
        if ((byte)this.Item.DataValue == (byte)RSDEnforcement.Default)
        {
          // A missing grid, a bad row index or a row of another type all fall through to the catch
          // and are treated as no row.
          try
          {
            DALTALIXDataGridViewRSDeviceRow daltalixRow = (DALTALIXDataGridViewRSDeviceRow)this.DataGridView.Rows[rowIndex];
            rsdRow = daltalixRow.RSDeviceRow;
          }
          catch (Exception)
          {
            rsdRow = null;
          }

          // With no row behind the cell, or with every column empty, the cell shows blank instead
          // of the item text, so an empty row shows no enforcement value.
          if ((rsdRow == null) || rsdRow.AllColumnsAreEmpty())
          {
            return string.Empty;
          }
        }
        return this.Item.FormattedValue;
      }

      /// Else we don't have a child collection. In this case, we could
      /// have zero or more values to which we preserve our state privately.
      RSDeviceRow rsdeviceRow = null;
      // Without a shared item, the row is looked up the same way, and any failure leaves
      // rsdeviceRow null.
      try
      {
        DALTALIXDataGridViewRSDeviceRow daltalixDataGridViewRSDeviceRow = (DALTALIXDataGridViewRSDeviceRow)this.DataGridView.Rows[rowIndex];
        rsdeviceRow = daltalixDataGridViewRSDeviceRow.RSDeviceRow;
      }
      catch (Exception)
      {
        rsdeviceRow = null;
      }

      // A blank is shown when there is no row, the row is empty, or there is no value, which keeps
      // the byte cast below from seeing null.
      if ((rsdeviceRow == null) || rsdeviceRow.AllColumnsAreEmpty() || (value == null))
      {
        return string.Empty;
      }

      // The cast needs a boxed byte; a value of another boxed type throws here.
      return new RSDEnforcementItem((byte)value).FormattedValue;
    }

    /// <summary>
    /// Returns display text based on current edit state
    /// </summary>
    /// <returns>Display text</returns>
    protected override string GetText()
    {
      // Without an item, the text comes from the base edit state.
      if (this.Item == null)
      {
        return base.GetText();
      }
      return (string)this.Item.FormattedValue;
    }
    /// <summary>
    /// A null formatted value reaches ParseValue as null; the result is the Enforcement field of
    /// the parsed item.
    /// </summary>
    public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle,
      TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
    {
      return RSDEnforcementItem.ParseValue((string)formattedValue).Enforcement;
    }
	}
}
