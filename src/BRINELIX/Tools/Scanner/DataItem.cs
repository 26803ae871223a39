using System;

namespace BRINELIX.Tools.Scanner
{
	/// <summary>
	/// A named item kept in the settings, such as a saved filter or sort.
	/// </summary>
	public abstract class DataItem
	{
		/// <summary>
		/// DateModified starts at the time the item is made.
		/// </summary>
		protected DataItem (string name)
		{
			this.Name = name;
			this.DateModified = DateTime.Now;
		}

		public string Name { get; set; }

		public DateTime DateModified { get; set; }
	}
}
