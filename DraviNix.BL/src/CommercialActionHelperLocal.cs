/*
 * Fills in the data lookups of the commercial action helper from a DraviNixContext, with customers
 * read from a new DraviNixMasterContext. Every filter string follows the same path: it is set on
 * one of the shared DevExpress FilterControls and read back as a CriteriaOperator. That criteria
 * is converted to an Entity Framework expression and appended as a Where clause, and the query is
 * run and waited on. The constructor calls Initialise, so actions are loaded and shop validity
 * worked out as soon as the helper exists.
 */
using DevExpress.Data.Filtering;
using DevExpress.Data.Linq;
using DevExpress.Data.Linq.Helpers;
using DevExpress.XtraEditors;
using DraviNix.Data;
using DraviNix.GenericData;
using DraviNix.MasterData;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;


namespace DraviNix.BL
{
    /// <summary>
    /// Commercial action helper that reads actions, products and warehouses from the given
    /// DraviNixContext.
    /// </summary>
    public class CommercialActionHelperLocal : AbstractCommercialActionHelper
    {
        DraviNixContext DraviNixContext;

        public CommercialActionHelperLocal(DraviNixContext draviNixContext)
        {
            DraviNixContext = draviNixContext;
            // The context must be set before Initialise, because the overridden lookups it
            // triggers query it.
            Initialise();
        }

        public override List<ICommercialAction> GetActiveCommercialActions()
        {
            // An action is loaded when its validity overlaps a window of six months either side of
            // today; the exact date check happens later, in GetActionPrice.
            DateTime validFrom = DateTime.Today.AddMonths(6); 
            DateTime validTo = DateTime.Today.AddMonths(-6);
            // Product lines are loaded with the actions, so promotion prices can be read from each
            // action without further queries.
            var result = DraviNixContext.CommercialActions.Include("CommercialActionProducts")
                 .Where(ca => ca.ValidFrom <= validFrom && ca.ValidTo >= validTo)
                 .ToList<DraviNix.Data.CommercialAction>().ToList<ICommercialAction>();
            return result;
        }

        public override List<ICustomer> GetFilteredCustomers(string customerFilter)
        {
            using (DraviNixMasterContext context = new DraviNixMasterContext()) // all changes in current context would be saved
            {
                filterControlCustomer.FilterString = customerFilter;

                CriteriaOperator criteria = filterControlCustomer.FilterCriteria;
                CriteriaToEFExpressionConverter efConverter = new CriteriaToEFExpressionConverter();
                var filteredLocationTask = context.Companies.AppendWhere(efConverter, criteria).ToListAsync();

                // Result blocks until the query finishes, still inside the using block, so the
                // context is open while the rows are read.
                var filteredCompanies = filteredLocationTask.Result;

                return filteredCompanies.Select<dynamic, ICustomer>(x => (ICustomer)x).ToList();
            }
        }

        public override List<IProduct> GetFilteredProducts(string ProductFilter)
        {
            filterControlProduct.FilterString = ProductFilter;

            CriteriaOperator criteria = filterControlProduct.FilterCriteria;
            CriteriaToEFExpressionConverter efConverter = new CriteriaToEFExpressionConverter();
            var filteredLocationTask = DraviNixContext.Products.AppendWhere(efConverter, criteria).ToListAsync();

            var filteredProducts = filteredLocationTask.Result;
            return filteredProducts.Select<dynamic, IProduct>(p => (IProduct)p).ToList<IProduct>();
        }

        public override bool IsCommercialActionAllowedInThisShop(ICommercialAction commercialAction)
        {
            filterControlShop.FilterString = commercialAction.WarehouseFilter;

            CriteriaOperator criteria = filterControlShop.FilterCriteria;
               
            CriteriaToEFExpressionConverter efConverter = new CriteriaToEFExpressionConverter();
            var filteredLocationTask = DraviNixContext.Warehouses.AppendWhere(efConverter, criteria).ToListAsync();

            var filteredProducts = filteredLocationTask.Result;
            // The action is allowed when the current shop's id is among the warehouses that match
            // its filter.
            return filteredProducts.Any(x => ((IShop)x).WarehouseId == ParameterBL.CurrentShopId);
        }

    }
}
