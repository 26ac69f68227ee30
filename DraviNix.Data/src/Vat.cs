/*
 * Holds one VAT rate with its code, description, an FDM code and an optional id for a take-away
 * variant; the database does not generate the key. VatRate is a percentage, since
 * SalesTransactionDetail divides amounts by 1 + VatRate / 100.
 */
using DraviNix.GenericData;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.Data
{
    public class Vat : BaseEntity, ISyncable

    {
        [Key]
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.None)]
        public int VatId { get; set; }

        [MaxLength(10)]
        public string VatCode { get; set; }
        [MaxLength(50)]
        public string Description { get; set; }
        [Required()]
        public decimal VatRate { get; set; }


        public string VatCodeFDM { get; set; }
        public int? VatForTakeAwayId { get; set; } // VAT_ID for TakeAway variant.

        [MaxLength(8)]
        public byte[] RowVersion { get; set; }
    }

}
