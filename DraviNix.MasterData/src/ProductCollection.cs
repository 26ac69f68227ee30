/*
 * Joins a product to a collection. The product reference is kept out of JSON output, so a
 * serialized row carries only ProductId.
 */
using System.ComponentModel.DataAnnotations;

namespace DraviNix.MasterData
{
    public class ProductCollection : BaseEntity
    {
        #region Properties

        public int ProductCollectionId { get; set; }
        public int CollectionId { get; set; }
        public Collection Collection { get; set; }
        public int ProductId { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public Product Product { get; set; }
        [Timestamp]
        public byte[] RowVersion { get; set; }

        #endregion

        #region Properties READ ONLY

        /// <summary>
        /// A row with no collection chosen (CollectionId 0) counts as empty, whatever its product.
        /// </summary>
        public bool IsEmpty => CollectionId == 0;

        #endregion Properties READ ONLY

    }
}
