/*
 * Describes an access role, optionally tied to a form and a category, that can deny access and
 * takes part in syncing through ISyncable.
 */
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using DraviNix.GenericData;

namespace DraviNix.MasterData
{
    public class Role : BaseEntity, ISyncable
    {
        public int RoleId { get; set; }
        [MaxLength(50)]
        public string Description { get; set; }
        public int? AssociatedSalesAction { get; set; }
        public string FormName { get; set; }
        public RoleCategories? RoleCategory { get; set; }
        public bool DenyAccess { get; set; }
        /// <summary>
        /// Timestamp makes this the row version that Entity Framework checks on update to detect
        /// concurrent changes.
        /// </summary>
        [Timestamp]
        public byte[] RowVersion { get; set; }

        public override string ToString()
        {
            // Example: Description "Sales" with RoleId 3 gives "Sales #3".
            return $"{Description} #{RoleId}";
        }
    }
}
