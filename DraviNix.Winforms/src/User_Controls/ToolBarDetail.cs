/*
 * A two-button toolbar that adds or deletes detail rows. A click first asks the matching
 * before-event, Creating or Deleting. It raises Create or Delete only when no handler is attached
 * or the handler returns true. The owner calls ChangeState so the buttons match its editing mode
 * and row count.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DraviNix.Winforms.UserControls
{
    /// <summary>
    /// Toolbar of a detail grid: adds and deletes detail rows. Creating and Deleting can veto the
    /// action before Create or Delete is raised.
    /// </summary>
    public class ToolBarDetail : UserControl
    {
        private ToolStrip toolStrip1;
        private ToolStripButton toolStripButtonNew;
        private ToolStripButton toolStripButtonDelete;

        private System.ComponentModel.IContainer components = null;

        public event BeforeActionDelegate Creating;
        public event ActionEvent Create;
        public event BeforeActionDelegate Deleting;
        public event ActionEvent Delete;

        public ToolBarDetail()
        {
            InitializeComponent();
            // Both buttons start disabled until the owner reports that editing has begun.
            ChangeState(false, false);
        }

        /// <summary>
        /// New is only possible while editing, Delete only while editing with at least one row.
        /// </summary>
        public void ChangeState(bool isEditing, bool hasRows)
        {
            toolStripButtonNew.Enabled = isEditing;
            toolStripButtonDelete.Enabled = isEditing && hasRows;
        }

        private void toolStripButtonNew_Click(object sender, EventArgs e)
        {
            // With several handlers attached, only the last handler's return value decides whether
            // Create is raised.
            if (Creating == null || Creating())
                Create?.Invoke();
        }

        private void toolStripButtonDelete_Click(object sender, EventArgs e)
        {
            if (Deleting == null || Deleting())
                Delete?.Invoke();
        }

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
            this.toolStrip1 = new ToolStrip();
            this.toolStripButtonNew = new ToolStripButton();
            this.toolStripButtonDelete = new ToolStripButton();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Dock = DockStyle.Fill;
            this.toolStrip1.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new ToolStripItem[] {
                this.toolStripButtonNew,
                this.toolStripButtonDelete});
            this.toolStrip1.Name = "toolStrip1";
            // 
            // toolStripButtonNew
            // 
            this.toolStripButtonNew.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripButtonNew.Name = "toolStripButtonNew";
            this.toolStripButtonNew.Text = "Nieuwe lijn";
            this.toolStripButtonNew.Click += new EventHandler(this.toolStripButtonNew_Click);
            // 
            // toolStripButtonDelete
            // 
            this.toolStripButtonDelete.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripButtonDelete.Name = "toolStripButtonDelete";
            this.toolStripButtonDelete.Text = "Verwijder lijn";
            this.toolStripButtonDelete.Click += new EventHandler(this.toolStripButtonDelete_Click);
            // 
            // ToolBarDetail
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.toolStrip1);
            this.Name = "ToolBarDetail";
            this.Size = new Size(300, 25);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
