/*
 * Links a product to a picture, with flags for the main picture and for website use plus a short
 * description. The product itself is left out of JSON output.
 */
using System.ComponentModel.DataAnnotations;

namespace DraviNix.MasterData
{
    public class ProductPicture : BaseEntity
    {
        #region Properties

        public int ProductPictureId { get; set; }
        public int ProductId { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public virtual Product Product { get; set; }
        public int PictureId { get; set; }
        public virtual Picture Picture { get; set; }
        public bool IsMainPicture { get; set; }
        public bool UseOnWebsite { get; set; }
        [MaxLength(50)]
        public string Description { get; set; }
        [Timestamp]
        public byte[] RowVersion { get; set; }

        #endregion
    }
}
