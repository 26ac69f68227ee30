/*
 * One product line of a Transfer. Quantity always has a value, while the sent, received and
 * damaged quantities are nullable and stay empty until they are filled in.
 */
namespace DraviNix.MasterData
{
    public class TransferDetail : BaseEntity
    {
        public int TransferDetailId { get; set; }

        public int TransferId { get; set; }
        public Transfer Transfer { get; set; }

        public int ProductId { get; set; }
        public Product Product { get; set; }

        public decimal Quantity { get; set; }
        public decimal? QuantitySent { get; set; }
        public decimal? QuantityReceived { get; set; }
        public decimal? QuantityDamaged { get; set; }
    }
}
