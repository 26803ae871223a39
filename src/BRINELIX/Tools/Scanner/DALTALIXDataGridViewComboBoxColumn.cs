using System.Windows.Forms;

namespace BRINELIX.Tools.Scanner
{
  /// <summary>
  /// Provides property sheet access to DataGridViewComboBoxCell along with
  /// real tool tips.
  /// The DataGridView column uses a DALTALIXDataGridViewComboBoxCell template
  /// so that only one DALTALIXDataGridViewComboBoxCell remains in memory and each
  /// DALTALIXDataGridViewComboBoxCell contains the edit state of the current
  /// cell in view at the moment (in a similar I-BEAM fashion)
  /// </summary>
  public class DALTALIXDataGridViewComboBoxColumn : DataGridViewComboBoxColumn
  {
    #region Constructors and Initializers
    /// <summary>
    /// Initializes an instance of the DataGridViewComboBoxColumn class.
    /// </summary>
    public DALTALIXDataGridViewComboBoxColumn()
      : base()
    {
      // With no template given, a plain DALTALIXDataGridViewComboBoxCell is used.
      this.Initialize(new DALTALIXDataGridViewComboBoxCell());
    }

    /// <summary>
    /// Initializes an instance of the DALTALIXDataGridViewComboBoxColumn class
    /// </summary>
    /// <param name="daltalixComboBoxCell">Template for column header</param>
    public DALTALIXDataGridViewComboBoxColumn(DALTALIXDataGridViewComboBoxCell daltalixComboBoxCell)
      : base()
    {
      this.Initialize(daltalixComboBoxCell);
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets the ComboBox.  In the base class, we are based on
    /// ComboBoxCell instead of DataGridViewComboBoxCell
    /// </summary>
    public ComboBox ComboBox
    {
      get
      {
        // This reads the template cell's combo box, not the one in any row.
        return this.ComboBoxCellTemplate.ComboBox;
      }
    }

    /// <summary>
    /// Gets template for cell in header (read-only)
    /// </summary>
    public DALTALIXDataGridViewComboBoxCell ComboBoxCellTemplate
    {
      get
      {
        // The cast throws if CellTemplate has been set to a cell that is not a
        // DALTALIXDataGridViewComboBoxCell.
        return (DALTALIXDataGridViewComboBoxCell)this.CellTemplate;
      }
    }

    /// <summary>
    /// Gets or sets the display style of the cell
    /// </summary>
    public ComboBoxStyle DropDownStyle
    {
      get
      {
        return this.ComboBoxCellTemplate.DropDownStyle;
      }

      set
      {
        // Simple style is silently ignored, and setting the current style does nothing, so rows
        // are not walked for a no-op.
        if ((value != ComboBoxStyle.Simple) &&
          (this.DropDownStyle != value))
        {
          this.ComboBoxCellTemplate.DropDownStyle = value;
          // Before the column joins a grid, only the template changes; new rows pick it up from
          // the template.
          if (this.DataGridView != null)
          {
            /// Update all combo boxes available. Note, this is fast no matter
            /// how many rows the DataGridView has since combo boxes are shared per row,
            /// not per cell.
            DataGridViewRowCollection dataGridViewRowCollection = this.DataGridView.Rows;
            int rowCount = dataGridViewRowCollection.Count;
            // SharedRow avoids unsharing every row, which keeps this loop cheap for large grids.
            for (int i = 0; i < rowCount; i++)
            {
              /// Retrieve the shared row from the list of shared rows
              DataGridViewRow dataGridViewRow = dataGridViewRowCollection.SharedRow(i);

              /// Anytime we make a change in edit mode to any provided
              /// DALTALIXDataGridViewComboBoxCell, we are passed a shared
              /// row and the edited control is resident in edit mode.  In order
              /// to keep our DataGridView looking enabled, we need to update
              /// all shared DALTALIXDataGridViewComboBoxCell boxes with the new value.
              DALTALIXDataGridViewComboBoxCell daltalixDataGridViewComboBoxCell = dataGridViewRow.Cells[this.Index] as DALTALIXDataGridViewComboBoxCell;
              // Cells of another type in this column are skipped.
              if (daltalixDataGridViewComboBoxCell != null)
              {
                daltalixDataGridViewComboBoxCell.DropDownStyle = value;
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Gets the editing comboBox.  If not in edit mode, returned value
    /// is not valid.
    /// </summary>
    public DALTALIXDataGridViewComboBoxEditingControl EditingComboBox
    {
      get
      {
        // Outside edit mode the value is not valid, as noted above.
        return this.ComboBoxCellTemplate.EditingComboBox;
      }
    }

    /// <summary>
    /// Gets the selected item (if any)
    /// </summary>
    public object SelectedItem
    {
      get
      {
        return this.ComboBoxCellTemplate.SelectedItem;
      }
    }

    /// <summary>
    /// Gets the selected index (if any)
    /// </summary>
    public object SelectedIndex
    {
      get
      {
        return this.ComboBoxCellTemplate.SelectedIndex;
      }
    }

    /// <summary>
    /// Gets the maximum drop down width in DEVICE units.
    /// </summary>
    public int MaxDropDownWidth
    {
      get
      {
        return this.ComboBoxCellTemplate.MaxDropDownWidth;
      }
      set
      {
        // Setting the same width does nothing, so rows are not walked for a no-op.
        if ((this.MaxDropDownWidth != value))
        {
          this.ComboBoxCellTemplate.MaxDropDownWidth = value;
          // Before the column joins a grid, only the template changes.
          if (this.DataGridView != null)
          {
            /// Update all combo boxes available. Note, this is fast no matter
            /// how many rows the DataGridView has since combo boxes are shared per row,
            /// not per cell.
            DataGridViewRowCollection dataGridViewRowCollection = this.DataGridView.Rows;
            int rowCount = dataGridViewRowCollection.Count;
            for (int i = 0; i < rowCount; i++)
            {
              /// Retrieve the shared row from the list of shared rows
              DataGridViewRow dataGridViewRow = dataGridViewRowCollection.SharedRow(i);

              /// Anytime we make a change in edit mode to any provided
              /// DALTALIXDataGridViewComboBoxCell, we are passed a shared
              /// row and the edited control is resident in edit mode.  In order
              /// to keep our DataGridView looking enabled, we need to update
              /// all shared DALTALIXDataGridViewComboBoxCell boxes with the new value.
              DALTALIXDataGridViewComboBoxCell c = dataGridViewRow.Cells[this.Index] as DALTALIXDataGridViewComboBoxCell;
              // Cells of another type in this column are skipped.
              if (c != null)
              {
                c.MaxDropDownWidth = value;
              }
            }
          }
        }
      }
    }
    #endregion

    #region Initializer

    /// <summary>
    /// Common initialization logic
    /// </summary>
    /// <param name="daltalixComboBoxCell">Cell to initialize</param>
    protected virtual void Initialize(DALTALIXDataGridViewComboBoxCell daltalixComboBoxCell)
    {
      // The given cell becomes the template that the grid clones for every new row in this column.
      this.CellTemplate = daltalixComboBoxCell;
    }
    #endregion
  }
}
