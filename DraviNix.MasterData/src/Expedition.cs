/*
 * Entity for one outbound shipment to a customer. It ties together the customer, the delivery
 * address, the warehouse it leaves from and the two users who checked and loaded it, plus three
 * dates in the shipment's life.
 */
namespace DraviNix.MasterData
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public partial class Expedition : BaseEntity
	{
        public int ExpeditionId { get; set; }


        [ForeignKey("Customer")]
        public int CustomerId { get; set; }
        public Company Customer { get; set; }


        public DateTime PreparedDate { get; set; }

        public DateTime PlannedExpeditionDate { get; set; }

        /// <summary>
        /// SentDate is a non-nullable DateTime, so an expedition not yet sent still holds a value,
        /// DateTime.MinValue unless something sets it.
        /// </summary>
        public DateTime SentDate { get; set; }


        public int CompanyAddressId { get; set; }
        public CompanyAddress CompanyAddress { get; set; }


        public int WarehouseId { get; set; }
        public Warehouse Warehouse { get; set; }


        public int QualityCheckById { get; set; }
        public User QualityCheckBy { get; set; }


        public int LoadedById { get; set; }
        public User LoadedBy { get; set; }
    }
}
