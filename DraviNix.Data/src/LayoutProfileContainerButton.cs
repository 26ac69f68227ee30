/*
 * Stores one button placed in a layout profile container: its position, scale, colours, image,
 * description, type, entity reference and enabled states, plus a RowVersion byte array. The
 * colours are kept as strings of at most 15 characters, and BackColor and ForeColor convert them
 * to and from System.Drawing.Color.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing;
using DraviNix.GenericData;

namespace DraviNix.Data
{
    public class LayoutProfileContainerButton : BaseEntity, ISyncable, ILayoutProfileContainerButton
    {
        /// <summary>
        /// The database does not generate key values, so each new row needs its id assigned before
        /// it is saved.
        /// </summary>
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.None)]
        public int LayoutProfileContainerButtonID { get; set; }

        public int LayoutProfileContainerID { get; set; }
        public virtual LayoutProfileContainer LayoutProfileContainer { get; set; }

        public int XPosition { get; set; }
        public int YPosition { get; set; }
        public int HorizontalScale { get; set; }
        public int VerticalScale { get; set; }
        public int LayoutProfileContainerButtonSource { get; set; }

        [MaxLength(15)]
        public string BackGroundColor { get; set; }

        /// <summary>
        /// The setter stores Color.Name, and null clears the column. The getter rebuilds the colour
        /// with Color.FromName and returns a default, empty Color instead of null when no name is
        /// stored.
        /// </summary>
        public Color? BackColor
        {
            get { return (this.BackGroundColor == null) ? new Color() : Color.FromName(this.BackGroundColor); }
            set { this.BackGroundColor = value.HasValue ? value.Value.Name : null; }
        }
        [MaxLength(15)]
        public string TextColor { get; set; }

        public Color? ForeColor
        {
            get { return (this.TextColor == null) ? new Color() : Color.FromName(this.TextColor); }
            set { this.TextColor = value.HasValue ? value.Value.Name : null; }
        }
        public int ImageSource { get; set; }
        public Byte[] Image { get; set; }
        [MaxLength(100)]
        public string ImageUri { get; set; }

        [MaxLength(50)]
        public string Description { get; set; }
        public int? ButtonType { get; set; }
        public string EntityID { get; set; }
        public int EnabledStates { get; set; }

        [MaxLength(8)]
        public Byte[] RowVersion { get; set; }

        /// <summary>
        /// For example, Description Soup, container 4 and button 12 give Soup #4/12.
        /// </summary>
        public override string ToString()
        {
            return $"{this.Description} #{this.LayoutProfileContainerID}/{this.LayoutProfileContainerButtonID}";
        }
    }
}
