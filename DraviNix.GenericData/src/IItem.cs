/*
 * Describes a sellable item with a code, a sales state, three description lines and a street
 * price.
 */
namespace DraviNix.GenericData
{
    public interface IItem
    {
        int ItemId { get; set; }
        string ItemCode { get; set; }
        int SalesStateCOID { get; set; }
        string Description1 { get; set; }
        string Description2 { get; set; }
        string Description3 { get; set; }
        /// <summary>
        /// The brand, VAT, department, family and category ids are nullable, so an item can have
        /// none of these links.
        /// </summary>
        int? BrandId { get; set; }
        decimal StreetPrice { get; set; }
        int? VatId { get; set; }
        string ImageUri { get; set; }
        int? ItemDepartmentID { get; set; }
        int? ItemFamilyID { get; set; }
        int? ItemCategoryID { get; set; }
    }
}
