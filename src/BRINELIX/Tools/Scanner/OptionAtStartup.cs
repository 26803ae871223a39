/*
 * Startup choices: empty workspace, new document or open file, valued zero to two.
 */
namespace BRINELIX.Tools.Scanner
{
	public enum OptionAtStartup
	{
		EmptyWorkspace,
		NewDocument,
		OpenFile
	}

}
