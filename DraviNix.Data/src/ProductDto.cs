/*
 * Flat product record carrying prices, descriptions, stock quantities and a JSON string of extra
 * attributes. AdditionalInfo parses that string into a dynamic object on every access, and the
 * display properties read named fields from it, returning an empty string when there is no JSON or
 * the field is missing.
 */
using Newtonsoft.Json;
using System;

namespace DraviNix.Data
{
    public class ProductDto
    {
        public int ProductId { get; set; }
        public string ProductCode { get; set; }
        public string Description { get; set; }
        public decimal Price { get; set; }
        public string VatCode { get; set; }

        public string CategoryDescription { get; set; }
        public string FamilyDescription { get; set; }
        public string DepartmentDescription { get; set; }

        public string Attribute1 { get; set; }
        public string Attribute2 { get; set; }
        public string Attribute3 { get; set; }
        public string Attribute4 { get; set; }
        public string Attribute5 { get; set; }

        public string AttributesJSON { get; set; }
        public decimal? CommercialStockQuantity { get; set; }
        public decimal? PhysicalStockQuantity { get; set; }

        public dynamic AdditionalInfo
        {
            get
            {
                // Null or empty JSON yields null, which the display properties' null-conditional
                // access turns into an empty string.
                if (!String.IsNullOrEmpty(AttributesJSON))
                    return JsonConvert.DeserializeObject(AttributesJSON);
                else
                    return null;
            }
        }

        public string DisplaySupplierReference
        {
            get
            {
                // The JSON is parsed again on each read, so repeated calls in a loop reparse it
                // every time.
                return AdditionalInfo?.SuppliersReference ?? "";
            }
        }

        public string DisplayCollections
        {
            get
            {
                return AdditionalInfo?.Collections ?? "";
            }
        }
    }
}
