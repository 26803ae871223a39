using System;
using System.Windows.Forms;

namespace BRINELIX.Tools.Scanner
{
    /// <summary>
    /// The main window of the device scanner.
    /// </summary>
    public class MainForm : Form
    {
        public MainForm()
        {
            this.Text = Application.ProductName;
        }
    }
}
