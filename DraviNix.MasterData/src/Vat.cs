/*
 * VAT code entity with a percentage rate, an optional take-away VAT and a process-wide cache.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using DraviNix.GenericData;

namespace DraviNix.MasterData
{
    public class Vat : BaseEntity, ISyncable
    {
        public int VatId { get; set; }

        [MaxLength(10)]
        public string VatCode { get; set; }
        [MaxLength(50)]
        public string Description { get; set; }
        [Required()]
        public decimal VatRate { get; set; }

        public string VatCodeFDM { get; set; }

        /// <summary>
        /// The VAT that replaces this one on a take-away sale.
        /// </summary>
        [ForeignKey("VatForTakeAway")]
        public int? VatForTakeAwayId { get; set; }
        /// <summary>
        /// Self reference: the take-away VAT is another Vat row, or null when there is none.
        /// </summary>
        public Vat VatForTakeAway { get; set; }

        [MaxLength(20)]
        public string VatIdExternal { get; set; }

        [Timestamp]
        public byte[] RowVersion { get; set; }

        /// <summary>
        /// For example, code "B", description "Normal" and rate 21 give "B Normal (21%)".
        /// </summary>
        public override string ToString()
        {
            return $"{VatCode} {Description} ({VatRate}%)";
        }

        /// <summary>
        /// Static, so a single cache instance is shared by the whole process.
        /// </summary>
        public static CachedEntity<Vat> Cache = new CachedEntity<Vat>();
    }
}
