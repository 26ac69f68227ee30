/*
 * Checks ParameterBL's static settings against both databases. The tests look at which parameter
 * rows exist in the local and master stores, and whether typed, enum and multi-line values survive
 * Save and Load. ParameterIds reads the ParameterSettings attribute from each ParameterBL property
 * to list either the global or the local ids. The tests change the thread culture and the static
 * working environment, so Dispose restores the culture captured at construction and sets the
 * environment back to Local.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using DraviNix.Data;
using DraviNix.GenericData;
using DraviNix.MasterData;
using Xunit;

namespace DraviNix.BL.Tests
{
    [Collection(TillFixture.Collection)]
    public class ParameterBLTests : IDisposable
    {
        /// <summary>
        /// xUnit constructs the class anew for each test, so this holds the culture as it was
        /// before that test.
        /// </summary>
        private readonly CultureInfo culture = Thread.CurrentThread.CurrentCulture;

        /// <summary>
        /// Properties without the attribute give null and are dropped before the filter on
        /// IsGlobalParameter.
        /// </summary>
        private static int[] ParameterIds(bool global) => typeof(ParameterBL).GetProperties()
            .Select(p => (ParameterBL.ParameterSettings)Attribute.GetCustomAttribute(p, typeof(ParameterBL.ParameterSettings)))
            .Where(s => s != null && s.IsGlobalParameter == global).Select(s => s.ParameterId).ToArray();

        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = culture;
            ParameterBL.WorkingEnvironment = WorkingEnvironments.Local;
        }

        [Fact]
        public void LocalEnvironmentStoresTheTillParameterDefaultsInTheLocalDatabase()
        {
            ParameterBL.WorkingEnvironment = WorkingEnvironments.Local;

            using (var context = new DraviNixContext())
            {
                var rows = context.Parameters.ToDictionary(p => p.ParameterID);
                // Except leaves the local ids that have no row, and none may remain.
                Assert.Empty(ParameterIds(false).Except(rows.Keys));
                Assert.Equal("Bedankt en tot ziens", rows[2002].ParameterValue);
                Assert.False(rows[2002].IsGlobalParameter);
            }
        }

        [Fact]
        public void TypedAndEnumValuesRoundTripThroughSaveAndLoadInAnyCulture()
        {
            ParameterBL.WorkingEnvironment = WorkingEnvironments.Local;
            // The current values are kept in a tuple, then written back and saved in finally. They
            // live in static properties and in the local database that other tests use.
            var saved = (ParameterBL.TicketDebtLineFactor, ParameterBL.AllowNegativePayments, ParameterBL.LoginMode, ParameterBL.FdmIsActive, ParameterBL.TicketFooter);
            // Saving under nl-BE, where the decimal separator is a comma, and loading under en-US,
            // which uses a point, would catch a 1.25 stored in a culture-bound form.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("nl-BE");
            ParameterBL.TicketDebtLineFactor = 1.25m;
            ParameterBL.AllowNegativePayments = NegativePayments.Deny;
            ParameterBL.LoginMode = LoginModes.LoginForEachSale;
            ParameterBL.FdmIsActive = true;
            ParameterBL.TicketFooter = "Tot ziens\r\nen bedankt";
            try
            {
                ParameterBL.Save();

                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                ParameterBL.Load();

                Assert.Equal(1.25m, ParameterBL.TicketDebtLineFactor);
                Assert.Equal(NegativePayments.Deny, ParameterBL.AllowNegativePayments);
                Assert.Equal(LoginModes.LoginForEachSale, ParameterBL.LoginMode);
                Assert.True(ParameterBL.FdmIsActive);
                Assert.Equal("Tot ziens\r\nen bedankt", ParameterBL.TicketFooter);
                using (var context = new DraviNixContext())
                    Assert.Equal("Deny", context.Parameters.Find(1029).ParameterValue);
            }
            finally
            {
                (ParameterBL.TicketDebtLineFactor, ParameterBL.AllowNegativePayments, ParameterBL.LoginMode, ParameterBL.FdmIsActive, ParameterBL.TicketFooter) = saved;
                ParameterBL.Save();
            }
        }

        [Fact]
        public void BackOfficeReadsAndWritesTheGlobalParametersInTheMaster()
        {
            using (var context = new DraviNixMasterContext())
            {
                // Removes four rows and puts back only 1031 with a company name, so the reads
                // below run with the other three absent.
                context.Parameters.RemoveRange(context.Parameters.Where(p => p.ParameterID == 1031 || p.ParameterID == 1025 || p.ParameterID == 1008 || p.ParameterID == 2030));
                context.Parameters.Add(new MasterData.Parameter { ParameterID = 1031, Description = "Company name", IsGlobalParameter = true, ParameterValue = "Bakkerij Peeters" });
                context.SaveChanges();
            }

            Thread.CurrentThread.CurrentCulture = new CultureInfo("nl-BE");

            ParameterBL.WorkingEnvironment = WorkingEnvironments.Master;

            Assert.Equal("Bakkerij Peeters", ParameterBL.CompanyName);
            Assert.Equal(100m, ParameterBL.QuantityMaxAllowed);
            Assert.Equal(0.05m, ParameterBL.PosRoundingAmount);
            ParameterBL.QuantityMaxAllowed = 12.5m;
            ParameterBL.AllowGlobalDiscountRate = AuthorisationStandard.Deny;
            ParameterBL.Save();
            // The values change in memory after Save, so Load must bring the saved ones back for
            // the assertions to pass.
            ParameterBL.QuantityMaxAllowed = 0;
            ParameterBL.AllowGlobalDiscountRate = AuthorisationStandard.Allow;
            ParameterBL.Load();
            Assert.Equal(12.5m, ParameterBL.QuantityMaxAllowed);
            Assert.Equal(AuthorisationStandard.Deny, ParameterBL.AllowGlobalDiscountRate);

            using (var context = new DraviNixMasterContext())
            {
                var ids = context.Parameters.Select(p => p.ParameterID).ToList();
                // By now every global parameter id has a row in the master, and 1025, one of the
                // removed ones, is back and marked global.
                Assert.Empty(ParameterIds(true).Except(ids));
                Assert.True(context.Parameters.Find(1025).IsGlobalParameter);
            }
        }
    }
}
