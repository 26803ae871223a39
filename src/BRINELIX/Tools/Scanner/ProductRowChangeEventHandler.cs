/*
 * Handler delegate for events carrying a ProductRowChangeEvent argument object.
 */
namespace BRINELIX.Tools.Scanner
{
	public delegate void ProductRowChangeEventHandler (object sender, ProductRowChangeEvent e);
}
