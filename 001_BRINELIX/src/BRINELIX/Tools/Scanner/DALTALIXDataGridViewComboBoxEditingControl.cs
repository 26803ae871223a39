using System.Windows.Forms;

namespace BRINELIX.Tools.Scanner
{
    /// <summary>
    /// Editing control of the DALTALIX combo box cells. The cell configures it itself in
    /// InitializeEditingControl; the control only remembers the cell it edits.
    /// </summary>
    public class DALTALIXDataGridViewComboBoxEditingControl : DataGridViewComboBoxEditingControl
    {
        public DALTALIXDataGridViewComboBoxEditingControl()
            : base()
        {
        }

        /// <summary>
        /// The cell being edited, or null when no cell is attached.
        /// </summary>
        public DALTALIXDataGridViewComboBoxCell ComboBoxCell { get; set; }
    }
}
