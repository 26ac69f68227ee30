/*
 * Defines a user record for entity mapping, where annotations mark required fields, length limits,
 * a concurrency row version and an optional default-warehouse link. It builds a display name from
 * the name parts and id, and keeps one static cache shared across all users.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using DraviNix.GenericData;

namespace DraviNix.MasterData
{
    public class User : BaseEntity, ISyncable, IUser
    {
        public int UserId { get; set; }

        [Required()]
        [MaxLength(25)]
        public string Name { get; set; }

        [Required()]
        [MaxLength(25)]
        public string FirstName { get; set; }

        public int UserProfileId { get; set; }

        [MaxLength(11)]
        public string InszNumber { get; set; }
        [MaxLength(11)]
        public string BisNumber { get; set; }

        [MaxLength(50)]
        public string Email { get; set; }

        [Timestamp]
        public Byte[] RowVersion { get; set; }

        public virtual List<UserRole> UserRoles { get; set; }

        [MaxLength(32)]
        public string PasswordHash { get; set; }

        /// <summary>
        /// The key is nullable, so a user may have no default warehouse.
        /// </summary>
        [ForeignKey("DefaultWarehouse")]
        public int? DefaultWarehouseId { get; set; }
        public Warehouse DefaultWarehouse { get; set; }
        public bool LimitUserToDefaultWarehouse { get; set; }

        public bool ApplyRoleBasedSecurity { get; set; }

        /// <summary>
        /// Name is uppercased with a null check, so Name "Smith", FirstName "Anna" and UserId 7
        /// give "SMITH Anna (7)". FullName returns this same text.
        /// </summary>
        public override string ToString()
        {
            return $"{this.Name?.ToUpper()} {this.FirstName} ({this.UserId})";
        }

        public string FullName => this.ToString();

        public static CachedEntity<User> Cache = new CachedEntity<User>();
    }
}
