/*
 * Stores a warehouse or shop with its address, contact details and up to two language links, and
 * keeps one shared cache of warehouses.
 */
using DraviNix.GenericData;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.Data
{

    [Table("Warehouses")]
    public class Warehouse : BaseEntity, IShop, ISyncable
    {
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.None)]
        [Key]
        public int WarehouseId { get; set; }
        /// <summary>
        /// The unique index makes the database reject a second warehouse with the same code when
        /// changes are saved.
        /// </summary>
        [MaxLength(10), Required, Index(IsUnique = true)]
        public string WarehouseCode { get; set; }
        [MaxLength(50)]
        public string Description { get; set; }
        [MaxLength(50), Required]
        public string Name { get; set; }
        [MaxLength(50)]
        public string Name2 { get; set; }
        [MaxLength(50)]
        public string Address { get; set; }
        [MaxLength(50)]
        public string Address2 { get; set; }
        [MaxLength(15)]
        public string Zip { get; set; }
        [MaxLength(50)]
        public string City { get; set; }
        /// <summary>
        /// A bare id with no navigation property, so nothing here links it to a country row.
        /// </summary>
        public int? CountryId { get; set; }
        [MaxLength(50)]
        public string Phone { get; set; }
        [MaxLength(50)]
        public string Fax { get; set; }
        [MaxLength(50)]
        public string Email { get; set; }
        [MaxLength(50)]
        public string ContactName { get; set; }
        public int? LanguageId { get; set; }
        public virtual Language Language { get; set; }
        /// <summary>
        /// Two navigation properties point at Language, so this attribute ties Language2Id to
        /// Language2 explicitly.
        /// </summary>
        [ForeignKey("Language2")]
        public int? Language2Id { get; set; }
        public virtual Language Language2 { get; set; }
        public bool IsShop { get; set; }
        public int? CompanyId { get; set; }
        public string Comment { get; set; }
        [MaxLength(8)]
        public byte[] RowVersion { get; set; }
        [MaxLength(20)]
        public string WarehouseIdExternal { get; set; }
        public override string ToString()
        {
            // For code "W01", name "Main", city "Ghent" and id 3 this gives "W01 Main - Ghent #3".
            return $"{WarehouseCode} {Name} - {City} #{WarehouseId}" ;
        }
        /// <summary>
        /// One static instance serves the whole process; its strings name the two Language
        /// navigation properties and must change if those properties are renamed.
        /// </summary>
        public static CachedEntity<Warehouse> Cache = new CachedEntity<Warehouse>(new string[] { "Language", "Language2" });


    }
}
