namespace BRINELIX.Tools.Scanner
{
	/// <summary> Edit setting saved or imported. </summary>
	public enum DocumentEvent
	{
		/// <summary> A new settings was created. </summary>
		New = 0,
		/// <summary> Edit open triggered. </summary>
		Open,
		/// <summary> Active setting was closed. </summary>
		Close,
		/// <summary> Active setting was saved. </summary>
		Save,
		/// <summary> An setting was deleted. </summary>
		Delete
	}
}
