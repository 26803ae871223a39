/*
 * Collection view offering a count, a predicate search and an index lookup, all typed as object.
 */
using System;

namespace BRINELIX.Tools.Scanner
{
	public interface IZESComboBoxCellItemCollection
	{
		int Count { get; }

		int FindIndex (Predicate<object> match);

		int IndexOf (object item);
	}
}
