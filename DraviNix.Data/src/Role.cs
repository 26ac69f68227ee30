/*
 * Describes a user role with a description of up to 50 characters and an integer
 * AssociatedSalesAction. Unlike the product entities, it does not derive from BaseEntity.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.Data
{
    public class Role : DraviNix.GenericData.ISyncable
    {
        /// <summary>
        /// The id is assigned by the application, not generated by the database.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int RoleId { get; set; }

        [MaxLength(50)]
        public string Description { get; set; }

        // Associeert een ingebouwde actie met deze role

        public int AssociatedSalesAction { get; set; }

        [MaxLength(8)]
        public byte[] RowVersion { get; set; }

        public override string ToString()
        {
            return string.Format("{0} #{1}", Description, RoleId);
        }
    }
}
