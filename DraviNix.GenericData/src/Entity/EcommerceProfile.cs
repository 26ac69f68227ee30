/*
 * Holds the settings of one e-commerce connection as plain settable properties: base URL and
 * credentials, price list, sync interval, stock options, and the delivery condition, payment
 * condition and warehouse ids. Nothing here checks or combines them.
 */
namespace DraviNix.GenericData.Entity
{
    public class EcommerceProfile
    {
        public string Name { get; set; }

        public string Description { get; set; }
        
       
        public string EcommerceConnectionStringForSyncMasterDatabase { get; set; }
        
        public int EcommercePriceListId { get; set; }
        
        public string EcommerceBaseUrl { get; set; }
        
        public string EcommerUserName { get; set; }
       
        public string EcommercePassword { get; set; }

        public string EcommerceCustomerKey { get; set; }

        public string EcommerceCustomerSecret { get; set; }
        
        public int EcommerceAutoSyncIntervalInMinutes { get; set; }
        
        public bool EcommerceStockManagedByEcommerce { get; set; }

        /// <summary>
        /// Held as one string; its format is neither defined nor parsed here.
        /// </summary>
        public string EcommerceSelectedWarehousesForEcommerceStock { get; set; }

        public string EcommerOrderStatusToDownload { get; set; }

        public int SalesOrderDeliveryConditionId { get; set; }

        public int SalesOrderPaymentConditionId { get; set; }

        public int WarehouseId { get; set; }

        public string BasicAuthUserName { get; set; }

        public string BasicAuthPassword { get; set; }
    }
}
