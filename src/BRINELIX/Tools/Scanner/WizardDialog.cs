/*
 * Provides a base wizard form that tracks a one-based current page against a page total and drives
 * a WizardPageManager from Back, Next and Finish buttons. Clicks pass through overridable On*
 * hooks into NavigatePage, which first refreshes button states via UpdatePage and then tells the
 * manager to step forward, step back, jump or reactivate. Further helpers show, advance and reset
 * the status progress bar.
 */
using System;
using System.Windows.Forms;

namespace BRINELIX.Tools.Scanner
{
	public partial class WizardDialog : Form
	{
		/// <summary>
		/// Zero until set through TotalPages or filled from the page manager's child count on load.
		/// </summary>
		private int _totalPages;
		/// <summary>
		/// One-based, so page 1 is the first page.
		/// </summary>
		private int _currentPage = 1;

		public WizardDialog()
		{
			InitializeComponent();
			Control.CheckForIllegalCrossThreadCalls = false;
		}

		protected int CurrentPage
		{
			get { return _currentPage; }
			set { _currentPage = value; }
		}

		protected int TotalPages
		{
			get { return _totalPages; }
			set { _totalPages = value; }
		}

		protected WizardPageManager WizardPageManager
		{
			get { return wizPageMgr; }
		}

		private void WizardDialog_Load(object sender, EventArgs e)
		{
			// A total set by a subclass before load is kept; only zero is replaced by the number
			// of pages in the manager.
			if (_totalPages == 0)
				_totalPages = wizPageMgr.Controls.Count;
			// _currentPage equals the target here, so NavigatePage reaches the Activate branch.
			ActivatePage(_currentPage);
		}

		private void WizardDialog_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Closes for any other reason skip the OnClosing veto.
			if (e.CloseReason == CloseReason.UserClosing)
				e.Cancel = !OnClosing();
		}

		private void WizardCancelButton_Click(object sender, EventArgs e)
		{
			OnCancel();
		}

		private void WizardBackButton_Click(object sender, EventArgs e)
		{
			if (_currentPage > 1)
				OnPrevious(_currentPage - 1);
		}

		private void WizardNextButton_Click(object sender, EventArgs e)
		{
			if (_currentPage < _totalPages)
				OnNext(_currentPage + 1);
		}

		private void WizardFinishButton_Click(object sender, EventArgs e)
		{
			OnFinish();
		}

		protected virtual bool OnClosing()
		{
			return true;
		}

		protected virtual void OnCancel()
		{
			this.DialogResult = DialogResult.Cancel;
		}

		protected virtual void OnFinish()
		{
			this.DialogResult = DialogResult.OK;
		}

		protected virtual void OnPrevious(int prevPage)
		{
			NavigatePage(prevPage);
		}

		protected virtual void OnNext(int nextPage)
		{
			NavigatePage(nextPage);
		}

		protected virtual void NavigatePage(int newPage)
		{
			// Runs before the empty check so buttons reflect the page even when the manager holds
			// no pages.
			UpdatePage(newPage);

			if (wizPageMgr.Controls.Count <= 0)
				return;

			int oldPage = _currentPage;
			_currentPage = newPage;

			// Example: from page 2, target 3 calls Next, 1 calls Previous, 5 calls MoveTo(5), and
			// 2 reactivates the current page.
			if (newPage == oldPage + 1)
				wizPageMgr.Next(null);
			else if (newPage == oldPage - 1)
				wizPageMgr.Previous(null);
			else if (newPage != oldPage)
				wizPageMgr.MoveTo(newPage);
			else
				wizPageMgr.Activate(null);
		}

		protected virtual void MoveToPage(int newPage)
		{
			NavigatePage(newPage);
		}

		protected virtual void ActivatePage(int newPage)
		{
			NavigatePage(newPage);
		}

		protected virtual void UpdatePage(int newPage)
		{
			// With 3 pages, page 3 enables Back and Finish and disables Next; with 1 page only
			// Finish is enabled.
			btnBack.Enabled = newPage > 1;
			btnNext.Enabled = newPage < _totalPages;
			btnFinish.Enabled = newPage == _totalPages;
		}

		protected virtual void ShowProgressBar()
		{
			ShowProgressBar(100, 0, 1);
		}

		protected virtual void ShowProgressBar(int max)
		{
			ShowProgressBar(max, 0, 1);
		}

		protected virtual void ShowProgressBar(int max, int min)
		{
			ShowProgressBar(max, min, 1);
		}

		protected virtual void ShowProgressBar(int max, int min, int step)
		{
			prgStatus.Style = ProgressBarStyle.Continuous;
			prgStatus.Maximum = max;
			prgStatus.Minimum = min;
			prgStatus.Step = step;
			prgStatus.Value = min;
			prgStatus.Visible = true;
		}

		protected virtual void HideProgressBar()
		{
			prgStatus.Visible = false;
		}

		protected virtual void ProgressBarValue(int newValue)
		{
			prgStatus.Value = newValue;
			prgStatus.Refresh();
		}

		protected virtual void ProgressBarStep()
		{
			prgStatus.PerformStep();
			prgStatus.Refresh();
		}

		/// <summary>
		/// A hidden bar is shown with the default range 0 to 100 instead of being reset in place.
		/// </summary>
		protected virtual void ProgressBarReset()
		{
			if (prgStatus.Visible)
				prgStatus.Value = prgStatus.Minimum;
			else
				ShowProgressBar();
			prgStatus.Refresh();
		}

		/// <summary>
		/// A visible bar keeps its minimum and step; only the maximum changes before the value
		/// returns to the minimum.
		/// </summary>
		protected virtual void ProgressBarReset(int max)
		{
			if (prgStatus.Visible)
			{
				prgStatus.Maximum = max;
				prgStatus.Value = prgStatus.Minimum;
			}
			else
			{
				ShowProgressBar(max);
			}
			prgStatus.Refresh();
		}
	}
}
