/*
 * Stores one barcode string for a product and takes part in syncing through ISyncable. The row
 * refers to its product by ProductId, and JSON output leaves the Product object out.
 */
using DraviNix.GenericData;
using System.ComponentModel.DataAnnotations;

namespace DraviNix.MasterData
{
    public class ProductBarcode : BaseEntity,ISyncable
    {

        #region Properties

        public int ProductBarcodeId { get; set; }

        public int ProductId { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public virtual Product Product { get; set; }

        [MaxLength(30)]
        public string Barcode { get; set; }
        [Timestamp]
        public byte[] RowVersion { get; set; }

        #endregion

        #region Properties READ ONLY

        public bool IsEmpty => string.IsNullOrEmpty(Barcode);

        #endregion Properties READ ONLY

        #region ToString Override

        public override string ToString()
        {
            // Returns an empty string rather than null when no barcode is set.
            return Barcode ?? "";
        }

        #endregion ToString Override

    }
}
