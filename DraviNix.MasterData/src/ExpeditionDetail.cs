/*
 * One line of an expedition: how much of a product was sent against one sales order line, linked
 * to its parent by ExpeditionId.
 */
namespace DraviNix.MasterData
{
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public partial class ExpeditionDetail : BaseEntity
	{
        public int ExpeditionDetailId { get; set; }


        public int ExpeditionId { get; set; }
        public Expedition Expedition { get; set; }


        /// <summary>
        /// Product and quantity are nullable, while the parent expedition and the sales order line
        /// are required.
        /// </summary>
        public int? ProductId { get; set; }
        public Product Product { get; set; }

        public decimal? QuantitySent { get; set; }

        public int SalesOrderDetailId { get; set; }
        public SalesOrderDetail SalesOrderDetail { get; set; }
    }
}
