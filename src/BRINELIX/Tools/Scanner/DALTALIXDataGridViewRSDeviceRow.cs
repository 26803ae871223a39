using System.Data;
using System.Windows.Forms;

namespace BRINELIX.Tools.Scanner
{
    /// <summary>
    /// Grid row of a removable drive grid; gives the cells the bound removable drive data row.
    /// </summary>
    public class DALTALIXDataGridViewRSDeviceRow : DataGridViewRow
    {
        /// <summary>
        /// The removable drive data row behind this grid row, or null when the row is not bound to one.
        /// </summary>
        public RSDeviceRow RSDeviceRow
        {
            get
            {
                DataRowView view = DataBoundItem as DataRowView;
                return (view != null ? view.Row as RSDeviceRow : null);
            }
        }
    }
}
