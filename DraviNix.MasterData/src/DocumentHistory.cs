/*
 * Log entry of an action a user took on a document at a given time. It has nullable links to a
 * sales order, expedition, sales invoice or purchase order, plus an action code, a comment of up
 * to 200 characters and an optional PDF kept as raw bytes.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.MasterData
{
    public class DocumentHistory
    {
        public int DocumentHistoryId
        { get; set; }

        public DateTime DateTime
        { get; set; }

        public int UserId
        { get; set; }
        public User User
        { get; set; }


        public int? SalesOrderId
        { get; set; }
        public SalesOrder SalesOrder
        { get; set; }

        public int? ExpeditionId
        { get; set; }
        public Expedition Expedition
        { get; set; }

        public int? SalesInvoiceId
        { get; set; }
        public SalesInvoice SalesInvoice
        { get; set; }

        public int? PurchaseOrderId
        { get; set; }
        public PurchaseOrder PurchaseOrder
        { get; set; }


        [ForeignKey("DocumentAction")]
        public int DocumentActionCOID { get; set; }
        public Code DocumentAction
        { get; set; }

        [MaxLength(200)]
        public string Comment
        { get; set; }

        /// <summary>
        /// The whole document is held as a byte array on this record.
        /// </summary>
        public byte[] PDF
        { get; set; }






    }

}
