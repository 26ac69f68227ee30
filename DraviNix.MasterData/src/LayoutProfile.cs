/*
 * Stores a named layout profile that owns a list of containers, with a database row version used
 * to detect concurrent updates.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Collections.Generic;
using DraviNix.GenericData;

namespace DraviNix.MasterData
{
    public partial class LayoutProfile : BaseEntity, ISyncable
    {
        public int LayoutProfileID { get; set; }

        [MaxLength(50), Required]
        public string Description { get; set; }

        public virtual List<LayoutProfileContainer> LayoutProfileContainers { get; set; }


        /// <summary>
        /// The database sets this value, and EF fails an update whose row version changed since
        /// loading.
        /// </summary>
        [Timestamp]
        public byte[] RowVersion { get; set; }
    }
}
