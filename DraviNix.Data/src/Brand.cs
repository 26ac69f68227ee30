using DraviNix.GenericData;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.Data
{
    /// <summary>
    /// BrandId is given by the caller, not by the database.
    /// </summary>
    public class Brand : BaseEntity, ISyncable
    {
        //Note: the Key in an interface independent of the code id
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int BrandId { get; set; }

        [MaxLength(50)]
        public string Description { get; set; }

        /// <summary>
        /// Id in external shop systems
        /// </summary>
        [MaxLength(20)]
        public string BrandIdExternal { get; set; }

        [MaxLength(8)]
        public byte[] RowVersion { get; set; }
    }
}
