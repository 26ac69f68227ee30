/*
 * Reads commercial actions, customers, products and warehouses from a master database context, and
 * turns DevExpress filter strings into query conditions on them. Each filtering method first sets
 * the string on a filter control from the base class, then reads back its parsed criteria.
 * Customers are filtered in memory after loading, while products and warehouses get the criteria
 * appended to the database query. The context is passed in once and shared by all calls.
 */
using DevExpress.Data.Filtering;
using DevExpress.Data.Linq;
using DevExpress.Data.Linq.Helpers;
using DraviNix.GenericData;
using DraviNix.MasterData;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Dynamic;
using System.Linq.Dynamic.Core;

namespace DraviNix.BL
{
    public class CommercialActionHelperMaster : AbstractCommercialActionHelper
    {
        private DraviNixMasterContext draviNixMasterContext;
        public CommercialActionHelperMaster(DraviNixMasterContext DraviNixMasterContext)
        {
            this.draviNixMasterContext = DraviNixMasterContext;
        }

        public override List<ICommercialAction> GetActiveCommercialActions()
        {
            // Returns only active actions whose validity range includes today, with both ends
            // inclusive; Include loads each action's products along with it.
            return draviNixMasterContext.CommercialActions.Include("CommercialActionProducts")
                                                         .Where(ca => ca.CommercialActionStateCOID == (int)CommercialActionStates.Active )
                                                         .Where(ca => ca.ValidFrom <= DateTime.Today && ca.ValidTo >= DateTime.Today )
                                                         .ToList().ToList<ICommercialAction>();
        }
        public override List<ICustomer> GetFilteredCustomers(String customerFilter)
        {
            filterControlCustomer.FilterString = customerFilter;
            CriteriaOperator filterCriteria = filterControlCustomer.FilterCriteria;

            var whereClause = CriteriaToWhereClauseHelper.GetDynamicLinqWhere(filterCriteria);
            // All active customer companies are loaded first, so the dynamic where clause below
            // runs in memory over this list, not in the database.
            List<Company> orgListE = draviNixMasterContext.Companies.Where(c => c.IsCustomer == true && c.DeleteCOID == (int)DeleteStates.Active).ToList<Company>();
            List<Company> orgList = orgListE.AsQueryable().Where(whereClause).ToList<Company>();
            return orgList.Select(c => (ICustomer)c).ToList<ICustomer>();
        }

        public override List<IProduct> GetFilteredProducts(String ProductFilter)
        {
            filterControlProduct.FilterString = ProductFilter;
            CriteriaOperator filterCriteria = filterControlProduct.FilterCriteria;
            List<object> orgList;
            // Include brings back each product's category, family and department chain together
            // with the product.
            var queryable = draviNixMasterContext.Products.Include("ProductCategory.ProductFamily.ProductDepartment");
            var converter = new CriteriaToEFExpressionConverter();
            var query = ((IQueryable)queryable).AppendWhere(converter, filterCriteria);
            // Result blocks the caller until the asynchronous query completes.
            orgList = query.ToListAsync().Result;

            return orgList.Select(p => (IProduct)p).ToList<IProduct>();
        }

        public override bool IsCommercialActionAllowedInThisShop(ICommercialAction commercialAction)
        {
            filterControlShop.FilterString = commercialAction.WarehouseFilter;
            CriteriaOperator filterCriteria = filterControlShop.FilterCriteria;

            List<object> orgList;
            var queryable = draviNixMasterContext.Warehouses;
            var converter = new CriteriaToEFExpressionConverter();
            var query = ((IQueryable)queryable).AppendWhere(converter, filterCriteria);
            orgList = query.ToListAsync().Result;

            // True only if some warehouse matched by the action's filter has the current shop's
            // id; an empty match list gives false.
            return orgList.Any(x => ((IShop)x).WarehouseId == ParameterBL.CurrentShopId);
        }
    }
}
