using System.Windows.Forms;

namespace BRINELIX.Tools.Scanner
{
    /// <summary>
    /// Holds the pages of a wizard dialog and shows one of them at a time. Pages are numbered from
    /// 1 in the order of the manager's Controls.
    /// </summary>
    public class WizardPageManager : Panel
    {
        private int _current = -1;

        public WizardPageManager()
            : base()
        {
        }

        /// <summary>
        /// Shows the given page, or the page after the active one when page is null.
        /// </summary>
        public void Next(WizardPage page)
        {
            Show(page != null ? Controls.IndexOf(page) : _current + 1);
        }

        /// <summary>
        /// Shows the given page, or the page before the active one when page is null.
        /// </summary>
        public void Previous(WizardPage page)
        {
            Show(page != null ? Controls.IndexOf(page) : _current - 1);
        }

        /// <summary>
        /// Shows the page with the given number (1 for the first page).
        /// </summary>
        public void MoveTo(int page)
        {
            Show(page - 1);
        }

        /// <summary>
        /// Shows the given page, or shows the active one again (the first one if none is) when page
        /// is null.
        /// </summary>
        public void Activate(WizardPage page)
        {
            Show(page != null ? Controls.IndexOf(page) : (_current > -1 ? _current : 0));
        }

        private void Show(int index)
        {
            // An index outside the pages leaves the active page as it is.
            if (index < 0 || index >= Controls.Count)
                return;

            _current = index;
            for (int i = 0; i < Controls.Count; i++)
                Controls[i].Visible = (i == index);
        }
    }
}
