/*
 * Drives the back office's BL helpers against the master database and checks what they store,
 * return or write to disk. Between steps each test opens a fresh DraviNixMasterContext, so the
 * assertions read what was saved rather than entities the writing context still tracks. The
 * constructor runs BackOffice.Of and then sets the static ParameterBL.WorkingEnvironment to
 * Master. Dispose sets it back to Local, because every test of the collection shares that setting.
 */
using System;
using System.IO;
using System.Linq;
using DraviNix.GenericData;
using DraviNix.MasterData;
using Xunit;

namespace DraviNix.BL.Tests
{
    /// <summary>
    /// The back office's own records through BL as its screens call it: book years, the customer
    /// ledger, customers as JSON, attached documents and the texts BL gives the user.
    /// </summary>
    [Collection(TillFixture.Collection)]
    public class BackOfficeRecordsTests : IDisposable
    {
        public BackOfficeRecordsTests(TillFixture fixture)
        {
            BackOffice.Of(fixture);
            ParameterBL.WorkingEnvironment = WorkingEnvironments.Master;
        }

        public void Dispose()
        {
            ParameterBL.WorkingEnvironment = WorkingEnvironments.Local;
        }

        [Fact]
        public void ADeletedBookYearStaysDeleted()
        {
            int id;
            using (var context = new DraviNixMasterContext())
            {
                var bookYear = BookYearBL.Create();
                bookYear.Description = "Proefjaar";
                context.BookYears.Add(bookYear);
                context.SaveChanges();
                id = bookYear.BookYearId;
            }
            using (var context = new DraviNixMasterContext())
                BookYearBL.Delete(context.BookYears.Find(id));

            using (var context = new DraviNixMasterContext())
            {
                // The row is still found by id after the delete and carries the Deleted state in
                // DeleteCOID, yet BookYearBL.Get leaves it out of its list.
                Assert.Equal((int)DeleteStates.Deleted, context.BookYears.Find(id).DeleteCOID);
                Assert.DoesNotContain(BookYearBL.Get(context), b => b.BookYearId == id);
            }
        }

        [Fact]
        public void ALedgerEntryTakesOneSideAndACustomerWithAnAddressGoesToJson()
        {
            // Builds a ledger line holding only the given amounts and returns Validate's message,
            // which is an empty string when the line passes.
            string errors(decimal? debit, decimal? credit) => CompanyBL.Validate(new CompanyHistory { Debit = debit, Credit = credit, Comment = "Voorschot" }).Message;

            // The two messages concatenate to "" only when both the debit-only line and the
            // credit-only line pass.
            Assert.Equal("", errors(12.50m, null) + errors(null, 12.50m));
            Assert.Contains("Debet of credit ingeven aub.", errors(null, null));
            Assert.Contains("Debet en credit mogen niet beide ingevuld zijn.", errors(12.50m, 1m));

            int id;
            using (var context = new DraviNixMasterContext())
            {
                var customer = CompanyBL.New();
                customer.Name = "Hotel Ter Leie";
                customer.IsCustomer = true;
                var delivery = CompanyBL.New();
                delivery.Name = "Hotel Ter Leie, keuken";
                delivery.Address = "Leiekaai 4";
                context.Companies.Add(delivery);
                // Saving the delivery company first gives it its CompanyId before the address
                // links the customer to it.
                context.SaveChanges();
                var address = CompanyBL.CreateAddress();
                address.AddressCompany = delivery;
                customer.CompanyAddresses.Add(address);
                context.Companies.Add(customer);
                context.SaveChanges();
                id = customer.CompanyId;
            }
            using (var context = new DraviNixMasterContext())
            {
                // Loads the customer with its addresses, turns it into JSON and reads it back. The
                // assertions therefore check what survives the round trip, down to the linked
                // delivery company's street.
                var copy = CompanyBL.FromJSON(CompanyBL.ToJSON(CompanyBL.LoadCompanyWithAddresses(id, context)));

                Assert.Equal("Hotel Ter Leie", copy.Name);
                Assert.Equal("Leiekaai 4", copy.CompanyAddresses.Single().AddressCompany.Address);
            }
        }

        [Fact]
        public void AnAttachedDocumentOpensFromTheTempFolder()
        {
            var document = AttachedDocumentBL.Create();
            document.FileName = "offerte.pdf";
            document.DocumentData = new byte[] { 37, 80, 68, 70 };

            AttachedDocumentBL.Open(document);

            // Open is expected to write DocumentData to a file named after FileName, in a temp
            // folder under the current directory; the test reads the file back and removes it.
            var file = Path.Combine(Environment.CurrentDirectory, "temp", "offerte.pdf");
            Assert.Equal(document.DocumentData, File.ReadAllBytes(file));
            File.Delete(file);
        }

        [Fact]
        public void BLSaysInDutchWhyItRefuses()
        {
            using (var context = new DraviNixMasterContext())
            {
                // Modifying refuses a purchase order in the Ordered state, and the result's
                // Message carries the Dutch text the user sees.
                var result = new PurchaseOrderBL(context).Modifying(new PurchaseOrder { PurchaseOrderStateCOID = (int)PurchaseOrderStates.Ordered });

                Assert.Equal("Enkel open aankooporders kunnen gewijzigd worden.", result.Message);
            }
        }
    }
}
