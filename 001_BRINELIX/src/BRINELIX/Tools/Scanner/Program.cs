using System;
using System.Windows.Forms;

namespace BRINELIX.Tools.Scanner
{
    /// <summary>
    /// Starts the device scanner.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
