/*
 * Work order data: identifying reference, name and template and type ids, optional links to
 * contacts, companies, project, offer and price profile, free-text work descriptions, whole-number
 * planning figures, priority flags and an Address array.
 */
using System;

namespace DraviNix.BL.Blox.Models
{
    public class WorkOrder
    {
        public string ExternalReference { get; set; }
        public string Name { get; set; }
        public int TemplateId { get; set; }
        /// <summary>
        /// The linked ids are nullable so each link can stay unset, unlike TemplateId and TypeId,
        /// which default to 0.
        /// </summary>
        public int? PrimaryContactId { get; set; }
        public int? PrimaryCompanyId { get; set; }
        public int? InvoiceContactId { get; set; }
        public int? InvoiceCompanyId { get; set; }
        public int? DeliveryContactId { get; set; }
        public int? DeliveryCompanyId { get; set; }
        public int? ProjectId { get; set; }
        public int? OfferId { get; set; }
        public int? PriceProfileId { get; set; }
        public int TypeId { get; set; }
        /// <summary>
        /// Date and Time are two separate DateTime values; this class does not combine them.
        /// </summary>
        public DateTime Date { get; set; }
        public DateTime Time { get; set; }
        public string Description { get; set; }
        public string Cause { get; set; }
        public string Execution { get; set; }
        public string UsedParts { get; set; }
        public string FinishedRemark { get; set; }
        public string ExecutorInstructions { get; set; }
        public string OverrideColor { get; set; }
        public int Budget { get; set; }
        public int ExpectedTransportDistance { get; set; }
        public int DefaultHourlyWage { get; set; }
        public int DefaultPriceMarginPercentage { get; set; }
        public int EstimatedDays { get; set; }
        public bool IsHighPriority { get; set; }
        public bool BuildingOlderThanTenYears { get; set; }
        public Address[] Addresses { get; set; }
        public string MigrationId { get; set; }
    }
}
