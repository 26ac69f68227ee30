/*
 * VAT regime entry. vatRate is nullable, and applyVatRate and isDefault are separate flags.
 */
namespace DraviNix.BL.Blox.Models
{
    public class VatRegime
    {
        public int id { get; set; }
        public double? vatRate { get; set; }
        public string name { get; set; }
        public string code { get; set; }
        public bool applyVatRate { get; set; }
        public bool isDefault { get; set; }
    }
}
