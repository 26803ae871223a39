/*
 * Handler delegate taking a sender and the ComponentModel RunWorkerCompletedEventArgs.
 */
using System.ComponentModel;

namespace BRINELIX.Tools.Scanner
{
	public delegate void RunWorkerCompletedEventHandler (object sender, RunWorkerCompletedEventArgs e);
}
