/*
 * Describes a VAT entry with an id, codes, a description, a decimal rate and a row version.
 */
namespace DraviNix.GenericData
{
    public interface IVat
    {
        int VatId { get; set; }
        string VatCode { get; set; }
        string Description { get; set; }
        decimal VatRate { get; set; }
        string VatCodeFDM { get; set; }
        byte[] RowVersion { get; set; }
    }
}
