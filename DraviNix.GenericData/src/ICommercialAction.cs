/*
 * Describes a discount rule with a validity window, priority, stop flag, filters on customers,
 * products and warehouses, trigger settings, optional quantity and discount values, and a list of
 * per-product entries.
 */
using System;
using System.Collections.Generic;

namespace DraviNix.GenericData
{
    public interface ICommercialAction
    {
        int CommercialActionId { get; set; }
        int CommercialActionStateCOID { get; set; }
        int CommercialActionTypeCOID { get; set; }
        DateTime ValidFrom { get; set; }
        DateTime ValidTo { get; set; }
        int Priority { get; set; }
        bool StopProcessing { get; set; }
        bool ApplyOnNetPrices { get; set; }
        string CustomerFilter { get; set; }
        string ProductFilter { get; set; }
        string WarehouseFilter { get; set; }
        int TriggerModeCOID { get; set; }
        string TriggerBarcode { get; set; }
        /// <summary>
        /// The quantity, discount rate and discount amount pairs are nullable, so null marks a
        /// value that is not set, which is different from zero.
        /// </summary>
        decimal? Qty1 { get; set; }
        decimal? Qty2 { get; set; }
        decimal? DiscountRate1 { get; set; }
        decimal? DiscountRate2 { get; set; }
        decimal? DiscountAmount1 { get; set; }
        decimal? DiscountAmount2 { get; set; }

        /// <summary>
        /// Only a getter is exposed, so callers of the interface can change the list's contents but
        /// cannot replace the list.
        /// </summary>
        List<ICommercialActionProduct> ICommercialActionProducts { get; }

        #region added
        List<IProduct> FilteredProducts { get; set; }
        List<ICustomer> FilteredCustomers { get; set; }
        bool IsValidInCurrentShop { get; set; }
        bool? IsManuallyActivated { get; set; }
        /// <summary>
        /// IsEnabled has no setter, so its value comes from the implementing class.
        /// </summary>
        bool IsEnabled { get; }
        #endregion added

    }
}
