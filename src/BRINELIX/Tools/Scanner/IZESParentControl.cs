/*
 * One method, EndCellEdit, taking a row index, the row, a column and its cell.
 */
using System.Windows.Forms;

namespace BRINELIX.Tools.Scanner
{
	public interface IZESParentControl
	{
		void EndCellEdit (int rowIndex, DataGridViewRow row, int col, DataGridViewCell cell);
	}
}
