/*
 * Handler delegate for events carrying an RSDeviceRowChangeEvent argument object.
 */
namespace BRINELIX.Tools.Scanner
{
    public delegate void RSDeviceRowChangeEventHandler(object sender, RSDeviceRowChangeEvent e);
}
