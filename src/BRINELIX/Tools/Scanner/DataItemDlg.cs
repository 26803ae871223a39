#region Using Directives

using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

#endregion Using Directives

namespace BRINELIX.Tools.Scanner
{
    /// <summary>
    /// Lists the saved sort or filter items of the settings. Open returns the chosen item, Delete
    /// removes it from the settings, Save asks a name and returns a new item of that name (an item
    /// saved before under the same name is removed, as the caller adds the new one).
    /// </summary>
    public class DataItemDlg : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblItems;
        private System.Windows.Forms.ListBox lstItems;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;

        private readonly DocumentEvent _event;
        private readonly DataItemType _type;

        /// <summary>
        /// The item opened, deleted or to be saved; null until OK.
        /// </summary>
        public DataItem Item
        {
            get;
            private set;
        }

        private void InitializeComponent()
        {
            this.lblItems = new System.Windows.Forms.Label();
            this.lstItems = new System.Windows.Forms.ListBox();
            this.lblName = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblItems
            // 
            this.lblItems.AutoSize = true;
            this.lblItems.Location = new System.Drawing.Point(12, 9);
            this.lblItems.Name = "lblItems";
            this.lblItems.TabIndex = 0;
            // 
            // lstItems
            // 
            this.lstItems.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lstItems.IntegralHeight = false;
            this.lstItems.Location = new System.Drawing.Point(12, 27);
            this.lstItems.Name = "lstItems";
            this.lstItems.Size = new System.Drawing.Size(270, 150);
            this.lstItems.TabIndex = 1;
            this.lstItems.SelectedIndexChanged += new System.EventHandler(this.lstItems_SelectedIndexChanged);
            this.lstItems.DoubleClick += new System.EventHandler(this.lstItems_DoubleClick);
            // 
            // lblName
            // 
            this.lblName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblName.AutoSize = true;
            this.lblName.Location = new System.Drawing.Point(12, 188);
            this.lblName.Name = "lblName";
            this.lblName.TabIndex = 2;
            this.lblName.Text = "&Name:";
            // 
            // txtName
            // 
            this.txtName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtName.Location = new System.Drawing.Point(70, 185);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(212, 20);
            this.txtName.TabIndex = 3;
            this.txtName.TextChanged += new System.EventHandler(this.txtName_TextChanged);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(126, 217);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(207, 217);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // DataItemDlg
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(294, 252);
            this.Controls.Add(this.lblItems);
            this.Controls.Add(this.lstItems);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DataItemDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public DataItemDlg(DocumentEvent documentEvent, DataItemType type)
        {
            InitializeComponent();

            _event = documentEvent;
            _type = type;

            string typeName = (type == DataItemType.Sort ? Properties.Resources.LABEL_SORT : "Filter");
            switch (documentEvent)
            {
                case DocumentEvent.Save:
                    Text = "Save " + typeName;
                    break;
                case DocumentEvent.Delete:
                    Text = "Delete " + typeName;
                    btnOK.Text = "&Delete";
                    break;
                default:
                    Text = "Open " + typeName;
                    break;
            }
            lblItems.Text = "Saved items:";

            // Only Save asks for a name; the list shows the names already in use.
            lblName.Visible = txtName.Visible = (documentEvent == DocumentEvent.Save);

            // List positions follow settings order, but btnOK_Click finds the item again by name
            // through IndexOf rather than by list index.
            foreach (DataItem item in Items)
            {
                lstItems.Items.Add(item.Name);
            }

            UpdateUI();
        }

        /// <summary>
        /// The saved items of the dialog's type in the settings.
        /// </summary>
        private IList Items
        {
            get
            {
                return (_type == DataItemType.Sort ? (IList)Settings.Default.SortItems : (IList)Settings.Default.FilterItems);
            }
        }

        #region Event Handlers

        private void lstItems_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Choosing a saved name while saving offers it as the name to replace.
            if (_event == DocumentEvent.Save && lstItems.SelectedIndex > -1)
                txtName.Text = (string)lstItems.SelectedItem;

            UpdateUI();
        }

        private void lstItems_DoubleClick(object sender, EventArgs e)
        {
            // Double-click acts as OK only while OK is enabled. It therefore cannot close the
            // dialog when nothing is selected or the name is blank.
            if (btnOK.Enabled)
                btnOK.PerformClick();
        }

        private void txtName_TextChanged(object sender, EventArgs e)
        {
            UpdateUI();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            IList items = Items;

            if (_event == DocumentEvent.Save)
            {
                // The trimmed name both finds the old item and names the new one. Because case is
                // ignored, saving " Report " replaces an item named "report".
                string name = txtName.Text.Trim();
                int index = IndexOf(name);
                // Only the old entry is removed here. The new item is returned in Item for the
                // caller to add.
                if (index > -1)
                    items.RemoveAt(index);

                Item = (_type == DataItemType.Sort ? (DataItem)new SortItem(name) : new FilterItem(name));
            }
            else
            {
                int index = IndexOf((string)lstItems.SelectedItem);
                // If no settings item has the selected name, the dialog stays open and Item stays
                // unset.
                if (index < 0)
                    return;

                Item = (DataItem)items[index];
                // Item is taken before the removal, so after Delete it still holds the removed
                // item.
                if (_event == DocumentEvent.Delete)
                    items.RemoveAt(index);
            }

            // Setting DialogResult closes the modal dialog. The early return above leaves it open.
            DialogResult = DialogResult.OK;
        }

        #endregion Event Handlers

        #region Private Methods

        /// <summary>
        /// Index in the settings list of the item with the given name (case ignored), or -1.
        /// </summary>
        private int IndexOf(string name)
        {
            IList items = Items;
            for (int i = 0; i < items.Count; i++)
            {
                // When several names are equal ignoring case, the first in settings order wins.
                if (string.Equals(((DataItem)items[i]).Name, name, StringComparison.CurrentCultureIgnoreCase))
                    return i;
            }
            return -1;
        }

        private void UpdateUI()
        {
            // Save needs a name with non-blank text. Open and Delete need a selection.
            btnOK.Enabled = (_event == DocumentEvent.Save ? txtName.Text.Trim().Length > 0 : lstItems.SelectedIndex > -1);
        }

        #endregion Private Methods

        #region Form Resources

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Form Resources
    }
}
