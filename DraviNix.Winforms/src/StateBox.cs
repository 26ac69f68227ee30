/*
 * A user control that fills itself with a single bold, centred label. Reading or setting the
 * control's Text goes straight to that label, so callers change the shown status through Text. The
 * designer method builds the label, docks it to fill the control and gives it the initial text
 * "Status".
 */
using DraviNix.Winforms.Controls;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DraviNix.Winforms
{
    public class StateBox : UserControl
    {
        private DraviNix.Winforms.Controls.Label labelState;
        private IContainer components = null;

        public StateBox()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Text is kept on the label instead of the control itself, so it reads back "Status" until
        /// something sets it.
        /// </summary>
        public override string Text { get => ((Control)this.labelState).Text; set => ((Control)this.labelState).Text = value; }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelState = new DraviNix.Winforms.Controls.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.labelState.Appearance.Font = new Font("Tahoma", 16F, FontStyle.Bold);
            this.labelState.Appearance.Options.UseFont = true;
            this.labelState.Appearance.Options.UseTextOptions = true;
            this.labelState.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.labelState.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.labelState.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelState.Dock = DockStyle.Fill;
            this.labelState.Location = new Point(0, 0);
            this.labelState.Name = "label1";
            this.labelState.Size = new Size(150, 150);
            this.labelState.TabIndex = 0;
            this.labelState.Text = "Status";
            // 
            // StateBox
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.labelState);
            this.Name = "StateBox";
            this.ResumeLayout(false);

        }
        #endregion

    }
}
