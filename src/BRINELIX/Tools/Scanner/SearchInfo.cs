/*
 * Holds the options and running state of a find or replace over a DataGridView as public fields
 * with no logic of its own, so callers read and update the same instance between steps.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BRINELIX.Tools.Scanner
{
    /// <summary>
    /// Contains information related to searching. 
    /// </summary>
    public class SearchInfo
    {
        public FindEvent FindEvent;
        public string SearchString = string.Empty;
        public bool SearchAll;
        public bool MatchCase;
        public bool MatchContents;
        public bool SearchUp;
        public bool WrapSearch;
        public bool NewSearch;
        public string ReplaceString = string.Empty;
        public Point StartCellAddress = new Point();
        public List<DataGridViewCell> MatchCells = 
            new List<DataGridViewCell>();
        public int SearchStringIndex;
        public int MatchColumnIndex;
        /// <summary>
        /// Negative, so these can never clash with a real DataGridView column index, which starts
        /// at 0.
        /// </summary>
        public const int LOOKIN_ALL_COLUMNS = -2;
        public const int LOOKIN_SELECTION = -3;
        public int SearchColumnIndex;
    }
}
