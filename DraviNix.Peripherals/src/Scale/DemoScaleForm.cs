/*
 * Builds a small tool window with one text box in which a weight is typed. GetWeight reads that
 * box on each call, so the value follows whatever is typed there at that moment.
 */
using System.Globalization;
using System.Windows.Forms;

namespace DraviNix.Peripherals.Scale
{
    /// <summary>
    /// Window of the demo scale: the weight typed in is what GetWeight returns.
    /// </summary>
    public class DemoScaleForm : Form
    {
        private Label labelWeight;
        private TextBox textBoxWeight;

        public DemoScaleForm()
        {
            this.labelWeight = new Label { Text = "Gewicht (Kg):", Left = 12, Top = 15, AutoSize = true };
            this.textBoxWeight = new TextBox { Name = "textBoxWeight", Left = 100, Top = 12, Width = 100 };
            this.Text = "Demo weegschaal";
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.ClientSize = new System.Drawing.Size(215, 45);
            // Kept above the other windows and out of the taskbar, so it stays reachable while the
            // till is used.
            this.TopMost = true;
            this.ShowInTaskbar = false;
            this.Controls.Add(this.labelWeight);
            this.Controls.Add(this.textBoxWeight);
        }

        /// <summary>
        /// The comma is turned into a dot and the text is parsed with the invariant culture, so
        /// "1,25" and "1.25" both give 1.25. Empty text or text that is not a number gives null.
        /// </summary>
        public decimal? GetWeight()
        {
            decimal weight;
            if (decimal.TryParse(this.textBoxWeight.Text.Trim().Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out weight))
                return weight;
            return null;
        }
    }
}
