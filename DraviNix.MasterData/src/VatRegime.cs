namespace DraviNix.MasterData
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public partial class VatRegime : BaseEntity
    {
        public VatRegime()
        {
        }


        public int VatRegimeId { get; set; }

        
        [MaxLength(100)]
        public string Description { get; set; }

        public string LegalNoteOnInvoice { get; set; }


        [ForeignKey("DefaultMappedVat")]
        /// <remarks>
        /// this is a simple and quick solution to map 1 vat to another.
        /// (more complex mapping can be done by using a collection of VatMapping's)
        ///
        /// the vat-id determined by the configured artikel-kategorie
        /// eg:
        /// S + LI => S
        /// NS => S
        ///
        /// </remarks>
        public int? DefaultMappedVatId { get; set; }


        /// <summary>
        /// Map vat to another internally
        /// For tax-free product-vats in regimes -NOT- exempt from VAT
        /// </summary>
        public Vat DefaultMappedVat { get; set; }


        public List<VatMapping> VatMappings { get; set; }


        /// <summary>
        /// A static cache that is shared by everyone in the process.
        /// </summary>
        public static CachedEntity<VatRegime> Cache = new CachedEntity<VatRegime>();
    }
}
