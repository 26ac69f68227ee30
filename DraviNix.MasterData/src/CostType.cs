/*
 * Cost type with a required description and four optional 10-character account numbers, kept
 * separately for purchase, purchase VAT, sales and sales VAT.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.MasterData
{
    public class CostType : BaseEntity
    {
        [Key]
        public int CostTypeId
        { get; set; }

        [StringLength(50)]
        [Required]
        public string Description { get; set; }


        [StringLength(10)]
        public string AccountNoPurchase { get; set; }

        [StringLength(10)]
        public string AccountNoVatPurchase { get; set; }

        [StringLength(10)]
        public string AccountNoSales { get; set; }

        [StringLength(10)]
        public string AccountNoVatSales { get; set; }

        [Timestamp]
        public byte[] RowVersion
        { get; set; }

        /// <summary>
        /// One static instance is shared by every CostType in the process. Country, Currency and
        /// CustomAttribute keep the same kind of field.
        /// </summary>
        public static CachedEntity<CostType> Cache = new CachedEntity<CostType>();

    }
}
