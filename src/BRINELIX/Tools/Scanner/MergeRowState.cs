namespace BRINELIX.Tools.Scanner
{
	/// <summary>
	/// None is 0 and each flag below is its own value.
	/// </summary>
	public enum MergeRowState : byte
	{
		None = 0,		// No merge flags
		/// <summary>
		/// A duplicate is only a potential match: same name, partially matching data.
		/// </summary>
		Duplicate = 1,	// Duplicate (potential duplicate, aka matches filename but data is only partially a match)
		Invalid = 2,	// Either the target does not exist or the row could not be parsed
	}
}
