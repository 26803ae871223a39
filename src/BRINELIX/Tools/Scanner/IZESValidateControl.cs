/*
 * Validates a string by row and column, returning error text through an out parameter, plus
 * InvalidValue and UpdateIfNeeded.
 */
namespace BRINELIX.Tools.Scanner
{
	public interface IZESValidateControl
	{
		string InvalidValue { get; set; }

		void UpdateIfNeeded (int rowIndex, int col, string value);

		bool Validate (int rowIndex, int col, string value, out string errorText);
	}
}
