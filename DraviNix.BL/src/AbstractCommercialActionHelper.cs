/*
 * Works out the special price a product gets from commercial actions, and lets actions be switched
 * on by hand or by a scanned barcode. Initialise loads the action list from the subclass and must
 * run before any other public method, because the list stays null until then. It also marks each
 * action as valid or not in the current shop. GetActionPrice walks the enabled actions by
 * ascending Priority and skips those whose state, dates or shop rule them out. It then either
 * keeps the lowest promotion price or applies discounts one on top of another, caching product and
 * customer filter results on each action after first use.
 */
using DevExpress.Data.Filtering;
using DevExpress.Data.Linq;
using DevExpress.Data.Linq.Helpers;
using DevExpress.XtraEditors;
using DraviNix.GenericData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace DraviNix.BL
{
    public abstract class AbstractCommercialActionHelper
    {
        /// <summary>
        /// Filled by Initialise and read by every public method below, so those calls fail on a
        /// null list if Initialise has not run.
        /// </summary>
        private List<ICommercialAction> ActiveCommercialActions = null;
        /// <summary>
        /// Shared DevExpress filter controls that the subclass lookups use to turn filter strings
        /// into criteria; created once in Initialise and reused for every filter.
        /// </summary>
        internal FilterControl filterControlProduct;
        internal FilterControl filterControlCustomer;
        internal FilterControl filterControlShop;

        public enum PriceExOrIncVat { ExVat, IncVat };


        /// <summary>
        /// GetActionPrice wraps the action's ProductFilter in parentheses before passing it here.
        /// </summary>
        public abstract List<IProduct> GetFilteredProducts(string ProductFilter);
        public abstract List<ICustomer> GetFilteredCustomers(string customerFilter);
        public abstract List<ICommercialAction> GetActiveCommercialActions();
        /// <summary>
        /// Called by Initialise only for actions that have a warehouse filter.
        /// </summary>
        public abstract Boolean IsCommercialActionAllowedInThisShop(ICommercialAction commercialAction);

        public void Initialise()
        {
            ActiveCommercialActions = GetActiveCommercialActions();

            // The controls are created before the loop because a subclass's
            // IsCommercialActionAllowedInThisShop can read filterControlShop while the loop runs.
            filterControlProduct = new FilterControl();
            filterControlCustomer = new FilterControl();
            filterControlShop = new FilterControl();

            foreach (ICommercialAction currentCommercialAction in ActiveCommercialActions)
            {
                // An action with no warehouse filter counts as valid in every shop; only a filled
                // filter asks the subclass.
                currentCommercialAction.IsValidInCurrentShop = true;
                if (!String.IsNullOrEmpty(currentCommercialAction.WarehouseFilter))
                {
                    currentCommercialAction.IsValidInCurrentShop = IsCommercialActionAllowedInThisShop(currentCommercialAction);
                }            
            }
        }

        /// <summary>
        /// Price in the result stays null when no action changes it. A missing Quantity counts as
        /// zero in the volume checks, and PriceManuallyEntered, when given, replaces Product.Price
        /// as the base for discounts.
        /// </summary>
        public CommercialActionPrice GetActionPrice(IProduct Product, ICustomer Customer,
                                                    IShop Warehouse, PriceExOrIncVat priceExOrIncVat,
                                                    Decimal? Quantity = null, Decimal? PriceManuallyEntered = null)
        {
            CommercialActionPrice commercialActionPrice = new CommercialActionPrice();

            // Lower Priority values run first, which matters because discounts compound and
            // StopProcessing ends the walk.
            foreach (ICommercialAction commercialAction in ActiveCommercialActions.Where(ca => ca.IsEnabled).OrderBy(ca => ca.Priority))
            {
                // Skip this commercial action if it is not active, not in the date range, not allowed in this warehouse.
                if (commercialAction.CommercialActionStateCOID != (int)CommercialActionStates.Active
                    || DateTime.Today < commercialAction.ValidFrom
                    || DateTime.Today > commercialAction.ValidTo
                    || !commercialAction.IsValidInCurrentShop) continue;

                // A promotion gives a fixed price per product, and the lowest of several matching
                // promotions is kept: promotion prices 9 then 7 leave 7, and a later 8 is ignored.
                if (commercialAction.CommercialActionTypeCOID == (int)CommercialActionTypes.Promotion)
                {
                    if (!checkCustomer(commercialAction, Customer)) continue;

                    // Only product lines whose DeleteCOID is Active count; a product with no such
                    // line gets nothing from this promotion.
                    ICommercialActionProduct commercialActionProduct = commercialAction.ICommercialActionProducts.FirstOrDefault(cap => cap.ProductId == Product.ProductId && cap.DeleteCOID == (int)DeleteStates.Active);
                    if (commercialActionProduct != null)
                    {
                        Decimal? newPrice = (priceExOrIncVat == PriceExOrIncVat.ExVat ? commercialActionProduct.PriceExVat : commercialActionProduct.PriceIncVat);
                        if (newPrice != null && (commercialActionPrice.Price == null || commercialActionPrice.Price > newPrice))
                        {
                            commercialActionPrice.Price = newPrice;
                            // On a promotion, StopProcessing ends the walk only when this
                            // promotion actually lowered the price.
                            if (commercialAction.StopProcessing) break;
                        }
                    }
                }
                else 
                {
                    // Discount actions skip net-priced products unless the action allows net
                    // prices.
                    if (!commercialAction.ApplyOnNetPrices && Product.IsNetPrice) continue;

                    if (!String.IsNullOrEmpty(commercialAction.ProductFilter))
                    {
                        // Matching products are fetched once per action and cached on it. A filter
                        // that throws is cached as an empty list, so the action then matches no
                        // product.
                        if (commercialAction.FilteredProducts == null)
                            try
                            {
                                commercialAction.FilteredProducts = GetFilteredProducts("(" + commercialAction.ProductFilter + ")");
                            }
                            catch (Exception)
                            {
                                commercialAction.FilteredProducts = new List<IProduct>();
                            }
                        if (!commercialAction.FilteredProducts.Any(x => x.ProductId == Product.ProductId))
                            continue;
                    }
                    
                    if (!checkCustomer(commercialAction, Customer)) continue;
                    
                    #region process commercial action

                    CommercialActionTypes thisCommercialActionType = (CommercialActionTypes)commercialAction.CommercialActionTypeCOID;
                    
                   
                    // Each discount starts from the price left by earlier actions and falls back
                    // to the manual or list price only when none set one, so discounts stack: an
                    // amount of 5 after an earlier amount of 3 on a price of 50 gives 42.
                    decimal originalPrice = PriceManuallyEntered ?? Product.Price;
                    switch (thisCommercialActionType) 
                    {
                        // NoInvoicing changes only the sales detail type and leaves Price as it
                        // was.
                        case CommercialActionTypes.NoInvoicing:
                            commercialActionPrice.SalesDetailType = SalesDetailTypes.NoInvoicing;
                            break;
                        case CommercialActionTypes.GlobalDiscountRate:
                            commercialActionPrice.Price = (commercialActionPrice.Price ?? originalPrice) * (1 - (commercialAction.DiscountRate1 ?? 0) / 100);
                            break;
                        case CommercialActionTypes.VolumeDiscountRate:
                            // The higher tier Qty2 is tested first, so it wins once reached. With
                            // Qty1 10 and Qty2 50, a quantity of 60 uses rate 2, 20 uses rate 1,
                            // and 5 or a missing quantity changes nothing unless a tier is zero or
                            // less.
                            if (commercialAction.Qty2 != null && (Quantity ?? 0) >= commercialAction.Qty2)
                            {
                                commercialActionPrice.Price = (commercialActionPrice.Price ?? originalPrice) * (1 - (commercialAction.DiscountRate2 ?? 0) / 100);
                            }
                            else if (commercialAction.Qty1 != null && (Quantity ?? 0) >= commercialAction.Qty1)
                            {
                                commercialActionPrice.Price = (commercialActionPrice.Price ?? originalPrice) * (1 - (commercialAction.DiscountRate1 ?? 0) / 100);
                            }
                            break;
                        case CommercialActionTypes.GlobalDiscountAmount:
                            // A missing DiscountAmount1 leaves the price unchanged.
                            commercialActionPrice.Price = (commercialActionPrice.Price ?? originalPrice) - (commercialAction.DiscountAmount1 ?? 0);
                            break;
                        case CommercialActionTypes.VolumeDiscountAmount:
                            if (commercialAction.Qty2 != null && (Quantity ?? 0) >= commercialAction.Qty2)
                            {
                                commercialActionPrice.Price = (commercialActionPrice.Price ?? originalPrice) - commercialAction.DiscountAmount2;
                            }
                            else if (commercialAction.Qty1 != null && (Quantity ?? 0) >= commercialAction.Qty1)
                            {
                                commercialActionPrice.Price = (commercialActionPrice.Price ?? originalPrice) - commercialAction.DiscountAmount1;
                            }
                            break;
                        case CommercialActionTypes.Bundle:
                            throw new Exception(String.Format("Commercial action of type {0} not yet implemented", thisCommercialActionType));
                    }
                    #endregion
                    // For discount actions, StopProcessing ends the walk after this action whether
                    // or not it changed the price.
                    if (commercialAction.StopProcessing) break;
                }
            }

            return commercialActionPrice;
        }

        /// <summary>
        /// An action without a customer filter matches anyone, including a null customer, while
        /// with a filter a null customer never matches. Matching compares CompanyId against the
        /// filtered list, which is fetched once and cached on the action.
        /// </summary>
        private Boolean checkCustomer(ICommercialAction commercialAction, ICustomer Customer)
        {
            if (String.IsNullOrEmpty(commercialAction.CustomerFilter))
                return true;
            else
            {
                if (Customer == null)
                    return false;
                else
                {
                    if (commercialAction.FilteredCustomers == null)
                        commercialAction.FilteredCustomers = GetFilteredCustomers(commercialAction.CustomerFilter);
                    return commercialAction.FilteredCustomers.Any(company => company.CompanyId == Customer.CompanyId);
                }
            }
        }


        #region manual activation
        /// <summary>
        /// Runs every check and reports each failure through SetError, setting IsManuallyActivated
        /// only when no error was reported; an unknown id returns at once.
        /// </summary>
        public ActionResult ManualActivation(int CommercialActionId)
        {
            ActionResult result = new ActionResult();

            ICommercialAction commercialAction = ActiveCommercialActions.FirstOrDefault(x => x.CommercialActionId == CommercialActionId);
            if (commercialAction == null)
            {
                result.SetError("Deze commerciële bestaat niet.");
                return result;
            }


            if (commercialAction.CommercialActionStateCOID != (int)CommercialActionStates.Active)
            {
                result.SetError("Deze commerciële is niet actief.");
            }
            if (DateTime.Today < commercialAction.ValidFrom)
            {
                result.SetError(String.Format("Deze commerciële is pas geldig vanaf {0}.", commercialAction.ValidFrom));
            }
            if (DateTime.Today > commercialAction.ValidTo)
            {
                result.SetError(String.Format("Deze commerciële is maar geldig tot {0}.", commercialAction.ValidTo));
            }
            if (!commercialAction.IsValidInCurrentShop)
            {
                result.SetError("Deze commerciële is niet geldig in deze winkel.");
            }
            if (!result.HasErrors)
            {
                commercialAction.IsManuallyActivated = true;
                result.IsSucces = true;
            }
            return result;
        }

        /// <summary>
        /// Sets the flag to false rather than null, so an explicit deactivation stays distinct from
        /// the cleared state that Reset leaves.
        /// </summary>
        public ActionResult ManualDeactivation(int CommercialActionId)
        {
            ActionResult result = new ActionResult();

            ICommercialAction commercialAction = ActiveCommercialActions.FirstOrDefault(x => x.CommercialActionId == CommercialActionId);
            if (commercialAction != null)
            {
                commercialAction.IsManuallyActivated = false;
                result.IsSucces = true;
            }
            else
            {
                result.SetError("Deze commerciële bestaat niet.");
            }
            return result;
        }

        /// <summary>
        /// TriggerBarcode is used as a regular expression, so it can match anywhere in the barcode
        /// unless anchored, and every barcode-triggered action that matches is activated. Unlike
        /// ManualActivation, no state, date or shop check is made, and when nothing matches
        /// IsSucces stays false with no error set.
        /// </summary>
        public ActionResult BarcodeActivation(String Barcode)
        {
            ActionResult result = new ActionResult();

            foreach (ICommercialAction commercialAction in ActiveCommercialActions)
            {
                if (commercialAction.TriggerModeCOID == (int)CommercialActionTriggerModes.Barcode)
                {

                    if (Regex.IsMatch(Barcode, commercialAction.TriggerBarcode))
                    {
                        commercialAction.IsManuallyActivated = true;
                        result.IsSucces = true;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Clears the manual flag of every loaded action back to null.
        /// </summary>
        public ActionResult Reset()
        {
            ActiveCommercialActions.ForEach(x => x.IsManuallyActivated = null);
            return new ActionResult { IsSucces = true };
        }

        #endregion

    }
}
