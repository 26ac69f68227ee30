/*
 * A stock count received from a terminal, holding the warehouse, a product code with an optional
 * product key, a whole-number quantity, both the counting time and the receipt time, and an
 * archive flag.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.MasterData
{
    public class RemoteCounting
    {
        public int RemoteCountingId
        { get; set; }

        public string ExternalCountingId
        { get; set; }

        public DateTime CountingDateTime
        { get; set; }

        public int WarehouseId
        { get; set; }
        public Warehouse Warehouse
        { get; set; }

        public int? ProductId
        { get; set; }
        public Product Product
        { get; set; }

        public string ProductCode
        { get; set; }

        public int Quantity
        { get; set; }

        public string TerminalId
        { get; set; }

        public DateTime DateTimeReceived
        { get; set; }

        public bool IsArchived
        { get; set; }

        /// <summary>
        /// Not mapped, so the selection is lost when the record is reloaded.
        /// </summary>
        [NotMapped]
        public bool IsSelected
        { get; set; }
    }
}
