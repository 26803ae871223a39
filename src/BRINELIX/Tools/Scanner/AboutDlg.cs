/*
 * Shows the executing assembly's version in a form whose OK button closes it with DialogResult.OK,
 * taking its layout and text from the form's resources.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace BRINELIX.Tools.Scanner
{
    /// <summary>
    /// About box showing the program version
    /// </summary>
    public class AboutDlg : Form
    {
        private IContainer components;
        private Button btnOK;
        private Label versionLabel;
        private Label versionValue;

        public AboutDlg()
        {
            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            // Must run before versionValue is used, because it creates the labels and the button.
            InitializeComponent();
            try
            {
                versionValue.Text = version.ToString();
            }
            catch (Exception ex)
            {
                // A failure here shows a message box instead of stopping construction, so the
                // dialog still opens with its resource text.
                MessageBox.Show(string.Format("Exception for setting EXE value in about box versionValue.Name is: {0}", ex.ToString()));
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AboutDlg));
            this.btnOK = new Button();
            this.versionLabel = new Label();
            this.versionValue = new Label();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = DialogResult.OK;
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            // 
            // versionLabel
            // 
            resources.ApplyResources(this.versionLabel, "versionLabel");
            this.versionLabel.BackColor = Color.Transparent;
            this.versionLabel.Name = "versionLabel";
            // 
            // versionValue
            // 
            resources.ApplyResources(this.versionValue, "versionValue");
            this.versionValue.BackColor = Color.Transparent;
            this.versionValue.Name = "versionValue";
            // 
            // AboutDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.versionValue);
            this.Controls.Add(this.versionLabel);
            this.Controls.Add(this.btnOK);
            this.DoubleBuffered = true;
            this.Name = "AboutDlg";
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
