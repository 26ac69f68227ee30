/*
 * Describes one product entry in a commercial action, with optional prices excluding and including
 * VAT.
 */
namespace DraviNix.GenericData
{
    public interface ICommercialActionProduct
    {
        int ProductId { get; set; }
        decimal? PriceExVat { get; set; }
        decimal? PriceIncVat { get; set; }
        int DeleteCOID { get; set; }
    }
}
