/*
 * Rebuilds the application menu tables from scratch by deleting every existing menu row, then
 * adding and saving a fixed set of menu trees. Deletion runs in rounds, and each round removes
 * only menus that no remaining menu names as parent. Each round is saved before the next, so
 * children are always removed before their parents. The new trees are nested ApplicationMenu
 * objects whose child lists go in with each root, and one SaveChanges at the end writes them all.
 */
using DraviNix.GenericData;
using DraviNix.MasterData;
using System.Collections.Generic;
using System.Linq;

namespace DraviNix.BL
{
    public class ApplicationMenuBL
    {
        public static void AddStandardMenu(DraviNixMasterContext context)
        {
            List<ApplicationMenu> generationMenus = context.ApplicationMenus.ToList<ApplicationMenu>();
            // Each pass of the outer loop peels off the current leaves; a three-level tree takes
            // three rounds and three saves.
            while (generationMenus.Count > 0)
            {
                // i advances only when the candidate is kept, because removing it shifts the next
                // item into position i.
                for (int i = 0; i < generationMenus.Count; )
                {
                    ApplicationMenu deleteCandidate = generationMenus[i];
                    // A menu is a leaf when no menu still in the list has it as parent. Children
                    // removed in an earlier round are gone from the list, so their parents become
                    // leaves in the next round.
                    if (!generationMenus.Any(am => am.ParentApplicationMenuId == deleteCandidate.ApplicationMenuId))
                    {
                        context.ApplicationMenus.Remove(deleteCandidate);
                        generationMenus.Remove(deleteCandidate);
                    }
                    else i++;
                }
                // Saving per round sends the child deletions to the database before any parent
                // deletion.
                context.SaveChanges();
            }

            // Each entry takes a number, and entries built from a number alone carry no name or
            // form; the root ends with an entry built from ApplicationMenuActions.Exit.
            ApplicationMenu myMenu = new ApplicationMenu("Bestand", 100, new List<ApplicationMenu>(){
                    new ApplicationMenu("Stamgegevens", 100, new List<ApplicationMenu>(){
                    new ApplicationMenu("CompanyForm", 100),
                    new ApplicationMenu("UserForm", 300),
                    new ApplicationMenu("CountryForm", 400),
                    new ApplicationMenu("LanguageForm", 500),
                    new ApplicationMenu("CurrencyForm", 600),
                        new ApplicationMenu("CustomAttributeForm", 700)
            }),
                    new ApplicationMenu("Boekhouding", 200, new List<ApplicationMenu>(){
                    new ApplicationMenu("VatForm", 100),
                    new ApplicationMenu("JournalForm", 200),
                    new ApplicationMenu("BookYearForm", 300),
                    new ApplicationMenu("CostTypeForm", 400),
                    new ApplicationMenu("CostCentreForm", 500),
                    new ApplicationMenu("PaymentConditionForm", 600),
                    new ApplicationMenu("PaymentMethodForm", 700),
                    new ApplicationMenu("DeliveryConditionForm", 800)
            }),
                    new ApplicationMenu("Kassa", 300, new List<ApplicationMenu>(){
                    new ApplicationMenu("LayoutProfileForm", 200),
                    new ApplicationMenu("PosForm", 200)
            }),
                    new ApplicationMenu("PictureForm", 400),
                    new ApplicationMenu(500),
                    new ApplicationMenu("SyncForm", 600),
                    new ApplicationMenu("ImportForm", 650),
                        new ApplicationMenu("Systeem", 700, new List<ApplicationMenu>(){
                    new ApplicationMenu("ParameterForm", 200),
                    new ApplicationMenu("LookUpForm", 250),
                    new ApplicationMenu(300),
                    new ApplicationMenu("MasterDataForm", 400),
                    new ApplicationMenu(1000),
                    new ApplicationMenu("ReportForm", 1100),
                    new ApplicationMenu(2000),
                    new ApplicationMenu("RoleForm", 2100)
            }),

                new ApplicationMenu(800),
                new ApplicationMenu(ApplicationMenuActions.Exit, 1000)
            });
            // Adding the root through the DbSet also adds the nested children it holds.
            context.ApplicationMenus.Add(myMenu);

            // Each further top-level menu is its own root with its own children and is added the
            // same way.
            ApplicationMenu productMenu = new ApplicationMenu("Artikels", 150, new List<ApplicationMenu>(){
                    new ApplicationMenu("ProductForm", 100),
                    new ApplicationMenu(300),
                    new ApplicationMenu("CollectionForm", 400),
                    new ApplicationMenu(500),
                    new ApplicationMenu("ProductLabelForm", 400),
                    new ApplicationMenu(1000),
                    new ApplicationMenu("ProductCategoryForm", 1100),
                    new ApplicationMenu("ProductFamilyForm", 1200),
                    new ApplicationMenu("ProductDepartmentForm", 1300)
            });
            context.ApplicationMenus.Add(productMenu);

            ApplicationMenu BuyingMenu = new ApplicationMenu("Aankopen", 200, new List<ApplicationMenu>(){
                    new ApplicationMenu("PurchaseOrderForm", 100),
                    new ApplicationMenu("ReceptionForm", 200)
            });
            context.ApplicationMenus.Add(BuyingMenu);

            ApplicationMenu salesMenu = new ApplicationMenu("Verkopen", 300, new List<ApplicationMenu>(){
                    new ApplicationMenu("SalesOrderForm", 100),
                    new ApplicationMenu("DeliveryForm", 200),
                    new ApplicationMenu("SalesInvoiceForm", 300),
                    new ApplicationMenu(400),
                    new ApplicationMenu("PriceListForm", 500),
                    new ApplicationMenu("CommercialActionForm", 600),
                    new ApplicationMenu(700),
                    new ApplicationMenu("VoucherForm", 800)
            });
            context.ApplicationMenus.Add(salesMenu);

            ApplicationMenu stockMenu = new ApplicationMenu("Voorraad", 400, new List<ApplicationMenu>(){
                    new ApplicationMenu("ProductStocksAndStatsForm", 100),
                    new ApplicationMenu("WarehouseForm", 200),
                    new ApplicationMenu("MiscStockForm", 300),
                    new ApplicationMenu("TransferForm", 400),
                    new ApplicationMenu(1000),
                    new ApplicationMenu("InventoryForm", 1100),
                    new ApplicationMenu("CountingsForm", 1200)
            });
            context.ApplicationMenus.Add(stockMenu);

            ApplicationMenu posMenu = new ApplicationMenu("Kassa", 500, new List<ApplicationMenu>(){
                    new ApplicationMenu("SalesReportForm", 200),
                    new ApplicationMenu("PosSalesClosingForm", 200),
                    new ApplicationMenu(1000),
                    new ApplicationMenu(2000),
                    new ApplicationMenu("PaymentMethodForm", 2100)
                });
            context.ApplicationMenus.Add(posMenu);

            // Until this save none of the new menus is in the database; the earlier rounds only
            // saved deletions.
            context.SaveChanges();

        }
    }
}
