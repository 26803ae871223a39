/*
 * Device kinds All, RemovableDrive and USBDevice, valued zero to two.
 */
namespace BRINELIX.Tools.Scanner
{
	public enum DeviceType
	{
		All,
		RemovableDrive,
		USBDevice
	}
}
