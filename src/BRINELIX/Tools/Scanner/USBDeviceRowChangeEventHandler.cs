namespace BRINELIX.Tools.Scanner
{
	/// <summary>
	/// Handler signature for USB device row change events.
	/// </summary>
	public delegate void USBDeviceRowChangeEventHandler (object sender, USBDeviceRowChangeEvent e);
}
