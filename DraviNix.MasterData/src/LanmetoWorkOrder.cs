/*
 * Stores a service work order for a customer company, optionally for an address and a
 * serial-numbered machine. It keeps a state and a priority as Code foreign keys, an optional
 * assigned user, and requested and planned dates. Histories, executions and attached documents
 * hang below it. The state enum property only casts the stored COID, so enum values must match
 * Code ids.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using DraviNix.GenericData;

namespace DraviNix.MasterData
{
    /// <summary>
    /// Service work order for a customer, optionally for one machine (serial number).
    /// </summary>
    public class LanmetoWorkOrder
    {
        public int LanmetoWorkOrderId { get; set; }

        public DateTime DateTime { get; set; }

        public int? ProductSerialNumberId { get; set; }
        public ProductSerialNumber ProductSerialNumber { get; set; }

        /// <summary>
        /// CustomerId does not follow the Company navigation's name, so the attribute is needed to
        /// link them.
        /// </summary>
        [ForeignKey("Company")]
        public int CustomerId { get; set; }
        public Company Company { get; set; }

        public int? CompanyAddressId { get; set; }
        public CompanyAddress CompanyAddress { get; set; }

        [MaxLength(250)]
        public string Description { get; set; }

        public string Comment { get; set; }

        [ForeignKey("LanmetoWorkOrderStateCode")]
        public int LanmetoWorkOrderStateCOID { get; set; }
        public Code LanmetoWorkOrderStateCode { get; set; }

        /// <summary>
        /// Reading casts the stored int; a COID with no matching member yields an unnamed enum
        /// value, not an error.
        /// </summary>
        [NotMapped]
        public LanmetoWorkOrderStates LanmetoWorkOrderState { get => (LanmetoWorkOrderStates)LanmetoWorkOrderStateCOID; set => LanmetoWorkOrderStateCOID = (int)value; }

        /// <summary>
        /// The ForeignKey attribute pairs AssignedToUserId with the User navigation, because the
        /// names differ; null means no one is assigned.
        /// </summary>
        [ForeignKey("User")]
        public int? AssignedToUserId { get; set; }
        public User User { get; set; }

        public DateTime? RequestedDate { get; set; }
        public DateTime? PlannedDate { get; set; }

        /// <summary>
        /// Priority is a required code with no enum wrapper, so it is set through the COID.
        /// </summary>
        [ForeignKey("PriorityCode")]
        public int PriorityCOID { get; set; }
        public Code PriorityCode { get; set; }

        public List<History> Histories { get; set; }
        public List<LanmetoWorkExecution> LanmetoWorkExecutions { get; set; }
        public List<AttachedDocument> AttachedDocuments { get; set; }

        public override string ToString()
        {
            return $"Werkorder #{LanmetoWorkOrderId} {Description}";
        }
    }
}
