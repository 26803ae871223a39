namespace BRINELIX.Tools.Scanner
{
	/// <summary>
	/// One level of a sort: a column and its direction (the rest of the class is in inputs.cs).
	/// </summary>
	public partial class SortCriteria
	{
		public SortCriteria ()
		{
		}

		public SortCriteria (string column, SortDirection direction)
		{
			this.Column = column;
			this.Direction = direction;
		}
	}
}
