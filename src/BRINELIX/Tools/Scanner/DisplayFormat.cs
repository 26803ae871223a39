using System;

namespace BRINELIX.Tools.Scanner
{
	/// <summary> The display format of a DataGridView cell. </summary>
	public enum DisplayFormat : byte
	{
		/// <summary> A text string. </summary>
		String	= 0,
		/// <summary> A number. </summary>
		Number,
		/// <summary> A number in hexadecimal format. </summary>
		Hex,
		/// <summary> A guid/uuid. </summary>
		Guid,
		/// <summary> Keeps the format the column already has. </summary>
		DF_EXISTING
	}

}
