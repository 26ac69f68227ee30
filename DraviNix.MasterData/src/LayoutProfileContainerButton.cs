/*
 * Stores one button of a layout profile container as a database entity: its position, size,
 * colours, image, type and enabled states, plus a row version. The colour strings are what is
 * saved; BackColor and ForeColor are unsaved Color views that parse those strings on read and
 * write them back on set. OverlapsWith compares this button's rectangle with another's, and the
 * result can be kept in the unsaved OverlapsWithOtherButton flag.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Drawing;
using DraviNix.GenericData;
using static DraviNix.MasterData.Tools;
using Newtonsoft.Json;

namespace DraviNix.MasterData
{
	/// <summary>
	/// This class holds the information for a button placed in a layout profile container as an entity in the database.
	/// </summary>
	public class LayoutProfileContainerButton : BaseEntity, ISyncable, ILayoutProfileContainerButton
	{
		public int LayoutProfileContainerButtonID { get; set; }
		public int LayoutProfileContainerID { get; set; }
		[JsonIgnore]
		public virtual LayoutProfileContainer LayoutProfileContainer { get; set; }

		public int XPosition { get; set; }
		public int YPosition { get; set; }
		public int HorizontalScale { get; set; }
		public int VerticalScale { get; set; }
		public int LayoutProfileContainerButtonSource { get; set; }

		[MaxLength(15)]
		public string BackGroundColor { get; set; }
		[JsonIgnore]
		public Color? BackColor
		{
			get
			{
				// A null string gives an empty Color, not null, despite the nullable type. A known
				// colour name such as "Red" maps through KnownColor; anything else gets "#"
				// prepended for FromHtml, so "FF0000" becomes "#FF0000". An all-digit value such
				// as "123456" is taken by Enum.TryParse as an enum number and never reaches
				// FromHtml.
				Color color = new Color();
				if (BackGroundColor != null)
				{
					KnownColor colorType;
					if (Enum.TryParse(BackGroundColor, out colorType))
						color = Color.FromKnownColor(colorType);
					else
						color = ColorTranslator.FromHtml("#" + BackGroundColor);
				}
				return color;
			}
			set
			{
				// Null clears the string. Otherwise Color.Name is stored: the name for a known
				// colour, and the hex ARGB digits for other colours.
				BackGroundColor = (value == null) ? null : value.Value.Name;
			}
		}

		[MaxLength(15)]
		public string TextColor { get; set; }
		[JsonIgnore]
		public Color? ForeColor
		{
			get
			{
				Color color = new Color();
				if (TextColor != null)
				{
					KnownColor colorType;
					if (Enum.TryParse(TextColor, out colorType))
						color = Color.FromKnownColor(colorType);
					else
						color = ColorTranslator.FromHtml("#" + TextColor);
				}
				return color;
			}
			set
			{
				TextColor = (value == null) ? null : value.Value.Name;
			}
		}

		public int ImageSource { get; set; }
		public byte[] Image { get; set; }
		[MaxLength(100)]
		public string ImageUri { get; set; }

		[MaxLength(50)]
		public string Description { get; set; }

		public int? ButtonType { get; set; }
		public string EntityID { get; set; }

		public int EnabledStates { get; set; }

		[Timestamp]
		public byte[] RowVersion { get; set; }

		[NotMapped]
		public bool OverlapsWithOtherButton { get; set; }

		public bool OverlapsWith(LayoutProfileContainerButton LayoutProfileContainerButton)
		{
			// Comparing a button with itself returns false, so a scan over a list that includes
			// this button does not flag it.
			if (LayoutProfileContainerButton == this)
				return false;

			Rectangle container;
			// Rectangle takes x, y, width and height. IntersectsWith needs a real overlap, so
			// buttons that only share an edge, such as (0,0,10,10) and (10,0,10,10), do not count.
			container = new Rectangle(XPosition, YPosition, HorizontalScale, VerticalScale);
			return container.IntersectsWith(new Rectangle(LayoutProfileContainerButton.XPosition, LayoutProfileContainerButton.YPosition,
					LayoutProfileContainerButton.HorizontalScale, LayoutProfileContainerButton.VerticalScale));
		}
	}
}
