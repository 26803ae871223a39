/*
 * Save scopes All, USBDevice, RemovableDrive and Selection, valued zero to three.
 */
namespace BRINELIX.Tools.Scanner
{
	public enum SaveData
	{
		All,
		USBDevice,
		RemovableDrive,
		Selection
	}

}
