/*
 * Delivery condition with a description, a transport cost amount and description, a maximum
 * transport amount and an optional CostType referenced as ProfitType, so a condition can exist
 * without one.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.MasterData
{
    public class DeliveryCondition : BaseEntity
    {
        public int DeliveryConditionId
        { get; set; }

        [MaxLength(50)]
        public string Description
        { get; set; }

        public decimal TransportCostAmount
        { get; set; }

        public string TransportCostDescription
        { get; set; }

        public decimal TransportCostMaximumAmount
        { get; set; }

        [ForeignKey("ProfitType")]
        public int? ProfitTypeId
        { get; set; }
        public CostType ProfitType
        { get; set; }




    }
}
