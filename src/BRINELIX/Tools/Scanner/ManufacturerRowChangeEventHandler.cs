/*
 * Declares the callback signature for handlers of manufacturer row change events.
 */
namespace BRINELIX.Tools.Scanner
{
	public delegate void ManufacturerRowChangeEventHandler (object sender, ManufacturerRowChangeEvent e);
}
