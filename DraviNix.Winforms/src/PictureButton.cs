using System.Drawing;
using System.Windows.Forms;

namespace DraviNix.Winforms
{
    /// <summary>
    /// A button showing its picture above its caption, as used by DialogForm and the till's
    /// FunctionPanel.
    /// </summary>
    public class PictureButton : System.Windows.Forms.Button
    {
        private BorderStyle _borderStyle;

        public PictureButton()
        {
            this.TextImageRelation = TextImageRelation.ImageAboveText;
            this.ImageAlign = ContentAlignment.MiddleCenter;
            this.BorderStyle = BorderStyle.None;
        }

        public Image ButtonImage
        {
            get { return this.Image; }
            set { this.Image = value; }
        }

        /// <summary>
        /// None draws a flat button without border, FixedSingle a flat button with a thin border and
        /// Fixed3D the standard raised button.
        /// </summary>
        public BorderStyle BorderStyle
        {
            get { return _borderStyle; }
            set
            {
                _borderStyle = value;
                this.FlatStyle = value == BorderStyle.Fixed3D ? FlatStyle.Standard : FlatStyle.Flat;
                this.FlatAppearance.BorderSize = value == BorderStyle.None ? 0 : 1;
            }
        }
    }
}
