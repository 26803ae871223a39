using System;
using System.Windows.Forms;

namespace BRINELIX.Tools.Scanner
{
    /// <summary>
    /// Starts the device scanner.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Loads the settings, sets up the one device manager, runs the main window and saves the
        /// settings when it closes.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Settings settings = Settings.Default;
            DeviceManager deviceManager = new DeviceManager();
            deviceManager.Initialize();
            Application.Run(new MainForm(deviceManager));
            settings.Save();
        }
    }
}
