using System.Windows.Forms;

namespace BRINELIX.Tools.Scanner
{
    public partial class FindDlg : Form
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(FindDlg));
            var dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.pnlStatus = new System.Windows.Forms.Panel();
            this.lblStatus = new System.Windows.Forms.Label();
            this.pnlFind = new System.Windows.Forms.Panel();
            this.pnlSwitchPage = new System.Windows.Forms.Panel();
            this.lblDirection = new System.Windows.Forms.Label();
            this.btnOptions = new System.Windows.Forms.Button();
            this.chkWrapSearch = new System.Windows.Forms.CheckBox();
            this.cmbDirection = new System.Windows.Forms.ComboBox();
            this.chkMatchContents = new System.Windows.Forms.CheckBox();
            this.chkMatchCase = new System.Windows.Forms.CheckBox();
            this.cmbReplace = new System.Windows.Forms.ComboBox();
            this.lblReplace = new System.Windows.Forms.Label();
            this.cmbFindWhat = new System.Windows.Forms.ComboBox();
            this.lblFindWhat = new System.Windows.Forms.Label();
            this.lblLookIn = new System.Windows.Forms.Label();
            this.cmbLookIn = new System.Windows.Forms.ComboBox();
            this.tabFind = new System.Windows.Forms.TabControl();
            this.tpFind = new System.Windows.Forms.TabPage();
            this.tpReplace = new System.Windows.Forms.TabPage();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnFindNext = new System.Windows.Forms.Button();
            this.btnFindAll = new System.Windows.Forms.Button();
            this.btnReplace = new System.Windows.Forms.Button();
            this.btnReplaceAll = new System.Windows.Forms.Button();
            this.grdFind = new DALTALIXDataGridView();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.pnlStatus.SuspendLayout();
            this.pnlFind.SuspendLayout();
            this.pnlSwitchPage.SuspendLayout();
            this.tabFind.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdFind)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlStatus
            // 
            this.pnlStatus.BackColor = System.Drawing.Color.Transparent;
            this.pnlStatus.Controls.Add(this.lblStatus);
            resources.ApplyResources(this.pnlStatus, "pnlStatus");
            this.pnlStatus.Name = "pnlStatus";
            // 
            // lblStatus
            // 
            resources.ApplyResources(this.lblStatus, "lblStatus");
            this.lblStatus.Name = "lblStatus";
            // 
            // pnlFind
            // 
            this.pnlFind.BackColor = System.Drawing.Color.Transparent;
            this.pnlFind.Controls.Add(this.pnlSwitchPage);
            this.pnlFind.Controls.Add(this.tabFind);
            this.pnlFind.Controls.Add(this.btnClose);
            this.pnlFind.Controls.Add(this.btnFindNext);
            this.pnlFind.Controls.Add(this.btnFindAll);
            this.pnlFind.Controls.Add(this.btnReplace);
            this.pnlFind.Controls.Add(this.btnReplaceAll);
            resources.ApplyResources(this.pnlFind, "pnlFind");
            this.pnlFind.MinimumSize = new System.Drawing.Size(444, 166);
            this.pnlFind.Name = "pnlFind";
            // 
            // pnlSwitchPage
            // 
            resources.ApplyResources(this.pnlSwitchPage, "pnlSwitchPage");
            this.pnlSwitchPage.Controls.Add(this.lblDirection);
            this.pnlSwitchPage.Controls.Add(this.btnOptions);
            this.pnlSwitchPage.Controls.Add(this.chkWrapSearch);
            this.pnlSwitchPage.Controls.Add(this.cmbDirection);
            this.pnlSwitchPage.Controls.Add(this.chkMatchContents);
            this.pnlSwitchPage.Controls.Add(this.chkMatchCase);
            this.pnlSwitchPage.Controls.Add(this.cmbFindWhat);
            this.pnlSwitchPage.Controls.Add(this.lblFindWhat);
            this.pnlSwitchPage.Controls.Add(this.cmbReplace);
            this.pnlSwitchPage.Controls.Add(this.lblReplace);
            this.pnlSwitchPage.Controls.Add(this.lblLookIn);
            this.pnlSwitchPage.Controls.Add(this.cmbLookIn);
            this.pnlSwitchPage.MinimumSize = new System.Drawing.Size(417, 88);
            this.pnlSwitchPage.Name = "pnlSwitchPage";
            // 
            // lblDirection
            // 
            resources.ApplyResources(this.lblDirection, "lblDirection");
            this.lblDirection.Name = "lblDirection";
            // 
            // btnOptions
            // 
            resources.ApplyResources(this.btnOptions, "btnOptions");
            this.btnOptions.Name = "btnOptions";
            this.btnOptions.UseVisualStyleBackColor = true;
            this.btnOptions.Click += new System.EventHandler(this.btnOptions_Click);
            // 
            // chkWrapSearch
            // 
            resources.ApplyResources(this.chkWrapSearch, "chkWrapSearch");
            this.chkWrapSearch.Name = "chkWrapSearch";
            // 
            // cmbDirection
            // 
            resources.ApplyResources(this.cmbDirection, "cmbDirection");
            this.cmbDirection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDirection.Items.AddRange(new object[] {
            resources.GetString("cmbDirection.Items"),
            resources.GetString("cmbDirection.Items1")});
            this.cmbDirection.Name = "cmbDirection";
            // 
            // chkMatchContents
            // 
            resources.ApplyResources(this.chkMatchContents, "chkMatchContents");
            this.chkMatchContents.Name = "chkMatchContents";
            // 
            // chkMatchCase
            // 
            resources.ApplyResources(this.chkMatchCase, "chkMatchCase");
            this.chkMatchCase.Name = "chkMatchCase";
            // 
            // cmbReplace
            // 
            resources.ApplyResources(this.cmbReplace, "cmbReplace");
            this.cmbReplace.Name = "cmbReplace";
            // 
            // lblReplace
            // 
            resources.ApplyResources(this.lblReplace, "lblReplace");
            this.lblReplace.Name = "lblReplace";
            // 
            // cmbFindWhat
            // 
            resources.ApplyResources(this.cmbFindWhat, "cmbFindWhat");
            this.cmbFindWhat.Name = "cmbFindWhat";
            this.cmbFindWhat.TextChanged += new System.EventHandler(this.cmbFindWhat_TextChanged);
            // 
            // lblFindWhat
            // 
            resources.ApplyResources(this.lblFindWhat, "lblFindWhat");
            this.lblFindWhat.Name = "lblFindWhat";
            // 
            // lblLookIn
            // 
            resources.ApplyResources(this.lblLookIn, "lblLookIn");
            this.lblLookIn.Name = "lblLookIn";
            // 
            // cmbLookIn
            // 
            resources.ApplyResources(this.cmbLookIn, "cmbLookIn");
            this.cmbLookIn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLookIn.Name = "cmbLookIn";
            this.cmbLookIn.SelectedIndexChanged += new System.EventHandler(this.cmbLookIn_SelectedIndexChanged);
            // 
            // tabFind
            // 
            resources.ApplyResources(this.tabFind, "tabFind");
            this.tabFind.Controls.Add(this.tpFind);
            this.tabFind.Controls.Add(this.tpReplace);
            this.tabFind.Name = "tabFind";
            this.tabFind.SelectedIndex = 0;
            this.tabFind.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.tabFind.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabFind_Selected);
            // 
            // tpFind
            // 
            resources.ApplyResources(this.tpFind, "tpFind");
            this.tpFind.Name = "tpFind";
            this.tpFind.UseVisualStyleBackColor = true;
            // 
            // tpReplace
            // 
            resources.ApplyResources(this.tpReplace, "tpReplace");
            this.tpReplace.Name = "tpReplace";
            this.tpReplace.UseVisualStyleBackColor = true;
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Name = "btnClose";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnFindNext
            // 
            resources.ApplyResources(this.btnFindNext, "btnFindNext");
            this.btnFindNext.Name = "btnFindNext";
            this.btnFindNext.Click += new System.EventHandler(this.btnFindNext_Click);
            // 
            // btnFindAll
            // 
            resources.ApplyResources(this.btnFindAll, "btnFindAll");
            this.btnFindAll.Name = "btnFindAll";
            this.btnFindAll.Click += new System.EventHandler(this.btnFindAll_Click);
            // 
            // btnReplace
            // 
            resources.ApplyResources(this.btnReplace, "btnReplace");
            this.btnReplace.Name = "btnReplace";
            this.btnReplace.Click += new System.EventHandler(this.btnReplace_Click);
            // 
            // btnReplaceAll
            // 
            resources.ApplyResources(this.btnReplaceAll, "btnReplaceAll");
            this.btnReplaceAll.Name = "btnReplaceAll";
            this.btnReplaceAll.Click += new System.EventHandler(this.btnReplaceAll_Click);
            // 
            // grdFind
            // 
            this.grdFind.AllowUserToDeleteRows = false;
            this.grdFind.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column1,
            this.Column2,
            this.Column3});
            resources.ApplyResources(this.grdFind, "grdFind");
            this.grdFind.MultiSelect = false;
            this.grdFind.Name = "grdFind";
            this.grdFind.ReadOnly = true;
            // 
            // Column1
            // 
            resources.ApplyResources(this.Column1, "Column1");
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            // 
            // Column2
            // 
            resources.ApplyResources(this.Column2, "Column2");
            this.Column2.Name = "Column2";
            this.Column2.ReadOnly = true;
            // 
            // Column3
            // 
            this.Column3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.Column3, "Column3");
            this.Column3.Name = "Column3";
            this.Column3.ReadOnly = true;
            // 
            // FindDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grdFind);
            this.Controls.Add(this.pnlFind);
            this.Controls.Add(this.pnlStatus);
            this.HelpButton = true;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FindDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.pnlStatus.ResumeLayout(false);
            this.pnlFind.ResumeLayout(false);
            this.pnlSwitchPage.ResumeLayout(false);
            this.pnlSwitchPage.PerformLayout();
            this.tabFind.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdFind)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private Panel pnlStatus;

        private System.Windows.Forms.Label lblStatus;

        private System.Windows.Forms.Panel pnlFind;

        private System.Windows.Forms.Button btnFindNext;

        private System.Windows.Forms.Button btnFindAll;

        private System.Windows.Forms.Button btnReplaceAll;

        private System.Windows.Forms.Button btnReplace;

        private System.Windows.Forms.TabControl tabFind;

        private System.Windows.Forms.TabPage tpFind;

        private System.Windows.Forms.Panel pnlSwitchPage;

        private System.Windows.Forms.Label lblDirection;

        private System.Windows.Forms.Button btnOptions;

        private System.Windows.Forms.CheckBox chkWrapSearch;

        private System.Windows.Forms.ComboBox cmbDirection;

        private System.Windows.Forms.CheckBox chkMatchContents;

        private System.Windows.Forms.CheckBox chkMatchCase;

        private System.Windows.Forms.ComboBox cmbReplace;

        private System.Windows.Forms.Label lblReplace;

        private System.Windows.Forms.ComboBox cmbFindWhat;

        private System.Windows.Forms.Label lblFindWhat;

        private System.Windows.Forms.Label lblLookIn;

        private System.Windows.Forms.ComboBox cmbLookIn;

        private System.Windows.Forms.TabPage tpReplace;

        private System.Windows.Forms.Button btnClose;

        private DALTALIXDataGridView grdFind;

        private DataGridViewTextBoxColumn Column1;

        private DataGridViewTextBoxColumn Column2;

        private DataGridViewTextBoxColumn Column3;
    }
}
