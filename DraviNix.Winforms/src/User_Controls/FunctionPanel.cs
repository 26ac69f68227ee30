using DraviNix.GenericData;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DraviNix.Winforms.User_Controls
{
    /// <summary>
    /// The till's button grid. X, Y and the scales count grid cells of GridSize pixels with
    /// GridMargin pixels between them; a click on a button raises ButtonClick with the SalesAction
    /// and EntityID the button was added with.
    /// </summary>
    public class FunctionPanel : Panel
    {
        private bool _isHorizontalScrollVisible;
        private bool _isVerticalScrollVisible;

        public event ButtonClickDelegate ButtonClick;

        public int GridSize { get; set; }
        public int GridMargin { get; set; }

        /// <summary>
        /// The scale display added by AddScaleDisplay, null when the panel has none.
        /// </summary>
        public ScaleDisplay ScaleDisplay { get; private set; }

        public bool IsHorizontalScrollVisible
        {
            get { return _isHorizontalScrollVisible; }
            set
            {
                _isHorizontalScrollVisible = value;
                this.AutoScroll = _isHorizontalScrollVisible || _isVerticalScrollVisible;
            }
        }

        public bool IsVerticalScrollVisible
        {
            get { return _isVerticalScrollVisible; }
            set
            {
                _isVerticalScrollVisible = value;
                this.AutoScroll = _isHorizontalScrollVisible || _isVerticalScrollVisible;
            }
        }

        /// <summary>
        /// The number of whole grid cells that fit in the panel's width.
        /// </summary>
        public int NumberOfColumns
        {
            get
            {
                if (GridSize + GridMargin <= 0)
                    return 0;
                return (this.ClientSize.Width - GridMargin) / (GridSize + GridMargin);
            }
        }

        public PictureButton AddButton(int X, int Y, int HorizontalScale, int VerticalScale, string Text, SalesActions SalesAction, string EntityID, Color BackGroundColor, Color? ForegroundColor, Image Image)
        {
            var button = new PictureButton
            {
                Text = Text,
                ButtonImage = Image,
                BorderStyle = BorderStyle.FixedSingle,
                Tag = new ButtonParameters(SalesAction, EntityID)
            };

            // An empty colour keeps the default button colours.
            if (!BackGroundColor.IsEmpty)
                button.BackColor = BackGroundColor;
            if (ForegroundColor.HasValue)
                button.ForeColor = ForegroundColor.Value;

            button.Click += Button_Click;
            this.PlaceInGrid(button, X, Y, HorizontalScale, VerticalScale);
            return button;
        }

        /// <summary>
        /// A product button: its click reports SalesActions.Product with the product code.
        /// </summary>
        public PictureButton AddItem(string ProductCode, string Description, int X, int Y, int HorizontalScale, int VerticalScale, Color? BackColor)
        {
            return this.AddButton(X, Y, HorizontalScale, VerticalScale, Description, SalesActions.Product, ProductCode, BackColor ?? Color.Empty, null, null);
        }

        public ScaleDisplay AddScaleDisplay(int X, int Y, int HorizontalScale, int VerticalScale, Color? BackColor)
        {
            var scaleDisplay = new ScaleDisplay();
            if (BackColor.HasValue)
                scaleDisplay.BackColor = BackColor.Value;

            this.PlaceInGrid(scaleDisplay, X, Y, HorizontalScale, VerticalScale);
            this.ScaleDisplay = scaleDisplay;
            return scaleDisplay;
        }

        /// <summary>
        /// Removes and disposes every button and the scale display.
        /// </summary>
        public void Clear()
        {
            var controls = this.Controls.Cast<Control>().ToList();
            this.Controls.Clear();
            foreach (var c in controls)
            {
                c.Dispose();
            }
            this.ScaleDisplay = null;
        }

        private void PlaceInGrid(Control c, int X, int Y, int HorizontalScale, int VerticalScale)
        {
            c.Left = GridMargin + X * (GridSize + GridMargin) + this.AutoScrollPosition.X;
            c.Top = GridMargin + Y * (GridSize + GridMargin) + this.AutoScrollPosition.Y;
            c.Width = HorizontalScale * GridSize + (HorizontalScale - 1) * GridMargin;
            c.Height = VerticalScale * GridSize + (VerticalScale - 1) * GridMargin;
            this.Controls.Add(c);
        }

        private void Button_Click(object sender, System.EventArgs e)
        {
            ButtonClick?.Invoke((ButtonParameters)((Control)sender).Tag);
        }
    }
}
