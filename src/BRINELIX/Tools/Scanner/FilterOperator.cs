/*
 * Twelve filter operators: six comparisons, then begins, ends and contains, each followed by its
 * negation.
 */
namespace BRINELIX.Tools.Scanner
{
	public enum FilterOperator
	{
		GreaterThan,
		LessThan,
		GreaterThanOrEqual,
		LessThanOrEqual,
		EqualTo,
		NotEqualTo,
		BeginsWith,
		NotBeginWith,
		EndsWith,
		NotEndWith,
		Contains,
		NotContain
	}
}
