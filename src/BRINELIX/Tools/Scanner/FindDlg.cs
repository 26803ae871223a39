/*
 * A modeless find-and-replace dialog that works on behalf of a MainForm owner. Find opens it next
 * to the owner, picks the Find or Replace tab and fills the combo boxes from the grid being
 * searched. Each action button goes through ProcessSearch, which copies the dialog's settings into
 * the owner's SearchInfo, calls the owner's Search and, for Find All, lists the matches in
 * grdFind. The options button toggles _optionSet, then ResizeDialog grows or shrinks the form and
 * UpdateUI shows or hides controls. A user close hides the dialog instead of disposing it, so the
 * same instance is reused.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

#pragma warning disable CA1303

namespace BRINELIX.Tools.Scanner
{
    public partial class FindDlg : Form
    {
        [DllImport("user32.dll")]
        static extern int GetSystemMetrics(int nIndex);

        private const int SM_CYCAPTION = 4;

        private const int SM_CYBORDER = 6;

        private const int SM_CYMENU = 15;

        private const int FIND_TAB_INDEX = 0;

        private const int REPLACE_TAB_INDEX = 1;

        /// <summary>
        /// The search-history list is created with room for this many items plus one.
        /// </summary>
        private const int COMBOBOX_ITEM_LIMIT = 20;

        private const int GRID_COLUMN_INDEX = 0;

        private const int GRID_ROW_INDEX = 1;

        private const int GRID_VALUE_INDEX = 2;

        /// <summary>
        /// Pixels added to the preferred height of the results grid after Find All.
        /// </summary>
        private const int BORDER_MARGIN = 8;

        /// <summary>
        /// Number of row-template heights counted in the preferred height of the results grid.
        /// </summary>
        private const int ROWS_VISIBLE = 4;

        private MainForm _owner;

        /// <summary>
        /// Caption height plus frame border height plus menu height; Find adds it to the owner's
        /// Top to place the dialog below the owner's title and menu bars.
        /// </summary>
        private int _cyMetric;

        /// <summary>
        /// The designer minimum size. ResizeDialog restores it when the options are off and adds
        /// _optionsHeight to it when they are on.
        /// </summary>
        private Size _minSize;

        /// <summary>
        /// True while the option controls are shown; flipped by the options button.
        /// </summary>
        private bool _optionSet;

        /// <summary>
        /// The amount by which ResizeDialog grows or shrinks both the form and pnlFind. For
        /// example, a minimum height of 300 and a tab height of 100 give 200.
        /// </summary>
        private int _optionsHeight;

        /// <summary>
        /// Height of pnlStatus at construction; ProcessSearch adds it when the results grid has
        /// collapsed to zero height.
        /// </summary>
        private int _statusBarHeight;

        /// <summary>
        /// ProcessSearch never reads this list. InitComboBoxes copies its strings into cmbFindWhat
        /// when several cells are selected.
        /// </summary>
        private List<string> _searchItems;

        /// <summary>
        /// Data source of cmbFindWhat, with list-change events off. InitComboBoxes detaches it
        /// before filling the items directly.
        /// </summary>
        private BindingSource _findWhatBinding;

        /// <summary>
        /// Color.Empty means the page color has not been resolved yet; the constructor resolves it
        /// once.
        /// </summary>
        private Color _tabPageBackColor = Color.Empty;

        /// <summary>
        /// Device type given at construction. InitComboBoxes rebuilds the Look in list when the
        /// searched grid's type differs from it.
        /// </summary>
        private DeviceType _activeDeviceType;

        public FindDlg()
        {
        }

        /// <summary>
        /// InitializeComponent has to run first, because every later step reads or changes designer
        /// controls. AddOwnedForm ties the dialog to the owner's window.
        /// </summary>
        internal FindDlg(MainForm owner, DeviceType activeDeviceType)
        {
            this.StartPosition = FormStartPosition.CenterScreen;
            this.InitializeComponent();
            this._owner = owner;
            this._owner.AddOwnedForm(this);
            this._activeDeviceType = activeDeviceType;
            this._cyMetric = SystemInformation.CaptionHeight;
            this._cyMetric += SystemInformation.FrameBorderSize.Height;
            this._cyMetric += SystemInformation.MenuHeight;
            this._minSize = this.MinimumSize;
            this._statusBarHeight = this.pnlStatus.Height;
            this._searchItems = new List<string>(COMBOBOX_ITEM_LIMIT + 1);
            this._findWhatBinding = new BindingSource();
            this._findWhatBinding.RaiseListChangedEvents = false;
            this.cmbFindWhat.DataSource = this._findWhatBinding;
            // The designer's plain string items are replaced by ListBoxItem<bool> values, so
            // ProcessSearch can cast SelectedItem and read SearchUp from it. Index 0 carries false
            // and index 1 carries true.
            this.cmbDirection.Items.Clear();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(FindDlg));
            this.cmbDirection.Items.Add(new ListBoxItem<bool>(resources.GetString("cmbDirection.Items"), false));
            this.cmbDirection.Items.Add(new ListBoxItem<bool>(resources.GetString("cmbDirection.Items1"), true));
            this.chkWrapSearch.Visible = false;
            // Computed from the designer values, before ResizeDialog ever changes MinimumSize.
            this._optionsHeight = this.MinimumSize.Height - this.tabFind.Size.Height;
            // pnlSwitchPage lies over the tab pages, so it takes the tab page's color to blend in.
            // When the page is transparent and visual styles are in use, the tab body's fill color
            // hint is used instead.
            if (this._tabPageBackColor == Color.Empty)
            {
                if (this.tpFind.BackColor != Color.Transparent)
                {
                    this._tabPageBackColor = this.tpFind.BackColor;
                }
                else
                {
                    if (tpFind.UseVisualStyleBackColor && Application.RenderWithVisualStyles && VisualStyleRenderer.IsElementDefined(VisualStyleElement.Tab.Body.Normal))
                    {
                        var vsRender = new VisualStyleRenderer(VisualStyleElement.Tab.Body.Normal);
                        this._tabPageBackColor = vsRender.GetColor(ColorProperty.FillColorHint);
                    }
                    else
                    {
                        this._tabPageBackColor = this.tpFind.BackColor;
                    }
                }

                this.pnlSwitchPage.BackColor = this._tabPageBackColor;
            }

            // pnlSwitchPage is a sibling of tabFind inside pnlFind. Bringing it to the front draws
            // it over both tab pages, so a single set of controls serves both tabs.
            this.pnlSwitchPage.BringToFront();
        }

        private void tabFind_Selected(object sender, TabControlEventArgs e)
        {
            this.UpdateUI();
        }

        /// <summary>
        /// Find resets Tag to null, so the first text change records the text as the baseline. Any
        /// later text that differs, for example "abcd" after a baseline of "abc", flags a new
        /// search. Returning to "abc" does not clear the flag.
        /// </summary>
        private void cmbFindWhat_TextChanged(object sender, EventArgs e)
        {
            if (this.cmbFindWhat.Tag == null)
            {
                this.cmbFindWhat.Tag = this.cmbFindWhat.Text;
            }

            if (this.cmbFindWhat.Tag.ToString() != this.cmbFindWhat.Text)
            {
                this._owner.SearchInfo.NewSearch = true;
            }
        }

        private void cmbLookIn_SelectedIndexChanged(object sender, EventArgs e)
        {
            var index = this.cmbLookIn.SelectedIndex;
        }

        /// <summary>
        /// Find Next searches once with FindNext; Find All searches everything with Find. Only this
        /// Find All pair fills the results grid in ProcessSearch.
        /// </summary>
        private void btnFindNext_Click(object sender, EventArgs e)
        {
            this.ProcessSearch(FindEvent.FindNext, false);
        }

        private void btnFindAll_Click(object sender, EventArgs e)
        {
            this.ProcessSearch(FindEvent.Find, true);
        }

        /// <summary>
        /// Replace and Replace All both send Replace and differ only in the all flag.
        /// </summary>
        private void btnReplace_Click(object sender, EventArgs e)
        {
            this.ProcessSearch(FindEvent.Replace, false);
        }

        private void btnReplaceAll_Click(object sender, EventArgs e)
        {
            this.ProcessSearch(FindEvent.Replace, true);
        }

        /// <summary>
        /// The form is resized before UpdateUI changes which controls are visible.
        /// </summary>
        private void btnOptions_Click(object sender, EventArgs e)
        {
            this._optionSet = !this._optionSet;
            this.ResizeDialog();
            this.UpdateUI();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.OnClose();
        }

        /// <summary>
        /// A user close, such as the close box or Alt+F4, is cancelled and turned into a hide, so
        /// the dialog survives for the next Find. Other close reasons, such as the application
        /// shutting down, go ahead.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                this.OnClose();
            }
        }

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            base.OnHelpRequested(hevent);
            Help.ShowHelp(this, HelpTopic.FILE, HelpNavigator.TopicId, HelpTopic.FIND_DLG_ID);
        }

        /// <summary>
        /// Hides the dialog, tells the owner through FindClose and hands focus back to the owner.
        /// </summary>
        private void OnClose()
        {
            this.Hide();
            this._owner.FindClose();
            this._owner.Focus();
        }

        /// <summary>
        /// Each opening resets NewSearch, the Tag baseline and the result rows. The dialog is
        /// placed at the owner's right edge. If the working area has too little room, it is moved
        /// left by the shortfall: a working-area right of 1920, an owner Right of 1700 and a Width
        /// of 400 give rightCoord 220 and Left 1520.
        /// </summary>
        internal void Find(FindEvent action, DeviceDataGridView grid, DataGridViewCell currentCell)
        {
            this.StartPosition = FormStartPosition.CenterScreen;
            this._owner.SearchInfo.NewSearch = true;
            this.cmbFindWhat.Tag = null;
            this.grdFind.Rows.Clear();
            this.Left = this._owner.Right;
            this.Top = this._owner.Top + this._cyMetric;
            var rightCoord = Screen.GetWorkingArea(this).Right - this._owner.Right;
            if (rightCoord < this.Width)
            {
                this.Left -= this.Width - rightCoord;
            }

            int saveSelectedIndex;

            try
            {
                saveSelectedIndex = this.tabFind.SelectedIndex;

                if (action == FindEvent.Replace)
                {
                    this.tabFind.SelectedIndex = REPLACE_TAB_INDEX;
                }
                else
                {
                    this.tabFind.SelectedIndex = FIND_TAB_INDEX;
                }

                // Changing the tab raises Selected, which runs UpdateUI. If the index is unchanged,
                // or the tab control has no handle yet (the first opening), no event fires, so
                // UpdateUI is called here.
                if (saveSelectedIndex == this.tabFind.SelectedIndex || !this.tabFind.IsHandleCreated)
                {
                    this.UpdateUI();
                }

                this.Show();
                this.BringToFront();

                // The dialog is disabled and the owner shows a wait cursor while the lists are
                // filled. The finally block restores both even if a step throws.
                this.Enabled = false;
                this._owner.Cursor = Cursors.WaitCursor;
                this.InitComboBoxes(action, grid, currentCell);
            }
            finally
            {
                this.Enabled = true;
                this._owner.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// The Look in list is built only when it is empty or the device type differs. It starts
        /// with the all-columns entry, then one entry for each column, keyed by DisplayIndex, the
        /// column's on-screen order.
        /// </summary>
        private void InitComboBoxes(FindEvent action, DeviceDataGridView grid, DataGridViewCell currentCell)
        {
            if (this._activeDeviceType != grid.DeviceType)
            {
                this.cmbLookIn.Items.Clear();
            }

            if (this.cmbLookIn.Items.Count == 0)
            {
                this.cmbLookIn.BeginUpdate();
                this.cmbLookIn.Items.Add(new ListBoxItem<int>(Properties.Resources.FIND_ALL_COLUMNS, SearchInfo.LOOKIN_ALL_COLUMNS));

                foreach (DataGridViewColumn col in grid.Columns)
                {
                    this.cmbLookIn.Items.Add(new ListBoxItem<int>(col.HeaderText, col.DisplayIndex));
                }

                this.cmbLookIn.EndUpdate();
            }

            // The direction defaults to index 0, whose value is false, so the search is not
            // upward.
            if (this.cmbDirection.SelectedIndex < 0)
            {
                this.cmbDirection.SelectedIndex = 0;
            }

            // The selected count minus one is 0 for a single selected cell and also when all cells
            // are selected. Three selected cells give 2 and take the selection branch below.
            int selectedCells = 0;

            if (!grid.AreAllCellsSelected(false))
            {
                selectedCells = grid.GetCellCount(DataGridViewElementStates.Selected) - 1;
            }

            this.cmbFindWhat.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            this.cmbReplace.AutoCompleteMode = AutoCompleteMode.SuggestAppend;

            if (selectedCells == 0)
            {
                // With no multi-cell selection, a selection entry at the top of Look in is removed
                // so that all-columns is first again.
                this.cmbLookIn.SelectedIndex = 0;
                if (((ListBoxItem<int>)this.cmbLookIn.SelectedItem).Item == SearchInfo.LOOKIN_SELECTION)
                {
                    this.cmbLookIn.Items.RemoveAt(0);
                }

                this.cmbLookIn.SelectedItem = SearchInfo.LOOKIN_ALL_COLUMNS;
            }
            else
            {
                // With a multi-cell selection, cmbFindWhat is switched from the binding to plain
                // items taken from the search history. The typed text is kept by selecting the
                // first item that starts with it.
                var saveWhat = this.cmbFindWhat.Text;
                if (this.cmbFindWhat.DataSource != null)
                {
                    this.cmbFindWhat.DataSource = null;
                    this.cmbFindWhat.Items.Clear();
                }

                if (this.cmbFindWhat.Items.Count == 0)
                {
                    foreach (var s in this._searchItems)
                    {
                        this.cmbFindWhat.Items.Add(s);
                    }
                }

                this.cmbFindWhat.SelectedIndex = this.cmbFindWhat.FindString(saveWhat);
                this.cmbLookIn.SelectedIndex = 0;
                // A selection entry is inserted at the top of Look in unless one is already there.
                if (((ListBoxItem<int>)this.cmbLookIn.SelectedItem).Item != SearchInfo.LOOKIN_SELECTION)
                {
                    this.cmbLookIn.Items.Insert(0, new ListBoxItem<int>(Properties.Resources.SAVE_SELECTION, SearchInfo.LOOKIN_SELECTION));
                }
            }

            // With Options_Find_Populate, "Find what" starts with the text of the current cell.
            if (Settings.Default.Options_Find_Populate && currentCell != null && currentCell.Value != null)
            {
                this.cmbFindWhat.Text = currentCell.FormattedValue.ToString();
            }
        }

        /// <summary>
        /// Both casts assume that Look in and Direction hold ListBoxItem selections, which
        /// InitComboBoxes sets, so Find must run before any button is used. The owner's Search does
        /// the actual work from the SearchInfo filled here.
        /// </summary>
        private void ProcessSearch(FindEvent action, bool all)
        {
            this._owner.SearchInfo.FindEvent = action;
            this._owner.SearchInfo.SearchAll = all;
            this._owner.SearchInfo.SearchString = this.cmbFindWhat.Text;
            this._owner.SearchInfo.ReplaceString = this.cmbReplace.Text;
            this._owner.SearchInfo.SearchColumnIndex = ((ListBoxItem<int>)this.cmbLookIn.SelectedItem).Item;
            this._owner.SearchInfo.SearchUp = ((ListBoxItem<bool>)this.cmbDirection.SelectedItem).Item;
            this._owner.SearchInfo.MatchCase = this.chkMatchCase.Checked;
            this._owner.SearchInfo.MatchContents = this.chkMatchContents.Checked;
            this._owner.SearchInfo.WrapSearch = this.chkWrapSearch.Checked;

            this._owner.Search();

            if (all && action != FindEvent.Replace)
            {
                this.grdFind.Rows.Clear();
                var matches = this._owner.SearchInfo.MatchCells.Count;
                if (matches > 0)
                {
                    for (int index = 0; index < matches; index++)
                    {
                        var match = this._owner.SearchInfo.MatchCells[index];
                        // Each match is listed as column header, one-based row number and
                        // displayed value. MatchCells is then cleared.
                        this.grdFind.Rows.Add(
                            match.OwningColumn.HeaderText,
                            (match.RowIndex + 1).ToString(),
                            match.FormattedValue);
                    }

                    this._owner.SearchInfo.MatchCells.Clear();

                    var dialogHeight = this.Height;

                    // Space for the header, four rows, three dividers and the margin. A header of
                    // 23, rows of 22 and dividers of 0 give 119, so a 50-pixel grid makes the
                    // dialog 69 taller. The dialog only ever grows here.
                    var preferredHeight = this.grdFind.ColumnHeadersHeight +
                                          (this.grdFind.RowTemplate.Height * ROWS_VISIBLE) +
                                          (this.grdFind.RowTemplate.DividerHeight * 3) +
                                          BORDER_MARGIN;

                    if (this.grdFind.Height < preferredHeight)
                    {
                        dialogHeight += preferredHeight - this.grdFind.Height;
                    }

                    if (this.grdFind.Height == 0)
                    {
                        dialogHeight += this._statusBarHeight;
                    }

                    if (dialogHeight > this.Height)
                    {
                        this.Height = dialogHeight;
                    }
                }
            }

            this.Focus();
        }

        /// <summary>
        /// Layout is suspended on both controls so the two height changes are laid out in one pass.
        /// </summary>
        private void ResizeDialog()
        {
            this.pnlFind.SuspendLayout();
            this.SuspendLayout();

            var formHeight = this.Height;
            var panelHeight = this.pnlFind.Height;
            if (this._optionSet)
            {
                formHeight += this._optionsHeight;
                panelHeight += this._optionsHeight;
                // MinimumSize is set before Height. When collapsing, the old larger minimum would
                // otherwise clamp the reduced height.
                this.MinimumSize = new Size(this._minSize.Width, this._minSize.Height + this._optionsHeight);
            }
            else
            {
                formHeight -= this._optionsHeight;
                panelHeight -= this._optionsHeight;
                this.MinimumSize = this._minSize;
            }

            this.Height = formHeight;
            this.pnlFind.Height = panelHeight;

            this.pnlFind.ResumeLayout(true);
            this.ResumeLayout(true);
            this.pnlSwitchPage.Refresh();
        }

        /// <summary>
        /// The option controls are shown only while the options are toggled on, the replace
        /// controls only on the Replace tab.
        /// </summary>
        private void UpdateUI()
        {
            // On the Find tab the search text is selected and focused, so typing replaces it.
            if (this.tabFind.SelectedIndex == FIND_TAB_INDEX)
            {
                this.cmbFindWhat.SelectAll();
                this.cmbFindWhat.Focus();
            }

            var replace = this.tabFind.SelectedIndex == REPLACE_TAB_INDEX;
            this.lblReplace.Visible = replace;
            this.cmbReplace.Visible = replace;
            this.btnReplace.Visible = replace;
            this.btnReplaceAll.Visible = replace;

            this.lblDirection.Visible = this._optionSet;
            this.cmbDirection.Visible = this._optionSet;
            this.lblLookIn.Visible = this._optionSet;
            this.cmbLookIn.Visible = this._optionSet;
            this.chkMatchCase.Visible = this._optionSet;
            this.chkMatchContents.Visible = this._optionSet;
            this.StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
