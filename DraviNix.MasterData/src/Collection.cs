/*
 * A named grouping of products, linked to them through ProductCollection rows, with a row version
 * and a shared cache.
 */
using DraviNix.GenericData;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.MasterData
{
    public class Collection : BaseEntity
    {
        public int CollectionId { get; set; }

        [Required,MaxLength(50)]
        public string Description { get; set; }

        [Timestamp]
        public byte[] RowVersion { get; set; }

        public List<ProductCollection> ProductCollections { get; set; }
        /// <summary>
        /// Loads every collection without its ProductCollections.
        /// </summary>
        public static CachedEntity<Collection> Cache = new CachedEntity<Collection>();
    }

}
