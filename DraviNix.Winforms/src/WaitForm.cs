/*
 * A small, fixed, top-most wait dialog with no control box or taskbar entry, showing a bold
 * caption over a marquee progress bar.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DraviNix.Winforms
{
    /// <summary>
    /// Splash shown by BaseForm.OnBusyChanged while a form is busy; the splash screen manager
    /// creates it through the parameterless constructor.
    /// </summary>
    public class WaitForm : DevExpress.XtraWaitForm.WaitForm
    {
        private System.Windows.Forms.Label labelCaption;
        private ProgressBar progressBar1;

        private System.ComponentModel.IContainer components = null;

        public WaitForm()
        {
            InitializeComponent();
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
            this.labelCaption = new System.Windows.Forms.Label();
            this.progressBar1 = new ProgressBar();
            this.SuspendLayout();
            // 
            // labelCaption
            // 
            this.labelCaption.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            this.labelCaption.Location = new Point(12, 12);
            this.labelCaption.Name = "labelCaption";
            this.labelCaption.Size = new Size(236, 24);
            this.labelCaption.TabIndex = 0;
            this.labelCaption.Text = "Even geduld aub...";
            this.labelCaption.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new Point(12, 44);
            this.progressBar1.MarqueeAnimationSpeed = 30;
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new Size(236, 18);
            this.progressBar1.Style = ProgressBarStyle.Marquee;
            this.progressBar1.TabIndex = 1;
            // 
            // WaitForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(260, 76);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.labelCaption);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.ControlBox = false;
            this.Name = "WaitForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "";
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}
