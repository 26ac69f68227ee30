/*
 * Checks how CommercialActionHelperLocal prices products under automatic global discount actions
 * stored in the till database. The first test stores three products and two rate actions that
 * share one product filter, then asks for each product's price incl. VAT. The second stores an
 * amount action with no amount set and checks that the price stays as it was. Each test removes
 * the actions it added in a finally block, because other tests of the collection sell from the
 * same database; the products and the VAT row remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DraviNix.Data;
using DraviNix.GenericData;
using Xunit;

namespace DraviNix.BL.Tests
{
    [Collection(TillFixture.Collection)]
    public class CommercialActionTests
    {
        [Fact]
        public void TheStoredProductFilterSelectsTheDiscountedProducts()
        {
            Product water, cola, wine;
            using (var context = new DraviNixContext())
            {
                TillFixture.AddCodes(context, CommercialActionStates.Active, CommercialActionTypes.GlobalDiscountRate, CommercialActionTriggerModes.Automatic,
                    ProductStates.Active, Units.Piece, SalesStates.AllowSales);
                // VAT 99 is added only when missing, so the test can run again on a database that
                // already holds it.
                if (context.Vats.Find(99) == null) context.Vats.Add(new Vat { VatId = 99, VatCode = "21", VatRate = 21m, DeleteCOID = 2001 });
                // Ids and codes derive from the id argument: product(3, null) becomes 99003 with
                // code CA3 and no family.
                Product product(int id, int? familyId) => new Product
                {
                    ProductId = 99000 + id, ProductCode = "CA" + id, Description = "Actie " + id, Price = 10m, VatId = 99, ProductFamilyId = familyId,
                    ProductStateCOID = (int)ProductStates.Active, UnitCOID = (int)Units.Piece, SalesStateCOID = (int)SalesStates.AllowSales, DeleteCOID = 2001
                };
                context.Products.AddRange(new[] { water = product(1, 10), cola = product(2, 20), wine = product(3, null) });
                // Both actions share the product filter, which matches family 10 or code CA3.
                // Water and wine fall under it; cola, in family 20, does not.
                CommercialAction action(int id, decimal rate, DateTime validTo) => new CommercialAction
                {
                    CommercialActionId = 99000 + id, Description = "Dranken -" + rate + "%", ValidFrom = DateTime.Today.AddDays(-10), ValidTo = validTo,
                    CommercialActionStateCOID = (int)CommercialActionStates.Active, CommercialActionTypeCOID = (int)CommercialActionTypes.GlobalDiscountRate,
                    TriggerModeCOID = (int)CommercialActionTriggerModes.Automatic, DiscountRate1 = rate,
                    ProductFilter = "[ProductFamilyId] = 10 Or [ProductCode] = 'CA3'", CommercialActionProducts = new List<CommercialActionProduct>(), DeleteCOID = 2001
                };
                // The second action ended yesterday and no longer applies.
                context.CommercialActions.AddRange(new[] { action(1, 20m, DateTime.Today), action(2, 50m, DateTime.Today.AddDays(-1)) });
                context.SaveChanges();
            }

            using (var context = new DraviNixContext())
            {
                try
                {
                    var helper = new CommercialActionHelperLocal(context);
                    // Asks for the action price incl. VAT with the two other arguments null and
                    // returns only its Price, which is expected to be null when no action covers
                    // the product.
                    decimal? price(Product p) => helper.GetActionPrice(p, null, null, AbstractCommercialActionHelper.PriceExOrIncVat.IncVat).Price;

                    // Water at 10.00 less the 20 % of the running action comes to 8.00; this
                    // expected value leaves no room for the expired 50 % action, which would give
                    // 5.00.
                    Assert.Equal(8m, price(water));
                    Assert.Null(price(cola));
                    Assert.Equal(8m, price(wine));
                }
                finally
                {
                    // Other tests of this collection sell from the same database.
                    context.CommercialActions.RemoveRange(context.CommercialActions.Where(a => a.CommercialActionId > 99000));
                    context.SaveChanges();
                }
            }
        }

        [Fact]
        public void AnAmountActionWithoutItsAmountKeepsThePrice()
        {
            // No product filter: the action applies to any product, stored or not.
            var product = new Product { ProductId = 99004, Price = 10m };
            using (var context = new DraviNixContext())
            {
                TillFixture.AddCodes(context, CommercialActionStates.Active, CommercialActionTypes.GlobalDiscountAmount, CommercialActionTriggerModes.Automatic);
                context.CommercialActions.Add(new CommercialAction
                {
                    CommercialActionId = 99004, Description = "Korting zonder bedrag", ValidFrom = DateTime.Today.AddDays(-1), ValidTo = DateTime.Today,
                    CommercialActionStateCOID = (int)CommercialActionStates.Active, CommercialActionTypeCOID = (int)CommercialActionTypes.GlobalDiscountAmount,
                    TriggerModeCOID = (int)CommercialActionTriggerModes.Automatic,
                    CommercialActionProducts = new List<CommercialActionProduct>(), DeleteCOID = 2001
                });
                context.SaveChanges();
                try
                {
                    // The product is never saved, and its price of 10.00 comes back unchanged.
                    Assert.Equal(10m, new CommercialActionHelperLocal(context).GetActionPrice(product, null, null, AbstractCommercialActionHelper.PriceExOrIncVat.IncVat).Price);
                }
                finally
                {
                    // The action is removed by its id in finally, so it never outlives the test.
                    context.CommercialActions.Remove(context.CommercialActions.Find(99004));
                    context.SaveChanges();
                }
            }
        }
    }
}
