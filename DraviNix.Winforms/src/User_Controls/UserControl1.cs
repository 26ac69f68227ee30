/*
 * An empty user control whose constructor creates a component container. Disposing the control
 * disposes that container.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DraviNix.Winforms.User_Controls
{
    public class UserControl1 : UserControl
    {
        private IContainer components = null;

        public UserControl1()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
