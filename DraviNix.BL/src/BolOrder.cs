/*
 * Holds the shapes that Newtonsoft.Json fills from the retailer order responses. Orders wraps the
 * listing, and Order holds one fetched order with its items, shipment details and billing details.
 * Property names mirror the JSON keys. Order adds two computed members that BolBL relies on:
 * OurReference, the key for finding an existing sales order, and IsShipmentDifferentFromBilling,
 * which decides whether a delivery company and address link are handled.
 */
using System;
using System.Collections.Generic;

namespace DraviNix.BL
{
    public class Order
    {
        public string orderId { get; set; }
        public DateTime orderPlacedDateTime { get; set; }
        public List<OrderItem> orderItems { get; set; }
        public bool pickupPoint { get; set; }
        public ShipmentDetails shipmentDetails { get; set; }
        public BillingDetails billingDetails { get; set; }


        /// <summary>
        /// Prefixes the id, so id 1043 gives "Bol: 1043". BolBL stores and searches
        /// CustomersReference with this value, so changing the prefix leaves earlier imports
        /// unmatched and they would be created again.
        /// </summary>
        public string OurReference { get => "Bol: " + orderId; }
        /// <summary>
        /// True when any name, street, house number, extension, zip, city or country field differs.
        /// The != operator compares strings by ordinal value, so a case difference alone counts as
        /// different. Email, salutation and company are not compared. Both detail objects must be
        /// non-null.
        /// </summary>
        public bool IsShipmentDifferentFromBilling 
        { 
            get => 
                (
                    shipmentDetails.firstName != billingDetails.firstName
                    || shipmentDetails.surname != billingDetails.surname
                    || shipmentDetails.streetName != billingDetails.streetName
                    || shipmentDetails.houseNumber != billingDetails.houseNumber
                    || shipmentDetails.houseNumberExtension != billingDetails.houseNumberExtension
                    || shipmentDetails.zipCode != billingDetails.zipCode
                    || shipmentDetails.city != billingDetails.city
                )
                || shipmentDetails.countryCode != billingDetails.countryCode;
        }
    }

    /// <summary>
    /// BolBL reads orderItemId for de-duplication, offer.reference as the product code, and
    /// quantity and unitPrice for the order line.
    /// </summary>
    public class OrderItem
    {
        public string orderItemId { get; set; }
        public string ean { get; set; }
        public string fulfilmentMethod { get; set; }
        public string fulfilmentStatus { get; set; }
        public int quantity { get; set; }
        public int quantityShipped { get; set; }
        public int quantityCancelled { get; set; }
        public bool cancellationRequest { get; set; }
        public DateTime latestChangedDateTime { get; set; }
        public Fulfilment fulfilment { get; set; }
        public Offer offer { get; set; }
        public BolProduct product { get; set; }
        public double unitPrice { get; set; }
        public double commission { get; set; }
    }

    /// <summary>
    /// orders stays null when the listing has no orders key, and BolBL treats that as nothing to
    /// import.
    /// </summary>
    public class Orders
    {
        public List<Order> orders { get; set; }
    }

    /// <summary>
    /// email is the key used to find an existing customer.
    /// </summary>
    public class BillingDetails
    {
        public string salutation { get; set; }
        public string firstName { get; set; }
        public string surname { get; set; }
        public string streetName { get; set; }
        public string houseNumber { get; set; }
        public string houseNumberExtension { get; set; }
        public string zipCode { get; set; }
        public string city { get; set; }
        public string countryCode { get; set; }
        public string email { get; set; }
        public string company { get; set; }
        public string orderReference { get; set; }
    }

    public class Fulfilment
    {
        public string method { get; set; }
        public string distributionParty { get; set; }
        public string latestDeliveryDate { get; set; }
        public string expiryDate { get; set; }
        public string timeFrameType { get; set; }
    }

    public class Offer
    {
        public string offerId { get; set; }
        public string reference { get; set; }
    }

    public class BolProduct
    {
        public string ean { get; set; }
        public string title { get; set; }
    }

    public class Root
    {
    }

    /// <summary>
    /// language sets the language of both the new customer and the new delivery company.
    /// </summary>
    public class ShipmentDetails
    {
        public string salutation { get; set; }
        public string firstName { get; set; }
        public string surname { get; set; }
        public string streetName { get; set; }
        public string houseNumber { get; set; }
        public string houseNumberExtension { get; set; }
        public string zipCode { get; set; }
        public string city { get; set; }
        public string countryCode { get; set; }
        public string email { get; set; }
        public string company { get; set; }
        public string language { get; set; }
    }


}
