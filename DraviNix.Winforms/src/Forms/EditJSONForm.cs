/*
 * Lets the user edit JSON text in a memo editor under a ribbon with most of its buttons hidden.
 * Callers pass the text in and read it back through JsonData. Save sets DialogResult to OK only
 * when Json.NET can parse the text; otherwise it shows a message and leaves the form open. Cancel
 * disposes the form.
 */
using System;
using Newtonsoft.Json;
using System.Windows.Forms;
using DraviNix.Winforms;
using DraviNix.Winforms.User_Controls;


namespace DraviNix.Winforms.Forms
{
    public class EditJSONForm : Form
    {
        private DraviNix.Winforms.User_Controls.MemoEdit memoEditJsonData;
        private DraviNix.Winforms.User_Controls.BaseRibbon baseRibbon1;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public EditJSONForm()
        {
            InitializeComponent();
            // These settings must follow InitializeComponent, because it sets the same ribbon
            // properties to visible and would otherwise override them.
            baseRibbon1.NavigationGroupVisible = false;
            baseRibbon1.ImportExportVisible = false;
            baseRibbon1.PrintPreviewVisible = false;

            baseRibbon1.NewButtonVisible = DevExpress.XtraBars.BarItemVisibility.Never;
            baseRibbon1.EditButtonVisible = DevExpress.XtraBars.BarItemVisibility.Never;
            baseRibbon1.DeleteButtonVisible = DevExpress.XtraBars.BarItemVisibility.Never;
            baseRibbon1.RefreshButtonVisible = DevExpress.XtraBars.BarItemVisibility.Never;

            baseRibbon1.Save += BaseRibbon1_Save;
            baseRibbon1.Cancel += BaseRibbon1_Cancel;

        }

        private void BaseRibbon1_Cancel()
        {
            this.Dispose();
        }

        private void BaseRibbon1_Save()
        {
            try
            {
                // Parsing is the validity check here: malformed text throws and reaches the catch,
                // so DialogResult stays unset.
                object jsonBlock = JsonConvert.DeserializeObject(memoEditJsonData.Text);
                this.DialogResult = DialogResult.OK;
            }
            catch
            {
                MessageBox.Show("De ingave bevat fouten.");
            }

        }

        /// <summary>
        /// Reads and writes the memo text directly. Set it before the form is shown so that the
        /// Shown handler can move the caret to the end of the loaded text.
        /// </summary>
        public string JsonData
        {
            set
            {
                memoEditJsonData.Text = value;
            }

            get
            {
                return memoEditJsonData.Text;
            }
        }

        private void EditJSONForm_Shown(object sender, EventArgs e)
        {
            // Places the caret after the last character with nothing selected, so typing continues
            // at the end of the loaded text.
            memoEditJsonData.SelectionStart = memoEditJsonData.Text.Length;
            memoEditJsonData.SelectionLength = 0;

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            this.memoEditJsonData = new DraviNix.Winforms.User_Controls.MemoEdit();
            this.baseRibbon1 = new DraviNix.Winforms.User_Controls.BaseRibbon();
            ((System.ComponentModel.ISupportInitialize)(this.memoEditJsonData.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // memoEditJsonData
            // 
            this.memoEditJsonData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.memoEditJsonData.Location = new System.Drawing.Point(0, 128);
            this.memoEditJsonData.Name = "memoEditJsonData";
            this.memoEditJsonData.Properties.AcceptsTab = true;
            this.memoEditJsonData.Size = new System.Drawing.Size(2050, 1197);
            this.memoEditJsonData.TabIndex = 0;
            // 
            // baseRibbon1
            // 
            this.baseRibbon1.AllowIncrementalSearch = false;
            this.baseRibbon1.CancelButtonVisible = DevExpress.XtraBars.BarItemVisibility.Always;
            this.baseRibbon1.CRUDGroupVisible = true;
            this.baseRibbon1.CurrentFormState = EntryFormController.FormStates.Viewing;
            this.baseRibbon1.DeleteButtonVisible = DevExpress.XtraBars.BarItemVisibility.Always;
            this.baseRibbon1.Dock = System.Windows.Forms.DockStyle.Top;
            this.baseRibbon1.EditButtonVisible = DevExpress.XtraBars.BarItemVisibility.Always;
            this.baseRibbon1.HelpUrl = null;
            this.baseRibbon1.ImportExportVisible = false;
            this.baseRibbon1.Location = new System.Drawing.Point(0, 0);
            this.baseRibbon1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.baseRibbon1.Name = "baseRibbon1";
            this.baseRibbon1.NavigationGroupVisible = true;
            this.baseRibbon1.NewButtonVisible = DevExpress.XtraBars.BarItemVisibility.Always;
            this.baseRibbon1.PreviewUserReportVisible = DevExpress.XtraBars.BarItemVisibility.Always;
            this.baseRibbon1.PrintPreviewVisible = true;
            this.baseRibbon1.RefreshButtonVisible = DevExpress.XtraBars.BarItemVisibility.Always;
            this.baseRibbon1.SaveButtonVisible = DevExpress.XtraBars.BarItemVisibility.Always;
            this.baseRibbon1.Size = new System.Drawing.Size(2050, 128);
            this.baseRibbon1.TabIndex = 2;
            this.baseRibbon1.ViewButtonsVisible = false;
            // 
            // EditJSONForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(2050, 1325);
            this.Controls.Add(this.memoEditJsonData);
            this.Controls.Add(this.baseRibbon1);
            this.Name = "EditJSONForm";
            this.Text = "EditJSONForm";
            this.Shown += new System.EventHandler(this.EditJSONForm_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.memoEditJsonData.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
