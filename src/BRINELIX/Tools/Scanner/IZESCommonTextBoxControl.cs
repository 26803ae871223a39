/*
 * Text and selection members for text-box-like controls, all readable and writable.
 */
namespace BRINELIX.Tools.Scanner
{
	public interface IZESCommonTextBoxControl
	{
		string SelectedText { get; set; }

		int SelectionLength { get; set; }

		int SelectionStart { get; set; }

		string Text { get; set; }
	}
}
