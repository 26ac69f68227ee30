using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.MasterData
{
    /// <summary>
    /// Maps one source VAT to a target VAT within a regime. It refines the regime's single
    /// DefaultMappedVat.
    /// </summary>
    public class VatMapping
    {
        public VatMapping()
        {
        }

        public int VatMappingId { get; set; }

        public int VatRegimeId { get; set; }

        public VatRegime VatRegime { get; set; }

        [ForeignKey("VatSource")]
        public int VatId { get; set; }//Old internal vat-id before syncing (after syncing Vat-data is mapped with the new vatName/vatId combination)

        /// <summary>
        /// Old internal vat-entry before syncing (after syncing Vat-data is mapped with the new vatName/vatId combination)
        /// </summary>
        public Vat VatSource { get; set; }


        [ForeignKey("VatMapped")]
        public int MappedVatId { get; set; }

        /// <summary>
        /// Map vat to another internally
        /// For tax-free product-vats in regimes -NOT- exempt from VAT
        /// </summary>
        public Vat VatMapped { get; set; }
    }
}
