/*
 * Three clear-cell choices: Cells, Comments and AllComments, valued zero to two.
 */
namespace BRINELIX.Tools.Scanner
{
	public enum ClearCellEvent
	{
		Cells,
		Comments,
		AllComments
	}
}
