/*
 * Builds a simple message dialog at run time, with a title, a message label and a row of picture
 * buttons described by DialogButton objects. The parameterized constructor takes the form width
 * from the buttons unless a width is given. It then creates one PictureButton per descriptor,
 * wires its optional click handler, adds it to the stack panel, and finally sets the height.
 * InitializeComponent must run first, because the constructor writes into label1 and stackPanel1.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace DraviNix.Winforms.Forms
{
    public class DialogForm : Form
    {
        private Controls.Label label1;
        private DevExpress.Utils.Layout.StackPanel stackPanel1;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Gap in pixels before each button, which is also counted once per button in the computed
        /// form width.
        /// </summary>
        private const int horizontalSpace = 12;
        private const int bottomSpace = 50;

        /// <summary>
        /// Describes one button. ButtonId is copied into the created button's Tag, so a handler
        /// shared by several buttons can tell them apart through the sender.
        /// </summary>
        public class DialogButton
        {
            public DialogButton()
            {
            }

            public DialogButton(string Caption, Image ButtonImage = null, EventHandler EventHandler = null,
                string ButtonId = null, BorderStyle BorderStyle = BorderStyle.None, int Heigth = 90, int Width = 90)
            {
                this.Caption = Caption;
                this.ButtonImage = ButtonImage;
                ButtonClick = EventHandler;
                this.ButtonId = ButtonId;
                this.BorderStyle = BorderStyle;
                this.Width = Width;
                this.Height = Heigth;
            }

            public string ButtonId { get; set; }
            public string Caption { get; set; }
            public Image ButtonImage { get; set; }
            public EventHandler ButtonClick { get; set; }
            public BorderStyle BorderStyle { get; set; }
            public int Width { get; set; }
            public int Height { get; set; }

        }

        public DialogForm()
        {
            InitializeComponent();
        }

        public DialogForm(string Title, string Message, DialogButton[] DialogButtons,
            int? Width = null, int? Height = null)
        {
            InitializeComponent();
            this.Text = Title;
            this.label1.Text = Message;

             // For two buttons of the default 90 pixels the total is 180, so without an explicit
             // Width the form becomes 180 + 2 * 12 + 30 = 234 pixels wide. An empty array gives
             // 30, and a null array makes the LINQ call throw.
             int totalWidthDialogButtons = DialogButtons.Select(b => b.Width).Sum();

            this.Width = Width ?? totalWidthDialogButtons + DialogButtons.Count() * horizontalSpace + 30;

            MinimizeBox = false;
            MaximizeBox = false;

            int left = horizontalSpace;
            // Uses the form height as the designer left it, since Height is only replaced at the
            // end of the constructor.
            int top = this.Height - bottomSpace;
            label1.Height = top - 120;

            foreach (DialogButton b in DialogButtons)
            {
                PictureButton button = new PictureButton { Top = top, Left = left, ButtonImage = b.ButtonImage, Visible = true };
                button.BorderStyle = b.BorderStyle;
                button.Text = b.Caption;
                button.Tag = b.ButtonId;
                button.Width = b.Width;
                button.Height = b.Height;

                if (b.ButtonClick != null) button.Click += b.ButtonClick;
                
                stackPanel1.Controls.Add(button);
                // Each later button starts its width plus 12 pixels further right, giving 12 and
                // then 114 for two 90-pixel buttons.
                left += button.Width + horizontalSpace;
            }

            this.Height = Height ?? stackPanel1.Height;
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
            this.label1 = new DraviNix.Winforms.Controls.Label();
            this.stackPanel1 = new DevExpress.Utils.Layout.StackPanel();
            ((System.ComponentModel.ISupportInitialize)(this.stackPanel1)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.label1.Appearance.Options.UseFont = true;
            this.label1.Appearance.Options.UseTextOptions = true;
            this.label1.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.label1.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.label1.Location = new System.Drawing.Point(12, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(872, 96);
            this.label1.TabIndex = 0;
            this.label1.Text = "label1";
            // 
            // stackPanel1
            // 
            this.stackPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.stackPanel1.Location = new System.Drawing.Point(12, 48);
            this.stackPanel1.Name = "stackPanel1";
            this.stackPanel1.Size = new System.Drawing.Size(872, 318);
            this.stackPanel1.TabIndex = 1;
            // 
            // DialogForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(896, 378);
            this.Controls.Add(this.stackPanel1);
            this.Controls.Add(this.label1);
            this.Name = "DialogForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "DialogForm";
            ((System.ComponentModel.ISupportInitialize)(this.stackPanel1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
