/*
 * A base form that shows or closes a wait splash screen when told it is busy, and turns fast
 * keystroke bursts into barcodes. With KeyPreview on, every key press reaches the form first.
 * While a handler is attached to BarcodeScanned, characters are buffered with the time of the
 * first one. Enter then raises the event with the buffer.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraSplashScreen;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace DraviNix.Winforms.Forms
{
    public class BaseForm : XtraForm
    {
        public delegate void BarcodeScannedDelegate(string Barcode);

        public event BarcodeScannedDelegate BarcodeScanned;

        /// <summary>
        /// Null whenever no sequence is being collected; set only by the first buffered key.
        /// </summary>
        DateTime? dateTimeOfFirstKey = null;
        StringBuilder stringEntered = null;
        /// <summary>
        /// Once set, key presses are ignored until the next Enter clears it.
        /// </summary>
        bool typingDetected = false;

        private IContainer components = null;

        public BaseForm()
        {
            InitializeComponent();
        }

        public void OnBusyChanged(bool IsBusy)
        {
            if (IsBusy)
            {
                // Shows WaitForm with no parent form; each busy call needs a matching not-busy
                // call to close it.
                SplashScreenManager.ShowForm(null, typeof(DraviNix.Winforms.WaitForm), false, true, false);
            }
            else
                SplashScreenManager.CloseForm(false);
        }

        private void BaseForm_KeyUp(object sender, KeyEventArgs e)
        {

        }

        private void BaseForm_KeyPress(object sender, KeyPressEventArgs e)
        {
            // With no subscriber nothing is buffered, so keys typed before a handler is attached
            // never reach it.
            if (BarcodeScanned != null)
            {
                // Any sequence running more than 100 ms from its first key is treated as typing
                // and dropped up to the next Enter, since a scanner sends a whole code faster than that.
                if (dateTimeOfFirstKey.HasValue && DateTime.Now.Subtract(dateTimeOfFirstKey.Value) > new TimeSpan(0, 0, 0, 0, 100))
                {
                    stringEntered = null;
                    dateTimeOfFirstKey = null;
                    typingDetected = true;
                }

                // Scanner keys at 0, 30 and 60 ms, then Enter, raise the event with the buffered
                // text. A second key at 150 ms clears the buffer instead, so that Enter raises
                // nothing.
                if (e.KeyChar == '\r')
                {
                    if (stringEntered != null)
                    {
                        BarcodeScanned.Invoke(stringEntered.ToString());
                    }

                    stringEntered = null;
                    dateTimeOfFirstKey = null;
                    typingDetected = false;
                }
                else if (!typingDetected)
                {
                    if (stringEntered == null)
                    {
                        stringEntered = new StringBuilder();
                        dateTimeOfFirstKey = DateTime.Now;
                    }
                    stringEntered.Append(Convert.ToChar(e.KeyChar));
                    Console.WriteLine(e.KeyChar);
                }
            }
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
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1014, 754);
            this.KeyPreview = true;
            this.Name = "BaseForm";
            this.Text = "BaseForm";
            this.KeyPress += new KeyPressEventHandler(this.BaseForm_KeyPress);
            this.ResumeLayout(false);
        }
    }
}
