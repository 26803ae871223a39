using System.Windows.Forms;

namespace BRINELIX.Tools.Scanner
{
    /// <summary>
    /// List of the report files of the merge dialog, each with its merge state image.
    /// </summary>
    public class MergeListView : ListView
    {
        public MergeListView()
            : base()
        {
            DoubleBuffered = true;
        }
    }
}
