/*
 * Picks a scale driver from the configured brand when the control loads and connects to it. Once
 * Start is called, a 250 ms timer polls the scale and pushes each changed reading into Weight.
 * Every setter of Weight, Tare, PricePerUnit and Unit runs recalculate, which derives NetWeight,
 * FactorWeightToQuantity and Amount, refreshes the large labels and raises WeightChanged. Load
 * must run before Start, because Start only enables polling for a connected scale. Resize scales
 * every child proportionally from the copies the constructor stores in Tag.
 */
using DevExpress.Utils;
using DraviNix.BL;
using DraviNix.GenericData;
using DraviNix.Peripherals.Scale;
using DraviNix.Winforms.Controls;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace DraviNix.Winforms.User_Controls
{
    /// <summary>
    /// Shows gross, tare and price in the status strip and net weight and amount in large labels,
    /// polling the scale on a timer.
    /// </summary>
    public class ScaleDisplay : UserControl
    {
        /// <summary>
        /// Null until Load, and stays null for an unrecognised brand; every use except the timer
        /// tick guards with a null-conditional.
        /// </summary>
        private AbstractScale abstractScale;
        /// <summary>
        /// "N3" and "N2" are standard numeric formats: three and two decimals with group
        /// separators, following the current culture.
        /// </summary>
        private const string weightMask = "N3";
        private const string priceMask = "N2";

        /// <summary>
        /// Each backing field is written only through its property setter, so the shown text and
        /// the derived values in recalculate stay in step.
        /// </summary>
        private decimal _weight;
        private decimal _tare;
        private decimal _pricePerUnit;
        private Units _unit;
        /// <summary>
        /// Empty until the end of the constructor; Resize uses that emptiness as its "not ready"
        /// guard.
        /// </summary>
        private Size initialSize;

        private DraviNix.Winforms.Controls.Label labelNet;
        private System.Windows.Forms.Timer timerScale;
        private DraviNix.Winforms.Controls.Label labelAmount;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel toolStripStatusGrossValue;
        private ToolStripStatusLabel toolStripStatusTareValue;
        private ToolStripStatusLabel toolStripStatusPriceValue;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private ToolStripStatusLabel toolStripStatusLabelGross;
        private ToolStripStatusLabel toolStripStatusLabelTare;
        private ToolStripStatusLabel toolStripStatusLabelPrice;

        private IContainer components = null;

        /// <summary>
        /// Only the timer tick sets this, so callers read the gross weight but cannot inject one.
        /// </summary>
        public decimal Weight
        {
            get { return _weight; }
            private set
            {
                _weight = value;
                // DisplayFactor only scales the shown text; Weight, Tare and NetWeight keep the
                // raw scale values.
                toolStripStatusGrossValue.Text = (_weight * DisplayFactor).ToString(weightMask) + " Kg";
                recalculate();
            }
        }

        /// <summary>
        /// Tare is never read from the scale; the caller supplies it, and it is subtracted from
        /// gross in recalculate.
        /// </summary>
        public decimal Tare
        {
            get { return _tare; }
            set
            {
                _tare = value;
                toolStripStatusTareValue.Text = (_tare * DisplayFactor).ToString(weightMask) + " Kg";
                recalculate();
            }
        }

        public decimal NetWeight { get; private set; }
        /// <summary>
        /// Zero until Load sets it to 1, so any weight text shown before Load reads 0.000.
        /// </summary>
        public decimal DisplayFactor { get; set; }

        /// <summary>
        /// The price text is not multiplied by DisplayFactor, unlike the weight texts.
        /// </summary>
        public decimal PricePerUnit
        {
            get { return _pricePerUnit; }
            set
            {
                _pricePerUnit = value;
                toolStripStatusPriceValue.Text = _pricePerUnit.ToString(priceMask) + " €";
                recalculate();
            }
        }

        public decimal Amount { get; private set; }

        /// <summary>
        /// Changing the unit alters no status text; it only changes the factor that recalculate
        /// multiplies into Amount.
        /// </summary>
        public Units Unit
        {
            get { return _unit; }
            set
            {
                _unit = value;
                recalculate();
            }
        }

        /// <summary>
        /// recalculate overwrites this on every run, so a value set from inside the assembly lasts
        /// only until the next weight, tare, price or unit change.
        /// </summary>
        public decimal FactorWeightToQuantity { get; internal set; }

        public event Action WeightChanged;

        public ScaleDisplay()
        {
            InitializeComponent();

            // Each child's Tag holds a plain Control copying its design-time bounds and font, so
            // Resize can always scale from the original layout instead of compounding rounding.
            foreach (Control c in this.Controls)
            {
                Control c1 = new Control();
                c1.Location = c.Location;
                c1.Size = c.Size;
                c1.Font = c.Font;
                c.Tag = c1;
            }

            // Status strip items keep only size and font, not location, because Resize sets just
            // their width and the strip places them itself.
            foreach (ToolStripItem t in statusStrip1.Items)
            {
                Control c1 = new Control();
                c1.Size = t.Size;
                c1.Font = t.Font;
                t.Tag = c1;
            }

            // Taken after InitializeComponent, so the ratios in Resize are relative to the
            // designer size of 258 by 164.
            initialSize = this.Size;
        }

        private void ScaleDisplay_Load(object sender, EventArgs e)
        {
            // Any brand other than these two leaves abstractScale null; Connect, Start and Stop
            // then do nothing.
            switch (ParameterBL.ScaleBrand.ToUpper())
            {
                // ToUpper makes the brand match case-insensitive, so "bizerba" or "Demo" also
                // select a driver.
                case "BIZERBA":
                    abstractScale = new ScaleBizerba { ComPort = ParameterBL.ScaleSerialPort };
                    break;
                case "DEMO":
                    abstractScale = new ScaleDemo();
                    break;
            }

            abstractScale?.Connect();
            DisplayFactor = 1;

            // The scale connection ends when the control is disposed, not when it is hidden.
            Disposed += ScaleDisplay_Disposed;
        }

        /// <summary>
        /// Attached in Load, so a control that never loaded never disconnects here, having never
        /// connected either.
        /// </summary>
        private void ScaleDisplay_Disposed(object sender, EventArgs e)
        {
            abstractScale?.DisConnect();
        }

        /// <summary>
        /// The timer only starts once the scale reports connected; otherwise the call has no
        /// effect.
        /// </summary>
        public void Start()
        {
            if (abstractScale?.IsConnected ?? false)
                timerScale.Enabled = true;
        }

        public void Stop()
        {
            // Uses the same connected check as Start.
            if (abstractScale?.IsConnected ?? false)
                timerScale.Enabled = false;
        }

        /// <summary>
        /// abstractScale is non-null whenever this runs, because the timer is enabled only in
        /// Start, and Start requires a connected scale.
        /// </summary>
        private void timerScale_Tick(object sender, EventArgs e)
        {
            // Runs every 250 ms on the UI thread, so a slow scale read blocks the form for that
            // long.
            var w = abstractScale.GetWeigth();
            toolStripStatusGrossValue.Visible = true;
            if (w == ScaleStates.NoError)
            {
                toolStripStatusLabelGross.Text = "B:";
                // The weight is assigned only when it differs, so recalculate and WeightChanged do
                // not fire on every tick for a steady reading.
                if (Weight != abstractScale.Weight)
                {
                    if (abstractScale.Weight != null)
                    {
                        toolStripStatusGrossValue.Visible = true;
                        Weight = (decimal)abstractScale.Weight;
                        recalculate();
                    }
                    else
                    {
                        // A null weight with a NoError state replaces the "B:" caption with this
                        // message and hides the value.
                        toolStripStatusLabelGross.Text = "No or invalid weight";
                        toolStripStatusGrossValue.Visible = false;
                    }
                }
            }
            else
            {
                // The state's enum name becomes the caption, so the operator sees the scale state
                // instead of a weight.
                toolStripStatusLabelGross.Text = w.ToString();
                toolStripStatusGrossValue.Visible = false;
            }

            // All other readouts follow the gross value, hiding together whenever the scale has no
            // usable weight.
            toolStripStatusLabelTare.Visible = toolStripStatusGrossValue.Visible;
            toolStripStatusLabelPrice.Visible = toolStripStatusGrossValue.Visible;
            toolStripStatusTareValue.Visible = toolStripStatusGrossValue.Visible;
            toolStripStatusPriceValue.Visible = toolStripStatusGrossValue.Visible;
            labelNet.Visible = toolStripStatusGrossValue.Visible;
            labelAmount.Visible = toolStripStatusGrossValue.Visible;
        }

        private void recalculate()
        {
            // Net can be negative when tare exceeds gross; Amount then comes out negative too.
            NetWeight = _weight - _tare;
            // Net is shown with DisplayFactor applied, while NetWeight itself keeps the raw
            // difference.
            labelNet.Text = (NetWeight * DisplayFactor).ToString(weightMask);

            FactorWeightToQuantity = 1M;
            // Example: net 0.250 at price 12.00 with Units.HectoGram gives 0.250 * 12.00 * 10 = 30.00.
            switch (_unit)
            {
                // Example: with Units.Gram, net 0.250 at price 0.02 gives 0.250 * 0.02 * 1000 =
                // 5.00.
                case Units.Gram:
                    FactorWeightToQuantity = 1000;
                    break;
                case Units.DeciGram:
                    FactorWeightToQuantity = 100;
                    break;
                case Units.HectoGram:
                    FactorWeightToQuantity = 10;
                    break;
                case Units.KiloGram:
                default:
                    FactorWeightToQuantity = 1;
                    break;
            }

            // Uses the PricePerUnit property, which returns the same _pricePerUnit that the setter
            // stores.
            Amount = NetWeight * PricePerUnit * FactorWeightToQuantity;
            labelAmount.Text = Amount.ToString(priceMask);
            // Raised after every recalculation, including tare, price or unit changes, not only
            // new scale readings.
            WeightChanged?.Invoke();
        }

        private void ScaleDisplay_VisibleChanged(object sender, EventArgs e)
        {
            Debug.WriteLine("Scale visibility");
        }
        private void ScaleDisplay_Resize(object sender, EventArgs e)
        {
            // InitializeComponent already resizes before the constructor has stored the initial
            // layout; nothing to scale from yet.
            if (initialSize.IsEmpty)
                return;

            // Every child present at construction has a Tag copy; a control added later without
            // one would make csource null here.
            foreach (Control c in this.Controls)
            {
                Control csource = c.Tag as Control;
                // Example: at width 516, a control at left 15 becomes 15 * 516 / 258 = 30.
                c.Left = (csource.Left * Width) / initialSize.Width;
                c.Width = (csource.Width * Width) / initialSize.Width;
                // Integer division truncates; for example, at height 328, labelAmount's top of 77
                // becomes 77 * 328 / 164 = 154.
                c.Top = (csource.Top * Height) / initialSize.Height;
                c.Height = (csource.Height * Height) / initialSize.Height;
                // The font follows width only, so a tall narrow control keeps a small font.
                c.Font = new Font(c.Font.Name, csource.Font.Size * Width / initialSize.Width);
            }

            foreach (ToolStripItem t in statusStrip1.Items)
            {
                // Example: at width 516, a 60-wide value item becomes 60 * 516 / 258 = 120.
                t.Width = ((Control)t.Tag).Width * Width / initialSize.Width;
            }
        }

        /// <summary>
        /// components owns timerScale, so disposing the control also disposes the polling timer.
        /// </summary>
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
            this.components = new Container();
            this.timerScale = new System.Windows.Forms.Timer(this.components);
            this.statusStrip1 = new StatusStrip();
            this.toolStripStatusLabelGross = new ToolStripStatusLabel();
            this.toolStripStatusGrossValue = new ToolStripStatusLabel();
            this.toolStripStatusLabelTare = new ToolStripStatusLabel();
            this.toolStripStatusTareValue = new ToolStripStatusLabel();
            this.toolStripStatusLabelPrice = new ToolStripStatusLabel();
            this.toolStripStatusPriceValue = new ToolStripStatusLabel();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.labelAmount = new DraviNix.Winforms.Controls.Label();
            this.labelNet = new DraviNix.Winforms.Controls.Label();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // timerScale
            // 
            this.timerScale.Interval = 250;
            this.timerScale.Tick += new EventHandler(this.timerScale_Tick);
            // 
            // statusStrip1
            // 
            this.statusStrip1.BackColor = Color.Azure;
            this.statusStrip1.Items.AddRange(new ToolStripItem[] {
                this.toolStripStatusLabelGross,
                this.toolStripStatusGrossValue,
                this.toolStripStatusLabelTare,
                this.toolStripStatusTareValue,
                this.toolStripStatusLabelPrice,
                this.toolStripStatusPriceValue});
            this.statusStrip1.Location = new Point(0, 142);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new Size(258, 22);
            this.statusStrip1.TabIndex = 9;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabelGross
            // 
            this.toolStripStatusLabelGross.Name = "toolStripStatusLabelGross";
            this.toolStripStatusLabelGross.Size = new Size(20, 17);
            this.toolStripStatusLabelGross.Text = "B: ";
            // 
            // toolStripStatusGrossValue
            // 
            this.toolStripStatusGrossValue.AutoSize = false;
            this.toolStripStatusGrossValue.Name = "toolStripStatusGrossValue";
            this.toolStripStatusGrossValue.Size = new Size(60, 17);
            this.toolStripStatusGrossValue.Text = "...";
            this.toolStripStatusGrossValue.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // toolStripStatusLabelTare
            // 
            this.toolStripStatusLabelTare.Name = "toolStripStatusLabelTare";
            this.toolStripStatusLabelTare.Size = new Size(20, 17);
            this.toolStripStatusLabelTare.Text = "T: ";
            // 
            // toolStripStatusTareValue
            // 
            this.toolStripStatusTareValue.AutoSize = false;
            this.toolStripStatusTareValue.Name = "toolStripStatusTareValue";
            this.toolStripStatusTareValue.Size = new Size(60, 17);
            this.toolStripStatusTareValue.Text = "...";
            this.toolStripStatusTareValue.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // toolStripStatusLabelPrice
            // 
            this.toolStripStatusLabelPrice.Name = "toolStripStatusLabelPrice";
            this.toolStripStatusLabelPrice.Size = new Size(24, 17);
            this.toolStripStatusLabelPrice.Text = "Pr: ";
            // 
            // toolStripStatusPriceValue
            // 
            this.toolStripStatusPriceValue.AutoSize = false;
            this.toolStripStatusPriceValue.Name = "toolStripStatusPriceValue";
            this.toolStripStatusPriceValue.Size = new Size(60, 17);
            this.toolStripStatusPriceValue.Text = "...";
            this.toolStripStatusPriceValue.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new Font("Tahoma", 24F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new Point(181, 14);
            this.label1.Name = "label1";
            this.label1.Size = new Size(59, 39);
            this.label1.TabIndex = 10;
            this.label1.Text = "Kg";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new Font("Tahoma", 24F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new Point(181, 77);
            this.label2.Name = "label2";
            this.label2.Size = new Size(37, 39);
            this.label2.TabIndex = 11;
            this.label2.Text = "€";
            // 
            // labelAmount
            // 
            this.labelAmount.Appearance.Font = new Font("Tahoma", 24F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.labelAmount.Appearance.Options.UseFont = true;
            this.labelAmount.Appearance.Options.UseTextOptions = true;
            this.labelAmount.Appearance.TextOptions.HAlignment = HorzAlignment.Far;
            this.labelAmount.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelAmount.Location = new Point(15, 77);
            this.labelAmount.Name = "labelAmount";
            this.labelAmount.Size = new Size(148, 44);
            this.labelAmount.TabIndex = 7;
            this.labelAmount.Text = "...";
            // 
            // labelNet
            // 
            this.labelNet.Appearance.Font = new Font("Tahoma", 24F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.labelNet.Appearance.Options.UseFont = true;
            this.labelNet.Appearance.Options.UseTextOptions = true;
            this.labelNet.Appearance.TextOptions.HAlignment = HorzAlignment.Far;
            this.labelNet.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.labelNet.Location = new Point(15, 14);
            this.labelNet.Name = "labelNet";
            this.labelNet.Size = new Size(148, 39);
            this.labelNet.TabIndex = 5;
            this.labelNet.Text = "...";
            // 
            // ScaleDisplay
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = Color.LightSkyBlue;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.labelAmount);
            this.Controls.Add(this.labelNet);
            this.Name = "ScaleDisplay";
            this.Size = new Size(258, 164);
            this.Load += new EventHandler(this.ScaleDisplay_Load);
            this.VisibleChanged += new EventHandler(this.ScaleDisplay_VisibleChanged);
            this.Resize += new EventHandler(this.ScaleDisplay_Resize);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
