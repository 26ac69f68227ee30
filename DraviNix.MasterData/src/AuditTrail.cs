/*
 * Records one audited change per row: which entity and key, when, by which user, which field, and
 * its old and new values.
 */
using DraviNix.GenericData;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.MasterData
{
    public class AuditTrail 
    {
        [Key]
        public int AuditTrailId { get; set; }

        public string EntityName { get; set; }
        public string EntityKey { get; set; }

        public DateTime AuditDateTime { get; set; }

        /// <summary>
        /// Holds a single character for the kind of change.
        /// </summary>
        [StringLength(1)]
        public string CreateUpdateDelete { get; set; }

        public int UserId { get; set; }

        [StringLength(20)]
        public string FieldName { get; set; }

        /// <summary>
        /// Old and new values are limited to 50 characters each.
        /// </summary>
        [StringLength(50)]
        public string OldValue { get; set; }

        [StringLength(50)]
        public string NewValue { get; set; }

        [StringLength(50)]
        public string Info { get; set; }

    }
}
