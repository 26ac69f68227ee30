/*
 * Assigns a VAT rate to a product for one country, so each product-country pair carries its own
 * VatId. All three navigations are skipped in JSON, which leaves only the ids.
 */
using DraviNix.GenericData;
using System.ComponentModel.DataAnnotations;

namespace DraviNix.MasterData
{
    public class ProductCountry : BaseEntity,ISyncable
    {
        #region Properties

        public int ProductCountryId { get; set; }
        public int ProductId { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public virtual Product Product { get; set; }
        public int CountryId { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public virtual Country Country { get; set; }
        public int VatId { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public virtual Vat Vat { get; set; }
        [Timestamp]
        public byte[] RowVersion { get; set; }

        #endregion
    }
}
