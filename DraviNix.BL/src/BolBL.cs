/*
 * Imports open orders from the Bol retailer API into the local sales data. GetOrders first gets a
 * bearer token from GetToken using basic credentials, then lists the orders and fetches each one
 * in full through a client from getHttpClient, which reads the token field. For each order it
 * finds or creates the billing customer by email, and when shipping differs from billing it also
 * finds or creates a delivery company and a link to it. It then finds or creates the sales order
 * by its reference, adds each order item at most once, and saves through SalesOrderBL in a fresh
 * context per order. Progress goes to the Log event, and raw responses go to an optional log4net
 * logger.
 */
using System;
using System.Linq;
using System.Text;

using System.Net.Http;
using Newtonsoft.Json;
using System.Net.Http.Headers;

using DraviNix.Data;
using DraviNix.GenericData;
using DraviNix.MasterData;

using log4net;

namespace DraviNix.BL
{
    public class BolBL
    {
        /// <summary>
        /// Set by GetOrders at the start of every run and read by getHttpClient when it builds a
        /// client, so GetToken has to finish before any client is made.
        /// </summary>
        string token;

        /// <summary>
        /// These initializers read ParameterBL once, when the instance is constructed; later
        /// changes to those parameters are not seen by an existing BolBL.
        /// </summary>
        int bolPriceListId = ParameterBL.BolPriceLisstId;
        string userName = ParameterBL.BolUsername;
        string password = ParameterBL.BolPassword;
        /// <summary>
        /// The payment and delivery condition ids are copied only onto sales orders created here;
        /// existing orders keep their own.
        /// </summary>
        int paymentConditionId = ParameterBL.BolPaymentConditionId;
        int deliveryConditionId = ParameterBL.BolDeliveryConditionId;

        public delegate void LogDelegate(string logtext);
        /// <summary>
        /// GetOrders raises this on its first line, so at least one handler has to be attached
        /// before GetOrders is called.
        /// </summary>
        public event LogDelegate Log;

        /// <summary>
        /// Orders are handled one at a time. A failed detail fetch or a failed save is logged, and
        /// the loop moves on to the next order.
        /// </summary>
        public async System.Threading.Tasks.Task GetOrders(log4net.ILog log = null)
        {
            Log("Get bol orders start");

            //haal eerst de token op voor authenthicatie
            token = await GetToken();

            //bestellingen ophalen
            var httpClient = getHttpClient();
            var response = await httpClient.GetAsync("https://api.bol.com/retailer/orders");

            //de json parsen naar een Order class
            string content = await response.Content.ReadAsStringAsync();
            // Raw JSON is written at debug level only when a logger is passed in.
            log?.Debug("Bol orders: " + content);
            // Only the orders list is used from this summary; addresses and items come from the
            // per-order call below.
            Orders orders = JsonConvert.DeserializeObject<Orders>(content);
            
            //als er geen bestellingen zijn hoeven we niets te doen
            if (orders.orders == null)
            {
                // A null list, for example when the JSON has no orders key, ends the run with
                // nothing saved.
                Log("No orders to process");
                return;
            }

            //doorloop alle bestellingen (die moeten wel eerst opgehaald worden)
            //zodat je details krijgt, zoals het adres van de bestelling.
            foreach (var order in orders.orders)
            {
                Log("Order " + order.orderId);

                response = await httpClient.GetAsync($"https://api.bol.com/retailer/orders/" + order.orderId);
                if (!response.IsSuccessStatusCode)
                {
                    // Only this order is skipped; the remaining orders still use the same client
                    // and token.
                    Log("      Error getting order: " + response.StatusCode);
                    continue;
                }
                content = await response.Content.ReadAsStringAsync();
                log?.Debug("Bol order: " + content);
                Order singleOrder = JsonConvert.DeserializeObject<Order>(content);

                // Each order gets its own context, so pending changes from a failed save are
                // thrown away with the context and do not reach the next order.
                using (DraviNixMasterContext context = new DraviNixMasterContext())
                {

                
                    //kijk of de klant al bestaat, op basis van het email adres (kan eventueel aangeleverd worden)
                    Company customer = context.Companies.Include("CompanyAddresses").FirstOrDefault(x => x.Email == singleOrder.billingDetails.email);

                    //bestaat niet, dan maken we er een nieuwe klant van
                    if (customer == null)
                    {
                        // The name is surname, a space, then first name; for example, surname A
                        // and first name B give "A B".
                        customer = CompanyBL.New();
                        customer.Name = singleOrder.billingDetails.surname + " " + singleOrder.billingDetails.firstName;
                        //klant persoonlijke gegevens
                        customer.Address = singleOrder.billingDetails.streetName;
                        customer.HouseNumber = singleOrder.billingDetails.houseNumber;
                        customer.HouseNumberExtension = singleOrder.billingDetails.houseNumberExtension;
                        customer.Zip = singleOrder.billingDetails.zipCode;
                        customer.City = singleOrder.billingDetails.city;
                        customer.Email = singleOrder.billingDetails.email;
                        // Country becomes null when no row has this code.
                        var country = context.Countries.FirstOrDefault(x => x.CountryCode == singleOrder.billingDetails.countryCode);
                        customer.Country = country;
                        // Language is taken from shipmentDetails because BillingDetails has no
                        // language field; it becomes null when no row matches.
                        var language = context.Languages.FirstOrDefault(x => x.LanguageCode == singleOrder.shipmentDetails.language);
                        customer.Language = language;
                        
                        customer.IsCustomer = true;

                        customer.SerializeJSONData();
                        
                        Log(string.Format("      new customer {0}", customer));
                    }

                    // Stays null when shipping matches billing; in that case the order gets no
                    // DeliveryAddress assignment below.
                    CompanyAddress deliveryAddress = null;
                    //kijk of er een afwijkend deliveryadres voorkomt
                    if (singleOrder.IsShipmentDifferentFromBilling)
                    {
                        // The delivery company is matched on the shipment email, separately from
                        // the billing customer.
                        Company shippingAddress = null;
                        {
                            //bestaat het bedrijf al op basis van het email adres
                            shippingAddress = context.Companies.FirstOrDefault(x => x.Email == singleOrder.shipmentDetails.email);

                            //zo niet, maak dan een nieuwe
                            if (shippingAddress == null)
                            {
                                shippingAddress = CompanyBL.New();
                                shippingAddress.Name = singleOrder.shipmentDetails.surname + " " + singleOrder.shipmentDetails.firstName;
                                //klant persoonlijke gegevens
                                shippingAddress.Address = singleOrder.shipmentDetails.streetName;
                                shippingAddress.HouseNumber = singleOrder.shipmentDetails.houseNumber;
                                shippingAddress.HouseNumberExtension = singleOrder.shipmentDetails.houseNumberExtension;
                                shippingAddress.Zip = singleOrder.shipmentDetails.zipCode;
                                shippingAddress.City = singleOrder.shipmentDetails.city;
                                shippingAddress.Email = singleOrder.shipmentDetails.email;
                                var country = context.Countries.FirstOrDefault(x => x.CountryCode == singleOrder.shipmentDetails.countryCode);
                                shippingAddress.Country = country;
                                var language = context.Languages.FirstOrDefault(x => x.LanguageCode == singleOrder.shipmentDetails.language);
                                shippingAddress.Language = language;

                                shippingAddress.IsCustomer = true;

                                shippingAddress.SerializeJSONData();

                                // A new shipping company always gets a fresh link of type Delivery
                                // that points to it.
                                deliveryAddress = new CompanyAddress()
                                {
                                    AddressCompany = shippingAddress,
                                    AddressTypeCOID = (int)AddressTypes.Delivery
                                };

                                // Ties the link to the customer through its Company property, not
                                // by adding it to customer.CompanyAddresses as the other branch
                                // does.
                                deliveryAddress.Company = customer;

                                Log(string.Format("      new deliveryaddress {0}", shippingAddress));

                            }
                            else
                            {
                                // Looks for an existing link from the customer to the shipping
                                // company, so the same delivery address is not added twice.
                                deliveryAddress = customer.CompanyAddresses.FirstOrDefault(x => x.AddressCompany?.CompanyId == shippingAddress.CompanyId);
                                // Any existing link to that company is reused whatever its address
                                // type; a new Delivery link is added only when none exists.
                                if (deliveryAddress == null)
                                {
                                    deliveryAddress = new CompanyAddress()
                                    {
                                        AddressCompany = shippingAddress,
                                        AddressTypeCOID = (int)AddressTypes.Delivery
                                    };

                                    customer.CompanyAddresses.Add(deliveryAddress);
                                }
                            }
                        }
                    }

                    //kijk of de bestelling al bestaat
                    SalesOrder salesOrder = context.SalesOrders.Include("SalesOrderDetail.Product").Include("SalesOrderDetail.DeliveryDetails.Delivery").Include("DocumentHistories").Include("ProductStockHistories").FirstOrDefault(x => x.CustomersReference == singleOrder.OurReference);
                    // The match uses CustomersReference equal to OurReference, for example "Bol:
                    // 1043" for order id 1043, so importing the same order again reuses the sales
                    // order instead of creating a second one.
                    if (salesOrder == null)
                    {
                        // These fields are set only on creation; a reused order keeps its
                        // customer, price list and conditions.
                        salesOrder = AbstractSalesOrderBL.New(SalesOrderTypes.Order);
                        salesOrder.Customer = customer;
                        salesOrder.OrderDate = singleOrder.orderPlacedDateTime;
                        salesOrder.CustomersReference = singleOrder.OurReference;
                        // PriceList becomes null when no list has the configured id.
                        salesOrder.PriceList = context.PriceLists.FirstOrDefault(x => x.PriceListId == bolPriceListId);
                        salesOrder.PaymentConditionId = paymentConditionId;
                        salesOrder.DeliveryConditionId = deliveryConditionId;
                    }

                    //controleer ook of er producten bij zitten
                    foreach (OrderItem orderItem in singleOrder.orderItems)
                    {
                        //kijk eerst of er geen regel bestaat met al het orderItem id.
                        SalesOrderDetail salesOrderDetail = salesOrder.SalesOrderDetail.FirstOrDefault(x => {
                            // Compares the order item id stored in each existing line's JSON data
                            // with the incoming id. A second run with item 77 finds the line
                            // written in the first run and adds nothing.
                            return x.JSONDataAsDynamic.BolOrderItemId == orderItem.orderItemId;
                        });
                        //bestaat niet, dan voegen we de regel toe
                        if (salesOrderDetail == null)
                        {
                            // The detail is created before the product check; when the product is
                            // unknown it is dropped without being added to the order.
                            salesOrderDetail = AbstractSalesOrderBL.NewDetail();

                            // A missing product code gives null here; the line is then logged
                            // and skipped.
                            var product = context.Products.FirstOrDefault(x => x.ProductCode == orderItem.offer.reference);
                            if (product == null)
                            {
                                Log("      Unknown product " + orderItem.offer.reference);
                                // Only this line is skipped. The order is still saved, even when
                                // every product on it is unknown.
                                continue;
                            }
                            salesOrderDetail.Product = product;
                            // Uses the ordered quantity as given; quantityShipped and
                            // quantityCancelled are not applied.
                            salesOrderDetail.QuantityOrdered = orderItem.quantity;
                            salesOrderDetail.Description = product.Description;
                            // unitPrice arrives as a double and is stored as a decimal price
                            // including VAT.
                            salesOrderDetail.PriceIncVat = Convert.ToDecimal(orderItem.unitPrice);

                            //we slaan het bol orderItemId op om het uniek te maken, zodat we er niet meer dan een keer in komen.
                            salesOrderDetail.JSONDataAsDynamic.BolOrderItemId = orderItem.orderItemId;
                            salesOrderDetail.SerializeJSONData();

                            salesOrder.SalesOrderDetail.Add(salesOrderDetail);

                        }
                    }

                    
                    SalesOrderBL bl = new SalesOrderBL();
                    // Save receives the same context that loaded or created the customer, the
                    // delivery link and the order.
                    ActionResult res = bl.Save(salesOrder, context);
                    if (res.IsSucces)
                    {
                        //als een deliveryaddress is gemaakt, wijs deze toe aan de order
                        if (deliveryAddress != null)
                        {
                            // The delivery address is assigned only after a successful save, then
                            // written with a second SaveChanges on the same context; a failed save
                            // leaves it unassigned.
                            salesOrder.DeliveryAddress = deliveryAddress;
                            context.SaveChanges();
                        }
                    }
                    else
                    {
                        Log("      Error saving order: " + res.Message);
                    }
                    deliveryAddress = null;
                }
            }


            Log("Get bol orders end");
        }

        /// <summary>
        /// The user name and password are joined by a colon, ASCII-encoded and Base64-encoded for
        /// the Basic header; for example, "u" and "p" give "u:p", which becomes "dTpw". The
        /// access_token value from the JSON response is returned.
        /// </summary>
        public async System.Threading.Tasks.Task<string> GetToken()
        {
            HttpClient httpClient = new HttpClient();
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(System.Text.ASCIIEncoding.ASCII.GetBytes($"{userName}:{password}")));
            var response = await httpClient.PostAsync($"https://login.bol.com/token?grant_type=client_credentials", null);
            string content = await response.Content.ReadAsStringAsync();
            dynamic x = JsonConvert.DeserializeObject(content);
            string t = x.access_token;
            
            return t;
        }

        /// <summary>
        /// Builds a new client on every call, with the current token as Bearer and an Accept header
        /// for the v10 retailer media type. GetOrders makes one and reuses it for all its requests.
        /// </summary>
        private HttpClient getHttpClient()
        {
            HttpClient httpClient = new HttpClient();
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/vnd.retailer.v10+json"));

            return httpClient;
        }

    }
}
