/*
 * A message-box style dialog that can also show a read-only grid of rows beneath the text. The
 * constructor stores the text, caption, button set and icon. Sizing and button visibility wait
 * until OnLoad, so callers should set properties and fill GridView before showing the form. OnLoad
 * widens and heightens the form to fit the measured caption, text and grid columns, capped at 62%
 * of the screen. OnPaint draws the chosen system icon, and any button closes the form with that
 * button's DialogResult.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Windows.Forms;

#endregion Using Directives

namespace BRINELIX.Tools.Scanner
{
    /// <summary>
    /// Dialog with a label, an optional grid and a button panel whose visible buttons come from
    /// MessageButtons.
    /// </summary>
    class DALTALIXMessageDlg : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblMsg;
        private System.Windows.Forms.CheckBox chkAlwaysShow;
        private DeviceDataGridView grdMsg;
        private System.Windows.Forms.Panel pnlButtons;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnYes;
        private System.Windows.Forms.Button btnNo;

        // Message Icon information
        private const int MSG_ICON_X = 12; // from edge of message form to left of icon
        private const int MSG_ICON_Y = 12; // from edge of message form to top of icon

        // Button Panel Style
        private const int BUTTON_MARGIN = 2; // horizontal space between the buttons
        private const int BORDER_MARGIN = 8; // border margin between the buttons and form

        private const int EXTRA_LINES = 2; // 1 extra line for this.Text, 1 extra line for lblMsg

        private const int ROWS_VISIBLE = 5; // grdMsg DataGridView rows visible

        // Ratios for resizing message in column mode
        private const double COLUMN_RATIO = 0.4;  // 40% of data columns
        private const double SCREEN_RATIO = 0.62; // 62% of screen size

        // Always Show
        public bool AlwaysShow
        {
            get
            {
                return chkAlwaysShow.Checked;
            }
            set
            {
                chkAlwaysShow.Checked = value;
            }
        }

        /// <summary>
        /// Exposes the grid so a caller can add columns and rows before showing; a visible grid or
        /// any column switches OnLoad into resizable, column-aware layout.
        /// </summary>
        public DeviceDataGridView GridView
        {
            get
            {
                return grdMsg;
            }
        }

        public string MessageCaption
        {
            get
            {
                return this.Text;
            }
            set
            {
                this.Text = value;
            }
        }

        /// <summary>
        /// Read only in OnLoad, so changing it after the form has loaded does not change which
        /// buttons are visible.
        /// </summary>
        public MessageBoxButtons MessageButtons
        {
            get;
            set;
        }

        public MessageBoxDefaultButton MessageDefaultButton
        {
            get;
            set;
        }

        public MessageBoxIcon MessageIcon
        {
            get;
            set;
        }

        public string MessageText
        {
            get
            {
                return lblMsg.Text;
            }
            set
            {
                lblMsg.Text = value;
            }
        }

        /// <summary>
        /// Positions, sizes and strings come from the form's resource file through ApplyResources;
        /// each button carries a fixed DialogResult, which becomes the dialog's result when it is
        /// clicked.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DALTALIXMessageDlg));
            this.lblMsg = new System.Windows.Forms.Label();
            this.chkAlwaysShow = new System.Windows.Forms.CheckBox();
            this.pnlButtons = new System.Windows.Forms.Panel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnYes = new System.Windows.Forms.Button();
            this.btnNo = new System.Windows.Forms.Button();
            this.grdMsg = new BRINELIX.Tools.Scanner.DeviceDataGridView();
            this.pnlButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdMsg)).BeginInit();
            this.SuspendLayout();
            // 
            // lblMsg
            // 
            resources.ApplyResources(this.lblMsg, "lblMsg");
            this.lblMsg.BackColor = System.Drawing.Color.Transparent;
            this.lblMsg.Name = "lblMsg";
            // 
            // chkAlwaysShow
            // 
            resources.ApplyResources(this.chkAlwaysShow, "chkAlwaysShow");
            this.chkAlwaysShow.Checked = true;
            this.chkAlwaysShow.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkAlwaysShow.Name = "chkAlwaysShow";
            this.chkAlwaysShow.UseVisualStyleBackColor = true;
            // 
            // pnlButtons
            // 
            this.pnlButtons.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            this.pnlButtons.BackColor = System.Drawing.Color.Transparent;
            this.pnlButtons.Controls.Add(this.btnOK);
            this.pnlButtons.Controls.Add(this.btnCancel);
            this.pnlButtons.Controls.Add(this.btnYes);
            this.pnlButtons.Controls.Add(this.btnNo);
            this.pnlButtons.Controls.Add(this.chkAlwaysShow);
            resources.ApplyResources(this.pnlButtons, "pnlButtons");
            this.pnlButtons.Name = "pnlButtons";
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btn_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btn_Click);
            // 
            // btnYes
            // 
            resources.ApplyResources(this.btnYes, "btnYes");
            this.btnYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.btnYes.Name = "btnYes";
            this.btnYes.UseVisualStyleBackColor = true;
            this.btnYes.Click += new EventHandler(this.btn_Click);
            // 
            // btnNo
            // 
            resources.ApplyResources(this.btnNo, "btnNo");
            this.btnNo.DialogResult = System.Windows.Forms.DialogResult.No;
            this.btnNo.Name = "btnNo";
            this.btnNo.UseVisualStyleBackColor = true;
            this.btnNo.Click += new EventHandler(this.btn_Click);
            // 
            // grdMsg
            // 
            this.grdMsg.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.grdMsg, "grdMsg");
            this.grdMsg.Name = "grdMsg";
            this.grdMsg.ReadOnly = true;
            // 
            // DALTALIXMessageDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.pnlButtons);
            this.Controls.Add(this.grdMsg);
            this.Controls.Add(this.lblMsg);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DALTALIXMessageDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.pnlButtons.ResumeLayout(false);
            this.pnlButtons.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdMsg)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Chains to the full constructor with empty text and caption, an OK button and no icon.
        /// </summary>
        public DALTALIXMessageDlg() : this("", "", MessageBoxButtons.OK, MessageBoxIcon.None,
                                      MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly,
                                      "", HelpNavigator.TableOfContents, null)
        {
        }

        public DALTALIXMessageDlg(string text, string caption,
                             MessageBoxButtons buttons, MessageBoxIcon icon,
                             MessageBoxDefaultButton defaultButton,
                             MessageBoxOptions options,
                             string helpFilePath, HelpNavigator navigator,
                             object param)
        {
            // Must run before the assignments below, which write into controls it creates.
            InitializeComponent();

            this.Text = caption;

            lblMsg.Text = text;
            MessageButtons = buttons;
            MessageIcon = icon;
            MessageDefaultButton = defaultButton;
        }

        #region Event Handlers

        private void btn_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        #endregion Event Handlers

        #region Form Resources

        /// <summary>
        /// The component container is disposed only on an explicit Dispose; the base call then
        /// releases the form and its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Form Resources

        #region Form Events

        /// <summary>
        /// Layout is computed here rather than in the constructor because it depends on the final
        /// text, caption, buttons and grid columns.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // include window caption
            int width = this.Width;
            int height = this.Height;

            // Only the requested buttons show; without a Cancel button, Escape answers OK.
            btnOK.Visible = (MessageButtons == MessageBoxButtons.OK || MessageButtons == MessageBoxButtons.OKCancel);
            btnCancel.Visible = (MessageButtons == MessageBoxButtons.OKCancel || MessageButtons == MessageBoxButtons.YesNoCancel);
            btnYes.Visible = btnNo.Visible = (MessageButtons == MessageBoxButtons.YesNo || MessageButtons == MessageBoxButtons.YesNoCancel);
            if (MessageButtons == MessageBoxButtons.OK)
                CancelButton = btnOK;

            // see if the grid contains results already or has some column already set up
            bool multipleCols = grdMsg.Visible || grdMsg.ColumnCount > 0;

            // Only the grid layout lets the user resize; otherwise the designer's FixedDialog
            // style stays.
            if (multipleCols)
            {
                FormBorderStyle = FormBorderStyle.Sizable;
            }

            // With no icon to draw, the label moves left to the spot where the icon would have
            // been painted.
            if (MessageIcon == MessageBoxIcon.None)
            {
                lblMsg.Location = new Point(MSG_ICON_X, lblMsg.Location.Y);
            }

            // Determine the border size
            int borderPixelWidth = SystemInformation.FixedFrameBorderSize.Width;
            // FixedDialog, the usual style here, has no case and keeps the FixedFrameBorderSize
            // width set just above.
            switch (FormBorderStyle)
            {
                case FormBorderStyle.Fixed3D:
                    borderPixelWidth = SystemInformation.Border3DSize.Width;
                    break;
                case FormBorderStyle.FixedSingle:
                    borderPixelWidth = SystemInformation.BorderSize.Width;
                    break;
                case FormBorderStyle.FixedToolWindow:
                    borderPixelWidth = SystemInformation.FixedFrameBorderSize.Width;
                    break;
                case FormBorderStyle.None:
                    borderPixelWidth = 0;
                    break;
                case FormBorderStyle.Sizable:
                case FormBorderStyle.SizableToolWindow:
                    borderPixelWidth = SystemInformation.FrameBorderSize.Width * SystemInformation.BorderMultiplierFactor;
                    break;
                default:
                    break;
            }

            Graphics graphics = CreateGraphics();
            graphics.PageUnit = GraphicsUnit.Pixel;
            // Measured with no width limit, so Width is the full single-line length of the text
            // and Height is one line unless the text contains line breaks.
            SizeF textSize = graphics.MeasureString(lblMsg.Text, lblMsg.Font);

            // Form width needed to show the whole message on one line.
            int lbl_width = lblMsg.Left + (int)textSize.Width + borderPixelWidth + BORDER_MARGIN;

            // set Title length
            int title_width = borderPixelWidth * 2 + 4;
            // Adds room for the optional caption icon, the close button and each enabled caption
            // button, plus 2 pixels apiece; with the defaults only the close button counts.
            if (this.ControlBox)
            {
                title_width += ShowIcon && Icon != null ?
                    SystemInformation.SmallIconSize.Width + 2 : 2;

                title_width += SystemInformation.CaptionButtonSize.Width + 2;

                title_width += MinimizeBox ? SystemInformation.CaptionButtonSize.Width + 2 : 0;

                title_width += MaximizeBox ? SystemInformation.CaptionButtonSize.Width + 2 : 0;

                title_width += HelpButton ? SystemInformation.CaptionButtonSize.Width + 2 : 0;
            }
            title_width += (int)graphics.MeasureString(this.Text, SystemFonts.CaptionFont).Width;

            // Determine the column width
            int col_width = 0;
            if (multipleCols)
            {
                col_width = grdMsg.Left + borderPixelWidth + BORDER_MARGIN;

                // Sizes the form to the leading 40% of columns, rounded up: 7 columns gives 2.8,
                // so the first 3 column widths are summed.
                int c = (int)Math.Ceiling(grdMsg.ColumnCount * COLUMN_RATIO);
                for (int i = 0; i < c; i++)
                {
                    col_width += grdMsg.Columns[i].Width;
                }
            }

            // set Message Box Text length (pixels)
            int width_max = Math.Max(lbl_width, title_width);
            width_max = Math.Max(width_max, col_width);

            // set Window width
            Rectangle rect_max = Screen.FromPoint(this.Location).Bounds;
            // The form never grows past 62% of the screen, for example 1190 pixels on a 1920-wide
            // screen, and it never shrinks below its designed width.
            int width_req = (int)(rect_max.Width * SCREEN_RATIO);
            width = Math.Min(width_max, width_req);
            if (width > this.Width)
            {
                this.Width = width;
            }

            int extra_pixels = 0;
            // total amount of lines text height > message height
            if ((int)textSize.Height > lblMsg.Height)
            {
                // Rounds the text height up to whole label heights: a 13-pixel label with 39
                // pixels of text adds 3 × 13 = 39 pixels.
                extra_pixels = lblMsg.Height * (int)Math.Ceiling((double)(int)textSize.Height / lblMsg.Height);
            }
            // single lines text length > form width
            if (lbl_width > this.Width)
            {
                // Scales that extra height by the number of wrapped segments: lbl_width 1500 on a
                // 1190-wide form gives ceil(1.26) = 2, so extra_pixels doubles; when it is still
                // zero, nothing is added.
                extra_pixels += extra_pixels * ((int)Math.Ceiling((double)lbl_width / this.Width) - 1);
            }

            // set Window height
            int height_max = this.Height + extra_pixels;
            // Height is capped the same way, at 62% of the screen height.
            int height_req = (int)(Screen.FromPoint(this.Location).Bounds.Height * SCREEN_RATIO);

            height = Math.Min(height_max, height_req);
            if (height > this.Height)
            {
                this.Height = height;
            }

            // Re-wraps the label at a narrower width so the text spreads over a few balanced lines
            // and more space goes to the grid.
            if (multipleCols)
            {
                // Determine the maximum width and height of the message when the columns are visible
                int textWidthColumns = lblMsg.Width - lblMsg.Padding.Horizontal;

                // Determine how many rows the text occupies in normal display
                SizeF columnsSize = graphics.MeasureString(lblMsg.Text, lblMsg.Font, textWidthColumns);
                int textHeightColumns = (int)Math.Ceiling(columnsSize.Height);
                // Number of lines the text fills at the label's current width, using the one-line
                // height measured earlier.
                int textRows = (int)Math.Floor(textHeightColumns / textSize.Height);

                // Determine where we need to start to keep the ending close to even
                int remainingWidth = textWidthColumns * textRows;
                // Slack left on the wrapped lines: a 400-pixel label on 3 lines holding 1000
                // pixels of text leaves 200, so the first trial width is 200.
                int extraWidth = remainingWidth - (int)Math.Floor(textSize.Width);

                // Figure the optimal width for the displayed message
                width = textWidthColumns - extraWidth;

                // Determine how many rows the new optimal width will require
                SizeF widthSize = graphics.MeasureString(lblMsg.Text, lblMsg.Font, width);
                height_max = (int)Math.Ceiling(widthSize.Height);
                int rows = (int)Math.Floor(height_max / textSize.Height);

                // if required elect to reduce the width, at least to the minimum set by the form
                while (rows <= textRows + EXTRA_LINES && (lblMsg.Left + width + lblMsg.Padding.Horizontal + borderPixelWidth + BORDER_MARGIN) > this.MinimumSize.Width)
                {
                    extraWidth += (int)Math.Ceiling(width / 2d);
                    width = textWidthColumns - extraWidth;
                    height_max = (int)Math.Ceiling(graphics.MeasureString(lblMsg.Text, lblMsg.Font, width).Height);
                    rows = (int)Math.Floor(height_max / textSize.Height);
                }

                // Resize the Form for the reduced width
                height = this.Height + height_max - (int)textSize.Height;
                height_max = Math.Min(height, height_req);
                if (height_max > this.Height)
                {
                    this.Height = height_max;
                }

                // assign new width requirements to form
                lblMsg.Anchor &= ~(AnchorStyles.Bottom);
                grdMsg.Anchor |= AnchorStyles.Top;

                // Resize the Form for the 5 row records
                int final_height = (grdMsg.ColumnHeadersHeight * ROWS_VISIBLE) + (BUTTON_MARGIN * ROWS_VISIBLE) + BORDER_MARGIN;
                height = this.Height + final_height;
                height_max = Math.Min(height, height_req);
                if (height_max > this.Height)
                {
                    this.Height = height_max;
                }

                // minimum width should pad the single line of the text label, also set a padding amount : new width
                this.MinimumSize = new Size(lblMsg.Left + width + lblMsg.Padding.Horizontal + borderPixelWidth + BORDER_MARGIN, this.Height);
            }

            // cleanup
            graphics.Dispose();
        }

        /// <summary>
        /// The icon is painted on the form itself rather than held in a control, so it is redrawn
        /// on every paint.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // Draw the icon
            Icon icoDraw = null;
            switch (MessageIcon)
            {
                case MessageBoxIcon.Hand: // & MessageBoxIcon.Stop & MessageBoxIcon.Error
                    icoDraw = SystemIcons.Error;
                    break;
                case MessageBoxIcon.Asterisk: // & MessageBoxIcon.Information
                    icoDraw = SystemIcons.Information;
                    break;
                case MessageBoxIcon.Question:
                    icoDraw = SystemIcons.Question;
                    break;
                case MessageBoxIcon.Exclamation: // & MessageBoxIcon.Warning
                    icoDraw = SystemIcons.Warning;
                    break;
                // None, and any other value, draws no icon.
                default:
                    break;
            }

            if (icoDraw != null)
            {
                e.Graphics.DrawIcon(icoDraw, MSG_ICON_X, MSG_ICON_Y);
            }
        }
        #endregion Form Events
    }
}
