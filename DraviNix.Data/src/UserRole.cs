/*
 * Links one user to one role by id, with the key assigned by the application rather than the
 * database, plus a RowVersion byte array. ToString shows the user's full name and the role
 * description, falling back to the ids when a navigation is not loaded, for example 7 - 3.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using DraviNix.GenericData;

namespace DraviNix.Data
{
    public class UserRole : BaseEntity, ISyncable
    {
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.None)]
        public int UserRoleId { get; set; }

        public int Userid { get; set; }
        public virtual User User { get; set; }

        public int RoleId { get; set; }
        public virtual Role Role { get; set; }

        [MaxLength(8)]
        public Byte[] RowVersion { get; set; }

        public override string ToString()
        {
            return $"{this.User?.FullName ?? Userid.ToString()} - {this.Role?.Description ?? RoleId.ToString()}";
        }
    }
}
