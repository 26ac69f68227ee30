/*
 * Links a barcode string of up to 30 characters to one product through ProductId. ToString returns
 * only the barcode, so a null Barcode gives a null string.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.Data
{
    public class ProductBarcode : BaseEntity, DraviNix.GenericData.ISyncable
    {
        /// <summary>
        /// The database does not generate this key, so code creating a barcode row must assign the
        /// id itself.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int ProductBarcodeId { get; set; }


        public int ProductId { get; set; }
        public virtual Product Product { get; set; }



        [MaxLength(30)]
        public string Barcode { get; set; }



        [MaxLength(8)]
        public byte[] RowVersion { get; set; }

        public override string ToString()
        {
            return Barcode;
        }
    }
}
