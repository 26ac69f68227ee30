/*
 * Row that marks one object, named by type name and id text, as held by a named holder until a
 * given time.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.MasterData
{
    public class ObjectLock
    {
        public ObjectLock()
        {
        }

        public int ObjectLockId { get; set; }

        /// <summary>
        /// ObjectName and ObjectId together form a unique index, so one object can have at most one
        /// lock row.
        /// </summary>
        [Index("IX_ObjectLockUnique", 1, IsUnique = true), MaxLength(100)]
        public string ObjectName { get; set; }

        [Index("IX_ObjectLockUnique", 2, IsUnique = true), MaxLength(50)]
        public string ObjectId { get; set; }

        [MaxLength(100)]
        public string LockedBy { get; set; }

        public DateTime LockedUntil { get; set; }
    }
}
