/*
 * Assigns a CustomAttribute to a product, company, warehouse or VAT record through nullable keys.
 * It can hold a chosen CustomAttributeValue, free text in CustomAttributeValue2, or both.
 */
using System.Data.Entity;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace DraviNix.MasterData
{
    public class EntityAttribute : BaseEntity
    {
        /// <summary>
        /// Entity key
        /// </summary>         
        public int EntityAttributeId { get; set; }

        public int? ProductId { get; set; }
        /// <summary>
        /// The owner navigations are left out of JSON, while the attribute and the chosen value are
        /// serialised with the record.
        /// </summary>
        [JsonIgnore]
        public Product Product { get; set; }

        
        public int? CompanyId { get; set; }
        [JsonIgnore]
        public virtual Company Company { get; set; }


        public int? WarehouseId { get; set; }
        [JsonIgnore]
        public Warehouse Warehouse { get; set; } 

        public int? VatId { get; set; }
        [JsonIgnore]
        public Vat Vat { get; set; } 
          
        public int CustomAttributeId { get; set; }
        public virtual CustomAttribute CustomAttribute { get; set; }


        public int? CustomAttributeValueId { get; set; }
        public virtual CustomAttributeValue CustomAttributeValue { get; set; }


        public string CustomAttributeValue2 { get; set; }

          

        [Timestamp]
        public byte[] RowVersion
        { get; set; }

    }
}
