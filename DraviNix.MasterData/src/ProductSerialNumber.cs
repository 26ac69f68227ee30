using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace DraviNix.MasterData
{
    /// <summary>
    /// Serial number of a product, with its customer history, counters and JSON-kept events.
    /// </summary>
    public class ProductSerialNumber : BaseEntity
    {
        /// <summary>
        /// Unieke id van het serienummer
        /// </summary>
        public int ProductSerialNumberId { get; set; }

        /// <summary>
        /// Unieke id van het product waar het serienummer van is
        /// </summary>
        public int? ProductId { get; set; }

        /// <summary>
        /// Het product waar het serienummer van is
        /// </summary>
        public Product Product { get; set; }

        /// <summary>
        /// Unieke id van de klant voor wie dit serienummer gemaakt is
        /// Enkel wanneer klant en serienummer op dat moment gelinkt zijn. In andere gevallen moet je dit opvragen via de toewijzingsktabel
        /// </summary>
        [ForeignKey("Customer")]
        public int? CustomerId { get; set; }

        /// <summary>
        /// De klant voor wie dit serienummer gemaakt is
        /// Enkel wanneer klant en serienummer op dat moment gelinkt zijn. In andere gevallen moet je dit opvragen via de toewijzingsktabel
        /// </summary>
        public Company Customer { get; set; }

        /// <summary>
        /// Het serienummer zelf
        /// </summary>
        [MaxLength(50)]
        public string SerialNumber { get; set; }

        /// <summary>
        /// Vrije commentaar
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// Bijhorende ontvangstlijn indien dit serienummer binnenkomt
        /// </summary>
        public int? ReceptionDetailId { get; set; }

        /// <summary>
        /// Ontvangstlijn waarin dit serienummer besteld en geleverd wordt
        /// </summary>
        public ReceptionDetail ReceptionDetail { get; set; }

        /// <summary>
        /// Bijhorende leverlijn indien dit serienummer buitengaat
        /// </summary>
        public int? DeliveryDetailId { get; set; }

        /// <summary>
        /// Leverlijn waarbij dit serienummer buitengaat
        /// </summary>
        public DeliveryDetail DeliveryDetail { get; set; }

        /// <summary>
        /// Verzameling van alle telwerken
        /// </summary>
        public List<LanmetoCounter> LanmetoCounters { get; set; }

        /// <summary>
        /// Assignment history; an entry without DateTo is the current assignment.
        /// </summary>
        public List<ProductSerialCustomer> ProductSerialCustomers { get; set; }
        /// <summary>
        /// Null when the history is not loaded or every assignment has an end date; with several
        /// open entries the first in list order wins.
        /// </summary>
        public Company CurrentCustomer => ProductSerialCustomers?.Where(psc => !psc.DateTo.HasValue).FirstOrDefault()?.Customer;


        /// <summary>
        /// Same open assignment as CurrentCustomer; null also when that assignment has no address.
        /// </summary>
        public CompanyAddress CurrentCustomerAddress => ProductSerialCustomers?.Where(psc => !psc.DateTo.HasValue).FirstOrDefault()?.CompanyAddress;

        /// <summary>
        /// Geoptimaliseerde property die de productomschrijving bevat
        /// </summary>
        public string ProductDescription => (Product?.Description ?? "");

        /// <summary>
        /// Samengevoegde weergave van het serienummer
        /// </summary>
        public string DisplayName => SerialNumber + " " + ProductDescription;

        /// <summary>
        /// De meest recente lanmeto teller voor dit serienummer
        /// </summary>
        public LanmetoCounter LastLanmetoCounter => LanmetoCounters?.OrderBy(x => x.DateTime).LastOrDefault();

        /// <summary>
        /// Alle gebeurtenissen die gekoppeld zijn aan deze serial.
        /// </summary>
        [NotMapped]
        public List<ProductSerialEvent> ProductSerialEvents { get; set; }

        /// <summary>
        /// Writes the events into the JSON data; a null or empty ProductSerialEvents
        /// gives an empty array.
        /// </summary>
        internal override void SerializeAdditionalJSON()
        {
            var list = new JArray();
            ProductSerialEvents?.ForEach(x => list.Add(JToken.FromObject(x)));
            JSONDataAsDynamic.ProductSerialEvents = list;
        }

        /// <summary>
        /// Leaves ProductSerialEvents null when the JSON has no events entry.
        /// </summary>
        internal override void DeSerializeAdditionalJSON()
        {
            this.ProductSerialEvents = ((List<ProductSerialEvent>)JSONDataAsDynamic.ProductSerialEvents?.ToObject<List<ProductSerialEvent>>());
        }
    }

    /// <summary>
    /// Informatie rond een gebeurtenis m.b.t. een gekoppelde serial. Deze gebeurtenis heeft altijd een bijhorende tonercounter.
    /// </summary>
    public class ProductSerialEvent
    {
        /// <summary>
        /// De datum en uur waarop deze gebeurtenis heeft plaatsgevonden.
        /// </summary>
        public DateTime DateTime { get; set; }

        /// <summary>
        /// Identifier van de klantlocatie.
        /// </summary>
        public string CustomerSite { get; set; }

        /// <summary>
        /// Random naam van de eigenschap. Wordt momenteel niet gebruikt...
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// De gebeurtenis zelf. Het lanmeto bericht waarvan het event gegenereerd werd.
        /// </summary>
        public string EventMessage { get; set; }

        /// <summary>
        /// Naam van het toner gerelateerd aan dit lanmeto bericht. Indien enter, wordt dit leeg gelaten.
        /// </summary>
        public string ReplacedToner { get; set; }

        /// <summary>
        /// Het niveau van de toner in procent. (vb. 13)
        /// </summary>
        public int LevelPercentage { get; set; }

        /// <summary>
        /// Whether the event has already been handled.
        /// </summary>
        public bool IsProcessed { get; set; }
    }

    /// <summary>
    /// Informatie rond de link tussen product en serienummer
    /// </summary>
    public class ProductSerialNumberDetail
    {
        /// <summary>
        /// Unieke id van de koppeling
        /// </summary>
        public int ProductSerialNumberDetailId { get; set; }

        /// <summary>
        /// Unieke id van het serienummer
        /// </summary>
        public int ProductSerialNumberId { get; set; }

        /// <summary>
        /// Het serienummer
        /// </summary>
        public ProductSerialNumber ProductSerialNumber { get; set; }

        /// <summary>
        /// Unieke id van het product
        /// </summary>
        public int ProductId { get; set; }

        /// <summary>
        /// Het product
        /// </summary>
        public Product Product { get; set; }

        /// <summary>
        /// Het serienummer
        /// </summary>
        [MaxLength(50)]
        public string SerialNumber { get; set; }
    }
}
