/*
 * Describes one reception line, optionally tied to a purchase order line, and derives two values:
 * the quantity that counts as received, from the parent reception's state, and a landed cost, from
 * the product's supplier data.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;
using System.Linq;
using DraviNix.GenericData;

namespace DraviNix.MasterData
{
  public class ReceptionDetail : BaseEntity
  {
    public int ReceptionDetailId { get; set; }
    public int ReceptionId { get; set; }
    public Reception Reception { get; set; }
    public int? PurchaseOrderDetailId { get; set; }
    public PurchaseOrderDetail PurchaseOrderDetail { get; set; }
    public int? ProductId { get; set; }
    public Product Product { get; set; }
    [MaxLength(50)]
    public string Description { get; set; }
    public string Comment { get; set; }
    public decimal? QuantityToReceive { get; set; }
    public decimal? QuantityReceived { get; set; }
    [ForeignKey(nameof(Unit))]
    public int? UnitCOID { get; set; }
    public virtual Code Unit { get; set; }
    public decimal QuantityActualReceived
    {
      get
      {
        // Reception must be loaded, or this throws. A closed reception counts the quantity
        // received; an open one prefers the entered received quantity; any other state counts zero.
        switch (Reception.ReceptionStateCOID)
        {
          case (int)ReceptionStates.Accepted: return QuantityReceived ?? 0;
          // Example: with QuantityReceived null and QuantityToReceive 12, an open reception counts
          // 12, but once it is accepted the same line counts 0 until QuantityReceived is filled.
          case (int)ReceptionStates.Open: return QuantityReceived ?? QuantityToReceive ?? 0;
          default: return 0;
        }
      }
    }
    /// <summary>
    /// Kept only on the object and not stored in the database.
    /// </summary>
    [NotMapped]
    public int ExternalId { get; set; }
    /// <summary>
    /// Needs Product.ProductSuppliers and Reception loaded; takes the first supplier link that
    /// matches both the reception's supplier and this product, and is null when none matches.
    /// </summary>
    public decimal? LandedCostPrice { get => Product.ProductSuppliers.FirstOrDefault(x => x.SupplierId == Reception.SupplierId && x.ProductId == ProductId)?.LandedCostTheoretical; }
  }
}
