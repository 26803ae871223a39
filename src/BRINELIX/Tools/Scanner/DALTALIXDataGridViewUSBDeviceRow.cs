using System.Data;
using System.Windows.Forms;

namespace BRINELIX.Tools.Scanner
{
    /// <summary>
    /// Grid row of a USB device grid; gives the cells the bound USB device data row.
    /// </summary>
    public class DALTALIXDataGridViewUSBDeviceRow : DataGridViewRow
    {
        /// <summary>
        /// The USB device data row behind this grid row, or null when the row is not bound to one.
        /// </summary>
        public USBDeviceRow USBDeviceRow
        {
            get
            {
                DataRowView view = DataBoundItem as DataRowView;
                return (view != null ? view.Row as USBDeviceRow : null);
            }
        }
    }
}
