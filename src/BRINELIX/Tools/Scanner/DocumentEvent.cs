namespace BRINELIX.Tools.Scanner
{
	/// <summary> An action on a document or a saved setting. </summary>
	public enum DocumentEvent
	{
		/// <summary> A new setting was created. </summary>
		New = 0,
		/// <summary> An open was requested. </summary>
		Open,
		/// <summary> Active setting was closed. </summary>
		Close,
		/// <summary> Active setting was saved. </summary>
		Save,
		/// <summary> A setting was deleted. </summary>
		Delete
	}
}
