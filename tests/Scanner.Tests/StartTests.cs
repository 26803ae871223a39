/*
 * Opens the main window on the shared TestSetup device manager, pumps pending messages once, and
 * checks the form is visible.
 */
using System.Windows.Forms;
using BRINELIX.Tools.Scanner;
using Xunit;

namespace Scanner.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainWindowOpens()
        {
            using (var form = new MainForm(TestSetup.DeviceManager))
            {
                form.Show();
                Application.DoEvents();
                Assert.True(form.Visible);
            }
        }
    }
}
