/*
 * Describes one button placed on a layout grid, with its position, scale, colours, image,
 * description and the entity it refers to.
 */
using System.Drawing;

namespace DraviNix.GenericData
{
    public interface ILayoutProfileContainerButton
    {
        int DeleteCOID { get; set; }
        int LayoutProfileContainerButtonSource { get; set; }
        string ImageUri { get; set; }
        string EntityID { get; set; }
        int? ButtonType { get; set; }
        string BackGroundColor { get; set; }
        string TextColor { get; set; }
        int ImageSource { get; set; }
        int XPosition { get; set; }
        int YPosition { get; set; }
        int HorizontalScale { get; set; }
        int VerticalScale { get; set; }
        string Description { get; set; }

        /// <summary>
        /// The colours appear both as strings and as nullable System.Drawing.Color values, and this
        /// interface does not link them, so any conversion between the two belongs to implementing
        /// classes.
        /// </summary>
        Color? BackColor { get; set; }
        Color? ForeColor { get; set; }
    }
}
