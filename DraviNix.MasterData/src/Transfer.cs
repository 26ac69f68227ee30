/*
 * Holds one stock transfer between two warehouses: its state code, the source and target
 * warehouse, the user who created it and the user who prepared it, then a nullable date and user
 * for each of the sent, received and accepted steps. The product lines are in TransferDetails and
 * the stock movements in ProductStockHistories. The creation and preparing user ids are plain
 * ints, so they must be set before the row is saved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.MasterData
{
    /// <summary>
    /// Stock transfer from one warehouse to another; StockBL books it on both sides.
    /// </summary>
    public class Transfer : BaseEntity
    {
        public int TransferId { get; set; }

        /// <summary>
        /// The ForeignKey attribute names the navigation property that this id fills. Each id and
        /// navigation pair below is tied together the same way.
        /// </summary>
        [ForeignKey("TransferState")]
        public int TransferStateCOID { get; set; }
        public Code TransferState { get; set; }

        /// <summary>
        /// FromWarehouse and ToWarehouse both point to Warehouse, and the five user links all point
        /// to User. The named foreign keys keep each of these relationships apart.
        /// </summary>
        [ForeignKey("FromWarehouse")]
        public int FromWarehouseId { get; set; }
        public Warehouse FromWarehouse { get; set; }

        [ForeignKey("ToWarehouse")]
        public int ToWarehouseId { get; set; }
        public Warehouse ToWarehouse { get; set; }

        [ForeignKey("CreationUser")]
        public int CreationUserId { get; set; }
        public User CreationUser { get; set; }

        [ForeignKey("PreparedUser")]
        public int PreparedUserId { get; set; }
        public User PreparedUser { get; set; }

        public DateTime? DateSent { get; set; }
        [ForeignKey("SentUser")]
        public int? SentUserId { get; set; }
        public User SentUser { get; set; }

        public DateTime? DateReceived { get; set; }
        [ForeignKey("ReceivedUser")]
        public int? ReceivedUserId { get; set; }
        public User ReceivedUser { get; set; }

        public DateTime? DateAccepted { get; set; }
        [ForeignKey("AcceptedUser")]
        public int? AcceptedUserId { get; set; }
        public User AcceptedUser { get; set; }

        public List<TransferDetail> TransferDetails { get; set; }
        public List<ProductStockHistory> ProductStockHistories { get; set; }
    }
}
