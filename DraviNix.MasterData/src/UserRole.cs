/*
 * Links one user to one role. The Timestamp row version lets a save detect that the row changed
 * since it was read.
 */
using System;
using System.ComponentModel.DataAnnotations;
using DraviNix.GenericData;

namespace DraviNix.MasterData
{
    public class UserRole : BaseEntity, ISyncable
    {
        public int UserRoleId { get; set; }

        public int Userid { get; set; }
        public virtual User User { get; set; }

        public int RoleId { get; set; }
        public virtual Role Role { get; set; }

        [Timestamp]
        public Byte[] RowVersion { get; set; }

        /// <summary>
        /// Falls back to the ids when User or Role is null. For example, user 7 with role 2 not
        /// loaded gives "7 - 2".
        /// </summary>
        public override string ToString()
        {
            return $"{this.User?.FullName ?? Userid.ToString()} - {this.Role?.Description ?? RoleId.ToString()}";
        }
    }
}
