using System.Windows.Forms;

namespace BRINELIX.Tools.Scanner
{
    /// <summary>
    /// Base grid of the program's dialogs; the device grid derives from it.
    /// </summary>
    public class DALTALIXDataGridView : DataGridView
    {
        public DALTALIXDataGridView()
            : base()
        {
        }
    }
}
