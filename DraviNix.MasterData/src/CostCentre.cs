/*
 * Cost centre master record with a required description of up to 50 characters and an optional
 * account number of up to 10. RowVersion lets the database detect concurrent edits.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.MasterData
{
    public class CostCentre : BaseEntity
    {
        [Key]
        public int CostCentreId
        { get; set; }

        [StringLength(50)]
        [Required]
        public string Description { get; set; }
                
        [StringLength(10)]
        public string AccountNo { get; set; }

        [Timestamp]
        public byte[] RowVersion
        { get; set; }

    }
}
