namespace BRINELIX.Tools.Scanner {
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    partial class SortDlg {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent() {

            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SortDlg));
            this.tsSort = new System.Windows.Forms.ToolStrip();
            this.tsBtnOpenItem = new System.Windows.Forms.ToolStripButton();
            this.tsBtnSaveItem = new System.Windows.Forms.ToolStripButton();
            this.tsBtnDeleteItem = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsBtnAddLevel = new System.Windows.Forms.ToolStripButton();
            this.tsBtnRemoveLevel = new System.Windows.Forms.ToolStripButton();
            this.tsBtnCopyLevel = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsBtnMoveUp = new System.Windows.Forms.ToolStripButton();
            this.tsBtnMoveDown = new System.Windows.Forms.ToolStripButton();
            this.grdSort = new BRINELIX.Tools.Scanner.DeviceDataGridView();
            this.column = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.order = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.tsSort.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdSort)).BeginInit();
            this.SuspendLayout();
            // 
            // tsSort
            // 
            this.tsSort.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsSort.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsBtnOpenItem,
            this.tsBtnSaveItem,
            this.tsBtnDeleteItem,
            this.toolStripSeparator2,
            this.tsBtnAddLevel,
            this.tsBtnRemoveLevel,
            this.tsBtnCopyLevel,
            this.toolStripSeparator1,
            this.tsBtnMoveUp,
            this.tsBtnMoveDown});
            resources.ApplyResources(this.tsSort, "tsSort");
            this.tsSort.Name = "tsSort";
            // 
            // tsBtnOpenItem
            // 
            this.tsBtnOpenItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsBtnOpenItem.Image = global::BRINELIX.Tools.Scanner.Properties.Resources.Open;
            resources.ApplyResources(this.tsBtnOpenItem, "tsBtnOpenItem");
            this.tsBtnOpenItem.Name = "tsBtnOpenItem";
            this.tsBtnOpenItem.Click += new System.EventHandler(this.tsBtnOpenItem_Click);
            // 
            // tsBtnSaveItem
            // 
            this.tsBtnSaveItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsBtnSaveItem.Image = global::BRINELIX.Tools.Scanner.Properties.Resources.Save;
            resources.ApplyResources(this.tsBtnSaveItem, "tsBtnSaveItem");
            this.tsBtnSaveItem.Name = "tsBtnSaveItem";
            this.tsBtnSaveItem.Click += new System.EventHandler(this.tsBtnSaveItem_Click);
            // 
            // tsBtnDeleteItem
            // 
            this.tsBtnDeleteItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsBtnDeleteItem.Image = global::BRINELIX.Tools.Scanner.Properties.Resources.Delete;
            resources.ApplyResources(this.tsBtnDeleteItem, "tsBtnDeleteItem");
            this.tsBtnDeleteItem.Name = "tsBtnDeleteItem";
            this.tsBtnDeleteItem.Click += new System.EventHandler(this.tsBtnDeleteItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // tsBtnAddLevel
            // 
            this.tsBtnAddLevel.Image = global::BRINELIX.Tools.Scanner.Properties.Resources.AddSort;
            resources.ApplyResources(this.tsBtnAddLevel, "tsBtnAddLevel");
            this.tsBtnAddLevel.Name = "tsBtnAddLevel";
            this.tsBtnAddLevel.Click += new System.EventHandler(this.tsBtnAddLevel_Click);
            // 
            // tsBtnRemoveLevel
            // 
            this.tsBtnRemoveLevel.Image = global::BRINELIX.Tools.Scanner.Properties.Resources.DeleteSort;
            resources.ApplyResources(this.tsBtnRemoveLevel, "tsBtnRemoveLevel");
            this.tsBtnRemoveLevel.Name = "tsBtnRemoveLevel";
            this.tsBtnRemoveLevel.Click += new System.EventHandler(this.tsBtnRemoveLevel_Click);
            // 
            // tsBtnCopyLevel
            // 
            this.tsBtnCopyLevel.Image = global::BRINELIX.Tools.Scanner.Properties.Resources.Copy;
            resources.ApplyResources(this.tsBtnCopyLevel, "tsBtnCopyLevel");
            this.tsBtnCopyLevel.Name = "tsBtnCopyLevel";
            this.tsBtnCopyLevel.Click += new System.EventHandler(this.tsBtnCopyLevel_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // tsBtnMoveUp
            // 
            this.tsBtnMoveUp.Image = global::BRINELIX.Tools.Scanner.Properties.Resources.UpArrow;
            resources.ApplyResources(this.tsBtnMoveUp, "tsBtnMoveUp");
            this.tsBtnMoveUp.Name = "tsBtnMoveUp";
            this.tsBtnMoveUp.Click += new System.EventHandler(this.tsBtnMoveUp_Click);
            // 
            // tsBtnMoveDown
            // 
            this.tsBtnMoveDown.Image = global::BRINELIX.Tools.Scanner.Properties.Resources.DownArrow;
            resources.ApplyResources(this.tsBtnMoveDown, "tsBtnMoveDown");
            this.tsBtnMoveDown.Name = "tsBtnMoveDown";
            this.tsBtnMoveDown.Click += new System.EventHandler(this.tsBtnMoveDown_Click);
            // 
            // grdSort
            // 
            this.grdSort.AllowUserToAddRows = false;
            resources.ApplyResources(this.grdSort, "grdSort");
            this.grdSort.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.column,
            this.order});
            this.grdSort.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.grdSort.Name = "grdSort";
            this.grdSort.SelectionChanged += new System.EventHandler(this.grdSort_SelectionChanged);
            // 
            // column
            // 
            this.column.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.column.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.Nothing;
            resources.ApplyResources(this.column, "column");
            this.column.MaxDropDownItems = 20;
            this.column.Name = "column";
            // 
            // order
            // 
            this.order.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.order.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.Nothing;
            resources.ApplyResources(this.order, "order");
            this.order.Name = "order";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            // 
            // SortDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.grdSort);
            this.Controls.Add(this.tsSort);
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SortDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.SortDlg_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SortDlg_FormClosing);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.SortDlg_HelpRequested);
            this.tsSort.ResumeLayout(false);
            this.tsSort.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdSort)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private ToolStrip tsSort;
        private ToolStripButton tsBtnAddLevel;
        private ToolStripButton tsBtnRemoveLevel;
        private ToolStripButton tsBtnCopyLevel;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton tsBtnMoveUp;
        private ToolStripButton tsBtnMoveDown;
        private DeviceDataGridView grdSort;
        private Button btnCancel;
        private Button btnOK;
        private ToolStripButton tsBtnOpenItem;
        private ToolStripButton tsBtnSaveItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton tsBtnDeleteItem;
        private DataGridViewComboBoxColumn column;
        private DataGridViewComboBoxColumn order;
    }
}
