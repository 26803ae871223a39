/*
 * Lets the user edit application options and keeps them in Settings.Default. When the dialog
 * loads, InitializeUIElements fills two grids and binds the other controls. Each grid gets one row
 * per USB device table display name plus one extra row taken from RSDeviceTable. Grid cells are
 * not bound; they are copied back by row index only in FormClosing, through SaveDefaultSettings
 * and SaveInvalidSettings, before Settings.Default.Save. So the row order built at load is the
 * index contract the save methods rely on. The Data tab toolbar buttons only hide or show
 * grdDefault rows; they change no data.
 */
namespace BRINELIX.Tools.Scanner
{
    using System;
    using System.Windows.Forms;
    using BRINELIX.Tools.Scanner.Properties;

    /// <summary>
    /// Modal options dialog. Most controls are bound two-way to Settings.Default, and every close
    /// path writes the settings to disk.
    /// </summary>
    public class OptionsDlg : Form
    {
        /// <summary>
        /// Column indexes are per grid. COLUMN_INDEX serves both grids, VALUE_INDEX and
        /// FORMAT_INDEX are for grdDefault, and INVALID_INDEX is for grdInvalid's check box column.
        /// </summary>
        private const byte COLUMN_INDEX = 0;
        private const byte VALUE_INDEX = 1;
        /// <summary>
        /// Equal to VALUE_INDEX only because grdInvalid has just two columns.
        /// </summary>
        private const byte INVALID_INDEX = 1;
        /// <summary>
        /// The format column is read-only, so its cells only ever hold what ShowDefault put there
        /// at load.
        /// </summary>
        private const byte FORMAT_INDEX = 2;

        private System.ComponentModel.IContainer components;
        private Button btnCancel;
        private Button btnOK;
        private TabControl tabOptions;
        private TabPage tpGeneral;
        private GroupBox grpDocuments;
        private CheckBox chkOpenFile;
        private CheckBox chkReadOnly;
        private GroupBox grpRecentFiles;
        private Label lblRecentFiles;
        private NumericUpDown nudRecentFiles;
        private TabPage tpFind;
        private CheckBox chkFindHide;
        private CheckBox chkFindPopulate;
        private CheckBox chkFindWarn;
        private CheckBox chkFindInfo;
        private GroupBox grpStartup;
        private Label lblStartup;
        private ComboBox cmbStartup;
        private ComboBox cmbStartView;
        private Label lblStartView;
        private TabPage tpMerge;
        private TabPage tpData;
        private CheckBox chkMergeDrop;
        private CheckBox chkMergeDup;
        private CheckBox chkFixData;
        private ToolStrip tsDataTab;
        private ToolStripButton tsBtnViewUSB;
        private ToolStripButton tsBtnViewRSD;
        /// <summary>
        /// Three columns: display name, editable default value, and format. It has one row per USB
        /// column plus one extra row.
        /// </summary>
        private DeviceDataGridView grdDefault;
        private DataGridViewTextBoxColumn column;
        private DataGridViewComboBoxColumn value;
        private DataGridViewComboBoxColumn format;
        private GroupBox grpMerge;
        /// <summary>
        /// Two columns: display name and the merge flag check box at INVALID_INDEX. Its rows line
        /// up by index with Options_Merge_Invalid.
        /// </summary>
        private DeviceDataGridView grdInvalid;
        private ToolStrip tsMergeTab;
        private ToolStripButton toolStripButton1;
        private ToolStripButton toolStripButton2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        /// <summary>
        /// A DataGridViewCheckBoxColumn, whatever its name. Its cell values are the bools that
        /// SaveInvalidSettings unboxes.
        /// </summary>
        private DataGridViewCheckBoxColumn dataGridViewTextBoxColumn2;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton tsMergeCheckAll;
        private ToolStripButton tsMergeUnCheckAll;
        
        #region Constructors

        /// <summary>
        /// Only builds the controls; grids and bindings are filled later, in the Load handler.
        /// </summary>
        public OptionsDlg()
        {
            InitializeComponent();
        }

        #endregion

        #region Windows Disposed

        /// <summary>
        /// The container is disposed only on an explicit Dispose, not from a finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Designer

        /// <summary>
        /// Layout, text and sizes come from the form's resources through ApplyResources; event
        /// handlers are wired here. Layout is suspended on every container first and resumed at the
        /// end, so positions settle once.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BRINELIX.Tools.Scanner.OptionsDlg));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.tabOptions = new System.Windows.Forms.TabControl();
            this.tpGeneral = new System.Windows.Forms.TabPage();
            this.grpStartup = new System.Windows.Forms.GroupBox();
            this.cmbStartView = new System.Windows.Forms.ComboBox();
            this.lblStartView = new System.Windows.Forms.Label();
            this.cmbStartup = new System.Windows.Forms.ComboBox();
            this.lblStartup = new System.Windows.Forms.Label();
            this.grpDocuments = new System.Windows.Forms.GroupBox();
            this.chkOpenFile = new System.Windows.Forms.CheckBox();
            this.chkReadOnly = new System.Windows.Forms.CheckBox();
            this.grpRecentFiles = new System.Windows.Forms.GroupBox();
            this.lblRecentFiles = new System.Windows.Forms.Label();
            this.nudRecentFiles = new System.Windows.Forms.NumericUpDown();
            this.tpMerge = new System.Windows.Forms.TabPage();
            this.grdInvalid = new BRINELIX.Tools.Scanner.DeviceDataGridView();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.tsMergeTab = new System.Windows.Forms.ToolStrip();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton2 = new System.Windows.Forms.ToolStripButton();
            this.grpMerge = new System.Windows.Forms.GroupBox();
            this.chkMergeDrop = new System.Windows.Forms.CheckBox();
            this.chkFixData = new System.Windows.Forms.CheckBox();
            this.chkMergeDup = new System.Windows.Forms.CheckBox();
            this.tpData = new System.Windows.Forms.TabPage();
            this.grdDefault = new BRINELIX.Tools.Scanner.DeviceDataGridView();
            this.column = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.value = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.format = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.tsDataTab = new System.Windows.Forms.ToolStrip();
            this.tsBtnViewUSB = new System.Windows.Forms.ToolStripButton();
            this.tsBtnViewRSD = new System.Windows.Forms.ToolStripButton();
            this.tpFind = new System.Windows.Forms.TabPage();
            this.chkFindHide = new System.Windows.Forms.CheckBox();
            this.chkFindPopulate = new System.Windows.Forms.CheckBox();
            this.chkFindWarn = new System.Windows.Forms.CheckBox();
            this.chkFindInfo = new System.Windows.Forms.CheckBox();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsMergeCheckAll = new System.Windows.Forms.ToolStripButton();
            this.tsMergeUnCheckAll = new System.Windows.Forms.ToolStripButton();
            this.tabOptions.SuspendLayout();
            this.tpGeneral.SuspendLayout();
            this.grpStartup.SuspendLayout();
            this.grpDocuments.SuspendLayout();
            this.grpRecentFiles.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudRecentFiles)).BeginInit();
            this.tpMerge.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdInvalid)).BeginInit();
            this.tsMergeTab.SuspendLayout();
            this.grpMerge.SuspendLayout();
            this.tpData.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdDefault)).BeginInit();
            this.tsDataTab.SuspendLayout();
            this.tpFind.SuspendLayout();
            this.SuspendLayout();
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
            // tabOptions
            // 
            this.tabOptions.Controls.Add(this.tpGeneral);
            this.tabOptions.Controls.Add(this.tpMerge);
            this.tabOptions.Controls.Add(this.tpData);
            this.tabOptions.Controls.Add(this.tpFind);
            resources.ApplyResources(this.tabOptions, "tabOptions");
            this.tabOptions.Name = "tabOptions";
            this.tabOptions.SelectedIndex = 0;
            this.tabOptions.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            // 
            // tpGeneral
            // 
            this.tpGeneral.Controls.Add(this.grpStartup);
            this.tpGeneral.Controls.Add(this.grpDocuments);
            this.tpGeneral.Controls.Add(this.grpRecentFiles);
            resources.ApplyResources(this.tpGeneral, "tpGeneral");
            this.tpGeneral.Name = "tpGeneral";
            this.tpGeneral.UseVisualStyleBackColor = true;
            // 
            // grpStartup
            // 
            this.grpStartup.Controls.Add(this.cmbStartView);
            this.grpStartup.Controls.Add(this.lblStartView);
            this.grpStartup.Controls.Add(this.cmbStartup);
            this.grpStartup.Controls.Add(this.lblStartup);
            resources.ApplyResources(this.grpStartup, "grpStartup");
            this.grpStartup.Name = "grpStartup";
            this.grpStartup.TabStop = false;
            // 
            // cmbStartView
            // 
            this.cmbStartView.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbStartView.FormattingEnabled = true;
            resources.ApplyResources(this.cmbStartView, "cmbStartView");
            this.cmbStartView.Name = "cmbStartView";
            // 
            // lblStartView
            // 
            resources.ApplyResources(this.lblStartView, "lblStartView");
            this.lblStartView.Name = "lblStartView";
            // 
            // cmbStartup
            // 
            this.cmbStartup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbStartup.FormattingEnabled = true;
            resources.ApplyResources(this.cmbStartup, "cmbStartup");
            this.cmbStartup.Name = "cmbStartup";
            // 
            // lblStartup
            // 
            resources.ApplyResources(this.lblStartup, "lblStartup");
            this.lblStartup.Name = "lblStartup";
            // 
            // grpDocuments
            // 
            this.grpDocuments.Controls.Add(this.chkOpenFile);
            this.grpDocuments.Controls.Add(this.chkReadOnly);
            resources.ApplyResources(this.grpDocuments, "grpDocuments");
            this.grpDocuments.Name = "grpDocuments";
            this.grpDocuments.TabStop = false;
            // 
            // chkOpenFile
            // 
            resources.ApplyResources(this.chkOpenFile, "chkOpenFile");
            this.chkOpenFile.Name = "chkOpenFile";
            this.chkOpenFile.UseVisualStyleBackColor = true;
            // 
            // chkReadOnly
            // 
            resources.ApplyResources(this.chkReadOnly, "chkReadOnly");
            this.chkReadOnly.Name = "chkReadOnly";
            this.chkReadOnly.UseVisualStyleBackColor = true;
            // 
            // grpRecentFiles
            // 
            this.grpRecentFiles.Controls.Add(this.lblRecentFiles);
            this.grpRecentFiles.Controls.Add(this.nudRecentFiles);
            resources.ApplyResources(this.grpRecentFiles, "grpRecentFiles");
            this.grpRecentFiles.Name = "grpRecentFiles";
            this.grpRecentFiles.TabStop = false;
            // 
            // lblRecentFiles
            // 
            resources.ApplyResources(this.lblRecentFiles, "lblRecentFiles");
            this.lblRecentFiles.Name = "lblRecentFiles";
            // 
            // nudRecentFiles
            // 
            resources.ApplyResources(this.nudRecentFiles, "nudRecentFiles");
            this.nudRecentFiles.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.nudRecentFiles.Name = "nudRecentFiles";
            // 
            // tpMerge
            // 
            this.tpMerge.Controls.Add(this.grdInvalid);
            this.tpMerge.Controls.Add(this.tsMergeTab);
            this.tpMerge.Controls.Add(this.grpMerge);
            resources.ApplyResources(this.tpMerge, "tpMerge");
            this.tpMerge.Name = "tpMerge";
            this.tpMerge.UseVisualStyleBackColor = true;
            // 
            // grdInvalid
            // 
            this.grdInvalid.AllowUserToAddRows = false;
            this.grdInvalid.AllowUserToDeleteRows = false;
            this.grdInvalid.BackgroundColor = System.Drawing.SystemColors.Window;
            this.grdInvalid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.grdInvalid.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Tahoma", 8.25F);
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(239)))), ((int)(((byte)(255)))));
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.grdInvalid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.grdInvalid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdInvalid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.dataGridViewTextBoxColumn2});
            this.grdInvalid.DeviceType = BRINELIX.Tools.Scanner.DeviceType.USBDevice;
            this.grdInvalid.EnableHeadersVisualStyles = false;
            this.grdInvalid.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(208)))), ((int)(((byte)(215)))), ((int)(((byte)(229)))));
            resources.ApplyResources(this.grdInvalid, "grdInvalid");
            this.grdInvalid.Name = "grdInvalid";
            this.grdInvalid.RowHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.grdInvalid.RowsDefaultCellStyle = dataGridViewCellStyle1;
            // Mono checks the columns' sort modes when the selection mode is set, not at EndInit.
            this.dataGridViewTextBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.grdInvalid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.ColumnHeaderSelect;
            this.grdInvalid.ShowRowNumbers = true;
            this.grdInvalid.Tag = BRINELIX.Tools.Scanner.DeviceType.USBDevice;
            // 
            // dataGridViewTextBoxColumn1
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn2
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // tsMergeTab
            // 
            resources.ApplyResources(this.tsMergeTab, "tsMergeTab");
            this.tsMergeTab.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsMergeTab.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButton1,
            this.toolStripButton2,
            this.toolStripSeparator1,
            this.tsMergeCheckAll,
            this.tsMergeUnCheckAll});
            this.tsMergeTab.Name = "tsMergeTab";
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.AutoToolTip = false;
            this.toolStripButton1.Image = global::BRINELIX.Tools.Scanner.Properties.Resources.USBDevice16x16;
            resources.ApplyResources(this.toolStripButton1, "toolStripButton1");
            this.toolStripButton1.Name = "toolStripButton1";
            // 
            // toolStripButton2
            // 
            this.toolStripButton2.AutoToolTip = false;
            this.toolStripButton2.Image = global::BRINELIX.Tools.Scanner.Properties.Resources.RSDevice16x16;
            resources.ApplyResources(this.toolStripButton2, "toolStripButton2");
            this.toolStripButton2.Name = "toolStripButton2";
            // 
            // grpMerge
            // 
            this.grpMerge.Controls.Add(this.chkMergeDrop);
            this.grpMerge.Controls.Add(this.chkFixData);
            this.grpMerge.Controls.Add(this.chkMergeDup);
            resources.ApplyResources(this.grpMerge, "grpMerge");
            this.grpMerge.Name = "grpMerge";
            this.grpMerge.TabStop = false;
            // 
            // chkMergeDrop
            // 
            resources.ApplyResources(this.chkMergeDrop, "chkMergeDrop");
            this.chkMergeDrop.Name = "chkMergeDrop";
            this.chkMergeDrop.UseVisualStyleBackColor = true;
            // 
            // chkFixData
            // 
            resources.ApplyResources(this.chkFixData, "chkFixData");
            this.chkFixData.Name = "chkFixData";
            this.chkFixData.UseVisualStyleBackColor = true;
            // 
            // chkMergeDup
            // 
            resources.ApplyResources(this.chkMergeDup, "chkMergeDup");
            this.chkMergeDup.Name = "chkMergeDup";
            this.chkMergeDup.UseVisualStyleBackColor = true;
            // 
            // tpData
            // 
            this.tpData.Controls.Add(this.grdDefault);
            this.tpData.Controls.Add(this.tsDataTab);
            resources.ApplyResources(this.tpData, "tpData");
            this.tpData.Name = "tpData";
            this.tpData.UseVisualStyleBackColor = true;
            // 
            // grdDefault
            // 
            this.grdDefault.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.column,
            this.value,
            this.format});
            resources.ApplyResources(this.grdDefault, "grdDefault");
            this.grdDefault.AllowUserToAddRows = false;
            this.grdDefault.Name = "grdDefault";
            this.grdDefault.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.grdDefault_EditingControlShowing);
            this.grdDefault.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.grdDefault_CellValidating);
            // 
            // column
            // 
            resources.ApplyResources(this.column, "column");
            this.column.Name = "column";
            this.column.ReadOnly = true;
            this.column.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // value
            // 
            resources.ApplyResources(this.value, "value");
            this.value.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.Nothing;
            this.value.Name = "value";
            // 
            // format
            // 
            resources.ApplyResources(this.format, "format");
            this.format.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.Nothing;
            this.format.Name = "format";
            this.format.ReadOnly = true;
            // 
            // tsDataTab
            // 
            resources.ApplyResources(this.tsDataTab, "tsDataTab");
            this.tsDataTab.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsDataTab.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsBtnViewUSB,
            this.tsBtnViewRSD});
            this.tsDataTab.Name = "tsDataTab";
            // 
            // tsBtnViewUSB
            // 
            this.tsBtnViewUSB.AutoToolTip = false;
            this.tsBtnViewUSB.Image = global::BRINELIX.Tools.Scanner.Properties.Resources.USBDevice16x16;
            resources.ApplyResources(this.tsBtnViewUSB, "tsBtnViewUSB");
            this.tsBtnViewUSB.Name = "tsBtnViewUSB";
            this.tsBtnViewUSB.Click += new System.EventHandler(this.tsBtnViewUSB_Click);
            // 
            // tsBtnViewRSD
            // 
            this.tsBtnViewRSD.AutoToolTip = false;
            this.tsBtnViewRSD.Image = global::BRINELIX.Tools.Scanner.Properties.Resources.RSDevice16x16;
            resources.ApplyResources(this.tsBtnViewRSD, "tsBtnViewRSD");
            this.tsBtnViewRSD.Name = "tsBtnViewRSD";
            this.tsBtnViewRSD.Click += new System.EventHandler(this.tsBtnViewRSD_Click);
            // 
            // tpFind
            // 
            this.tpFind.Controls.Add(this.chkFindHide);
            this.tpFind.Controls.Add(this.chkFindPopulate);
            this.tpFind.Controls.Add(this.chkFindWarn);
            this.tpFind.Controls.Add(this.chkFindInfo);
            resources.ApplyResources(this.tpFind, "tpFind");
            this.tpFind.Name = "tpFind";
            this.tpFind.UseVisualStyleBackColor = true;
            // 
            // chkFindHide
            // 
            resources.ApplyResources(this.chkFindHide, "chkFindHide");
            this.chkFindHide.Name = "chkFindHide";
            this.chkFindHide.UseVisualStyleBackColor = true;
            // 
            // chkFindPopulate
            // 
            resources.ApplyResources(this.chkFindPopulate, "chkFindPopulate");
            this.chkFindPopulate.Name = "chkFindPopulate";
            this.chkFindPopulate.UseVisualStyleBackColor = true;
            // 
            // chkFindWarn
            // 
            resources.ApplyResources(this.chkFindWarn, "chkFindWarn");
            this.chkFindWarn.Name = "chkFindWarn";
            this.chkFindWarn.UseVisualStyleBackColor = true;
            // 
            // chkFindInfo
            // 
            resources.ApplyResources(this.chkFindInfo, "chkFindInfo");
            this.chkFindInfo.Name = "chkFindInfo";
            this.chkFindInfo.UseVisualStyleBackColor = true;
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // tsMergeCheckAll
            // 
            this.tsMergeCheckAll.Image = global::BRINELIX.Tools.Scanner.Properties.Resources.CheckAll;
            resources.ApplyResources(this.tsMergeCheckAll, "tsMergeCheckAll");
            this.tsMergeCheckAll.Name = "tsMergeCheckAll";
            this.tsMergeCheckAll.Click += new System.EventHandler(this.tsMergeCheckAll_Click);
            // 
            // tsMergeUnCheckAll
            // 
            this.tsMergeUnCheckAll.Image = global::BRINELIX.Tools.Scanner.Properties.Resources.UnCheckAll;
            resources.ApplyResources(this.tsMergeUnCheckAll, "tsMergeUnCheckAll");
            this.tsMergeUnCheckAll.Name = "tsMergeUnCheckAll";
            this.tsMergeUnCheckAll.Click += new System.EventHandler(this.tsMergeUnCheckAll_Click);
            // 
            // OptionsDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabOptions);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OptionsDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.OptionsDlg_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OptionsDlg_FormClosing);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.OptionsDlg_HelpRequested);
            this.tabOptions.ResumeLayout(false);
            this.tpGeneral.ResumeLayout(false);
            this.grpStartup.ResumeLayout(false);
            this.grpStartup.PerformLayout();
            this.grpDocuments.ResumeLayout(false);
            this.grpDocuments.PerformLayout();
            this.grpRecentFiles.ResumeLayout(false);
            this.grpRecentFiles.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudRecentFiles)).EndInit();
            this.tpMerge.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdInvalid)).EndInit();
            this.tsMergeTab.ResumeLayout(false);
            this.tsMergeTab.PerformLayout();
            this.grpMerge.ResumeLayout(false);
            this.grpMerge.PerformLayout();
            this.tpData.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdDefault)).EndInit();
            this.tsDataTab.ResumeLayout(false);
            this.tsDataTab.PerformLayout();
            this.tpFind.ResumeLayout(false);
            this.tpFind.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        #region Events

        /// <summary>
        /// The grids stay empty until this runs, so the toolbar handlers and the save loops only
        /// see rows after the first Load.
        /// </summary>
        private void OptionsDlg_Load(object sender, EventArgs e)
        {
            InitializeUIElements();
        }

        /// <summary>
        /// Runs on OK, Cancel and the close box alike. Bound settings have already changed while
        /// the user edited, so Cancel does not restore earlier values.
        /// </summary>
        private void OptionsDlg_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Save flag settings for default device tables.

            SaveDefaultSettings();

            // Save flag settings for invalid ZDF data table.

            SaveInvalidSettings();

            // Must come after SaveInvalidSettings, or the grid's check states are not persisted.
            Settings.Default.Save();
        }

        /// <summary>
        /// Raised by F1 or by the caption help button, which HelpButton enables. It opens the
        /// dialog's topic in the help file.
        /// </summary>
        private void OptionsDlg_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            Help.ShowHelp(this, HelpTopic.FILE, HelpNavigator.TopicId, HelpTopic.OPTIONS_DLG_ID);
        }
        
        /// <summary>
        /// Covers every row of grdInvalid, including the extra last row.
        /// </summary>
        private void tsMergeCheckAll_Click(object sender, EventArgs e)
        {
            // Changes only grid cells. The setting array picks them up when the form closes.
            for (int i = 0; i < grdInvalid.RowCount; i++)
            {
                grdInvalid.Rows[i].Cells[INVALID_INDEX].Value = true;
            }
        }

        /// <summary>
        /// Mirror of check all: writes false into each flag cell, again only in the grid until
        /// closing.
        /// </summary>
        private void tsMergeUnCheckAll_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < grdInvalid.RowCount; i++)
            {
                grdInvalid.Rows[i].Cells[INVALID_INDEX].Value = false;
            }
        }

        /// <summary>
        /// Shows the rows for the USB device type and marks its toolbar button as checked.
        /// </summary>
        private void tsBtnViewUSB_Click(object sender, EventArgs e)
        {
            ShowDefaultRows(DeviceType.USBDevice);
        }

        /// <summary>
        /// Shows the removable drive subset of rows and marks its toolbar button as checked.
        /// </summary>
        private void tsBtnViewRSD_Click(object sender, EventArgs e)
        {
            ShowDefaultRows(DeviceType.RemovableDrive);
        }

        /// <summary>
        /// A default value is typed in; the list of the value cell only holds the values given.
        /// </summary>
        private void grdDefault_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // The name column is read-only and the format column too, so in practice only the
            // value column yields a ComboBox. Any other editor gives null here and is left alone.
            ComboBox combo = e.Control as ComboBox;
            if (combo != null)
            {
                // DropDown accepts typed text, which a combo box cell's default list-only style
                // would reject.
                combo.DropDownStyle = ComboBoxStyle.DropDown;
            }
        }

        /// <summary>
        /// A typed value joins the list of its cell, because a combo box cell only takes a value
        /// from its list.
        /// </summary>
        private void grdDefault_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // RowIndex below zero would be a header, which has no combo box cell to cast.
            if (e.ColumnIndex == VALUE_INDEX && e.RowIndex >= 0)
            {
                DataGridViewComboBoxCell cell = (DataGridViewComboBoxCell)grdDefault.Rows[e.RowIndex].Cells[VALUE_INDEX];
                // The Contains check stops repeats. Validating "ABC" twice, for example by leaving
                // the cell unchanged, adds it to the list only once.
                if (!cell.Items.Contains(e.FormattedValue))
                {
                    cell.Items.Add(e.FormattedValue);
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Row i of grdInvalid corresponds to Options_Merge_Invalid[i], so the rows must be added
        /// in the same order the save loop reads them.
        /// </summary>
        private void InitializeUIElements()
        {
            DataGridViewRow row = null;

            // The display names decide how many rows both grids get. Row i of each grid maps to
            // settings slot i.
            int deviceColumnCount = USBDeviceTable.ColumnDisplayNames.Length;
            int i = 0;

            // Initialize controls for default device table.

            for (i = 0; i < deviceColumnCount; ++i)
            {
                // Rows.Add() returns the index of the new row, which is used to fetch it.
                row = grdDefault.Rows[grdDefault.Rows.Add()];
                row.Cells[COLUMN_INDEX].Value = USBDeviceTable.ColumnDisplayNames[i];
                // Row i reads Options_Data_Device_Defaults[i], the same slot SaveDefaultSettings
                // writes row i back to.
                ShowDefault(row, i);

                // Add row with flag values for merge.

                row = grdInvalid.Rows[grdInvalid.Rows.Add()];
                row.Cells[COLUMN_INDEX].Value = USBDeviceTable.ColumnDisplayNames[i];
                // Options_Merge_Invalid must hold at least one entry per row, or this throws.
                row.Cells[INVALID_INDEX].Value = Settings.Default.Options_Merge_Invalid[i];
            }

            // The extra row sits at index deviceColumnCount in both grids.
            row = grdDefault.Rows[grdDefault.Rows.Add()];
            // One extra row after the USB columns, taken from RSDeviceTable's display names at
            // index 3.
            row.Cells[COLUMN_INDEX].Value = RSDeviceTable.ColumnDisplayNames[3];
            // Its default lives in the slot right after the USB columns.
            ShowDefault(row, deviceColumnCount);

            row = grdInvalid.Rows[grdInvalid.Rows.Add()];
            row.Cells[COLUMN_INDEX].Value = RSDeviceTable.ColumnDisplayNames[3];
            // The save loop writes this row back at index deviceColumnCount, the slot it is read
            // from.
            row.Cells[INVALID_INDEX].Value = Settings.Default.Options_Merge_Invalid[deviceColumnCount];
            
            // Initialize UI elements in Options - Find

            chkFindHide.Checked = Settings.Default.Options_Find_Hide;
            // With OnPropertyChanged, each toggle updates Settings.Default immediately, not only
            // when OK is pressed.
            chkFindHide.DataBindings.Add("Checked", Settings.Default, "Options_Find_Hide", true, DataSourceUpdateMode.OnPropertyChanged);
            
            chkFindPopulate.Checked = Settings.Default.Options_Find_Populate;
            chkFindPopulate.DataBindings.Add("Checked", Settings.Default, "Options_Find_Populate", true, DataSourceUpdateMode.OnPropertyChanged);

            chkFindWarn.Checked = Settings.Default.Options_Find_DisplayWarning;
            chkFindWarn.DataBindings.Add("Checked", Settings.Default, "Options_Find_DisplayWarning", true, DataSourceUpdateMode.OnPropertyChanged);

            chkFindInfo.Checked = Settings.Default.Options_Find_DisplayInfo;
            chkFindInfo.DataBindings.Add("Checked", Settings.Default, "Options_Find_DisplayInfo", true, DataSourceUpdateMode.OnPropertyChanged);

            // Initialize UI elements in Options - Merge

            chkFixData.Checked = Settings.Default.Options_Merge_FixData;
            // The three merge check boxes follow the same pattern as the Find tab: set from the
            // setting, then bound two-way.
            chkFixData.DataBindings.Add("Checked", Settings.Default, "Options_Merge_FixData", true, DataSourceUpdateMode.OnPropertyChanged);

            chkMergeDup.Checked = Settings.Default.Options_Merge_Comment;
            // Bound to Options_Merge_Comment, not to a setting named after the control.
            chkMergeDup.DataBindings.Add("Checked", Settings.Default, "Options_Merge_Comment", true, DataSourceUpdateMode.OnPropertyChanged);

            chkMergeDrop.Checked = Settings.Default.Options_Merge_Drop;
            chkMergeDrop.DataBindings.Add("Checked", Settings.Default, "Options_Merge_Drop", true, DataSourceUpdateMode.OnPropertyChanged);

            // Initialize UI elements in Options - General

            chkOpenFile.Checked = Settings.Default.Options_Gen_OpenFile;
            chkOpenFile.DataBindings.Add("Checked", Settings.Default, "Options_Gen_OpenFile", true, DataSourceUpdateMode.OnPropertyChanged);

            chkReadOnly.Checked = Settings.Default.Options_Gen_EditReadOnly;
            chkReadOnly.DataBindings.Add("Checked", Settings.Default, "Options_Gen_EditReadOnly", true, DataSourceUpdateMode.OnPropertyChanged);

            // Throws if the stored value is outside the control's range; the designer sets Maximum
            // to 20.
            nudRecentFiles.Value = Settings.Default.Options_Gen_RecentFileValue;
            nudRecentFiles.DataBindings.Add("Value", Settings.Default, "Options_Gen_RecentFileValue", true, DataSourceUpdateMode.OnPropertyChanged);

            // Each item pairs a label with a DeviceType. The combo shows its Name and returns its
            // Item as SelectedValue.
            ListBoxItemCollection<DeviceType> viewTypes= new ListBoxItemCollection<DeviceType>();
            viewTypes.Add(new ListBoxItem<DeviceType>(Resources.LABEL_USB, DeviceType.USBDevice));
            viewTypes.Add(new ListBoxItem<DeviceType>(Resources.LABEL_RSD, DeviceType.RemovableDrive));

            cmbStartView.DataSource = viewTypes;
            cmbStartView.DisplayMember = "Name";
            cmbStartView.ValueMember = "Item";

            // Must follow DataSource and ValueMember, because SelectedValue is matched against the
            // Item member.
            cmbStartView.SelectedValue = Settings.Default.Options_Gen_StartView;
            // From here on, changing the selection writes the chosen DeviceType back into
            // Options_Gen_StartView.
            cmbStartView.DataBindings.Add("SelectedValue", Settings.Default, "Options_Gen_StartView", true, DataSourceUpdateMode.OnPropertyChanged);

            ListBoxItemCollection<OptionAtStartup> atStartups = new ListBoxItemCollection<OptionAtStartup>();
            // Entries map to OptionAtStartup by position. For "A,B,C", A becomes 0, B becomes 1
            // and C becomes 2, so the resource order must match the enum order.
            string[] sTypes = Resources.OPTIONS_GEN_AT_STARTUP.Split(",".ToCharArray());

            for (int j = 0; j < sTypes.Length; ++j)
            {
                // The loop index is cast straight to the enum. With three labels, the values 0, 1
                // and 2 are produced.
                atStartups.Add(new ListBoxItem<OptionAtStartup>(sTypes[j], (OptionAtStartup)j));
            }

            cmbStartup.DataSource = atStartups;
            cmbStartup.DisplayMember = "Name";
            cmbStartup.ValueMember = "Item";

            // Selects the entry whose Item equals the stored OptionAtStartup value.
            cmbStartup.SelectedValue = Settings.Default.Options_Gen_AtStartup;
            cmbStartup.DataBindings.Add("SelectedValue", Settings.Default, "Options_Gen_AtStartup", true, DataSourceUpdateMode.OnPropertyChanged);
        }
        
        /// <summary>
        /// Shows the saved default of grdDefault row i, Options_Data_Device_Defaults[i], if there
        /// is one.
        /// </summary>
        private void ShowDefault(DataGridViewRow row, int i)
        {
            // A missing or null slot leaves both cells empty. On a first run with an empty list,
            // for example, every row starts blank; with Count 3, rows 3 and up stay blank.
            if (i < Settings.Default.Options_Data_Device_Defaults.Count && Settings.Default.Options_Data_Device_Defaults[i] != null)
            {
                DeviceDefaultItem item = Settings.Default.Options_Data_Device_Defaults[i];
                // A combo box cell only shows a value from its list.
                ((DataGridViewComboBoxCell)row.Cells[VALUE_INDEX]).Items.Add(item.Value);
                row.Cells[VALUE_INDEX].Value = item.Value;
                ((DataGridViewComboBoxCell)row.Cells[FORMAT_INDEX]).Items.Add(item.Format);
                row.Cells[FORMAT_INDEX].Value = item.Format;
            }
        }

        /// <summary>
        /// Shows the default rows of one device type: the USB columns, or the columns a removable
        /// drive shares with them and the removable drive row after them.
        /// </summary>
        private void ShowDefaultRows(DeviceType type)
        {
            // Counted from ColumnNames, while rows were added per ColumnDisplayNames entry. Row
            // deviceColumnCount is taken as the extra removable drive row.
            int deviceColumnCount = USBDeviceTable.ColumnNames.Length;

            tsBtnViewUSB.Checked = type == DeviceType.USBDevice;
            // Exactly one of the two view buttons ends up checked.
            tsBtnViewRSD.Checked = !tsBtnViewUSB.Checked;
            // The current cell is cleared before any row is hidden, so no hidden row keeps it.
            grdDefault.CurrentCell = null;
            for (int i = 0; i < grdDefault.RowCount; i++)
            {
                // USB view: rows 0 to deviceColumnCount - 1 are shown and the extra row is hidden.
                // Removable drive view: the extra row is shown, plus each USB row whose column
                // name also appears in RSDeviceTable.ColumnNames.
                grdDefault.Rows[i].Visible = type == DeviceType.USBDevice ? i < deviceColumnCount :
                    i == deviceColumnCount || Array.IndexOf(RSDeviceTable.ColumnNames, USBDeviceTable.ColumnNames[i]) >= 0;
            }
        }

        /// <summary>
        /// Row i of grdDefault is kept as Options_Data_Device_Defaults[i], like the merge flags.
        /// </summary>
        private void SaveDefaultSettings()
        {
            // Clear then Add rebuilds the list in row order, so afterwards its Count equals
            // RowCount. Rows hidden by the view buttons are saved as well.
            Settings.Default.Options_Data_Device_Defaults.Clear();
            for (int i = 0; i < grdDefault.RowCount; i++)
            {
                // An empty cell is stored as an empty string, and an empty format as DF_EXISTING.
                // A row with no saved default therefore round-trips as ("", DF_EXISTING).
                object value = grdDefault.Rows[i].Cells[VALUE_INDEX].Value;
                object format = grdDefault.Rows[i].Cells[FORMAT_INDEX].Value;
                Settings.Default.Options_Data_Device_Defaults.Add(new DeviceDefaultItem(
                    value == null ? string.Empty : value.ToString(),
                    format == null ? DisplayFormat.DF_EXISTING : (DisplayFormat)format));
            }
        }

        /// <summary>
        /// Writes over existing slots by index and never resizes Options_Merge_Invalid.
        /// </summary>
        private void SaveInvalidSettings()
        {
            for (int i = 0; i < grdInvalid.RowCount; i++)
            {
                // The unboxing cast requires every cell to hold a bool. The cells are filled from
                // the setting array at load.
                Settings.Default.Options_Merge_Invalid[i] = (bool)grdInvalid.Rows[i].Cells[INVALID_INDEX].Value;
            }
        }

        #endregion
    }
}
