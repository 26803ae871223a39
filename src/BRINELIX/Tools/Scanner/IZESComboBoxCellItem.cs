/*
 * Combo-box cell item linked into a tree through Parent and Children; only Parent and DataSource
 * are settable.
 */
using System.Collections.Generic;

namespace BRINELIX.Tools.Scanner
{
	public interface IZESComboBoxCellItem
	{
		IList<IZESComboBoxCellItem> Children { get; }

		object DataSource { get; set; }

		object DataValue { get; }

		object FormattedValue { get; }

		object KeyValue { get; }

		IZESComboBoxCellItem Parent { get; set; }
	}
}
