namespace BRINELIX.Tools.Scanner
{
	partial class WizardDialog
	{
		private System.ComponentModel.IContainer components;
		protected System.Windows.Forms.Panel pnlBanner;
		protected System.Windows.Forms.Panel pnlButtons;
		protected System.Windows.Forms.PictureBox picLine;
		protected System.Windows.Forms.Label lblStatus;
		protected System.Windows.Forms.Button btnCancel;
		protected System.Windows.Forms.Button btnBack;
		protected System.Windows.Forms.Button btnNext;
		protected System.Windows.Forms.Button btnFinish;
		protected WizardPageManager wizPageMgr;
		protected System.Windows.Forms.PictureBox picPageTitle;
		protected System.Windows.Forms.Label lblPageStep;
		protected System.Windows.Forms.Label lblPageTitle;
		protected System.Windows.Forms.ProgressBar prgStatus;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardDialog));
			this.pnlButtons = new System.Windows.Forms.Panel();
			this.prgStatus = new System.Windows.Forms.ProgressBar();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnFinish = new System.Windows.Forms.Button();
			this.picLine = new System.Windows.Forms.PictureBox();
			this.lblStatus = new System.Windows.Forms.Label();
			this.btnBack = new System.Windows.Forms.Button();
			this.btnNext = new System.Windows.Forms.Button();
			this.pnlBanner = new System.Windows.Forms.Panel();
			this.lblPageStep = new System.Windows.Forms.Label();
			this.lblPageTitle = new System.Windows.Forms.Label();
			this.picPageTitle = new System.Windows.Forms.PictureBox();
			this.wizPageMgr = new WizardPageManager();
			this.pnlButtons.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picLine)).BeginInit();
			this.pnlBanner.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picPageTitle)).BeginInit();
			this.SuspendLayout();
			// 
			// pnlButtons
			// 
			this.pnlButtons.Controls.Add(this.lblStatus);
			this.pnlButtons.Controls.Add(this.picLine);
			this.pnlButtons.Controls.Add(this.prgStatus);
			this.pnlButtons.Controls.Add(this.btnCancel);
			this.pnlButtons.Controls.Add(this.btnBack);
			this.pnlButtons.Controls.Add(this.btnNext);
			this.pnlButtons.Controls.Add(this.btnFinish);
			resources.ApplyResources(this.pnlButtons, "pnlButtons");
			this.pnlButtons.Name = "pnlButtons";
			// 
			// prgStatus
			// 
			resources.ApplyResources(this.prgStatus, "prgStatus");
			this.prgStatus.Name = "prgStatus";
			this.prgStatus.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Click += new System.EventHandler(this.WizardCancelButton_Click);
			// 
			// btnFinish
			// 
			resources.ApplyResources(this.btnFinish, "btnFinish");
			this.btnFinish.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnFinish.Name = "btnFinish";
			this.btnFinish.Click += new System.EventHandler(this.WizardFinishButton_Click);
			// 
			// picLine
			// 
			resources.ApplyResources(this.picLine, "picLine");
			this.picLine.BackColor = System.Drawing.SystemColors.Control;
			this.picLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.picLine.Name = "picLine";
			this.picLine.TabStop = false;
			// 
			// lblStatus
			// 
			resources.ApplyResources(this.lblStatus, "lblStatus");
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.UseMnemonic = false;
			// 
			// btnBack
			// 
			resources.ApplyResources(this.btnBack, "btnBack");
			this.btnBack.Name = "btnBack";
			this.btnBack.Click += new System.EventHandler(this.WizardBackButton_Click);
			// 
			// btnNext
			// 
			resources.ApplyResources(this.btnNext, "btnNext");
			this.btnNext.Name = "btnNext";
			this.btnNext.Click += new System.EventHandler(this.WizardNextButton_Click);
			// 
			// pnlBanner
			// 
			this.pnlBanner.Controls.Add(this.lblPageStep);
			this.pnlBanner.Controls.Add(this.lblPageTitle);
			this.pnlBanner.Controls.Add(this.picPageTitle);
			resources.ApplyResources(this.pnlBanner, "pnlBanner");
			this.pnlBanner.Name = "pnlBanner";
			// 
			// lblPageStep
			// 
			this.lblPageStep.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.lblPageStep, "lblPageStep");
			this.lblPageStep.Name = "lblPageStep";
			// 
			// lblPageTitle
			// 
			this.lblPageTitle.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.lblPageTitle, "lblPageTitle");
			this.lblPageTitle.ForeColor = System.Drawing.Color.White;
			this.lblPageTitle.Name = "lblPageTitle";
			// 
			// picPageTitle
			// 
			this.picPageTitle.BackColor = System.Drawing.Color.White;
			resources.ApplyResources(this.picPageTitle, "picPageTitle");
			this.picPageTitle.Name = "picPageTitle";
			this.picPageTitle.TabStop = false;
			// 
			// wizPageMgr
			// 
			this.wizPageMgr.BackColor = System.Drawing.Color.White;
			resources.ApplyResources(this.wizPageMgr, "wizPageMgr");
			this.wizPageMgr.Name = "wizPageMgr";
			// 
			// WizardDialog
			// 
			this.AcceptButton = this.btnNext;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.wizPageMgr);
			this.Controls.Add(this.pnlButtons);
			this.Controls.Add(this.pnlBanner);
			this.HelpButton = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "WizardDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Load += new System.EventHandler(this.WizardDialog_Load);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.WizardDialog_FormClosing);
			this.pnlButtons.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.picLine)).EndInit();
			this.pnlBanner.ResumeLayout(false);
			this.pnlBanner.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.picPageTitle)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
