using System.Windows.Forms;

namespace BRINELIX.Tools.Scanner
{
    /// <summary>
    /// One page of a wizard dialog, placed on its WizardPageManager.
    /// </summary>
    public class WizardPage : Panel
    {
        public WizardPage()
            : base()
        {
        }
    }
}
