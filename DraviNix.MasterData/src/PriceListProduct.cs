using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.Design.Serialization;
using DraviNix.GenericData;
using Newtonsoft.Json;
using System.Reflection;
using System.Linq;

namespace DraviNix.MasterData
{
	/// <summary>
	/// Not a BaseEntity; links one product to one price list.
	/// </summary>
	public class PriceListProduct : ISyncable
	{
		public int PriceListProductId { get; set; }

		public int PriceListId { get; set; }
		[JsonIgnore]
		public virtual PriceList PriceList { get; set; }

		public int ProductId { get; set; }
		[JsonIgnore]
		public virtual Product Product { get; set; }

		public int? VatId { get; set; }
		[JsonIgnore]
		public Vat Vat { get; set; }

		public decimal? CostElement1 { get; set; }
		public decimal? CostElement2 { get; set; }
		public decimal? CostElement3 { get; set; }
		public decimal? CostElement4 { get; set; }

		/// <summary>
		/// Nullable, like the cost elements; null counts toward IsEmpty.
		/// </summary>
		public decimal? Margin { get; set; }

		public decimal Price { get; set; }
		/// <summary>
		/// Tells whether Price already excludes further deductions; the flag is not used in this
		/// class.
		/// </summary>
		public bool IsPriceNet { get; set; }

		[Timestamp]
		public byte[] RowVersion { get; set; }

		/// <summary>
		/// obsolete name : should become PriceSuggestion at a given point. This is the Pseudo margin that we want to calculate as an info, a suggestion if the user wishes to apply this price.
		/// </summary>
		[NotMapped]
		public decimal PriceSuggested { get; set; }

		/// <summary>
		/// Not stored; filled by code that calculates margins.
		/// </summary>
		[NotMapped]
		public decimal RealMargin { get; set; }

		public bool IsEmpty
		{
			get
			{
				// A new row with no price list, no VAT, no costs, no margin and a zero price
				// counts as empty; ProductId and IsPriceNet are ignored.
				return
					(this.PriceListId == 0 && this.VatId == null && this.CostElement1 == null && this.CostElement2 == null && this.CostElement3 == null && this.CostElement4 == null && this.Margin == null && this.Price == decimal.Zero);
			}
		}

		/// <summary>
		/// Normal Clone() overloading will not fit. Just copy the few PriceList related properties
		/// </summary>
		/// <returns></returns>
		public PriceListProduct Clone()
		{
			// Only readable, writable, mapped properties are copied, so PriceSuggested and
			// RealMargin are left at zero.
			PropertyInfo[] properties = typeof(PriceListProduct).GetProperties();
			// IsEmpty is read-only, so it is also skipped.
			var realProperties = properties.Where(p => p.CanRead && p.CanWrite && p.GetCustomAttributes(typeof(NotMappedAttribute), true).Length == 0);
			PriceListProduct priceListProduct = new PriceListProduct();
			foreach (PropertyInfo prop in realProperties)
			{
				// A shallow copy: the id, RowVersion and references such as PriceList and Product
				// are copied as they are.
				prop.SetValue(priceListProduct, prop.GetValue(this, null), null);
			}
			return priceListProduct;
		}
	}
}
