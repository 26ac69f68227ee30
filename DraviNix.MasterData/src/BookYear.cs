/*
 * Holds a financial book year with its date range and journals. The class is marked for auditing,
 * uses a row version for concurrency, and keeps a shared cache of all rows.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using DraviNix.GenericData;
using DraviNix.MasterData;
using System;

namespace DraviNix.MasterData
{
    [Tools.Audit]
    public class BookYear : BaseEntity
    {
        [Key]
        public int BookYearId { get; set; }

        [Required]
        [StringLength(10)]
        public string Description { get; set; }

        public DateTime FromDate { get; set; }

        public DateTime ToDate { get; set; }

        public virtual List<Journal> Journals { get; set; }

        [Timestamp]
        public byte[] RowVersion { get; set; }

        public override string ToString()
        {
            // Formats as the description followed by both dates in dd-MM-yyyy form.
            return String.Format("{0} - {1:dd-MM-yyyy} > {2:dd-MM-yyyy}", this.Description, this.FromDate, this.ToDate);
        }
        /// <summary>
        /// Loads every book year with no includes and no filter.
        /// </summary>
        public static CachedEntity<BookYear> Cache = new CachedEntity<BookYear>();

    }
}
