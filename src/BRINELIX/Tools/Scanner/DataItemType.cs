/*
 * Two kinds of data item, Filter and Sort; Filter is zero.
 */
namespace BRINELIX.Tools.Scanner
{
	public enum DataItemType
	{
		Filter,
		Sort
	}
}
