/*
 * Two logical joiners: And, valued zero, and Or, valued one.
 */
namespace BRINELIX.Tools.Scanner
{
	public enum LogicalOperator
	{
		And,
		Or
	}
}
