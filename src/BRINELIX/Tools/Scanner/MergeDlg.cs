/*
 * Lets the user load device lists from XML files into a separate merge data set, then move its
 * invalid and duplicate removable-drive and USB rows into the main data set. A file background
 * worker reads each chosen file through DeviceManager.ReadDeviceXml. Meanwhile, row-added events
 * on the merge tables count the invalid and duplicate rows, which four filtered DataViews show on
 * the Invalid and Duplicate tabs. A device background worker then copies invalid rows, appends
 * comments from duplicates or overwrites the matching main rows, and marks each handled row None
 * so it leaves its view. Before either worker starts, the grids are unbound and the merge set's
 * changes accepted; when it completes, the bindings are reset and the captions, counts and toolbar
 * states are refreshed.
 */
using System;
using System.IO;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using System.ComponentModel;
using System.Collections.Generic;
using BRINELIX.Tools.Scanner.Properties;

namespace BRINELIX.Tools.Scanner
{
    /// <summary>
    /// The pending-work counters declared below link the parts of this form: the file and row-added
    /// handlers raise them, the device workers lower them, and UpdateUI and MergeDlg_FormClosing
    /// read them.
    /// </summary>
    public class MergeDlg : Form
    {
        /// <summary>
        /// Indices of the tab pages, in the order they are added to tabMerge in
        /// InitializeComponent: Files, Invalid, Duplicate, Errors. They are compared with
        /// tabMerge.SelectedIndex, so reordering the pages means changing these values too.
        /// </summary>
        public const byte TABPAGE_FILES_INDEX = 0;
        public const byte TABPAGE_INVALID_INDEX = 1;
        public const byte TABPAGE_DUPLICATE_INDEX = 2;
        public const byte TABPAGE_ERRORS_INDEX = 3;

        /// <summary>
        /// Positions in imgState, matching the key order set in InitializeComponent, used as the
        /// StateImageIndex of file list items. A file never attempted keeps the default
        /// StateImageIndex below zero, which tsBtnRemoveFile_Click and MergeFiles test for.
        /// </summary>
        public const byte STATE_IMG_INPROGRESS = 0;
        public const byte STATE_IMG_SUCCESS = 1;
        public const byte STATE_IMG_DUPLICATE = 2;
        public const byte STATE_IMG_DUPINVALID = 3;
        public const byte STATE_IMG_INVALID = 4;
        public const byte STATE_IMG_ERROR = 5;

        /// <summary>
        /// Positions in imgDevice: success, duplicate, invalid, error. The invalid and duplicate
        /// images are the default image of each grid's image column, and gridMerge_CellFormatting
        /// switches a row to the success image.
        /// </summary>
        public const byte DEVICE_IMG_SUCCESS = 0;
        public const byte DEVICE_IMG_DUPLICATE = 1;
        public const byte DEVICE_IMG_INVALID = 2;
        public const byte DEVICE_IMG_ERROR = 3;

        /// <summary>
        /// Grid column positions after InitializeGrids inserts the image column and then the hidden
        /// merge state column at position 0, which pushes the image column to 1. ColumnOffset is
        /// set to GRID_IMG_COL + 1 = 2 so the device columns start after both.
        /// </summary>
        public const byte GRID_MRG_COL = 0;
        public const byte GRID_IMG_COL = 1;

        #region Window Form Designer

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.TabControl tabMerge;
        private System.Windows.Forms.TabPage tpFiles;
        private System.Windows.Forms.TabPage tpInvalid;
        private System.Windows.Forms.TabPage tpErrors;
        private System.Windows.Forms.ToolStrip tsInvalid;
        private DeviceDataGridView grdRSDInvalid;
        private DeviceDataGridView grdUSBInvalid;
        private System.Windows.Forms.ToolStripButton tsInvalidBtnMergeDevice;
        private System.Windows.Forms.ToolStripButton tsInvalidBtnMergeAll;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton tsInvalidBtnViewUSB;
        private System.Windows.Forms.ToolStripButton tsInvalidBtnViewRSD;
        /// <summary>
        /// imgFiles supplies the small icon of file and error list items; imgState supplies their
        /// state icon, indexed by the STATE_IMG constants.
        /// </summary>
        private System.Windows.Forms.ImageList imgFiles;
        private MergeListView lsvFiles;
        private System.Windows.Forms.ToolStrip tsMergeFile;
        private System.Windows.Forms.ToolStripButton tsBtnAddFile;
        private System.Windows.Forms.ToolStripButton tsBtnRemoveFile;
        /// <summary>
        /// Multiselect is set in InitializeComponent, so FileNames may hold several paths, all of
        /// which are passed to PopulateFileList.
        /// </summary>
        private System.Windows.Forms.OpenFileDialog mergeFileDialog;
        private System.Windows.Forms.TextBox txtError;
        /// <summary>
        /// Receives clones of failed file items, each holding the full error text in its Tag;
        /// txtError shows that text for the selected entry.
        /// </summary>
        private MergeListView lsvError;
        private System.Windows.Forms.ImageList imgState;
        private System.Windows.Forms.Panel pnlButtons;
        private System.Windows.Forms.ProgressBar pbStatus;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton tsBtnFileMergeAll;
        private System.Windows.Forms.ToolStripButton tsBtnRemoveAll;
        private System.Windows.Forms.ImageList imgDevice;
        
        /// <summary>
        /// Designer-built layout; text, sizes and positions come from the form's resources. Each
        /// view toggle pair starts with its USB button checked, which tabMerge_SelectedIndexChanged
        /// and InitializeGrids rely on to pick grdUSBInvalid or grdUSBDuplicate first. Both buttons
        /// carry a DialogResult, so a click closes the form after btn_Click runs, and btnCancel
        /// also answers the Escape key.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.ColumnHeader columnHeader1;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MergeDlg));
            System.Windows.Forms.ColumnHeader columnHeader3;
            System.Windows.Forms.ColumnHeader columnHeader2;
            System.Windows.Forms.ColumnHeader columnHeader4;
            System.Windows.Forms.ColumnHeader columnHeader6;
            System.Windows.Forms.ColumnHeader columnHeader5;
            this.tabMerge = new System.Windows.Forms.TabControl();
            this.tpFiles = new System.Windows.Forms.TabPage();
            this.lsvFiles = new BRINELIX.Tools.Scanner.MergeListView();
            this.imgFiles = new System.Windows.Forms.ImageList(this.components);
            this.imgState = new System.Windows.Forms.ImageList(this.components);
            this.tsMergeFile = new System.Windows.Forms.ToolStrip();
            this.tsBtnAddFile = new System.Windows.Forms.ToolStripButton();
            this.tsBtnRemoveFile = new System.Windows.Forms.ToolStripButton();
            this.tsBtnRemoveAll = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsBtnFileMergeAll = new System.Windows.Forms.ToolStripButton();
            this.tpInvalid = new System.Windows.Forms.TabPage();
            this.grdUSBInvalid = new BRINELIX.Tools.Scanner.DeviceDataGridView();
            this.grdRSDInvalid = new BRINELIX.Tools.Scanner.DeviceDataGridView();
            this.tsInvalid = new System.Windows.Forms.ToolStrip();
            this.tsInvalidBtnMergeDevice = new System.Windows.Forms.ToolStripButton();
            this.tsInvalidBtnMergeAll = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsInvalidBtnViewUSB = new System.Windows.Forms.ToolStripButton();
            this.tsInvalidBtnViewRSD = new System.Windows.Forms.ToolStripButton();
            this.tpDuplicate = new System.Windows.Forms.TabPage();
            this.grdUSBDuplicate = new BRINELIX.Tools.Scanner.DeviceDataGridView();
            this.grdRSDDuplicate = new BRINELIX.Tools.Scanner.DeviceDataGridView();
            this.tsDuplicate = new System.Windows.Forms.ToolStrip();
            this.tsDupBtnMergeDevice = new System.Windows.Forms.ToolStripButton();
            this.tsDupBtnMergeAll = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tsDupBtnReplaceDevice = new System.Windows.Forms.ToolStripButton();
            this.tsDupBtnReplaceAll = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.tsDupBtnViewUSB = new System.Windows.Forms.ToolStripButton();
            this.tsDupBtnViewRSD = new System.Windows.Forms.ToolStripButton();
            this.tpErrors = new System.Windows.Forms.TabPage();
            this.txtError = new System.Windows.Forms.TextBox();
            this.lsvError = new BRINELIX.Tools.Scanner.MergeListView();
            this.mergeFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.pnlButtons = new System.Windows.Forms.Panel();
            this.pbStatus = new System.Windows.Forms.ProgressBar();
            this.lblStatus = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.imgDevice = new System.Windows.Forms.ImageList(this.components);
            columnHeader1 = new System.Windows.Forms.ColumnHeader();
            columnHeader3 = new System.Windows.Forms.ColumnHeader();
            columnHeader2 = new System.Windows.Forms.ColumnHeader();
            columnHeader4 = new System.Windows.Forms.ColumnHeader();
            columnHeader6 = new System.Windows.Forms.ColumnHeader();
            columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.tabMerge.SuspendLayout();
            this.tpFiles.SuspendLayout();
            this.tsMergeFile.SuspendLayout();
            this.tpInvalid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdUSBInvalid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdRSDInvalid)).BeginInit();
            this.tsInvalid.SuspendLayout();
            this.tpDuplicate.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdUSBDuplicate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdRSDDuplicate)).BeginInit();
            this.tsDuplicate.SuspendLayout();
            this.tpErrors.SuspendLayout();
            this.pnlButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // columnHeader1
            // 
            resources.ApplyResources(columnHeader1, "columnHeader1");
            // 
            // columnHeader3
            // 
            resources.ApplyResources(columnHeader3, "columnHeader3");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(columnHeader2, "columnHeader2");
            // 
            // columnHeader4
            // 
            resources.ApplyResources(columnHeader4, "columnHeader4");
            // 
            // columnHeader6
            // 
            resources.ApplyResources(columnHeader6, "columnHeader6");
            // 
            // columnHeader5
            // 
            resources.ApplyResources(columnHeader5, "columnHeader5");
            // 
            // tabMerge
            // 
            resources.ApplyResources(this.tabMerge, "tabMerge");
            this.tabMerge.Controls.Add(this.tpFiles);
            this.tabMerge.Controls.Add(this.tpInvalid);
            this.tabMerge.Controls.Add(this.tpDuplicate);
            this.tabMerge.Controls.Add(this.tpErrors);
            this.tabMerge.HotTrack = true;
            this.tabMerge.Name = "tabMerge";
            this.tabMerge.SelectedIndex = 0;
            this.tabMerge.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.tabMerge.SelectedIndexChanged += new System.EventHandler(this.tabMerge_SelectedIndexChanged);
            // 
            // tpFiles
            // 
            this.tpFiles.Controls.Add(this.lsvFiles);
            this.tpFiles.Controls.Add(this.tsMergeFile);
            resources.ApplyResources(this.tpFiles, "tpFiles");
            this.tpFiles.Name = "tpFiles";
            this.tpFiles.UseVisualStyleBackColor = true;
            // 
            // lsvFiles
            // 
            resources.ApplyResources(this.lsvFiles, "lsvFiles");
            this.lsvFiles.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            columnHeader1,
            columnHeader3,
            columnHeader2});
            this.lsvFiles.FullRowSelect = true;
            this.lsvFiles.HideSelection = false;
            this.lsvFiles.Name = "lsvFiles";
            this.lsvFiles.ShowItemToolTips = true;
            this.lsvFiles.SmallImageList = this.imgFiles;
            this.lsvFiles.StateImageList = this.imgState;
            this.lsvFiles.UseCompatibleStateImageBehavior = false;
            this.lsvFiles.View = System.Windows.Forms.View.Details;
            this.lsvFiles.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lsvFiles_MouseDoubleClick);
            this.lsvFiles.SelectedIndexChanged += new System.EventHandler(this.lsvFiles_SelectedIndexChanged);
            // 
            // imgFiles
            // 
            this.imgFiles.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgFiles.ImageStream")));
            this.imgFiles.TransparentColor = System.Drawing.Color.Transparent;
            this.imgFiles.Images.SetKeyName(0, "DeviceFile.ico");
            // 
            // imgState
            // 
            this.imgState.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgState.ImageStream")));
            this.imgState.TransparentColor = System.Drawing.Color.Transparent;
            this.imgState.Images.SetKeyName(0, "RightArrow.ico");
            this.imgState.Images.SetKeyName(1, "Success.ico");
            this.imgState.Images.SetKeyName(2, "DuplicateDeviceFile.ico");
            this.imgState.Images.SetKeyName(3, "DupInvalidDeviceFile.ico");
            this.imgState.Images.SetKeyName(4, "InvalidDeviceFile.ico");
            this.imgState.Images.SetKeyName(5, "Error.ico");
            // 
            // tsMergeFile
            // 
            resources.ApplyResources(this.tsMergeFile, "tsMergeFile");
            this.tsMergeFile.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsMergeFile.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsBtnAddFile,
            this.tsBtnRemoveFile,
            this.tsBtnRemoveAll,
            this.toolStripSeparator2,
            this.tsBtnFileMergeAll});
            this.tsMergeFile.Name = "tsMergeFile";
            // 
            // tsBtnAddFile
            // 
            resources.ApplyResources(this.tsBtnAddFile, "tsBtnAddFile");
            this.tsBtnAddFile.Name = "tsBtnAddFile";
            this.tsBtnAddFile.Click += new System.EventHandler(this.tsBtnAddFile_Click);
            // 
            // tsBtnRemoveFile
            // 
            resources.ApplyResources(this.tsBtnRemoveFile, "tsBtnRemoveFile");
            this.tsBtnRemoveFile.Name = "tsBtnRemoveFile";
            this.tsBtnRemoveFile.Click += new System.EventHandler(this.tsBtnRemoveFile_Click);
            // 
            // tsBtnRemoveAll
            // 
            this.tsBtnRemoveAll.Image = global::BRINELIX.Tools.Scanner.Properties.Resources.DeleteAllDevices;
            resources.ApplyResources(this.tsBtnRemoveAll, "tsBtnRemoveAll");
            this.tsBtnRemoveAll.Name = "tsBtnRemoveAll";
            this.tsBtnRemoveAll.Click += new System.EventHandler(this.tsBtnRemoveAll_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // tsBtnFileMergeAll
            // 
            this.tsBtnFileMergeAll.AutoToolTip = false;
            this.tsBtnFileMergeAll.Image = global::BRINELIX.Tools.Scanner.Properties.Resources.MergeAllFiles;
            resources.ApplyResources(this.tsBtnFileMergeAll, "tsBtnFileMergeAll");
            this.tsBtnFileMergeAll.Name = "tsBtnFileMergeAll";
            this.tsBtnFileMergeAll.Click += new System.EventHandler(this.tsBtnMergeAll_Click);
            // 
            // tpInvalid
            // 
            this.tpInvalid.Controls.Add(this.grdUSBInvalid);
            this.tpInvalid.Controls.Add(this.grdRSDInvalid);
            this.tpInvalid.Controls.Add(this.tsInvalid);
            resources.ApplyResources(this.tpInvalid, "tpInvalid");
            this.tpInvalid.Name = "tpInvalid";
            this.tpInvalid.UseVisualStyleBackColor = true;
            // 
            // grdUSBInvalid
            // 
            this.grdUSBInvalid.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.grdUSBInvalid, "grdUSBInvalid");
            this.grdUSBInvalid.Name = "grdUSBInvalid";
            this.grdUSBInvalid.SelectionChanged += new System.EventHandler(this.gridInvalid_SelectionChanged);
            // 
            // grdRSDInvalid
            // 
            this.grdRSDInvalid.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.grdRSDInvalid, "grdRSDInvalid");
            this.grdRSDInvalid.Name = "grdRSDInvalid";
            this.grdRSDInvalid.SelectionChanged += new System.EventHandler(this.gridInvalid_SelectionChanged);
            // 
            // tsInvalid
            // 
            resources.ApplyResources(this.tsInvalid, "tsInvalid");
            this.tsInvalid.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsInvalid.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsInvalidBtnMergeDevice,
            this.tsInvalidBtnMergeAll,
            this.toolStripSeparator1,
            this.tsInvalidBtnViewUSB,
            this.tsInvalidBtnViewRSD});
            this.tsInvalid.Name = "tsInvalid";
            // 
            // tsInvalidBtnMergeDevice
            // 
            this.tsInvalidBtnMergeDevice.Image = global::BRINELIX.Tools.Scanner.Properties.Resources.MergeDevice;
            resources.ApplyResources(this.tsInvalidBtnMergeDevice, "tsInvalidBtnMergeDevice");
            this.tsInvalidBtnMergeDevice.Name = "tsInvalidBtnMergeDevice";
            this.tsInvalidBtnMergeDevice.Click += new System.EventHandler(this.tsInvalidBtnMergeDevice_Click);
            // 
            // tsInvalidBtnMergeAll
            // 
            this.tsInvalidBtnMergeAll.AutoToolTip = false;
            this.tsInvalidBtnMergeAll.Image = global::BRINELIX.Tools.Scanner.Properties.Resources.MergeAllDevices;
            resources.ApplyResources(this.tsInvalidBtnMergeAll, "tsInvalidBtnMergeAll");
            this.tsInvalidBtnMergeAll.Name = "tsInvalidBtnMergeAll";
            this.tsInvalidBtnMergeAll.Click += new System.EventHandler(this.tsInvalidBtnMergeAll_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // tsInvalidBtnViewUSB
            // 
            this.tsInvalidBtnViewUSB.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            this.tsInvalidBtnViewUSB.AutoToolTip = false;
            this.tsInvalidBtnViewUSB.Checked = true;
            this.tsInvalidBtnViewUSB.CheckOnClick = true;
            this.tsInvalidBtnViewUSB.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.tsInvalidBtnViewUSB, "tsInvalidBtnViewUSB");
            this.tsInvalidBtnViewUSB.Name = "tsInvalidBtnViewUSB";
            this.tsInvalidBtnViewUSB.Click += new System.EventHandler(this.tsInvalidBtnViewUSB_Click);
            // 
            // tsInvalidBtnViewRSD
            // 
            this.tsInvalidBtnViewRSD.AutoToolTip = false;
            this.tsInvalidBtnViewRSD.CheckOnClick = true;
            resources.ApplyResources(this.tsInvalidBtnViewRSD, "tsInvalidBtnViewRSD");
            this.tsInvalidBtnViewRSD.Name = "tsInvalidBtnViewRSD";
            this.tsInvalidBtnViewRSD.Click += new System.EventHandler(this.tsInvalidBtnViewRSD_Click);
            // 
            // tpDuplicate
            // 
            this.tpDuplicate.Controls.Add(this.grdUSBDuplicate);
            this.tpDuplicate.Controls.Add(this.grdRSDDuplicate);
            this.tpDuplicate.Controls.Add(this.tsDuplicate);
            resources.ApplyResources(this.tpDuplicate, "tpDuplicate");
            this.tpDuplicate.Name = "tpDuplicate";
            this.tpDuplicate.UseVisualStyleBackColor = true;
            // 
            // grdUSBDuplicate
            // 
            this.grdUSBDuplicate.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.grdUSBDuplicate, "grdUSBDuplicate");
            this.grdUSBDuplicate.Name = "grdUSBDuplicate";
            this.grdUSBDuplicate.SelectionChanged += new System.EventHandler(this.gridDuplicate_SelectionChanged);
            // 
            // grdRSDDuplicate
            // 
            this.grdRSDDuplicate.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.grdRSDDuplicate, "grdRSDDuplicate");
            this.grdRSDDuplicate.Name = "grdRSDDuplicate";
            this.grdRSDDuplicate.SelectionChanged += new System.EventHandler(this.gridDuplicate_SelectionChanged);
            // 
            // tsDuplicate
            // 
            resources.ApplyResources(this.tsDuplicate, "tsDuplicate");
            this.tsDuplicate.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsDuplicate.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsDupBtnMergeDevice,
            this.tsDupBtnMergeAll,
            this.toolStripSeparator3,
            this.tsDupBtnReplaceDevice,
            this.tsDupBtnReplaceAll,
            this.toolStripSeparator4,
            this.tsDupBtnViewUSB,
            this.tsDupBtnViewRSD});
            this.tsDuplicate.Name = "tsDuplicate";
            // 
            // tsDupBtnMergeDevice
            // 
            this.tsDupBtnMergeDevice.Image = global::BRINELIX.Tools.Scanner.Properties.Resources.MergeDevice;
            resources.ApplyResources(this.tsDupBtnMergeDevice, "tsDupBtnMergeDevice");
            this.tsDupBtnMergeDevice.Name = "tsDupBtnMergeDevice";
            this.tsDupBtnMergeDevice.Click += new System.EventHandler(this.tsDupBtnMergeDevice_Click);
            // 
            // tsDupBtnMergeAll
            // 
            this.tsDupBtnMergeAll.AutoToolTip = false;
            this.tsDupBtnMergeAll.Image = global::BRINELIX.Tools.Scanner.Properties.Resources.MergeAllDevices;
            resources.ApplyResources(this.tsDupBtnMergeAll, "tsDupBtnMergeAll");
            this.tsDupBtnMergeAll.Name = "tsDupBtnMergeAll";
            this.tsDupBtnMergeAll.Click += new System.EventHandler(this.tsDupBtnMergeAll_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // tsDupBtnReplaceDevice
            // 
            this.tsDupBtnReplaceDevice.Image = global::BRINELIX.Tools.Scanner.Properties.Resources.ReplaceDevice;
            resources.ApplyResources(this.tsDupBtnReplaceDevice, "tsDupBtnReplaceDevice");
            this.tsDupBtnReplaceDevice.Name = "tsDupBtnReplaceDevice";
            this.tsDupBtnReplaceDevice.Click += new System.EventHandler(this.tsDupBtnReplaceDevice_Click);
            // 
            // tsDupBtnReplaceAll
            // 
            this.tsDupBtnReplaceAll.AutoToolTip = false;
            this.tsDupBtnReplaceAll.Image = global::BRINELIX.Tools.Scanner.Properties.Resources.ReplaceAllDevices;
            resources.ApplyResources(this.tsDupBtnReplaceAll, "tsDupBtnReplaceAll");
            this.tsDupBtnReplaceAll.Name = "tsDupBtnReplaceAll";
            this.tsDupBtnReplaceAll.Click += new System.EventHandler(this.tsDupBtnReplaceAll_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // tsDupBtnViewUSB
            // 
            this.tsDupBtnViewUSB.AutoToolTip = false;
            this.tsDupBtnViewUSB.Checked = true;
            this.tsDupBtnViewUSB.CheckOnClick = true;
            this.tsDupBtnViewUSB.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.tsDupBtnViewUSB, "tsDupBtnViewUSB");
            this.tsDupBtnViewUSB.Name = "tsDupBtnViewUSB";
            this.tsDupBtnViewUSB.Click += new System.EventHandler(this.tsDupBtnViewUSB_Click);
            // 
            // tsDupBtnViewRSD
            // 
            this.tsDupBtnViewRSD.AutoToolTip = false;
            this.tsDupBtnViewRSD.CheckOnClick = true;
            resources.ApplyResources(this.tsDupBtnViewRSD, "tsDupBtnViewRSD");
            this.tsDupBtnViewRSD.Name = "tsDupBtnViewRSD";
            this.tsDupBtnViewRSD.Click += new System.EventHandler(this.tsDupBtnViewRSD_Click);
            // 
            // tpErrors
            // 
            this.tpErrors.Controls.Add(this.txtError);
            this.tpErrors.Controls.Add(this.lsvError);
            resources.ApplyResources(this.tpErrors, "tpErrors");
            this.tpErrors.Name = "tpErrors";
            this.tpErrors.UseVisualStyleBackColor = true;
            // 
            // txtError
            // 
            this.txtError.AcceptsReturn = true;
            resources.ApplyResources(this.txtError, "txtError");
            this.txtError.Name = "txtError";
            // 
            // lsvError
            // 
            resources.ApplyResources(this.lsvError, "lsvError");
            this.lsvError.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            columnHeader4,
            columnHeader6,
            columnHeader5});
            this.lsvError.FullRowSelect = true;
            this.lsvError.MultiSelect = false;
            this.lsvError.Name = "lsvError";
            this.lsvError.ShowItemToolTips = true;
            this.lsvError.SmallImageList = this.imgFiles;
            this.lsvError.StateImageList = this.imgState;
            this.lsvError.UseCompatibleStateImageBehavior = false;
            this.lsvError.View = System.Windows.Forms.View.Details;
            this.lsvError.SelectedIndexChanged += new System.EventHandler(this.lsvError_SelectedIndexChanged);
            // 
            // mergeFileDialog
            // 
            this.mergeFileDialog.DefaultExt = "xml";
            resources.ApplyResources(this.mergeFileDialog, "mergeFileDialog");
            this.mergeFileDialog.Multiselect = true;
            // 
            // pnlButtons
            // 
            this.pnlButtons.BackColor = System.Drawing.Color.Transparent;
            this.pnlButtons.Controls.Add(this.pbStatus);
            this.pnlButtons.Controls.Add(this.lblStatus);
            this.pnlButtons.Controls.Add(this.btnCancel);
            this.pnlButtons.Controls.Add(this.btnOK);
            resources.ApplyResources(this.pnlButtons, "pnlButtons");
            this.pnlButtons.Name = "pnlButtons";
            // 
            // pbStatus
            // 
            resources.ApplyResources(this.pbStatus, "pbStatus");
            this.pbStatus.Name = "pbStatus";
            this.pbStatus.Step = 1;
            this.pbStatus.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            // 
            // lblStatus
            // 
            resources.ApplyResources(this.lblStatus, "lblStatus");
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Paint += new System.Windows.Forms.PaintEventHandler(this.lblStatus_Paint);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.BackColor = System.Drawing.SystemColors.Control;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.btn_Click);
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.BackColor = System.Drawing.SystemColors.Control;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = false;
            this.btnOK.Click += new System.EventHandler(this.btn_Click);
            // 
            // imgDevice
            // 
            this.imgDevice.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgDevice.ImageStream")));
            this.imgDevice.TransparentColor = System.Drawing.Color.Transparent;
            this.imgDevice.Images.SetKeyName(0, "Success.ico");
            this.imgDevice.Images.SetKeyName(1, "DuplicateDevice.ico");
            this.imgDevice.Images.SetKeyName(2, "InvalidDevice.ico");
            this.imgDevice.Images.SetKeyName(3, "Error.ico");
            // 
            // MergeDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.pnlButtons);
            this.Controls.Add(this.tabMerge);
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MergeDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.MergeDlg_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MergeDlg_FormClosing);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.MergeDlg_HelpRequested);
            this.tabMerge.ResumeLayout(false);
            this.tpFiles.ResumeLayout(false);
            this.tsMergeFile.ResumeLayout(false);
            this.tsMergeFile.PerformLayout();
            this.tpInvalid.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdUSBInvalid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdRSDInvalid)).EndInit();
            this.tsInvalid.ResumeLayout(false);
            this.tsInvalid.PerformLayout();
            this.tpDuplicate.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdUSBDuplicate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdRSDDuplicate)).EndInit();
            this.tsDuplicate.ResumeLayout(false);
            this.tsDuplicate.PerformLayout();
            this.tpErrors.ResumeLayout(false);
            this.tpErrors.PerformLayout();
            this.pnlButtons.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        /// <summary>
        /// The duplicate page mirrors the invalid page and adds replace buttons. Its two grids
        /// share the page, and OnClickDuplicateUSBView, OnClickDuplicateRSDView and
        /// tabMerge_SelectedIndexChanged bring the active one to the front.
        /// </summary>
        private System.Windows.Forms.TabPage tpDuplicate;
        private System.Windows.Forms.ToolStrip tsDuplicate;
        private System.Windows.Forms.ToolStripButton tsDupBtnMergeDevice;
        private System.Windows.Forms.ToolStripButton tsDupBtnMergeAll;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton tsDupBtnReplaceDevice;
        private System.Windows.Forms.ToolStripButton tsDupBtnReplaceAll;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripButton tsDupBtnViewUSB;
        private System.Windows.Forms.ToolStripButton tsDupBtnViewRSD;
        private DeviceDataGridView grdRSDDuplicate;
        private DeviceDataGridView grdUSBDuplicate;

        #endregion

        #region Private Members
        /// <summary>
        /// Each binding source wraps one filtered view created in InitializeGrids. It is assigned
        /// to its grid only by SetDataSources(true), after a worker run has completed.
        /// </summary>
        private BindingSource _usbDupBinding = new BindingSource();
        private BindingSource _rsdDupBinding = new BindingSource();
        private BindingSource _usbInvalidBinding = new BindingSource();
        private BindingSource _rsdInvalidBinding = new BindingSource();
        /// <summary>
        /// Views over the merge tables, filtered by merge state, so a row leaves its view as soon
        /// as its state becomes None. The device workers index these views directly with grid row
        /// indices.
        /// </summary>
        private DataView _usbDupView;
        private DataView _rsdDupView;
        private DataView _usbInvalidView;
        private DataView _rsdInvalidView;
        /// <summary>
        /// One worker reads files into the merge set; the other moves rows out of it.
        /// UpdateUI(BeginAsync) disables all three toolbars and OK while either runs, so the
        /// toolbar can start only one run at a time.
        /// </summary>
        private DALTALIXBackgroundWorker _mergeFileWorker = new DALTALIXBackgroundWorker();
        private DALTALIXBackgroundWorker _mergeDeviceWorker = new DALTALIXBackgroundWorker();
        /// <summary>
        /// Set when the main data set has gained devices or had a comment appended or a row
        /// overwritten. On Cancel it triggers the prompt that rolls the main set back.
        /// </summary>
        private bool _modified;
        /// <summary>
        /// The main set's DeviceCount taken just before a run that can add devices; the completion
        /// handlers subtract it to see whether anything was added.
        /// </summary>
        private int _deviceCount;
        /// <summary>
        /// Number of listed files not yet handed to the file worker. It rises for each new item in
        /// PopulateFileList and falls for each file attempted, each unattempted item removed, or to
        /// zero on Remove All.
        /// </summary>
        private int _mergeFileCount;
        /// <summary>
        /// Pending rows per table and state. They rise in the row-added handlers while files are
        /// read, fall in the device workers for each handled row, and rise again if handling that
        /// row throws.
        /// </summary>
        private int _rsdInvalidCount;
        private int _usbInvalidCount;
        private int _rsdDupCount;
        private int _usbDupCount;
        /// <summary>
        /// Mirrors lsvError.Items.Count after each reported error and feeds the Errors tab caption.
        /// </summary>
        private int _mergeErrorCount;
        /// <summary>
        /// The grid whose rows the toolbar acts on. After InitializeGrids it is one of the four
        /// merge grids, starting with grdUSBInvalid and changed by the tab and view handlers.
        /// </summary>
        private DeviceDataGridView _activeGridView;
        /// <summary>
        /// Operation of the current device run, including the All flag. The worker reads it, and so
        /// does its completion handler afterwards.
        /// </summary>
        private MergeDeviceOperation _activeMergeDeviceOp;
        private MainForm _mainForm;
        /// <summary>
        /// Separate data set that receives the file contents. Its rows carry the MergeState and
        /// MergeHashID values used to route them.
        /// </summary>
        private DeviceDataSet _mergeDataSet;
        /// <summary>
        /// Reads the unmodified captions from the resources, so UpdateUI can append counts without
        /// earlier counts piling up in the text.
        /// </summary>
        private ComponentResourceManager _resourceManager = new ComponentResourceManager(typeof(MergeDlg));
        /// <summary>
        /// Cached delegates that the file worker passes to worker.Invoke.
        /// </summary>
        private OnReportFileProgress _onReportFileProgress;
        private OnReportErrorProgress _onReportErrorProgress;
        /// <summary>
        /// lsvFiles index of each file passed to the file worker, in the worker's order, so the
        /// worker's file index can be mapped back to its list item.
        /// </summary>
        private List<int> _mergeFileItems = new List<int>();
        #endregion

        /// <summary>
        /// The merge set is created and initialized here, before Load calls InitializeGrids, which
        /// reads its tables' column names and subscribes to their row events.
        /// </summary>
        internal MergeDlg(MainForm mainForm)
        {
            InitializeComponent();
            _mainForm = mainForm;
            _mergeDataSet = new DeviceDataSet(false);
            _mergeDataSet.Initialize();
            _onReportFileProgress = ReportFileProgress;
            _onReportErrorProgress = ReportErrorProgress;
        }

        /// <summary>
        /// Releases the merge data set, the four binding sources and both workers along with the
        /// designer components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                if (_mergeDataSet != null)
                {
                    _mergeDataSet.Dispose();
                }
                if (_usbDupBinding != null)
                {
                    _usbDupBinding.Dispose();
                }
                if (_rsdDupBinding != null)
                {
                    _rsdDupBinding.Dispose();
                }
                if (_usbInvalidBinding != null)
                {
                    _usbInvalidBinding.Dispose();
                }
                if (_rsdInvalidBinding != null)
                {
                    _rsdInvalidBinding.Dispose();
                }
                if (_mergeFileWorker != null)
                {
                    _mergeFileWorker.Dispose();
                }
                if (_mergeDeviceWorker != null)
                {
                    _mergeDeviceWorker.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        public MainForm MainForm
        {
            get
            {
                return _mainForm;
            }
        }

        public DeviceDataGridView MainFormActiveGridView
        {
            get
            {
                return _mainForm.ActiveGridView;
            }
        }

        /// <summary>
        /// Forwarded from the main form on each access. The worker threads use it to read files and
        /// to reach the main data set and hash tables.
        /// </summary>
        public DeviceManager DeviceManager
        {
            get
            {
                return _mainForm.DeviceManager;
            }
        }

        /// <summary>
        /// Everything still awaiting a decision: unattempted files plus pending invalid and
        /// duplicate rows of both tables; errors are not included. Example: 1 file, 2 invalid USB
        /// rows and 3 duplicate drives give 6.
        /// </summary>
        private int MergeCount
        {
            get
            {
                return _mergeFileCount + _rsdInvalidCount + _usbInvalidCount + _rsdDupCount + _usbDupCount;
            }
        }

        #region Form Event Handlers
        /// <summary>
        /// Order matters here: handlers are attached and grids, views and row events set up before
        /// UpdateUI reads _activeGridView. lblStatus.Tag is set here because lblStatus_Paint draws
        /// from it.
        /// </summary>
        private void MergeDlg_Load(object sender, EventArgs e)
        {
            InitBackgroundWorkers();
            InitializeGrids();

            lblStatus.Tag = BRINELIX.Tools.Scanner.Properties.Resources.STATUS_READY;

            UpdateUI(UpdateUIEvent.UpdatePage);
        }

        /// <summary>
        /// A Windows shutdown only stops the workers and never blocks. Cancel is disabled while a
        /// prompt is open and re-enabled at the end, whatever the answer.
        /// </summary>
        private void MergeDlg_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.WindowsShutDown)
            {
                CancelAsync();
                return;
            }
            btnCancel.Enabled = false;
            // OK with pending work asks whether to close anyway. Yes stops the workers and lets
            // the close go ahead with the rows left unmerged; No keeps the dialog open.
            if (MergeCount > 0 && DialogResult == DialogResult.OK)
            {
                if (MessageBox.Show(this, Resources.MERGE_MSG_UNRESOLVED, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    CancelAsync();
                }
                else
                {
                    e.Cancel = true;
                }
            }
            else if (_modified && DialogResult == DialogResult.Cancel)
            {
                // Cancel after a change asks whether to discard it. Yes stops the workers and
                // calls RejectChanges on the main data set, which undoes the added devices,
                // comments and overwrites made since its last AcceptChanges.
                if (MessageBox.Show(this, Resources.MERGEDLG_CANCEL, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    CancelAsync();
                    DeviceManager.DataSet.RejectChanges();
                }
                else
                {
                    e.Cancel = true;
                }
            }
            else
            {
                // Reached for OK with nothing pending or Cancel with nothing changed; the close
                // goes ahead after any running worker is asked to stop.
                CancelAsync();
            }
            btnCancel.Enabled = true;
        }

        private void MergeDlg_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // Opens the merge topic of the help file when the caption Help button or F1 is used.
            Help.ShowHelp(this, HelpTopic.FILE, HelpNavigator.TopicId, HelpTopic.MERGE_DLG_ID);
        }

        /// <summary>
        /// Shared by OK and Cancel. It requests cancellation before the button's DialogResult
        /// closes the form and MergeDlg_FormClosing runs its prompts.
        /// </summary>
        private void btn_Click(object sender, EventArgs e)
        {
            CancelAsync();
        }

        /// <summary>
        /// Draws the status from lblStatus.Tag rather than Text. It is trimmed with a path-style
        /// ellipsis and kept to one line, so the end of a long file path stays visible. Tag must be
        /// non-null whenever the label paints.
        /// </summary>
        private void lblStatus_Paint(object sender, PaintEventArgs e)
        {
            StringFormat drawFormat = DrawingHelper.ContentAlignmentToStringFormat(lblStatus.TextAlign);
            drawFormat.Trimming = StringTrimming.EllipsisPath;
            drawFormat.FormatFlags |= StringFormatFlags.NoWrap;
            DrawingHelper.DrawString(e.Graphics, lblStatus, lblStatus.Tag.ToString(), drawFormat);
        }

        /// <summary>
        /// The grid shown on a page follows which view button is checked, so switching tabs
        /// restores the last USB or drive choice. The Files and Errors tabs leave _activeGridView
        /// unchanged.
        /// </summary>
        private void tabMerge_SelectedIndexChanged(object sender, EventArgs e)
        {
            int selIndex = tabMerge.SelectedIndex;
            if (selIndex == TABPAGE_INVALID_INDEX)
            {
                if (tsInvalidBtnViewUSB.Checked) _activeGridView = grdUSBInvalid;
                else _activeGridView = grdRSDInvalid;
                _activeGridView.BringToFront();
                _activeGridView.Focus();
            }
            else if (selIndex == TABPAGE_DUPLICATE_INDEX)
            {
                if (tsDupBtnViewUSB.Checked) _activeGridView = grdUSBDuplicate;
                else _activeGridView = grdRSDDuplicate;
                _activeGridView.BringToFront();
                _activeGridView.Focus();
            }
            UpdateUI(UpdateUIEvent.UpdatePage);
        }

        #region _mergeDataSet Event Handlers

        /// <summary>
        /// Runs for every row change in the merge drive table, on the thread making the change,
        /// which during file reads is the file worker. Only additions are counted; later changes to
        /// None are accounted for by the device workers themselves.
        /// </summary>
        private void RSDeviceTable_RSDeviceRowChanged(object sender, RSDeviceRowChangeEvent e)
        {
            if (e.Action == DataRowAction.Add)
            {
                if (e.Row.MergeState == MergeRowState.Invalid)
                {
                    _rsdInvalidCount++;
                }
                else if (e.Row.MergeState == MergeRowState.Duplicate)
                {
                    _rsdDupCount++;
                }
            }
        }

        /// <summary>
        /// Same counting for the USB table; rows added with any other state are not counted.
        /// </summary>
        private void USBDeviceTable_USBDeviceRowChanged(object sender, USBDeviceRowChangeEvent e)
        {
            if (e.Action == DataRowAction.Add)
            {
                if (e.Row.MergeState == MergeRowState.Invalid)
                {
                    _usbInvalidCount++;
                }
                else if (e.Row.MergeState == MergeRowState.Duplicate)
                {
                    _usbDupCount++;
                }
            }
        }

        #endregion

        #region Files Tab Event Handlers

        /// <summary>
        /// Chosen paths are appended to the list; PopulateFileList skips names that are already
        /// listed.
        /// </summary>
        private void tsBtnAddFile_Click(object sender, EventArgs e)
        {
            if (mergeFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                PopulateFileList(mergeFileDialog.FileNames);
            }
        }

        /// <summary>
        /// Only items never attempted lower _mergeFileCount, because the file worker has already
        /// subtracted attempted files. Example: removing two new items and one marked success
        /// lowers the count by 2.
        /// </summary>
        private void tsBtnRemoveFile_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in lsvFiles.SelectedItems)
            {
                if (item.StateImageIndex < 0)
                {
                    _mergeFileCount--;
                }
                lsvFiles.Items.Remove(item);
            }
            UpdateUI(UpdateUIEvent.UpdatePage);
        }

        /// <summary>
        /// All items leave the list, so the unattempted count drops to zero. Rows already in the
        /// merge set and entries in the error list are kept.
        /// </summary>
        private void tsBtnRemoveAll_Click(object sender, EventArgs e)
        {
            lsvFiles.Items.Clear();
            _mergeFileCount = 0;
            UpdateUI(UpdateUIEvent.UpdatePage);
        }

        /// <summary>
        /// The Files toolbar has no per-selection merge button, so it calls MergeFiles with all
        /// set.
        /// </summary>
        private void tsBtnMergeAll_Click(object sender, EventArgs e)
        {
            MergeFiles(true);
        }

        /// <summary>
        /// Jumps to the tab holding the follow-up for the clicked file. Setting SelectedTab raises
        /// tabMerge_SelectedIndexChanged when the tab changes, which sets _activeGridView before it
        /// is focused. For an error, item.Tag is the lsvError index stored by ReportErrorProgress,
        /// so that entry is scrolled into view and selected. Files in progress or merged
        /// successfully do nothing.
        /// </summary>
        private void lsvFiles_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            ListViewItem item = lsvFiles.GetItemAt(e.X, e.Y);
            if (item != null)
            {
                switch (item.StateImageIndex)
                {
                    case STATE_IMG_DUPLICATE:
                        tabMerge.SelectedTab = tpDuplicate;
                        _activeGridView.Focus();
                        break;
                    case STATE_IMG_DUPINVALID:
                    case STATE_IMG_INVALID:
                        tabMerge.SelectedTab = tpInvalid;
                        _activeGridView.Focus();
                        break;
                    case STATE_IMG_ERROR:
                        tabMerge.SelectedTab = tpErrors;
                        if (item.Tag != null)
                        {
                            lsvError.Items[(int)item.Tag].EnsureVisible();
                            lsvError.Items[(int)item.Tag].Selected = true;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Keeps the remove buttons in step with the list selection.
        /// </summary>
        private void lsvFiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateUI(UpdateUIEvent.UpdatePage);
        }
        #endregion

        #region DataGridView Event Handlers
        /// <summary>
        /// Column 0 holds the row's merge state as a boxed int. When it is None, the image cell in
        /// column 1 gets the success icon instead of the column's default invalid or duplicate
        /// image. Header cells have RowIndex -1 and are skipped.
        /// </summary>
        private void gridMerge_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.ColumnIndex == GRID_MRG_COL && e.RowIndex >= 0)
            {
                if ((byte)(int)e.Value == (byte)MergeRowState.None)
                {
                    DataGridView dataGrid = sender as DataGridView;
                    dataGrid.Rows[e.RowIndex].Cells[GRID_IMG_COL].Value = imgDevice.Images[DEVICE_IMG_SUCCESS];
                }
            }
        }
        #endregion
        
        #region Invalid Tab Event Handlers
        /// <summary>
        /// The selected rows of the active invalid grid are copied into the main data set.
        /// </summary>
        private void tsInvalidBtnMergeDevice_Click(object sender, EventArgs e)
        {
            MergeDevices(MergeDeviceOperation.Invalid, false);
        }

        /// <summary>
        /// Covers every row of the active invalid grid only, not both invalid grids.
        /// </summary>
        private void tsInvalidBtnMergeAll_Click(object sender, EventArgs e)
        {
            MergeDevices(MergeDeviceOperation.Invalid, true);
        }

        /// <summary>
        /// With CheckOnClick, a click on the already checked button unchecks it;
        /// OnClickInvalidUSBView checks it again, so one button of the pair stays checked.
        /// </summary>
        private void tsInvalidBtnViewUSB_Click(object sender, EventArgs e)
        {
            OnClickInvalidUSBView(true);
        }

        private void tsInvalidBtnViewRSD_Click(object sender, EventArgs e)
        {
            OnClickInvalidRSDView(true);
        }
        #endregion

        /// <summary>
        /// Shared by both invalid grids.
        /// </summary>
        private void gridInvalid_SelectionChanged(object sender, EventArgs e)
        {
            UpdateUI(UpdateUIEvent.UpdatePage);
        }

        #region Duplicate Tab Event Handlers
        /// <summary>
        /// Appends the comment of each selected duplicate to its matching main row.
        /// </summary>
        private void tsDupBtnMergeDevice_Click(object sender, EventArgs e)
        {
            MergeDevices(MergeDeviceOperation.Duplicate, false);
        }

        private void tsDupBtnMergeAll_Click(object sender, EventArgs e)
        {
            MergeDevices(MergeDeviceOperation.Duplicate, true);
        }

        /// <summary>
        /// Overwrites the matching main row with each selected duplicate.
        /// </summary>
        private void tsDupBtnReplaceDevice_Click(object sender, EventArgs e)
        {
            MergeDevices(MergeDeviceOperation.Replace, false);
        }

        private void tsDupBtnReplaceAll_Click(object sender, EventArgs e)
        {
            MergeDevices(MergeDeviceOperation.Replace, true);
        }

        /// <summary>
        /// Same re-checking as the invalid page's view buttons.
        /// </summary>
        private void tsDupBtnViewUSB_Click(object sender, EventArgs e)
        {
            OnClickDuplicateUSBView(true);
        }

        private void tsDupBtnViewRSD_Click(object sender, EventArgs e)
        {
            OnClickDuplicateRSDView(true);
        }
        #endregion

        private void gridDuplicate_SelectionChanged(object sender, EventArgs e)
        {
            UpdateUI(UpdateUIEvent.UpdatePage);
        }

        #region Error Tab Event Handlers
        /// <summary>
        /// Shows the full error text held in the selected clone's Tag. MultiSelect is off, so at
        /// most one item is selected; deselecting leaves the last text in place.
        /// </summary>
        private void lsvError_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lsvError.SelectedItems.Count > 0)
            {
                txtError.Text = lsvError.SelectedItems[0].Tag.ToString();
            }
        }
        #endregion
        #endregion

        #region Private Methods
        /// <summary>
        /// Both workers share one progress handler and accept cancellation. Their loops check
        /// CancellationPending between items, so a file or row already started finishes first.
        /// </summary>
        private void InitBackgroundWorkers()
        {
            _mergeFileWorker.DoWork += MergeFileWorker_DoWork;
            _mergeFileWorker.ProgressChanged += Worker_ProgressChanged;
            _mergeFileWorker.RunWorkerCompleted += MergeFileWorker_RunWorkerCompleted;
            _mergeFileWorker.WorkerReportsProgress = true;
            _mergeFileWorker.WorkerSupportsCancellation = true;

            _mergeDeviceWorker.DoWork += MergeDeviceWorker_DoWork;
            _mergeDeviceWorker.ProgressChanged += Worker_ProgressChanged;
            _mergeDeviceWorker.RunWorkerCompleted += MergeDeviceWorker_RunWorkerCompleted;
            _mergeDeviceWorker.WorkerReportsProgress = true;
            _mergeDeviceWorker.WorkerSupportsCancellation = true;
        }

        /// <summary>
        /// Builds each grid from the table's static column lists, then puts an image column and a
        /// hidden merge state column bound to MergeState at the front. The grids are read-only and
        /// have no new-row line. It then hooks the row-added counters and creates the four filtered
        /// views with their binding sources.
        /// </summary>
        private void InitializeGrids()
        {
            // Two pixels of left padding, with the column width set to the image width plus 4; for
            // example, a 16-pixel icon gets a 20-pixel column.
            Padding MERGE_IMG_PADDING = new Padding(2, 0, 0, 0);
            string mrgStRsdCol = _mergeDataSet.RSDeviceTable.MergeState.ColumnName;
            string mrgStUsbCol = _mergeDataSet.USBDeviceTable.MergeState.ColumnName;

            grdRSDInvalid.ColumnOffset = GRID_IMG_COL + 1; // hide merge state columns
            grdRSDInvalid.DeviceType = DeviceType.RemovableDrive;
            grdRSDInvalid.AddColumns(RSDeviceTable.ColumnNames, RSDeviceTable.ColumnDisplayNames);

            // Every row shows this invalid icon unless gridMerge_CellFormatting sets the success
            // icon for a row whose state is None.
            DataGridViewImageColumn imgCol = new DataGridViewImageColumn();
            imgCol.DisplayIndex = 0;
            imgCol.Image = imgDevice.Images[DEVICE_IMG_INVALID];
            imgCol.ImageLayout = DataGridViewImageCellLayout.Normal;
            imgCol.InheritedStyle.Padding = MERGE_IMG_PADDING;
            imgCol.Resizable = DataGridViewTriState.False;
            imgCol.Width = imgDevice.ImageSize.Width + 4;
            grdRSDInvalid.Columns.Insert(0, imgCol);
            DataGridViewColumn devCol = new DataGridViewTextBoxColumn();
            devCol.Visible = false;
            devCol.Name = devCol.DataPropertyName = mrgStRsdCol;
            grdRSDInvalid.Columns.Insert(0, devCol);
            grdRSDInvalid.ReadOnly = true;
            grdRSDInvalid.AllowUserToAddRows = false;
            grdRSDInvalid.CellFormatting += gridMerge_CellFormatting;

            grdUSBInvalid.ColumnOffset = GRID_IMG_COL + 1; // hide merge state columns
            grdUSBInvalid.DeviceType = DeviceType.USBDevice;
            grdUSBInvalid.AddColumns(USBDeviceTable.ColumnNames, USBDeviceTable.ColumnDisplayNames);

            imgCol = new DataGridViewImageColumn();
            imgCol.DisplayIndex = 0;
            imgCol.Image = imgDevice.Images[DEVICE_IMG_INVALID];
            imgCol.ImageLayout = DataGridViewImageCellLayout.Normal;
            imgCol.InheritedStyle.Padding = MERGE_IMG_PADDING;
            imgCol.Resizable = DataGridViewTriState.False;
            imgCol.Width = imgDevice.ImageSize.Width + 4;
            grdUSBInvalid.Columns.Insert(0, imgCol);
            devCol = new DataGridViewTextBoxColumn();
            devCol.Visible = false;
            devCol.Name = devCol.DataPropertyName = mrgStUsbCol;
            grdUSBInvalid.Columns.Insert(0, devCol);
            grdUSBInvalid.ReadOnly = true;
            grdUSBInvalid.AllowUserToAddRows = false;
            grdUSBInvalid.CellFormatting += gridMerge_CellFormatting;

            grdRSDDuplicate.ColumnOffset = GRID_IMG_COL + 1; // hide merge state columns
            grdRSDDuplicate.DeviceType = DeviceType.RemovableDrive;
            grdRSDDuplicate.AddColumns(RSDeviceTable.ColumnNames, RSDeviceTable.ColumnDisplayNames);

            imgCol = new DataGridViewImageColumn();
            imgCol.DisplayIndex = 0;
            imgCol.Image = imgDevice.Images[DEVICE_IMG_DUPLICATE];
            imgCol.ImageLayout = DataGridViewImageCellLayout.Normal;
            imgCol.InheritedStyle.Padding = MERGE_IMG_PADDING;
            imgCol.Resizable = DataGridViewTriState.False;
            imgCol.Width = imgDevice.ImageSize.Width + 4;
            // In the duplicate grids the image column is inserted first and the state column
            // second, which gives the same order as the invalid grids: state at 0, image at 1.
            devCol = new DataGridViewTextBoxColumn();
            devCol.Visible = false;
            devCol.Name = devCol.DataPropertyName = mrgStRsdCol;
            grdRSDDuplicate.Columns.Insert(0, imgCol);
            grdRSDDuplicate.Columns.Insert(0, devCol);
            grdRSDDuplicate.ReadOnly = true;
            grdRSDDuplicate.AllowUserToAddRows = false;
            grdRSDDuplicate.CellFormatting += gridMerge_CellFormatting;

            grdUSBDuplicate.ColumnOffset = GRID_IMG_COL + 1; // hide merge state columns
            grdUSBDuplicate.DeviceType = DeviceType.USBDevice;
            grdUSBDuplicate.AddColumns(USBDeviceTable.ColumnNames, USBDeviceTable.ColumnDisplayNames);
            imgCol = new DataGridViewImageColumn();
            imgCol.DisplayIndex = 0;
            imgCol.Image = imgDevice.Images[DEVICE_IMG_DUPLICATE];
            imgCol.ImageLayout = DataGridViewImageCellLayout.Normal;
            imgCol.InheritedStyle.Padding = MERGE_IMG_PADDING;
            imgCol.Resizable = DataGridViewTriState.False;
            imgCol.Width = imgDevice.ImageSize.Width + 4;
            devCol = new DataGridViewTextBoxColumn();
            devCol.Visible = false;
            devCol.Name = devCol.DataPropertyName = mrgStUsbCol;
            grdUSBDuplicate.Columns.Insert(0, imgCol);
            grdUSBDuplicate.Columns.Insert(0, devCol);
            grdUSBDuplicate.ReadOnly = true;
            grdUSBDuplicate.AllowUserToAddRows = false;
            grdUSBDuplicate.CellFormatting += gridMerge_CellFormatting;

            // From here on, each row added to the merge set with state Invalid or Duplicate raises
            // its pending counter.
            _mergeDataSet.RSDeviceTable.RSDeviceRowChanged += RSDeviceTable_RSDeviceRowChanged;
            _mergeDataSet.USBDeviceTable.USBDeviceRowChanged += USBDeviceTable_USBDeviceRowChanged;

            // The filter has the form "<state column> = <byte value>". When a row's state changes
            // to None it drops out of the view, and the positions of the rows after it shift down
            // by one.
            // The filter is also given to the binding source, which sets its own filter on the
            // view when the view becomes its data source.
            _rsdInvalidView = new DataView(_mergeDataSet.RSDeviceTable, string.Format("{0} = {1}", mrgStRsdCol, (byte)MergeRowState.Invalid), null, DataViewRowState.CurrentRows);
            _rsdInvalidBinding.Filter = _rsdInvalidView.RowFilter;
            _rsdInvalidBinding.DataSource = _rsdInvalidView;
            _usbInvalidView = new DataView(_mergeDataSet.USBDeviceTable, string.Format("{0} = {1}", mrgStUsbCol, (byte)MergeRowState.Invalid), null, DataViewRowState.CurrentRows);
            _usbInvalidBinding.Filter = _usbInvalidView.RowFilter;
            _usbInvalidBinding.DataSource = _usbInvalidView;

            _rsdDupView = new DataView(_mergeDataSet.RSDeviceTable, string.Format("{0} = {1}", mrgStRsdCol, (byte)MergeRowState.Duplicate), null, DataViewRowState.CurrentRows);
            _rsdDupBinding.Filter = _rsdDupView.RowFilter;
            _rsdDupBinding.DataSource = _rsdDupView;
            _usbDupView = new DataView(_mergeDataSet.USBDeviceTable, string.Format("{0} = {1}", mrgStUsbCol, (byte)MergeRowState.Duplicate), null, DataViewRowState.CurrentRows);
            _usbDupBinding.Filter = _usbDupView.RowFilter;
            _usbDupBinding.DataSource = _usbDupView;

            // Matches the checked USB view button on the invalid page.
            _activeGridView = grdUSBInvalid;
        }

        /// <summary>
        /// BeginAsync locks the toolbars and OK and shows the progress bar. EndAsync unlocks them,
        /// rebuilds the captions with counts and re-enables OK. UpdatePage only sets the buttons of
        /// the current tab. Merge-all depends on the pending count of the active grid's table, and
        /// the per-row actions depend on the selection.
        /// </summary>
        private void UpdateUI(UpdateUIEvent e)
        {
            if (e == UpdateUIEvent.BeginAsync)
            {
                tsMergeFile.Enabled = false;
                tsInvalid.Enabled = false;
                tsDuplicate.Enabled = false;
                btnOK.Enabled = false;
                pbStatus.Visible = true;
            }
            else if (e == UpdateUIEvent.EndAsync)
            {
                tsMergeFile.Enabled = true;
                tsInvalid.Enabled = true;
                tsDuplicate.Enabled = true;
                // Captions are read from the resources each time, so counts are replaced rather
                // than appended. Example: with 2 drive and 3 USB invalid rows, the Invalid tab
                // reads its caption plus " (5)", its drive button " (2)" and its USB button "
                // (3)"; a zero count adds nothing.
                tpFiles.Text = string.Format("{0}{1}", _resourceManager.GetString("tpFiles.Text"), _mergeFileCount > 0 ? string.Format(" ({0})", _mergeFileCount) : string.Empty);
                tpInvalid.Text = string.Format("{0}{1}", _resourceManager.GetString("tpInvalid.Text"), _rsdInvalidCount + _usbInvalidCount > 0 ? string.Format(" ({0})", _rsdInvalidCount + _usbInvalidCount) : string.Empty);
                tsInvalidBtnViewRSD.Text = string.Format("{0}{1}", _resourceManager.GetString("tsInvalidBtnViewRSD.Text"), _rsdInvalidCount > 0 ? string.Format(" ({0})", _rsdInvalidCount) : string.Empty);
                tsInvalidBtnViewUSB.Text = string.Format("{0}{1}", _resourceManager.GetString("tsInvalidBtnViewUSB.Text"), _usbInvalidCount > 0 ? string.Format(" ({0})", _usbInvalidCount) : string.Empty);
                tpDuplicate.Text = string.Format("{0}{1}", _resourceManager.GetString("tpDuplicate.Text"), _rsdDupCount + _usbDupCount > 0 ? string.Format(" ({0})", _rsdDupCount + _usbDupCount) : string.Empty);
                tsDupBtnViewRSD.Text = string.Format("{0}{1}", _resourceManager.GetString("tsDupBtnViewRSD.Text"), _rsdDupCount > 0 ? string.Format(" ({0})", _rsdDupCount) : string.Empty);
                tsDupBtnViewUSB.Text = string.Format("{0}{1}", _resourceManager.GetString("tsDupBtnViewUSB.Text"), _usbDupCount > 0 ? string.Format(" ({0})", _usbDupCount) : string.Empty);
                tpErrors.Text = string.Format("{0}{1}", _resourceManager.GetString("tpErrors.Text"), _mergeErrorCount > 0 ? string.Format(" ({0})", _mergeErrorCount) : string.Empty);

                int selTabIndex = tabMerge.SelectedIndex;
                if (selTabIndex == TABPAGE_INVALID_INDEX)
                {
                    int totalRows = (_activeGridView.DeviceType == DeviceType.USBDevice) ? _usbInvalidCount : _rsdInvalidCount;
                    tsInvalidBtnMergeAll.Enabled = totalRows > 0;
                    tsInvalidBtnMergeDevice.Enabled = _activeGridView.SelectedRowsCount > 0;
                    if (tsInvalidBtnMergeDevice.Enabled)
                    {
                        // The first selected row's hidden state cell decides: a row already set to
                        // None disables the button, and a null value leaves it enabled.
                        DataGridViewCell mrgCell = _activeGridView.SelectedRowsCore[0].Cells[GRID_MRG_COL];
                        tsInvalidBtnMergeDevice.Enabled = mrgCell.Value == null ||
                                                          (MergeRowState)mrgCell.Value == MergeRowState.Invalid;
                    }
                }
                else if (selTabIndex == TABPAGE_DUPLICATE_INDEX)
                {
                    int totalRows = (_activeGridView.DeviceType == DeviceType.USBDevice) ? _usbDupCount : _rsdDupCount;
                    tsDupBtnMergeAll.Enabled = tsDupBtnReplaceAll.Enabled = totalRows > 0;
                    tsDupBtnMergeDevice.Enabled = tsDupBtnReplaceDevice.Enabled = _activeGridView.SelectedRowsCount > 0;
                    if (tsDupBtnMergeDevice.Enabled)
                    {
                        DataGridViewCell mrgCell = _activeGridView.SelectedRowsCore[0].Cells[GRID_MRG_COL];
                        tsDupBtnMergeDevice.Enabled = tsDupBtnReplaceDevice.Enabled = mrgCell.Value == null ||
                                                                                      (MergeRowState)mrgCell.Value == MergeRowState.Duplicate;
                    }
                }
                // OK is enabled again after every run, whatever the outcome.
                btnOK.Enabled = true;
                pbStatus.Visible = false;
            }
            else // UpdateUIEvent.UpdatePage
            {
                int selTabIndex = tabMerge.SelectedIndex;
                if (selTabIndex == TABPAGE_FILES_INDEX)
                {
                    // Merge all needs at least one unattempted file, not just any listed file.
                    tsBtnAddFile.Enabled = true;
                    tsBtnRemoveAll.Enabled = lsvFiles.Items.Count > 0;
                    tsBtnRemoveFile.Enabled = lsvFiles.SelectedItems.Count > 0;
                    tsBtnFileMergeAll.Enabled = _mergeFileCount > 0;
                }
                else if (selTabIndex == TABPAGE_INVALID_INDEX)
                {
                    // On this page, any selection in the active grid enables merging the selected
                    // rows.
                    int totalRows = (_activeGridView.DeviceType == DeviceType.USBDevice) ? _usbInvalidCount : _rsdInvalidCount;
                    tsInvalidBtnMergeAll.Enabled = totalRows > 0;
                    tsInvalidBtnMergeDevice.Enabled = _activeGridView.SelectedRowsCount > 0;
                }
                else if (selTabIndex == TABPAGE_DUPLICATE_INDEX)
                {
                    int totalRows = (_activeGridView.DeviceType == DeviceType.USBDevice) ? _usbDupCount : _rsdDupCount;
                    tsDupBtnMergeAll.Enabled = tsDupBtnReplaceAll.Enabled = totalRows > 0;
                    tsDupBtnMergeDevice.Enabled = tsDupBtnReplaceDevice.Enabled = _activeGridView.SelectedRowsCount > 0;
                    if (tsDupBtnMergeDevice.Enabled)
                    {
                        DataGridViewCell mrgCell = _activeGridView.SelectedRowsCore[0].Cells[GRID_MRG_COL];
                        tsDupBtnMergeDevice.Enabled = tsDupBtnReplaceDevice.Enabled = mrgCell.Value == null ||
                                                                                      (MergeRowState)mrgCell.Value == MergeRowState.Duplicate;
                    }
                }
            }
        }

        /// <summary>
        /// true resets the four binding sources and binds each grid; false unbinds all grids and
        /// accepts the merge set's changes. The workers run only between a false call and the next
        /// true call, so no grid is bound while worker threads change the tables.
        /// </summary>
        private void SetDataSources(bool set)
        {
            if (set)
            {
                // ResetBindings(false) makes each source re-read its list, because rows were added
                // to or left the views while the grids were unbound.
                _rsdInvalidBinding.ResetBindings(false);
                _usbInvalidBinding.ResetBindings(false);
                _rsdDupBinding.ResetBindings(false);
                _usbDupBinding.ResetBindings(false);
                grdRSDInvalid.DataSource = _rsdInvalidBinding;
                grdUSBInvalid.DataSource = _usbInvalidBinding;
                grdRSDDuplicate.DataSource = _rsdDupBinding;
                grdUSBDuplicate.DataSource = _usbDupBinding;
            }
            else
            {
                grdUSBDuplicate.DataSource = grdRSDInvalid.DataSource =
                    grdUSBInvalid.DataSource = grdRSDDuplicate.DataSource = null;
                // Marks every merge row Unchanged. Any row added during the next run is therefore
                // in the Added state, which the duplicate notice in
                // MergeDeviceWorker_RunWorkerCompleted relies on.
                _mergeDataSet.AcceptChanges();
            }
        }

        /// <summary>
        /// Only requests a stop; each worker stops at its next CancellationPending check.
        /// </summary>
        private void CancelAsync()
        {
            if (_mergeFileWorker.IsBusy)
            {
                _mergeFileWorker.CancelAsync();
            }
            if (_mergeDeviceWorker.IsBusy)
            {
                _mergeDeviceWorker.CancelAsync();
            }
        }

        /// <summary>
        /// Runs on the UI thread through Invoke. index is the worker's file index, which
        /// _mergeFileItems maps to the list item. SubItems[2] is the status column added in
        /// PopulateFileList.
        /// </summary>
        private void ReportFileProgress(int index, int stateImgIndex, string text)
        {
            ListViewItem item = lsvFiles.Items[_mergeFileItems[index]];
            item.StateImageIndex = stateImgIndex;
            item.SubItems[2].Text = text;
        }

        /// <summary>
        /// Same item update as ReportFileProgress, plus a clone of the item in the Errors list.
        /// </summary>
        private void ReportErrorProgress(int index, int stateImgIndex, string text, string fileError)
        {
            ListViewItem item = lsvFiles.Items[_mergeFileItems[index]];
            item.StateImageIndex = stateImgIndex;
            item.SubItems[2].Text = text;

            // add item to error tab
            ListViewItem errItem = (ListViewItem)item.Clone();
            // The clone keeps the error text for txtError, and the original item keeps the clone's
            // index for the double-click jump.
            errItem.Tag = fileError;
            item.Tag = lsvError.Items.Add(errItem).Index;
            _mergeErrorCount = lsvError.Items.Count;
        }

        /// <summary>
        /// Device steps report only a percentage with no text, so the status text stays until a new
        /// one arrives. Refresh repaints at once because lblStatus_Paint draws from Tag.
        /// </summary>
        private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.UserState != null)
            {
                lblStatus.Tag = e.UserState.ToString();
                lblStatus.Refresh();
            }
            pbStatus.Value = e.ProgressPercentage;
        }

        /// <summary>
        /// Reads each file into the merge set in list order on the worker thread. For each file it
        /// marks the item in progress, takes the merge set's duplicate and invalid totals, reads
        /// the file, and compares the totals to choose the final icon. A failing file is reported
        /// as an error, and the loop goes on with the next one.
        /// </summary>
        private void MergeFileWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            DALTALIXBackgroundWorker worker = sender as DALTALIXBackgroundWorker;
            List<string> fileNames = e.Argument as List<string>;

            if (fileNames != null)
            {
                int invalidCount = 0;
                int duplicateCount = 0;
                string fileName = string.Empty;

                for (int i = 0; i < fileNames.Count && !worker.CancellationPending; i++)
                {
                    string fileError = null;
                    try
                    {
                        fileName = fileNames[i];
                        // i is the position in fileNames, which matches _mergeFileItems because
                        // MergeFiles fills both in the same order.
                        worker.Invoke(_onReportFileProgress, i, STATE_IMG_INPROGRESS,  Resources.STATUS_INPROGRESS);
                        // Percentage reported before the file is read: with 4 files the steps are
                        // 0, 25, 50 and 75, and 100 is reported after the loop unless it was
                        // cancelled.
                        worker.ReportProgress((int)(((float)i / fileNames.Count) * 100),
                                                string.Format(Resources.MERGE_STATUS_FILE_MRG, fileName));
                        duplicateCount = _mergeDataSet.DuplicateCount;
                        invalidCount = _mergeDataSet.InvalidCount;
                        // Lowered before reading, so a file that fails also stops counting as
                        // unattempted; its error icon keeps it out of later merge-all runs.
                        _mergeFileCount--;
                        DeviceManager.ReadDeviceXml(fileName, ref _mergeDataSet);
                    }
                    catch (System.Security.SecurityException ex)
                    {
                        // The error text puts the message, the path and the exception message on
                        // three lines.
                        fileError = string.Format("{0}{3}{1}{3}{2}", Resources.ERR_FILE_OPEN, fileName, ex.Message, Environment.NewLine);
                    }
                    catch (Exception ex)
                    {
                        fileError = string.Format("{0}{3}{1}{3}{2}", Resources.ERR_FILE_INVALID, fileName, ex.Message, Environment.NewLine);
                    }

                    if (fileError == null)
                    {
                        // Example: totals of 5 duplicates and 2 invalid before and 7 and 2 after
                        // give the duplicate icon. Rises in both totals give the combined icon,
                        // and no rise means success.
                        if (_mergeDataSet.DuplicateCount > duplicateCount && _mergeDataSet.InvalidCount > invalidCount)
                        {
                            worker.Invoke(_onReportFileProgress, i, STATE_IMG_DUPINVALID, string.Format("{0} {1}", Resources.MERGE_STATUS_DUPLICATE, Resources.MERGE_STATUS_INVALID));
                        }
                        else if (_mergeDataSet.DuplicateCount > duplicateCount)
                        {
                            worker.Invoke(_onReportFileProgress, i, STATE_IMG_DUPLICATE, Resources.MERGE_STATUS_DUPLICATE);
                        }
                        else if (_mergeDataSet.InvalidCount > invalidCount)
                        {
                            worker.Invoke(_onReportFileProgress, i, STATE_IMG_INVALID, Resources.MERGE_STATUS_INVALID);
                        }
                        else
                        {
                            worker.Invoke(_onReportFileProgress, i, STATE_IMG_SUCCESS, Resources.MERGE_STATUS_SUCCESS);
                        }
                    }
                    else
                    {
                        // The full error text goes to ReportErrorProgress for the Errors tab.
                        worker.Invoke(_onReportErrorProgress, i, STATE_IMG_ERROR, Resources.MERGE_STATUS_FILE_ERR, fileError);
                    }
                }
                if (!worker.CancellationPending)
                {
                    worker.ReportProgress(100, Resources.MERGE_STATUS_COMPLETE);
                }
            }
            // Cancellation is reported through e.Cancel; the result value is always true.
            e.Cancel = worker.CancellationPending;
            e.Result = true;
        }

        /// <summary>
        /// Rebinds the grids after a run without an exception, or otherwise shows the worker's
        /// exception message.
        /// </summary>
        private void MergeFileWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                SetDataSources(true);
            }
            else
            {
                btnCancel.Enabled = true;
                MessageBox.Show(this, string.Format("{0}\n\n{1}", Resources.MERGEDLG_ERROR, e.Error.Message), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // Devices added to the main data set during the run. For example, 120 before and 127
            // after gives 7, which re-enables grid change events with the added flag set and marks
            // the dialog modified; 0 re-enables them with the flag false.
            int size = DeviceManager.DataSet.DeviceCount - _deviceCount;
            MainForm.EnableGridChangeEvents(true, size > 0);
            _modified |= size > 0;

            UpdateUI(UpdateUIEvent.EndAsync);
        }

        /// <summary>
        /// All is combined with one of the other three values to mean every row of the active grid,
        /// for example All | Duplicate = 10. The worker removes All before dispatching, so the
        /// switch cases see only single values.
        /// </summary>
        [Flags]
        private enum MergeDeviceOperation
        {
            Invalid = 1,
            Duplicate = 2,
            Replace = 4,
            All = 8,
        }

        /// <summary>
        /// Handles rows of the active grid from the highest index down. Each handled row leaves its
        /// filtered view and shifts every row after it, so going downward keeps the remaining lower
        /// indices valid. The argument is the grid's row count for All, or the sorted list of
        /// selected indices otherwise. An exception from a row ends the loop and reaches the
        /// completion handler.
        /// </summary>
        private void MergeDeviceWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            DALTALIXBackgroundWorker worker = sender as DALTALIXBackgroundWorker;

            worker.ReportProgress(0, Resources.MERGE_STATUS_DEVICE_MRG);

            MergeDeviceOperation mergeOp = _activeMergeDeviceOp;
            if ((mergeOp & MergeDeviceOperation.All) == MergeDeviceOperation.All)
            {
                mergeOp &= ~MergeDeviceOperation.All;
                int gridCount = (int)e.Argument;
                // Example: 3 rows are handled at indices 2, 1 and 0, reporting 33, 66 and 100
                // percent.
                for (int i = gridCount - 1; i >= 0 && !worker.CancellationPending; i--)
                {
                    worker.ReportProgress((int)(((float)(gridCount - i) / gridCount) * 100));
                    if (_activeGridView.DeviceType == DeviceType.RemovableDrive)
                    {
                        MergeRSDeviceWorker(i, mergeOp);
                    }
                    else
                    {
                        MergeUSBDeviceWorker(i, mergeOp);
                    }
                }
            }
            else
            {
                // The list is in ascending order, so walking it from the end handles the largest
                // index first; for example, [1, 4, 7] is handled as 7, 4, 1.
                List<int> rowIndices = e.Argument as List<int>;
                int rowCount = rowIndices.Count;
                for (int i = rowCount - 1; i >= 0 && !worker.CancellationPending; i--)
                {
                    worker.ReportProgress((int)(((float)(rowCount - i) / rowCount) * 100));
                    if (_activeGridView.DeviceType == DeviceType.RemovableDrive)
                    {
                        MergeRSDeviceWorker(rowIndices[i], mergeOp);
                    }
                    else
                    {
                        MergeUSBDeviceWorker(rowIndices[i], mergeOp);
                    }
                }
            }
            if (!worker.CancellationPending)
            {
                worker.ReportProgress(100, Resources.MERGE_STATUS_COMPLETE);
            }
            e.Cancel = worker.CancellationPending;
            e.Result = true;
        }

        /// <summary>
        /// Moves one removable-drive row out of the merge set according to mergeOp. An exception
        /// leaves the row in its view and counted, and ends the run with the error shown.
        /// </summary>
        private void MergeRSDeviceWorker(int rowIndex, MergeDeviceOperation mergeOp)
        {
            // Stays null until a row is found, so the finally block clears the state only of a row
            // that was looked up and not rolled back.
            RSDeviceRow mergedRow = null;
            try
            {
                switch (mergeOp)
                {
                    case MergeDeviceOperation.Invalid: // copy row to main tables
                        // The counter is decremented before the lookup; the catch below counts the
                        // row again if the lookup or merge throws.
                        _rsdInvalidCount--;
                        mergedRow = _rsdInvalidView[rowIndex].Row as RSDeviceRow;
                        // The clone belongs to the main drive table; MergeRSDevice receives it
                        // together with the merge set.
                        RSDeviceRow clonedRow = DeviceManager.RSDeviceTable.CloneRSDeviceRow(mergedRow);
                        DeviceManager.DataSet.MergeRSDevice(clonedRow, ref _mergeDataSet);
                        break;
                    case MergeDeviceOperation.Duplicate: // append comment
                        _rsdDupCount--;
                        mergedRow = _rsdDupView[rowIndex].Row as RSDeviceRow;
                        // Duplicates are matched to existing entries through the hash table by
                        // MergeHashID. If no match or parent row is found, or Options_Merge_Comment
                        // is off, nothing is changed and the row is still cleared.
                        RSDHashRow originalRow = DeviceManager.RSDHashTable.Find(mergedRow.MergeHashID);
                        if (originalRow != null && originalRow.ParentRow != null && Settings.Default.Options_Merge_Comment)
                        {
                            _modified = true;
                            // The culture's list separator joins the comments; for example,
                            // "Office" and "Lab" become "Office,Lab" where the separator is a
                            // comma.
                            originalRow.ParentRow.Comment += string.Format("{0}{1}", CultureInfo.CurrentUICulture.TextInfo.ListSeparator, mergedRow.Comment);
                        }
                        break;
                    case MergeDeviceOperation.Replace: // overwrite matching row
                        _rsdDupCount--;
                        mergedRow = _rsdDupView[rowIndex].Row as RSDeviceRow;
                        RSDHashRow overwriteRow = DeviceManager.RSDHashTable.Find(mergedRow.MergeHashID);
                        if (overwriteRow != null && overwriteRow.ParentRow != null)
                        {
                            _modified = true;
                            object[] items = overwriteRow.ParentRow.ItemArray;
                            // Only the first 7 fields are copied, and the main row's later fields
                            // are kept. Both item arrays must have at least 7 entries.
                            Array.Copy(mergedRow.ItemArray, 0, items, 0, 7);
                            overwriteRow.ParentRow.ItemArray = items;
                        }
                        break;
                }
            }
            catch (Exception)
            {
                // Undoes the decrement for this operation's counter: Invalid restores the invalid
                // count, while Duplicate and Replace restore the duplicate count.
                if (mergeOp == MergeDeviceOperation.Invalid) _rsdInvalidCount++; else _rsdDupCount++;
                mergedRow = null;
                throw;
            }
            finally
            {
                // Setting the state to None removes the row from its filtered view. This is what
                // makes descending index order necessary.
                if (mergedRow != null)
                {
                    mergedRow.MergeState = MergeRowState.None;
                }
            }
        }

        /// <summary>
        /// USB counterpart of MergeRSDeviceWorker, with the same counting, rollback and state
        /// rules.
        /// </summary>
        private void MergeUSBDeviceWorker(int rowIndex, MergeDeviceOperation mergeOp)
        {
            USBDeviceRow mergedRow = null;
            try
            {
                switch (mergeOp)
                {
                    case MergeDeviceOperation.Invalid: // copy row to main tables
                        _usbInvalidCount--;
                        mergedRow = _usbInvalidView[rowIndex].Row as USBDeviceRow;
                        // The merge-set row itself is passed, because a detached clone has no
                        // manufacturer and product child rows to copy.
                        DeviceManager.DataSet.MergeUSBDevice(mergedRow, ref _mergeDataSet);
                        break;
                    case MergeDeviceOperation.Duplicate: // append comment
                        _usbDupCount--;
                        mergedRow = _usbDupView[rowIndex].Row as USBDeviceRow;
                        USBHashRow originalRow = DeviceManager.USBHashTable.Find(mergedRow.MergeHashID);
                        if (originalRow != null && originalRow.ParentRow != null && Settings.Default.Options_Merge_Comment)
                        {
                            _modified = true;
                            originalRow.ParentRow.Comment += string.Format("{0}{1}", 
                                CultureInfo.CurrentUICulture.TextInfo.ListSeparator, mergedRow.Comment);
                        }
                        break;
                    case MergeDeviceOperation.Replace: // overwrite matching row
                        _usbDupCount--;
                        mergedRow = _usbDupView[rowIndex].Row as USBDeviceRow;
                        USBHashRow overwriteRow = DeviceManager.USBHashTable.Find(mergedRow.MergeHashID);
                        if (overwriteRow != null && overwriteRow.ParentRow != null)
                        {
                            _modified = true;
                            object[] items = overwriteRow.ParentRow.ItemArray;
                            // Same 7-field overwrite as for drives.
                            Array.Copy(mergedRow.ItemArray, 0, items, 0, 7);
                            overwriteRow.ParentRow.ItemArray = items;
                        }
                        break;
                }
            }
            catch (Exception)
            {
                if (mergeOp == MergeDeviceOperation.Invalid) _usbInvalidCount++; else _usbDupCount++;
                mergedRow = null;
                throw;
            }
            finally
            {
                if (mergedRow != null)
                {
                    mergedRow.MergeState = MergeRowState.None;
                }
            }
        }

        /// <summary>
        /// Rebinds the grids or reports the error, then restores the main grid's change events.
        /// After an invalid merge, it also lists any duplicates that the run added to the merge
        /// set.
        /// </summary>
        private void MergeDeviceWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                SetDataSources(true);
            }
            else
            {
                btnCancel.Enabled = true;
                MessageBox.Show(this, string.Format("{0}\n\n{1}", Resources.MERGEDLG_ERROR, e.Error.Message), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // Duplicate and Replace do not add devices, so their change events are re-enabled
            // without the size check. Only an invalid merge compares DeviceCount with the snapshot
            // taken in MergeDevices.
            if ((_activeMergeDeviceOp & MergeDeviceOperation.Invalid) != MergeDeviceOperation.Invalid)
            {
                MainForm.EnableGridChangeEvents(true);
            }
            else
            {
                int size = DeviceManager.DataSet.DeviceCount - _deviceCount;
                MainForm.EnableGridChangeEvents(true, size > 0);
                _modified |= size > 0;
            }
            _activeGridView.ClearRowSelection();
            UpdateUI(UpdateUIEvent.EndAsync);
            if ((_activeMergeDeviceOp & MergeDeviceOperation.Invalid) == MergeDeviceOperation.Invalid)
            {
                // notify user of moved duplicates
                if (_activeGridView.DeviceType == DeviceType.RemovableDrive)
                {
                    // The state filter is switched to Added for the check and restored afterwards.
                    // Because SetDataSources(false) accepted all changes before the run, only
                    // duplicate rows added during this run pass. The duplicate grid bound to this
                    // view also shows only these rows until the filter is restored.
                    DataViewRowState dvrs = _rsdDupView.RowStateFilter;
                    _rsdDupView.RowStateFilter = DataViewRowState.Added;
                    if (_rsdDupView.Count > 0)
                    {
                        // The message dialog is disposed as soon as it closes.
                        DALTALIXMessageDlg dlg = new DALTALIXMessageDlg();
                        dlg.MessageCaption = Text;
                        string dupMovedMsg = string.Format(Resources.MERGE_MSG_INVALID_MOVED,
                                                             _resourceManager.GetString("tpDuplicate.Text"));
                        dlg.MessageText = string.Format("{0} {1}", Resources.MERGE_MSG_DUPLICATE, dupMovedMsg);
                        dlg.MessageIcon = MessageBoxIcon.Asterisk;
                        dlg.GridView.AddColumns(RSDeviceTable.ColumnNames, RSDeviceTable.ColumnDisplayNames);
                        dlg.GridView.DataSource = _rsdDupView;
                        dlg.GridView.Visible = true;
                        dlg.ShowDialog(this);
                        dlg.Dispose();
                    }
                    _rsdDupView.RowStateFilter = dvrs;
                }
                else
                {
                    DataViewRowState dvrs = _usbDupView.RowStateFilter;
                    _usbDupView.RowStateFilter = DataViewRowState.Added;
                    if (_usbDupView.Count > 0)
                    {
                        DALTALIXMessageDlg dlg = new DALTALIXMessageDlg();
                        dlg.MessageCaption = Text;
                        string dupMovedMsg = string.Format(Resources.MERGE_MSG_INVALID_MOVED,
                                                             _resourceManager.GetString("tpDuplicate.Text"));
                        dlg.MessageText = string.Format("{0} {1}", Resources.MERGE_MSG_DUPLICATE, dupMovedMsg);
                        dlg.MessageIcon = MessageBoxIcon.Asterisk;
                        dlg.GridView.AddColumns(USBDeviceTable.ColumnNames, USBDeviceTable.ColumnDisplayNames);
                        dlg.GridView.DataSource = _usbDupView;
                        dlg.GridView.Visible = true;
                        dlg.ShowDialog(this);
                        dlg.Dispose();
                    }
                    _usbDupView.RowStateFilter = dvrs;
                }
            }
        }

        /// <summary>
        /// Collects each item's path from its ToolTipText and records its list index for the
        /// progress callbacks. With all false it takes the selection. With all true it takes every
        /// item when none has been attempted, and otherwise only items whose StateImageIndex is
        /// still below zero. The Files toolbar stays disabled during the run, so the recorded
        /// indices stay valid.
        /// </summary>
        private void MergeFiles(bool all)
        {
            UpdateUI(UpdateUIEvent.BeginAsync);
            List<string> fileNames = null;
            _mergeFileItems.Clear();
            if (!all)
            {
                fileNames = new List<string>(lsvFiles.SelectedItems.Count);
                foreach (ListViewItem item in lsvFiles.SelectedItems)
                {
                    fileNames.Add(item.ToolTipText);
                    _mergeFileItems.Add(item.Index);
                }
            }
            else if (_mergeFileCount == lsvFiles.Items.Count)
            {
                fileNames = new List<string>(lsvFiles.Items.Count);
                foreach (ListViewItem item in lsvFiles.Items)
                {
                    fileNames.Add(item.ToolTipText);
                    _mergeFileItems.Add(item.Index);
                }
            }
            else
            {
                fileNames = new List<string>();
                foreach (ListViewItem item in lsvFiles.Items)
                {
                    if (item.StateImageIndex < 0)
                    {
                        fileNames.Add(item.ToolTipText);
                        _mergeFileItems.Add(item.Index);
                    }
                }
            }
            if (fileNames != null)
            {
                // Unbinds the grids and accepts merge changes, turns off the main grid's change
                // events, and takes the device count snapshot, all before the worker starts.
                SetDataSources(false);
                MainForm.EnableGridChangeEvents(false);
                _deviceCount = DeviceManager.DataSet.DeviceCount;
                _mergeFileWorker.RunWorkerAsync(fileNames);
            }
            else
            {
                UpdateUI(UpdateUIEvent.EndAsync);
            }
        }

        /// <summary>
        /// Adds one item per path, keyed by its file name alone, so a second file with the same
        /// name from another folder is skipped. The columns are the name, the last write time in
        /// the UI culture's format and a ready status, which the worker later overwrites. Each
        /// added item raises _mergeFileCount.
        /// </summary>
        private void PopulateFileList(string[] fileNames)
        {
            foreach (string fileName in fileNames)
            {
                string file = Path.GetFileName(fileName);
                if (!lsvFiles.Items.ContainsKey(file))
                {
                    // The third argument is an imgFiles index for the small icon; the state icon
                    // stays unset until the worker reports on the file.
                    ListViewItem item = lsvFiles.Items.Add(file, file, STATE_IMG_INPROGRESS);
                    item.ToolTipText = fileName;
                    item.SubItems.Add(File.GetLastWriteTime(fileName).ToString(CultureInfo.CurrentUICulture.DateTimeFormat));
                    item.SubItems.Add(BRINELIX.Tools.Scanner.Properties.Resources.STATUS_READY);
                    _mergeFileCount++;
                }
            }
            if (lsvFiles.Items.Count > 0)
            {
                // Selects the first item in the list, not the newly added one, and moves focus to
                // the list.
                lsvFiles.Items[0].Selected = true;
            }
            lsvFiles.Focus();
            UpdateUI(UpdateUIEvent.UpdatePage);
        }

        /// <summary>
        /// Each view button has CheckOnClick set. The clicked button is checked and the other
        /// unchecked, so exactly one of the pair is checked, the one of the grid shown.
        /// </summary>
        private void OnClickInvalidUSBView(bool update)
        {
            _activeGridView = grdUSBInvalid;
            tsInvalidBtnViewUSB.Checked = true;
            tsInvalidBtnViewRSD.Checked = false;
            _activeGridView.BringToFront();
            _activeGridView.Focus();
            // update is true from the toolbar handlers; false leaves the button states unchanged.
            if (update) UpdateUI(UpdateUIEvent.UpdatePage);
        }

        private void OnClickInvalidRSDView(bool update)
        {
            _activeGridView = grdRSDInvalid;
            tsInvalidBtnViewRSD.Checked = true;
            tsInvalidBtnViewUSB.Checked = false;
            _activeGridView.BringToFront();
            _activeGridView.Focus();
            if (update) UpdateUI(UpdateUIEvent.UpdatePage);
        }

        private void OnClickDuplicateUSBView(bool update)
        {
            _activeGridView = grdUSBDuplicate;
            tsDupBtnViewUSB.Checked = true;
            tsDupBtnViewRSD.Checked = false;
            _activeGridView.BringToFront();
            _activeGridView.Focus();
            if (update) UpdateUI(UpdateUIEvent.UpdatePage);
        }

        private void OnClickDuplicateRSDView(bool update)
        {
            _activeGridView = grdRSDDuplicate;
            tsDupBtnViewRSD.Checked = true;
            tsDupBtnViewUSB.Checked = false;
            _activeGridView.BringToFront();
            _activeGridView.Focus();
            if (update) UpdateUI(UpdateUIEvent.UpdatePage);
        }

        /// <summary>
        /// Gathers the target rows from the active grid and starts the device worker. If there is
        /// nothing to do, it undoes BeginAsync: a single-row action with no selection ends at once.
        /// </summary>
        private void MergeDevices(MergeDeviceOperation mergeOp, bool all)
        {
            UpdateUI(UpdateUIEvent.BeginAsync);
            // Read while the grid is still bound, because SetDataSources(false) below unbinds it
            // and empties its rows.
            int gridRowCount = _activeGridView.RowCount;
            List<int> rowIndices = null;
            if (!all && _activeGridView.SelectedRowsCount > 0)
            {
                rowIndices = new List<int>(_activeGridView.SelectedRowsCount);
                // hack to sort rows in descending order
                _activeGridView.SelectedRowsCore.Sort(delegate(DataGridViewRow v1, DataGridViewRow v2) { return v1.Index.CompareTo(v2.Index); });
                for (int i = 0; i < _activeGridView.SelectedRowsCount; i++)
                {
                    rowIndices.Add(_activeGridView.SelectedRowsCore[i].Index);
                }
            }
            if (all || rowIndices != null)
            {
                SetDataSources(false);
                MainForm.EnableGridChangeEvents(false);
                if (mergeOp == MergeDeviceOperation.Invalid)
                {
                    // Only an invalid merge adds devices to the main set, so only it needs the
                    // snapshot.
                    _deviceCount = DeviceManager.DataSet.DeviceCount;
                }
                // Example: merging all duplicates stores All | Duplicate and passes the row count;
                // merging selected invalid rows stores Invalid and passes the index list.
                _activeMergeDeviceOp = all ? MergeDeviceOperation.All | mergeOp : mergeOp;
                _mergeDeviceWorker.RunWorkerAsync(all ? (object)gridRowCount : rowIndices);
            }
            else
            {
                UpdateUI(UpdateUIEvent.EndAsync);
            }
        }
        #endregion

        #region Private Enums
        /// <summary>
        /// BeginAsync and EndAsync bracket every worker run; UpdatePage is the ordinary refresh
        /// after a selection or tab change.
        /// </summary>
        private enum UpdateUIEvent
        {
            UpdatePage,
            BeginAsync,
            EndAsync
        }
        #endregion

        #region Private Delegates
        /// <summary>
        /// Signatures of ReportFileProgress and ReportErrorProgress, used to marshal calls from the
        /// file worker.
        /// </summary>
        private delegate void OnReportFileProgress(int index, int stateImgIndex, string text);
        private delegate void OnReportErrorProgress(int index, int stateImgIndex, string text, string fileError);
        #endregion
    }
}
