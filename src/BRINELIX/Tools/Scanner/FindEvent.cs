/*
 * Find actions Find, FindNext and Replace, valued zero to two.
 */
namespace BRINELIX.Tools.Scanner
{
	public enum FindEvent
	{
		Find,
		FindNext,
		Replace
	}
}
