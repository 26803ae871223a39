/*
 * Carries the pages involved in a wizard page change as an event payload: the page being left, the
 * page being shown, and an optional following page, all set by the constructors and only read
 * afterward.
 */
namespace BRINELIX.Tools.Scanner
{
    using System;

    public class WizardActivateEventArgs : EventArgs
    {
        private WizardPage _oldPage;
        private WizardPage _newPage;
        private WizardPage _nextPage;

        /// <summary>
        /// Chains to the three-argument constructor with a null next page.
        /// </summary>
        public WizardActivateEventArgs(WizardPage oldPage, WizardPage newPage) : this(oldPage, newPage, null)
        {
        }

        public WizardActivateEventArgs(WizardPage oldPage, WizardPage newPage, WizardPage nextPage)
        {
            this._oldPage = oldPage;
            this._newPage = newPage;
            this._nextPage = nextPage;
        }

        public WizardPage OldPage
        {
            get
            {
                return this._oldPage;
            }
        }

        public WizardPage NewPage
        {
            get
            {
                return this._newPage;
            }
        }

        /// <summary>
        /// Null when the two-argument constructor was used.
        /// </summary>
        public WizardPage PageNext
        {
            get
            {
                return this._nextPage;
            }
        }
    }
}
