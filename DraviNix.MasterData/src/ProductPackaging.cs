/*
 * Describes one packaging level of a product: its contained quantity, optional weight, volume and
 * dimensions, and its own barcode. Two unmapped properties derive per-unit volume and weight from
 * these figures, and a priority ranks the packaging type.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using DraviNix.GenericData;

namespace DraviNix.MasterData
{
    public class ProductPackaging : BaseEntity
    {
        #region Properties

        public int ProductPackagingId { get; set; }
        public int ProductId { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public virtual Product Product { get; set; }
        [ForeignKey(nameof(PackagingType))]
        public int PackagingTypeCOID { get; set; }
        public virtual Code PackagingType { get; set; }
        public decimal Quantity { get; set; }
        public decimal? Weight { get; set; }
        public decimal? Volume { get; set; }
        public decimal? Height { get; set; }
        public decimal? Width { get; set; }
        public decimal? Depth { get; set; }
        [MaxLength(30)]
        public string Barcode { get; set; }
        [Timestamp]
        public byte[] RowVersion { get; set; }

        [NotMapped]
        public decimal VolumeCalculated
        {
            get
            {
                // A zero quantity is treated as 1, so the division cannot fail. For example,
                // Volume 0.06 with Quantity 12 gives 0.005.
                var q = Quantity != 0 ? Quantity : 1;
                // A null or zero Volume falls through to the dimensions, so 0.4 x 0.3 x 0.5 / 12
                // also gives 0.005. Any missing dimension makes the product 0.
                if (Volume.GetValueOrDefault() != 0)
                    return Volume.GetValueOrDefault() / q;
                else
                    return Width.GetValueOrDefault() * Height.GetValueOrDefault() * Depth.GetValueOrDefault() / q;
            }
        }

        [NotMapped]
        public decimal WeightCalculated
        {
            get
            {
                // Weight is divided by the quantity in the same way, with 0 treated as 1; a null
                // weight gives 0.
                var q = Quantity != 0 ? Quantity : 1;
                return Weight.GetValueOrDefault() / q;
            }
        }

        #endregion

        #region Properties READ ONLY

        /// <summary>
        /// Empty only when nothing is filled in. A Weight of 0 still counts as filled, because the
        /// check uses HasValue.
        /// </summary>
        public bool IsEmpty => PackagingTypeCOID == 0 && Quantity == 0 && !Weight.HasValue && !Volume.HasValue && !Height.HasValue && !Width.HasValue && !Depth.HasValue && string.IsNullOrEmpty(this.Barcode);

        #endregion Properties READ ONLY

        #region PriorityForWeightAndVolume

        /// <summary>
        /// Kartoon=1, Doos=2 en Pallet=3
        /// </summary>
        public int PriorityForWeightAndVolume 
        {
            get 
            {
                // Any type other than the three listed returns 9, which places it after them when
                // priorities are sorted ascending.
                switch (PackagingTypeCOID)
                {
                    case (int)PackagingTypes.Unit:
                        return 1;
                    case (int)PackagingTypes.InnerCarton:
                        return 2;
                    case (int)PackagingTypes.OuterCarton:
                        return 3;
                    default:
                        return 9;
                }
            }
        }

        #endregion PriorityForWeightAndVolume
    }
}
