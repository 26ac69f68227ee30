using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.MasterData
{
    /// <summary>
    /// Informatie rond de toewijzing van een serienummer tot een klant (en huidige plaats)
    /// </summary>
    public class ProductSerialCustomer
    {
        /// <summary>
        /// Unieke id van het toewijzing
        /// </summary>
        public int ProductSerialCustomerId { get; set; }

        /// <summary>
        /// Unieke id van het serienummer dat wordt toegewezen
        /// </summary>
        public int ProductSerialNumberId { get; set; }

        /// <summary>
        /// Het serienummer dat wordt toegewezen
        /// </summary>
        public ProductSerialNumber ProductSerialNumber { get; set; }

        /// <summary>
        /// Unieke id van de klant (op wie wordt het toegewezen?)
        /// </summary>
        [ForeignKey("Customer")]
        public int CustomerId { get; set; }

        /// <summary>
        /// De klant zelf
        /// </summary>
        public Company Customer { get; set; }

        /// <summary>
        /// Unieke id van het adres van de klant op wie het toegewezen wordt
        /// </summary>
        public int? CompanyAddressId { get; set; }

        /// <summary>
        /// Het adres van de klant op wie het toegewezen wordt
        /// </summary>
        public CompanyAddress CompanyAddress { get; set; }

        /// <summary>
        /// Datum vanaf wanneer het serienummer aan deze klant is toegewezen
        /// </summary>
        public DateTime DateFrom { get; set; }

        /// <summary>
        /// Datum tot wanneer dit de huidige klant was
        /// </summary>
        public DateTime? DateTo { get; set; }

        /// <summary>
        /// Vrije commentaar
        /// </summary>
        [MaxLength(250)]
        public string Comment { get; set; }
    }

}
