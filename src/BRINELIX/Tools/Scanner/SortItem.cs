using System.Collections.Generic;

namespace BRINELIX.Tools.Scanner
{
	/// <summary>
	/// A saved sort: the named list of sort criteria (the rest of the class is in inputs.cs).
	/// </summary>
	public partial class SortItem : DataItem
	{
		public SortItem ()
			: this ("")
		{
		}

		/// <summary>
		/// Starts with an empty criteria list, which the settings reader fills.
		/// </summary>
		public SortItem (string name)
			: base (name)
		{
			this.Criteria = new List<SortCriteria> ();
		}
	}
}
