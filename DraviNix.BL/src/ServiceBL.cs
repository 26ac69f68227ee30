/*
 * Startup checks against the master database. CheckDatabase keeps the last-run program version in
 * parameter 10002. When that value is absent or older than the running version, it reloads the
 * core codes and then stores the new version. Afterwards it adds a standard menu if the menu table
 * is empty. SystemCheck opens its own context and checks ParameterBL values: an allowed accounting
 * application name, non-empty company text fields, and ids that must match existing rows. It
 * collects every failure in one ActionResult instead of stopping at the first.
 */
using System.Linq;

using DraviNix.GenericData;

using DraviNix.MasterData;

using Version = System.Version;

namespace DraviNix.BL
{
    /// <summary>
    /// Use this class to check if all fundamental database requirements are met, to prevent unnecessary SqlExceptions
    /// </summary>
    public class ServiceBL
    {
        /// <summary>
        /// Supplied by the caller and never disposed here.
        /// </summary>
        private DraviNixMasterContext MasterContext { get; set; }

        public ServiceBL(DraviNixMasterContext context)
        {
            MasterContext = context;
        }

        /// <summary>
        /// Check if the program is already initialized for this database
        /// </summary>
        /// <param name="CurrentVersion"></param>
        public void CheckDatabase(Version CurrentVersion)
        {
            // Parameter 10002 holds the version string written at the last run.
            var parameterVersion = MasterContext.Parameters.FirstOrDefault(p => p.ParameterID == 10002);
            if (parameterVersion == null)
            {
                parameterVersion = new Parameter
                {
                    ParameterID = 10002
                    ,
                    Description = "Program version at last use"
                };
                // Only added to the context here. A new row has an empty value, so the version
                // branch below always runs for it and its SaveChanges persists it.
                MasterContext.Parameters.Add(parameterVersion);
            }

            // System.Version compares part by part as numbers, so a stored "1.2.0" is older than a
            // current 1.10.0 and triggers the housekeeping. An equal or newer stored version skips
            // it. A malformed stored value makes the Version constructor throw.
            if (string.IsNullOrEmpty(parameterVersion.ParameterValue) || new Version(parameterVersion.ParameterValue) < CurrentVersion)
            {
                // The program is just updated or is started for the first time, we have to do some housekeeping

                // 1. Add core codes, but do not remove other codes
                CodeBL.LoadCodes(MasterContext);

                // 2. write version
                parameterVersion.ParameterValue = CurrentVersion.ToString();
                // Persists the version together with any other changes pending in the context.
                MasterContext.SaveChanges();
            }

            // place standard Menu (tabblad Menukaarten) only if no items are present yet.
            if (!MasterContext.ApplicationMenus.Any())
                ApplicationMenuBL.AddStandardMenu(MasterContext);
        }

        /// <summary>
        /// Check if all parameters are set and valid
        /// </summary>
        public static ActionResult SystemCheck()
        {
            var actionResult = new ActionResult();

            // A fresh context separate from any injected one; it is disposed before returning.
            var mc = new DraviNixMasterContext();

            var valuesAccountingApplicationName = new[]
                {
                    "razor", "ubl", "exact" // check KeyValue.KVG_AccountingApplicationNames
                };
            // Array Contains uses ordinal, case-sensitive equality, so "Razor" fails while "razor"
            // passes.
            if (!valuesAccountingApplicationName.Contains(ParameterBL.AccountingApplicationName))
                actionResult.SetError($"Accounting application name moet 1 van deze waarden zijn: {string.Join(", ", valuesAccountingApplicationName)}");

            // Each failed lookup adds its own error message, and checking continues.
            var layoutProfile = mc.LayoutProfiles.FirstOrDefault(lp => lp.LayoutProfileID == ParameterBL.ActiveLayoutProfile);
            if (layoutProfile == null)
                actionResult.SetError($"Geen geldige waarde voor ActiveLayoutProfile: {ParameterBL.ActiveLayoutProfile}");

            var paymentMethod = mc.PaymentMethods.FirstOrDefault(pm => pm.PaymentMethodId == ParameterBL.CashPaymentMethodId);
            if (paymentMethod == null)
                actionResult.SetError($"Geen geldige waarde voor CashPaymentMethodId: {ParameterBL.CashPaymentMethodId}");

            checkIfNotEmpty(ParameterBL.CompanyAddress, actionResult, nameof(ParameterBL.CompanyAddress)); // check parameter CompanyAdress
            checkIfNotEmpty(ParameterBL.CompanyCity, actionResult, nameof(ParameterBL.CompanyCity)); // check parameter CompayCity
            checkIfNotEmpty(ParameterBL.CompanyName, actionResult, nameof(ParameterBL.CompanyName)); // check parameter CompanyName
            checkIfNotEmpty(ParameterBL.CompanyZip, actionResult, nameof(ParameterBL.CompanyZip)); // check parameter CompanyZip

            // The lambda delays the query until checkId runs it, so one helper can check any
            // entity set. The error names the parameter and shows the raw id.
            checkId(ParameterBL.CompanyCountryId, () => mc.Countries.FirstOrDefault(x => x.CountryId == ParameterBL.CompanyCountryId), nameof(ParameterBL.CompanyCountryId), actionResult);
            checkId(ParameterBL.CompanyLogoId, () => mc.Pictures.FirstOrDefault(p => p.PictureId == ParameterBL.CompanyLogoId), nameof(ParameterBL.CompanyLogoId), actionResult);
            checkId(ParameterBL.CurrencyId, () => mc.Currencies.FirstOrDefault(c => c.CurrencyId == ParameterBL.CurrencyId), nameof(ParameterBL.CurrencyId), actionResult);
            checkId(ParameterBL.DefaultCostTypeId, () => mc.CostTypes.FirstOrDefault(x => x.CostTypeId == ParameterBL.DefaultCostTypeId), nameof(ParameterBL.DefaultCostTypeId), actionResult);
            checkId(ParameterBL.DefaultElectronicPaymentId, () => mc.PaymentMethods.FirstOrDefault(pm => pm.PaymentMethodId == ParameterBL.DefaultElectronicPaymentId), nameof(ParameterBL.DefaultElectronicPaymentId), actionResult);
            checkId(ParameterBL.DefaultLanguageId, () => mc.Languages.FirstOrDefault(l => l.LanguageId == ParameterBL.DefaultLanguageId), nameof(ParameterBL.DefaultLanguageId), actionResult);
            checkId(ParameterBL.DefaultPriceListId, () => mc.PriceLists.FirstOrDefault(pl => pl.PriceListId == ParameterBL.DefaultPriceListId), nameof(ParameterBL.DefaultPriceListId), actionResult);
            checkId(ParameterBL.DefaultSalesOrderDeliveryConditionId, () => mc.DeliveryConditions.FirstOrDefault(dc => dc.DeliveryConditionId == ParameterBL.DefaultSalesOrderDeliveryConditionId), nameof(ParameterBL.DefaultSalesOrderDeliveryConditionId), actionResult);
            checkId(ParameterBL.DefaultSalesOrderPaymentConditionId, () => mc.PaymentConditions.FirstOrDefault(pm => pm.PaymentConditionId == ParameterBL.DefaultSalesOrderPaymentConditionId), nameof(ParameterBL.DefaultSalesOrderPaymentConditionId), actionResult);
            checkId(ParameterBL.DefaultVatId, () => mc.Vats.FirstOrDefault(v => v.VatId == ParameterBL.DefaultVatId), nameof(ParameterBL.DefaultVatId), actionResult);
            checkId(ParameterBL.DefaultWarehouseId, () => mc.Warehouses.FirstOrDefault(w => w.WarehouseId == ParameterBL.DefaultWarehouseId), nameof(ParameterBL.DefaultWarehouseId), actionResult);

            mc.Dispose();

            return actionResult;
        }

        /// <summary>
        /// Rejects only null or "". A value of only spaces passes.
        /// </summary>
        private static void checkIfNotEmpty(string NotToBeEmptyText, ActionResult actionResult, string ParameterName)
        {
            if (string.IsNullOrEmpty(NotToBeEmptyText))
                actionResult.SetError("Parameter is niet ingevuld: " + ParameterName);
        }
        /// <summary>
        /// Any non-null result counts as valid; only the existence of the row is checked.
        /// </summary>
        private static void checkId<T>(int Id, System.Func<T> getEntity, string ParameterName, ActionResult actionResult)
        {
            var entity = getEntity();
            if (entity == null)
                actionResult.SetError($"Geen geldige waarde voor {ParameterName}: {Id}");
        }
    }
}
