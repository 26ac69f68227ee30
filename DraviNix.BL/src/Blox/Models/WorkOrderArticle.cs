/*
 * Pairs a work order id with an article id and an amount.
 */
namespace DraviNix.BL.Blox.Models
{
    public class WorkOrderArticle
    {
        public int WorkOrderId { get; set; }
        public int ArticleId { get; set; }
        public int Amount { get; set; }
    }
}
