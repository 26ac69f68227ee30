/*
 * Country master record with a required two-character code kept distinct by a unique index. It
 * also holds a name and a local name, an optional currency, a region, flag text, an
 * intra-community flag and an id from another system, and it implements ISyncable.
 */
using System;
using System.Data.Entity;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.MasterData
{
        public class Country : BaseEntity, DraviNix.GenericData.ISyncable
        {
            /// <summary>
            /// Entity key
            /// </summary>
            [Key]
            public int CountryId
            { get; set; }

            /// <summary>
            /// The unique index makes the database reject a second country with the same code.
            /// </summary>
            [Required]
            [MaxLength(2)]
            [Index(IsUnique = true)]
            public string CountryCode
            { get; set; }

            [MaxLength(50)]
            public string Name
            { get; set; }

            [MaxLength(50)]
            public string NameLocal
            { get; set; }

            /// <summary>
            /// Nullable, so a country can exist without a currency.
            /// </summary>
            public int? CurrencyId
            { get; set; }
            public virtual Currency Currency
            { get; set; }

            [MaxLength(50)]
            public string Region
            { get; set; }

            [MaxLength(80)]
            public string Flag
            { get; set; }

            public bool IsIntraComm
            { get; set; }

            /// <summary>
            /// Other system id
            /// </summary>
            [MaxLength(20)]
            public string CountryIdExternal
            { get; set; }


            [Timestamp]
            [ConcurrencyCheck]
            public byte[] RowVersion
            { get; set; }

        /// <summary>
        /// Gives code, name and key, for example "BE Belgium #3".
        /// </summary>
        public override string ToString()
        {
            return $"{CountryCode} {Name} #{CountryId}";
        }

        public static CachedEntity<Country> Cache = new CachedEntity<Country>();
    }
}
