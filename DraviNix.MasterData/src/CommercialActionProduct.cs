/*
 * Gives one product's prices within a commercial action, with a row version for concurrency.
 */
using DraviNix.GenericData;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.MasterData
{
    public class CommercialActionProduct: BaseEntity, ISyncable, ICommercialActionProduct 
    {
        public int CommercialActionProductId { get; set; }
        public int CommercialActionId { get; set; }
        public int ProductId { get; set; }
        public Product Product { get; set; }

        /// <summary>
        /// Both prices are nullable and set separately; nothing here derives one from the other.
        /// </summary>
        public decimal? PriceExVat { get; set; }

        public decimal? PriceIncVat { get; set; }

        [Timestamp]
        public byte[] RowVersion { get; set; }
    }
}
