/*
 * Maps Odoo records to classes. OdooModel names the Odoo model each class stands for, and the
 * lowercase property names match Odoo's field names so JSON binds by name. Fields typed object
 * hold many2one values and are read with Helper.GetId.
 */
using System;

namespace Odoo.Data.Models
{
    // Only the fields this program reads; Odoo sends false for an empty many2one field.

    [OdooModel("res.partner")]
    public class Partner
    {
        public long id { get; set; }
        public string name { get; set; }
        public string street { get; set; }
        /// <summary>
        /// Only street2 carries FalseAsNullConverter, so an empty street2 arrives as null.
        /// </summary>
        [Newtonsoft.Json.JsonConverter(typeof(FalseAsNullConverter))]
        public string street2 { get; set; }
        public string zip { get; set; }
        public string city { get; set; }
        /// <summary>
        /// GetId turns [id, name] into the id, which matches Country.id, or gives null when Odoo
        /// sent false.
        /// </summary>
        public object country_id { get; set; }
        public string lang { get; set; }
    }

    [OdooModel("res.country")]
    public class Country
    {
        public long id { get; set; }
        public string code { get; set; }
    }

    [OdooModel("product.product")]
    public class Product
    {
        public long id { get; set; }
        public string default_code { get; set; }
        public string name { get; set; }
    }

    /// <summary>
    /// Invoice and Journal hold no fields, only their model name.
    /// </summary>
    [OdooModel("account.move")]
    public class Invoice
    {
    }

    [OdooModel("account.journal")]
    public class Journal
    {
    }

    [OdooModel("sale.order")]
    public class SalesOrder
    {
        public long id { get; set; }
        public string state { get; set; }
        public string name { get; set; }
        public object partner_invoice_id { get; set; }
        public object partner_shipping_id { get; set; }
        public DateTime date_order { get; set; }
        public string amazon_order_ref { get; set; }
    }

    [OdooModel("sale.order.line")]
    public class SalesOrderDetail
    {
        public long id { get; set; }
        public object order_id { get; set; }
        public object product_id { get; set; }
        public double qty_to_deliver { get; set; }
        public double price_unit { get; set; }
        public string name { get; set; }
    }
}
