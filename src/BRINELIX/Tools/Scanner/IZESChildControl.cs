/*
 * One method receiving a row index, the row, and a parent column and an own column with their
 * cells.
 */
using System.Windows.Forms;

namespace BRINELIX.Tools.Scanner
{
	public interface IZESChildControl
	{
		void ParentUpdate (int rowIndex, DataGridViewRow row, int parentCol, DataGridViewCell parentCell, int col, DataGridViewCell cell);
	}
}
