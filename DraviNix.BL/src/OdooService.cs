/*
 * Imports confirmed sales orders from Odoo into the ERP. SyncOrders reads the last imported Odoo
 * id from the customer references of existing ERP orders and fetches newer orders in state "sale".
 * For each order it finds or creates the invoice customer, an optional delivery address company,
 * the ERP order and its lines, then saves them through SalesOrderBL. Each order uses its own
 * master context, while one Odoo context and one country list serve the whole run. Progress and
 * errors collect in a log that is mailed at the end, and a missing Amazon SKU stops the run before
 * that order is saved.
 */
using Newtonsoft.Json.Linq;
using Odoo.Data;
using DraviNix.BL.Helper;
using DraviNix.GenericData;
using DraviNix.MasterData;
using DraviNixFDM;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Text.RegularExpressions;

namespace DraviNix.BL
{
    public class OdooService
    {
        /// <summary>
        /// Can be run repeatedly: orders and lines already imported are found again by reference
        /// and by Odoo line id, so a rerun adds only what is missing.
        /// </summary>
        public void SyncOrders()
        {
            // Fixed ERP ids applied to every newly created order: price list, payment condition
            // and delivery condition.
            var webShopPriceListId = 2;
            var paymentConditionId = 2;
            var deliveryConditionId = 1;
            var odoo = new OdooContext();
            // Loaded once so that the country lookup for each partner is done in memory instead of
            // querying Odoo each time.
            var odooCountries = odoo.Countries.ToList();
            long lastOdooOrderId;
            using (var masterContext = new DraviNixMasterContext())
            {
                // The newest order carrying an "Odoo:" or "Amazon:" reference marks where the
                // previous run stopped. If there is none, the first run starts from the first order.
                var lastOrder = masterContext.SalesOrders
                    .Where(x => x.CustomersReference.StartsWith("Odoo:") || x.CustomersReference.StartsWith("Amazon:"))
                    .OrderByDescending(x => x.SalesOrderId)
                    .FirstOrDefault();
                //(local) ref = "Odoo: 356"
                //odoo ref = "S00356"

                lastOdooOrderId = lastOrder == null ? 0 : Convert.ToInt64(Regex.Match(lastOrder.CustomersReference, @"\d{3,5}").Value);
            }
            // The regex above takes the first run of three to five digits from the reference, e.g.
            // "Odoo: 356" gives 356, so only Odoo orders with a higher id and state "sale" are
            // fetched, ordered by name.
            var salesOrders = odoo.Model<Odoo.Data.Models.SalesOrder>()
                .Where(x => x.id > lastOdooOrderId && x.state == "sale") //"sale" => bevestigd
                .OrderBy("name")
                .ToList();

            // Collects both success lines and errors; any entry triggers the mail at the end.
            var errorLog = new List<string>();
            foreach (var odooSalesOrder in salesOrders)
            {
                Console.WriteLine("Odoo order " + odooSalesOrder.name);
                // The many-to-one field arrives as a JSON array whose first element is the linked
                // partner id; the shipping partner is read the same way and may be the same record
                // as the invoice partner.
                var partnerId = (odooSalesOrder.partner_invoice_id as JArray)[0].ToObject<long>();
                var odooPartnerInvoice = odoo.Partners.FirstOrDefault(x => x.id == partnerId);
                partnerId = (odooSalesOrder.partner_shipping_id as JArray)[0].ToObject<long>();
                var odooPartnershipping = odoo.Partners.FirstOrDefault(x => x.id == partnerId);
                // All order lines of this Odoo order, matched on order_id.
                var odooOrderDetails = odoo.Model<Odoo.Data.Models.SalesOrderDetail>()
                    .Where(x => x.order_id == (object)odooSalesOrder.id)
                    .ToList();

                // Each order gets its own context, so an order that is skipped or fails to save
                // leaves nothing tracked for the next one.
                using (var masterContext = new DraviNixMasterContext())
                {
                    // Customers are keyed by the Odoo invoice partner id, e.g. partner 42 gives
                    // "odoo: 42"; addresses are included so an existing delivery address can be
                    // found below.
                    var externalReference = $"odoo: {odooPartnerInvoice.id}";
                    var customer = masterContext.Companies.Include(nameof(Company.CompanyAddresses)).FirstOrDefault(x => x.CompanyIdExternal == externalReference);

                    // A customer is filled from the Odoo invoice partner only when it is created;
                    // an existing customer is not updated from Odoo.
                    if (customer == null)
                    {
                        customer = CompanyBL.New();

                        customer.Name = odooPartnerInvoice.name ?? "";
                        var (street, houseNumber, houseNumberExt) = AddressHelper.SplitAddress(odooPartnerInvoice.street);
                        customer.Address = street;
                        customer.HouseNumber = houseNumber;
                        // When splitting the street yields no house number, a street2 of at most
                        // five characters is taken as the house number; otherwise street2 becomes
                        // the second address line.
                        if (string.IsNullOrEmpty(customer.HouseNumber) && !string.IsNullOrEmpty(odooPartnerInvoice.street2) && odooPartnerInvoice.street2.Length <= 5)
                            customer.HouseNumber = odooPartnerInvoice.street2;
                        else
                            customer.Address2 = odooPartnerInvoice.street2;
                        customer.HouseNumberExtension = houseNumberExt;
                        customer.Zip = odooPartnerInvoice.zip;
                        customer.City = odooPartnerInvoice.city;
                        // The country is matched by the Odoo country's code against the ERP
                        // CountryCode.
                        var odooCountry = odooCountries.FirstOrDefault(x => x.id == Odoo.Data.Helper.GetId(odooPartnerInvoice.country_id));
                        var country = masterContext.Countries.FirstOrDefault(x => x.CountryCode == odooCountry.code);
                        customer.Country = country;
                        // Matches the language on the first two letters of the partner's language
                        // code, compared without case, e.g. "nl_BE" gives "nl". A partner without
                        // a language gets none.
                        var language = odooPartnerInvoice.lang == null ? null : masterContext.Languages.FirstOrDefault(x => x.LanguageCode.ToLower() == odooPartnerInvoice.lang.Substring(0, 2).ToLower());
                        customer.Language = language;
                        customer.IsCustomer = true;
                        customer.CompanyIdExternal = externalReference;
                        customer.SerializeJSONData();
                    }

                    // Stays null when invoice and shipping partner are the same, so the order then
                    // gets no separate delivery address.
                    CompanyAddress deliveryAddress = null;
                    if (odooPartnerInvoice.id != odooPartnershipping.id)
                    {
                        externalReference = $"odoo: {odooPartnershipping.id}";
                        // The shipping company is found by the reference a new one stores in
                        // CompanyIdExternal.
                        var shippingAddress = masterContext.Companies.FirstOrDefault(x => x.CompanyIdExternal == externalReference);
                        // A new shipping company is filled like the customer but without the
                        // street2 handling, and is linked to the customer through a new
                        // delivery-type CompanyAddress.
                        if (shippingAddress == null)
                        {
                            shippingAddress = CompanyBL.New();

                            shippingAddress.Name = odooPartnershipping.name ?? "";
                            var (street, houseNumber, houseNumberExt) = AddressHelper.SplitAddress(odooPartnershipping.street);
                            shippingAddress.Address = street;
                            shippingAddress.HouseNumber = houseNumber;
                            shippingAddress.HouseNumberExtension = houseNumberExt;
                            shippingAddress.Zip = odooPartnershipping.zip;
                            shippingAddress.City = odooPartnershipping.city;
                            var odooCountry = odooCountries.FirstOrDefault(x => x.id == Odoo.Data.Helper.GetId(odooPartnershipping.country_id));
                            var country = masterContext.Countries.FirstOrDefault(x => x.CountryCode == odooCountry.code);
                            shippingAddress.Country = country;
                            var language = odooPartnershipping.lang == null ? null : masterContext.Languages.FirstOrDefault(x => x.LanguageCode.ToLower() == odooPartnershipping.lang.Substring(0, 2).ToLower());
                            shippingAddress.Language = language;
                            shippingAddress.IsCustomer = true;
                            shippingAddress.CompanyIdExternal = externalReference;
                            shippingAddress.SerializeJSONData();

                            deliveryAddress = new CompanyAddress { AddressCompany = shippingAddress, AddressTypeCOID = (int)AddressTypes.Delivery };
                            // Linked through the Company navigation here, whereas the branch below
                            // adds the address to customer.CompanyAddresses.
                            deliveryAddress.Company = customer;
                        }
                        else
                        {
                            // An existing shipping company is reused; the customer gets a new
                            // delivery address only if none of its addresses points to that
                            // company yet.
                            deliveryAddress = customer.CompanyAddresses.FirstOrDefault(x => x.AddressCompanyId == shippingAddress.CompanyId);
                            if (deliveryAddress == null)
                            {
                                deliveryAddress = new CompanyAddress { AddressCompany = shippingAddress, AddressTypeCOID = (int)AddressTypes.Delivery };
                                customer.CompanyAddresses.Add(deliveryAddress);
                            }
                        }
                    }

                    // Stored references carry an "Odoo: " or "Amazon: " prefix before the id.
                    var customerReference = $"{odooSalesOrder.id}";
                    // An order already imported under either prefix is reloaded with its lines,
                    // products, deliveries and histories, so a rerun adds lines to it instead of
                    // creating a duplicate.
                    var newOrder = masterContext.SalesOrders.Include($"{nameof(SalesOrder.SalesOrderDetail)}.{nameof(SalesOrderDetail.Product)}")
                                    .Include($"{nameof(SalesOrder.SalesOrderDetail)}.{nameof(SalesOrderDetail.DeliveryDetails)}.Delivery")
                                    .Include(nameof(SalesOrder.DocumentHistories))
                                    .Include(nameof(SalesOrder.ProductStockHistories))
                                    .FirstOrDefault(x => x.CustomersReference == "Odoo: " + customerReference || x.CustomersReference == "Amazon: " + customerReference);
                    const long amazonProductId = 1078;
                    // An order counts as Amazon when any of its lines uses product 1078; this
                    // chooses the "Amazon" or "Odoo" prefix and puts the Amazon order reference in
                    // the comment.
                    var isAmazon = odooOrderDetails.Any(x => Odoo.Data.Helper.GetId(x.product_id).Value == amazonProductId);
                    // Header fields are set only on a new order; an existing order keeps its
                    // header.
                    if (newOrder == null)
                    {
                        newOrder = AbstractSalesOrderBL.New(SalesOrderTypes.Order);
                        newOrder.Customer = customer;
                        newOrder.OrderDate = odooSalesOrder.date_order;
                        newOrder.CustomersReference = (isAmazon ? "Amazon" : "Odoo") + ": " + customerReference;
                        newOrder.PriceList = masterContext.PriceLists.FirstOrDefault(x => x.PriceListId == webShopPriceListId);
                        newOrder.PaymentConditionId = paymentConditionId;
                        newOrder.DeliveryConditionId = deliveryConditionId;
                        newOrder.Comment = isAmazon ? "Amazon ref: " + odooSalesOrder.amazon_order_ref : null;
                    }

                    var stop = false; // error flag
                    foreach (var odooOrderDetail in odooOrderDetails)
                    {
                        // Lines already imported carry the Odoo line id as OrderItemId in their
                        // JSON data and are left unchanged.
                        var newOrderDetail = newOrder.SalesOrderDetail.FirstOrDefault(x => x.JSONDataAsDynamic.OrderItemId == odooOrderDetail.id);

                        if (newOrderDetail == null)
                        {
                            newOrderDetail = AbstractSalesOrderBL.NewDetail();
                            var productId = Odoo.Data.Helper.GetId(odooOrderDetail.product_id).Value;
                            Product erpProduct = null;
                            string productDescription = null;
                            // The quantity is the Odoo quantity still to deliver, not the ordered
                            // quantity.
                            decimal qty = (decimal)odooOrderDetail.qty_to_deliver;
                            switch (productId)
                            {
                                case 1078: // Amazon
                                           // bv: [ORW-0BUG-N8R0] Rode oorwarmers - 1 PAAR
                                    var amazonSKU = Regex.Match(odooOrderDetail.name, @"^\[(.*)\].*").Groups[1].Value;
                                    // The SKU is the text between the leading square brackets of
                                    // the line name, e.g. "[AB-12] Item" gives "AB-12", and it is
                                    // matched against CustomAttributeValue2 of a product
                                    // attribute.
                                    var amazonProductAttribute = masterContext.ProductAttributes.Include(nameof(ProductAttribute.Product)).FirstOrDefault(x => x.CustomAttributeValue2.Equals(amazonSKU));
                                    if (amazonProductAttribute == null)
                                    {
                                        var errorMessage = $"Fout bij de sync van de Odoo orders. Geen product in erp met amazon SKU [{amazonSKU}]";
                                        errorLog.Add(errorMessage);
                                        errorLog.Add($"Sync gestopt. Wijs in het ERP deze SKU toe als attribuut 'Amazon SKU' aan het juiste product");
                                        Console.WriteLine(errorMessage);
                                        // The break below leaves only the switch, so the line is
                                        // still built; the flag is checked after the loop and ends
                                        // the whole sync, so this order is not saved and later
                                        // orders wait for the next run.
                                        stop = true;
                                        break; // skip order
                                    }
                                    erpProduct = amazonProductAttribute.Product;
                                    newOrderDetail.Product = erpProduct;
                                    productDescription = erpProduct?.Description ?? newOrderDetail.Description;
                                    break;
                                // Shipping lines get a fixed description, quantity 1 and no ERP
                                // product.
                                case 1079: // Amazon shipping
                                    productDescription = "Shipping";
                                    qty = 1;
                                    break;
                                default:
                                    // productid, productcode, description ophalen
                                    var odooProduct = odoo.Products.FirstOrDefault(x => x.id == productId);
                                    // The ERP product is matched by a ProductCode equal to the
                                    // Odoo default_code; if none matches, the line gets no product
                                    // and uses the Odoo product name as its description.
                                    erpProduct = masterContext.Products.FirstOrDefault(x => x.ProductCode == odooProduct.default_code);
                                    productDescription = erpProduct?.Description ?? odooProduct.name;
                                    newOrderDetail.Product = erpProduct;
                                    break;
                            }

                            newOrderDetail.QuantityOrdered = qty;
                            newOrderDetail.Description = productDescription;
                            // The Odoo unit price is stored as the price including VAT.
                            newOrderDetail.PriceIncVat = Convert.ToDecimal(odooOrderDetail.price_unit);
                            newOrderDetail.JSONDataAsDynamic.OrderItemId = odooOrderDetail.id; // odoo id toevoegen aan jsondata
                            newOrderDetail.SerializeJSONData();
                            newOrder.SalesOrderDetail.Add(newOrderDetail);
                        }
                    }

                    // Breaks out of the order loop, not only this order; the mail below still goes
                    // out with the logged error.
                    if (stop)
                        break;

                    // Serializes the order's JSON data before handing the order to
                    // SalesOrderBL.Save with this order's context.
                    newOrder.SerializeJSONData();
                    var dataLogic = new SalesOrderBL();
                    var result = dataLogic.Save(newOrder, masterContext);
                    if (result.IsSucces)
                    {
                        // The delivery address is set only after a successful save, followed by a
                        // second SaveChanges.
                        if (deliveryAddress != null)
                        {
                            newOrder.DeliveryAddress = deliveryAddress;
                            masterContext.SaveChanges();
                        }

                        // Success entries name both the Odoo order and the ERP order id, so the
                        // mail also lists every imported order.
                        errorLog.Add($"Odoo order {odooSalesOrder.name} => ERP # {newOrder.SalesOrderId}");
                    }
                    else
                    {
                        errorLog.Add($"Fout bij odoo sync order {odooSalesOrder.name} => niet in ERP");
                    }
                }
            }

            // Log entries are joined with HTML line breaks into one mail body.
            if (errorLog.Count > 0)
            {
                var mail = new MailBL();
                mail.SendMail(ParameterBL.MailDefaultSender, "info@webshop.example", "Log van de sync Odoo orders", string.Join("<br>", errorLog));
            }
        }
    }
}
