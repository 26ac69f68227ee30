/*
 * Represents one purchase order line and derives two values from it: how much has arrived, read
 * from its linked reception lines, and a discounted line subtotal.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace DraviNix.MasterData
{
  public class PurchaseOrderDetail : BaseEntity
  {
    public int PurchaseOrderDetailId { get; set; }
    public int PurchaseOrderId { get; set; }
    public PurchaseOrder PurchaseOrder { get; set; }
    public int? ProductId { get; set; }
    public Product Product { get; set; }
    [MaxLength(50)]
    public string Description { get; set; }
    public string Comment { get; set; }
    public decimal? QuantityOrdered { get; set; }
    public int? UnitCOID { get; set; }
    public Code Unit { get; set; }
    public decimal? PriceExVat { get; set; }
    public decimal? Discount { get; set; }
    public List<ReceptionDetail> ReceptionDetails { get; set; }
    /// <summary>
    /// Sums QuantityActualReceived over the linked reception lines, so each of them needs its
    /// Reception loaded; a null list gives 0.
    /// </summary>
    public decimal QuantityReceived { get => ReceptionDetails?.Sum(rd => rd.QuantityActualReceived) ?? 0; }

    public decimal? SubTotal
    {
      get
      {
        if (IsDeleted == false)
          if (PriceExVat.HasValue)
            return QuantityOrdered * PriceExVat.Value * (1 - (Discount ?? 0) / 100);
        return null;
      }
    }

    public bool IsEmpty { get => (ProductId ?? 0) == 0 && QuantityOrdered == null && string.IsNullOrEmpty(Description); }
  }
}
