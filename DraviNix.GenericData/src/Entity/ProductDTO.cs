/*
 * Flat read model of a product: descriptions already resolved to text, stock limits, quantity
 * counters, dimensions and custom fields, plus a few computed values. Physical stock and the
 * quantities still to receive or deliver are derived on every read from the stored counters, an
 * internal barcode is built from ProductId, and IsWebProduct checks the publish window against
 * today.
 */
using System;

namespace DraviNix.GenericData.Entity
{
    public class ProductDTO
    {
        public int ProductId {get;set;}

        public string ProductCode { get;set;}

         public string ProductStateDescription { get;set;}

        public string Description { get;set;}

        public string ProductCategoryDescription { get;set;}

        public string ProductFamilyDescription { get;set;}

        public string ProductDepartmentDescription { get;set;}

        public bool IsStockManaged { get;set;}

        public string UnitDescription { get;set;}

        public string SalesStateDescription { get;set;}

        public bool IsNetPrice { get;set;}

        public string LabelTypeDescription { get;set;}

        public string SupplierName { get;set;}

        public string ManufacturerName { get;set;}

        public string BuyerName { get;set;}

        public string CommentInternal { get;set;}

        public DateTime? WebPublishFrom { get;set;}

        public DateTime? WebPublishTo { get;set;}

        public string StockLocation { get; set; }

        public Decimal? MinimumStock { get;set;}

        public Decimal? MaximumStock { get;set;}

        public Decimal? PurchasePriceStandard { get;set;}

        public decimal QuantityPurchased { get; set; }

        public decimal QuantityMisc { get; set; }

        public decimal QuantityTransferred { get; set; }

        public decimal QuantitySold { get; set; }

        public decimal QuantityCommercialStock { get; set; }

        public decimal QuantityReceived{ get; set; }

        public decimal QuantitySent { get; set; }

        public decimal QuantityOnDeliveryNote { get; set; }

        public decimal QuantityPhysicalStock
        {
            get
            {
                // Received 10, misc 2, transferred -1 and sent 4 give 7; QuantitySold,
                // QuantityCommercialStock and QuantityOnDeliveryNote play no part in it.
                return QuantityReceived + QuantityMisc + QuantityTransferred - QuantitySent;
            }
        }

        public decimal QuantityToBeReceived
        {
            get
            {
                // Purchased 10 and received 6 give 4; receiving more than was purchased gives a
                // negative value.
                return QuantityPurchased - QuantityReceived;
            }
        }

        public decimal QuantityToBeDelivered
        {
            get
            {
                return QuantitySold - QuantitySent;
            }
        }

        public decimal Weight {get;set;}

        public decimal Volume { get; set; }

        public decimal Heigth { get; set; }

        public decimal Depth { get; set; }

        public decimal Width { get; set; }

        public string CostTypeDescription { get; set; }

        public decimal? SalesPriceStandard { get; set; }

        public string Barcode { get; set; }

        public string Measure { get; set; }

        public string Color { get; set; }

        public string CustomField1 { get; set; }

        public string CustomField2 { get; set; }

        public string CustomField3 { get; set; }

        public string CustomField4 { get; set; }

        public string CustomField5 { get; set; }

        public decimal SalesQuantityYear0 { get; set; }

        public override string ToString()
        {
 	        return string.Format("{0} {1} #{2}", ProductCode, Description, ProductId); 
        }

        public string ProductCodeAndDescription
        {
            get
            {
                // ProductCode must not be null, since Equals is called on it; code "A1" with
                // description "A1" gives "A1", with description "Bolt" it gives "A1 Bolt".
                string descriptionToBeAdded = ProductCode.Equals(Description) ? "" : " " + Description;
                return ProductCode + descriptionToBeAdded;
            }
        }

        public string InternalBarcode
        {
            get
            {
                // The id is zero-padded to eight digits between "2801" and a trailing 0: id 42
                // gives "2801000000420"; ids above 99,999,999 make the code longer.
                return string.Format("2801{0:00000000}0", ProductId);
            }
        }

        public bool IsWebProduct
        {
            get
            {
                // False when both dates are null; otherwise a missing bound is open. Both bounds
                // are inclusive and compared with today at midnight, so a From of today at 10:00
                // is not reached until tomorrow, while a To of today at 10:00 still counts today.
                return 
                    (WebPublishFrom != null 
                    || WebPublishTo != null)
                    && DateTime.Today >= (WebPublishFrom ?? DateTime.MinValue)
                    && DateTime.Today <= (WebPublishTo ?? DateTime.MaxValue);
            }
        }

    }
}
