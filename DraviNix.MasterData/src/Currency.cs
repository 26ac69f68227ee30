/*
 * Currency master record with a unique code of at most three characters and a required name of 2
 * to 50 characters. It also holds a symbol, an external id and a decimal Rate, and it implements
 * ISyncable.
 */
using System;
using System.Data.Entity;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.MasterData
{
    public class Currency : BaseEntity, DraviNix.GenericData.ISyncable
    {
        /// <summary>
        /// Entity key
        /// </summary>
        [Key]
        public int CurrencyId
        { get; set; }

        [MaxLength(3)]
        [Required]
        [Index(IsUnique = true)]
        public string CurrencyCode
        { get; set; }

        [Required]
        [MinLength(2)]
        [MaxLength(50)]
        public string Name
        { get; set; }

        /// <summary>
        /// Other system id
        /// </summary>
        [MaxLength(20)]
        public string CurrencyIdExternal
        { get; set; }

        [MaxLength(10)]
        public string Symbol
        { get; set; }

        public decimal Rate
        { get; set; }


        /// <summary>
        /// The database generates this version value. An update based on an older value fails with
        /// a concurrency error.
        /// </summary>
        [Timestamp]
        public byte[] RowVersion
        { get; set; }

        /// <summary>
        /// For example "EUR Euro #1".
        /// </summary>
        public override string ToString()
        {
            return $"{CurrencyCode} {Name} #{CurrencyId}";
        }

        public static CachedEntity<Currency> Cache = new CachedEntity<Currency>();

    }
}
