/*
 * Sort order choices: Ascending is zero and Descending is one.
 */
namespace BRINELIX.Tools.Scanner
{
	public enum SortDirection
	{
		Ascending,
		Descending
	}
}
