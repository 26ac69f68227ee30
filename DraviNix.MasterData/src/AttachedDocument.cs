/*
 * Holds a stored file's bytes, name and description, tied through nullable keys to a company,
 * product, sales order or work order. It does not derive from BaseEntity, so it has no delete
 * state or JSON data.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using DraviNix.GenericData;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.MasterData
{
    public class AttachedDocument 
    {
        public int AttachedDocumentId { get; set; }
        public DateTime CreatedDate { get; set; }
        [MaxLength(100)]
        public string Description { get; set; }
        [MaxLength(200)]
        public string FileName { get; set; }
        public byte[] DocumentData { get; set; }

        /// <summary>
        /// Each link is optional, and nothing here checks how many of them are set.
        /// </summary>
        public int? CompanyId { get; set; }
        public Company Company { get; set; }
        public int? ProductId { get; set; }
        public Product Product { get; set; }

        public int? SalesOrderId { get; set; }
        public SalesOrder SalesOrder { get; set; }

        public int? LanmetoWorkOrderId { get; set; }
        public LanmetoWorkOrder LanmetoWorkOrder { get; set; }

    }

}
