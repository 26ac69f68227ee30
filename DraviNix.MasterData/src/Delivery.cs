/*
 * A delivery to a customer from a warehouse, with requested and actual dates, state and type
 * codes, delivery and payment conditions, comments, document and stock histories, and its detail
 * lines. The Display properties choose where the goods go, and TotalWeight sums the lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.MasterData
{
    public class Delivery
    {

        [Key]
        public int DeliveryId
        { get; set; }

        [ForeignKey("DeliveryType")]
        public int DeliveryTypeCOID { get; set; }
        public Code DeliveryType
        { get; set; }


        public DateTime RequestedDeliveryDate
        { get; set; }

        public DateTime? DeliveryDate
        { get; set; }

        [ForeignKey("DeliveryState")]
        public int DeliveryStateCOID { get; set; }
        public Code DeliveryState
        { get; set; }        


        [ForeignKey("Customer")]
        public int CustomerId
        { get; set; }
        public Company Customer
        { get; set; }

        /// <summary>
        /// Optional; with no delivery address, the Display properties use the customer's own data.
        /// </summary>
        [ForeignKey("DeliveryAddress")]
        public int? DeliveryAddressId
        { get; set; }
        public CompanyAddress DeliveryAddress
        { get; set; }

        public int WarehouseId
        { get; set; }
        public Warehouse Warehouse
        { get; set; }

        [MaxLength(50)]
        public string CustomersReference
        { get; set; }

        public int DeliveryConditionId
        { get; set; }
        public DeliveryCondition DeliveryCondition
        { get; set; }

        public int PaymentConditionId
        { get; set; }
        public PaymentCondition PaymentCondition
        { get; set; }



        public string Comment
        { get; set; }
        public bool PrintCommentOnDeliveryNote
        { get; set; }

        public virtual List<DocumentHistory> DocumentHistories
        { get; set; }

        public virtual List<ProductStockHistory> ProductStockHistories
        { get; set; }

        public virtual List<DeliveryDetail> DeliveryDetails { get; set; }


        /// <summary>
        /// Each field falls back on its own: if a delivery address is set but its company has no
        /// value for that field, the customer's value is used, so one label can mix both sources.
        /// When DeliveryAddress is set, its AddressCompany must be loaded; otherwise Customer must
        /// be loaded.
        /// </summary>
        public string DeliveryNameDisplay => DeliveryAddress?.AddressCompany.Name ?? Customer.Name;
        public string DeliveryName2Display => DeliveryAddress?.AddressCompany.Name2 ?? Customer.Name2;
        public string DeliveryAddressDisplay => DeliveryAddress?.AddressCompany.Address ?? Customer.Address;
        public string DeliveryAddressFullDisplay => DeliveryAddress?.AddressCompany.AddressFull ?? Customer.AddressFull;

        public string DeliveryAddres2Display => DeliveryAddress?.AddressCompany.Address2 ?? Customer.Address2;
        public string DeliveryZipDisplay => DeliveryAddress?.AddressCompany.Zip ?? Customer.Zip;
        public string DeliveryCityDisplay => DeliveryAddress?.AddressCompany.City ?? Customer.City;
        public Country DeliveryCountryDisplay => DeliveryAddress?.AddressCompany.Country ?? Customer.Country;
        /// <summary>
        /// This property also copes with a delivery address whose company is not loaded, falling
        /// back to the customer's email.
        /// </summary>
        public string DeliveryEmailDisplay => DeliveryAddress?.AddressCompany?.Email ?? Customer.Email;
        public string DeliveryPhoneDisplay => DeliveryAddress?.AddressCompany.Phone ?? Customer.Phone;
        public string DeliveryContactDisplay => DeliveryAddress?.AddressCompany.ContactName ?? Customer.ContactName;
        /// <summary>
        /// Adds up each line's product weight times its actual quantity. DeliveryDetails must be
        /// loaded, and each line reads the state of its own Delivery.
        /// </summary>
        public decimal TotalWeight => DeliveryDetails.Sum(dd => dd.Weight);








    }
}
