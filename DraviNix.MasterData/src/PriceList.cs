using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using DraviNix.GenericData;
using static DraviNix.MasterData.Tools;

namespace DraviNix.MasterData
{
	public class PriceList : BaseEntity, ISyncable
	{
		[Key]
		public int PriceListId { get; set; }

		//Example: "Customer nr 100"
		[Required, MaxLength(50)]
		public string Description { get; set; }
		/// <summary>
		/// Both bounds are nullable; null leaves that side of the validity period open.
		/// </summary>
		public DateTime? ValidFrom { get; set; }
		public DateTime? ValidTo { get; set; }

		// Codes in "Open, In use, Blocked "
		// Open = can be modified and prices can be adjusted
		// In use = cannot be modified & prices CAN be adjusted when selecting it to work with but it cannot be modified
		// Blocked = cannot be used at all, not permitted to use this pricelist.
		// Other:
		//  - by default upon creating a new pricelist it is set to Open
		//  - empty pricelist cannot be set as in use, OR prices cannot be added anymore.
		[Required]
		public int PriceListStateCOID { get; set; }

		/// <summary>
		/// This is the currency used when processing the pricelist. This a a foreign key to the data entity Currency
		/// </summary>
		public int? CurrencyId { get; set; }
		public Currency Currency { get; set; }

		/// <summary>
		/// This is the actual rate of conversion to the currencies used in this pricelist, to the reference currency of the balance where the PriceList is used.
		/// (A balance can contain one or more pricelists)
		/// </summary>
		public decimal? CurrencyRate { get; set; }

		/// <summary>
		/// Country is optional.
		/// </summary>
		public int? CountryId { get; set; }
		public Country Country { get; set; }
		public bool IsVatIncluded { get; set; }
		/// <summary>
		/// Defaults for the matching CostElement fields of PriceListProduct.
		/// </summary>
		public decimal? CostElement1DefaultValue { get; set; }
		public decimal? CostElement2DefaultValue { get; set; }
		public decimal? CostElement3DefaultValue { get; set; }
		public decimal? CostElement4DefaultValue { get; set; }

		[Timestamp]
		public byte[] RowVersion { get; set; }
		public virtual List<PriceListProduct> PriceListProducts { get; set; }
		/// <summary>
		/// Static cache shared by the whole process, not per context.
		/// </summary>
		public static CachedEntity<PriceList> Cache = new CachedEntity<PriceList>();

		// Foreign key to the PriceList in the external system
		[MaxLength(20)]
		public string PriceListExternalId { get; set; }
	}
}
