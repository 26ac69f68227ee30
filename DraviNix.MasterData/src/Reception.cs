/*
 * Holds the header of a goods reception from a supplier into a warehouse; its state code decides
 * how its detail lines count toward received quantities.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.MasterData
{
  public class Reception : BaseEntity
  {
    public int ReceptionId { get; set; }
    public int ReceptionNumber { get; set; }
    public DateTime? ETD { get; set; }
    public DateTime? ETA { get; set; }
    public DateTime? ReceivedDate { get; set; }
    /// <summary>
    /// ReceptionDetail.QuantityActualReceived reads this state, so changing it changes the received
    /// totals of the linked purchase order lines.
    /// </summary>
    [ForeignKey("ReceptionState")]
    public int ReceptionStateCOID { get; set; }
    public Code ReceptionState { get; set; }
    [ForeignKey("Supplier")]
    public int SupplierId { get; set; }
    public Company Supplier { get; set; }
    public int WarehouseId { get; set; }
    public Warehouse Warehouse { get; set; }
    public string Comment { get; set; }
    public virtual List<ProductStockHistory> ProductStockHistories { get; set; }
    public virtual List<ReceptionDetail> ReceptionDetails { get; set; }

    public Reception()
    {
      // Only the detail list starts out empty, so lines can be added to a new reception;
      // ProductStockHistories stays null until it is set or loaded.
      ReceptionDetails = new List<ReceptionDetail>();
    }
  }
}
