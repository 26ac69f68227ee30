/*
 * Drives the sale screen of a till set up with an FDM server, through the X and Z reports, a
 * reprint of the last ticket, the deletion of a composed line, a sale the module refuses, and a
 * table moved to another table. xUnit makes a new instance for each test, so each test gets its
 * own temporary folder, named in DRAVINIX_FDM_DIR, and its own FdmServer on a random port. Dispose
 * stops the server, clears the variable, deletes the folder and sets
 * ParameterBL.WorkingEnvironment back to Local. Each test builds its till with RegisteredTill.
 * RegisteredTill passes the shared parameter pairs, plus any the test adds, checks that the sale
 * initialised and logs in with the badge.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using DraviNix.Data;
using DraviNix.GenericData;
using DraviNix.Testing;
using FDM.Server;
using Xunit;

namespace DraviNix.BL.Tests
{
    /// <summary>
    /// The jobs of the registered till's sale screen: a fiscal data module of its own (the
    /// FDM.Client stand-in in a fresh folder) behind the FDM server's stand-in on a free port of
    /// this machine, and the cashier logged in with a badge.
    /// </summary>
    [Collection(TillFixture.Collection)]
    public class RegisteredTillTests : IDisposable
    {
        /// <summary>
        /// Taken from the fixture through BackOffice.Of.
        /// </summary>
        private readonly BackOffice backOffice;
        /// <summary>
        /// The temp path plus "dravinix_fdm_" and the first 12 hex digits of a new GUID, such as
        /// "dravinix_fdm_3f2a9c0b1d4e".
        /// </summary>
        private readonly string fdmFolder = Path.Combine(Path.GetTempPath(), "dravinix_fdm_" + Guid.NewGuid().ToString("N").Substring(0, 12));
        /// <summary>
        /// Set once in the constructor and disposed in Dispose.
        /// </summary>
        private readonly FdmServer fdmServer;

        public RegisteredTillTests(TillFixture fixture)
        {
            backOffice = BackOffice.Of(fixture);
            // Set before the server and any till are made in this test.
            Environment.SetEnvironmentVariable("DRAVINIX_FDM_DIR", fdmFolder);
            var random = new Random();
            // Ports are drawn from 20000 to 29999 until the server can be made. Only socket and
            // HTTP listener errors lead to another try; any other exception ends the constructor.
            // The loop has no limit on tries.
            while (fdmServer == null)
                try { fdmServer = new FdmServer(BackOffice.FdmServerAddress, random.Next(20000, 30000)); }
                catch (Exception e) when (e is SocketException || e is HttpListenerException) { }
        }

        /// <summary>
        /// Stops the server before its folder is deleted.
        /// </summary>
        public void Dispose()
        {
            fdmServer.Dispose();
            Environment.SetEnvironmentVariable("DRAVINIX_FDM_DIR", null);
            // Deletes the folder with everything in it.
            Directory.Delete(fdmFolder, true);
            ParameterBL.WorkingEnvironment = WorkingEnvironments.Local;
        }

        /// <summary>
        /// The test's own pairs are appended after the shared ones. The server's address and port
        /// come from the server this instance started.
        /// </summary>
        private Till RegisteredTill(params (int Id, object Value)[] more)
        {
            var till = new Till(new (int, object)[] { (2118, true), (2109, fdmServer.Address), (2110, fdmServer.Port), (2113, "Bakkerij Peeters"), (2115, "BPG0000001"), (2116, "GENT-1"), (2117, "Kassa 1"), (2104, LoginModes.LoginOnce) }.Concat(more).ToArray());
            // Initialisation is checked before the badge is entered, so a failing setup shows its
            // own message.
            Assert.False(till.Sale.SaleInitialisationResult.HasErrors, till.Sale.SaleInitialisationResult.Message);
            // The badge entry logs the cashier in.
            var login = till.Sale.ProcessEntry(backOffice.Badge);
            Assert.False(login.HasErrors, login.Message);
            return till;
        }

        [Fact]
        public void TheXAndZReportsShowTheDaysSignedTotalsFromTheFdmServer()
        {
            using (var till = RegisteredTill())
            {
                // The cashier clocks on with the user id as the entry.
                var clockOn = till.Sale.ProcessEntry(backOffice.UserId.ToString(), SalesActions.ClockOn);
                Assert.True(clockOn.IsSucces, clockOn.Message);
                till.Sale.ProcessEntry(BackOffice.BreadBarcode);
                till.Sale.ProcessEntry(BackOffice.CoffeeCode);
                // Bread and coffee are paid in cash, with an empty amount.
                Assert.False(till.Sale.TryAddPayment("", backOffice.CashId).HasErrors);

                // Formats amounts with the till's own mask, so the expected text matches the
                // report whatever that mask is.
                string amount(decimal value) => value.ToString(ParameterBL.MaskAmount);
                // The X report and then the Z report are each expected to show the same totals.
                foreach (var action in new[] { SalesActions.XReportFinancial, SalesActions.ZReportFinancial })
                {
                    var report = till.Sale.ProcessEntry("", action);
                    // Worked numbers: for A, 3.50 / 1.21 gives 2.89 with 0.61 VAT; for C, 2.95 /
                    // 1.06 gives 2.78 with 0.17 VAT; 3.50 + 2.95 = 6.45 is the cash.
                    Assert.True(report.IsSucces, report.Message);
                    // 2.95 at 6 % (C) and 3.50 at 21 % (A), paid in cash.
                    foreach (var line in new[] { $"Cash: {amount(6.45m)}", $"A 21%: {amount(2.89m)} / {amount(0)} / {amount(0.61m)} / {amount(3.50m)}",
                        $"C 6%: {amount(2.78m)} / {amount(0)} / {amount(0.17m)} / {amount(2.95m)}", "Aantal btw-bonnen: 1" })
                        Assert.Contains(line, report.Message);
                }
                // The user report names the logged-in cashier with a number in brackets and
                // repeats the cash total.
                var users = till.Sale.ProcessEntry("", SalesActions.XReportUser);
                Assert.Contains("PEETERS An", users.Message);
                Assert.Contains("(85073100328)", users.Message);
                Assert.Contains($"Cash: {amount(6.45m)}", users.Message);
                // The first user Z report of this till.
                Assert.StartsWith("Z 1 gebruikersrapport", till.Sale.ProcessEntry("", SalesActions.ZReportUser).Message);
            }
        }

        [Fact]
        public void HerdrukPrintsTheLastTicketWithItsSignatureAndLeavesTheOpenSale()
        {
            using (var till = RegisteredTill())
            {
                // Tickets.Next is given the files seen before, and its result is taken as the text
                // of the ticket printed since then.
                var ticketsBefore = Tickets.Files();
                till.Sale.ProcessEntry(BackOffice.BreadBarcode);
                Assert.False(till.Sale.TryAddPayment("", backOffice.CashId).HasErrors);
                // After payment, the only sale the context holds locally carries the FDM's
                // signature.
                var signature = till.Context.SalesTransactions.Local.Single().PosEventSignResult.Signature.Signature;
                // Takes the first ticket away, so the next list of files starts after it.
                Tickets.Next(ticketsBefore);
                till.Sale.ProcessEntry(BackOffice.CoffeeCode);
                // Keeps the open sale with the coffee, to check that the reprint does not replace
                // it.
                var openSale = till.Sale.SalesTransaction;
                ticketsBefore = Tickets.Files();

                // Reprints while a sale is open.
                var reprint = till.Sale.ReprintLastTicket();

                Assert.False(reprint.HasErrors || reprint.HasWarnings, reprint.Message);
                var ticket = Tickets.Next(ticketsBefore);
                Assert.Contains("Grijs brood", ticket);
                // The first 20 characters of the signature are looked for on the ticket.
                Assert.Contains(signature.Substring(0, 20), ticket);
                Assert.DoesNotContain("Koffie", ticket);
                // The open sale is the very same object.
                Assert.Same(openSale, till.Sale.SalesTransaction);
                till.Sale.ProcessEntry(BackOffice.BreadBarcode);
                // 3.50 for the coffee plus 2.95 for the new bread makes 6.45.
                Assert.Equal(3.50m + 2.95m, till.Sale.SalesTransaction.TotalAmountNet);
                Assert.False(till.Sale.TryAddPayment("", backOffice.CashId).HasErrors);
            }
        }

        [Fact]
        public void DeletingAComposedProductKeepsItsLinesMarkedCorrected()
        {
            using (var till = RegisteredTill())
            {
                till.Sale.ProcessEntry(BackOffice.BreadBarcode);
                till.Sale.ProcessEntry(BackOffice.CoffeeCode);
                // The coffee taken as a part of the bread.
                var (parent, child) = (till.Sale.SalesTransaction.SalesTransactionDetails[0], till.Sale.SalesTransaction.SalesTransactionDetails[1]);
                (parent.IsBomParent, parent.BomIdentifier) = (true, Guid.NewGuid());
                // The child is tied to the parent through the same BomIdentifier.
                child.BomIdentifier = parent.BomIdentifier;

                // Run on another task with a 20-second wait, so a delete that never returns fails
                // the test instead of stopping it.
                var deleting = System.Threading.Tasks.Task.Run(() => till.Sale.TryDeleteLine(0));

                Assert.True(deleting.Wait(TimeSpan.FromSeconds(20)), "the delete does not end");
                Assert.False(deleting.Result.HasErrors, deleting.Result.Message);
                var details = till.Sale.SalesTransaction.SalesTransactionDetails;
                // Both the parent and its child are marked Corrected, in that order.
                Assert.Equal(new[] { parent, child }, details.Where(d => d.SalesTransactionDetailStateCOID == (int)SalesTransactionDetailStates.Corrected));
                // Two correction lines are added, one for each.
                Assert.Equal(2, details.Count(d => d.SalesTransactionDetailStateCOID == (int)SalesTransactionDetailStates.Correction));
                // The corrections bring the net total to 0.
                Assert.Equal(0m, till.Sale.SalesTransaction.TotalAmountNet);
            }
        }

        [Fact]
        public void AMixedSaleThatTheModuleDoesNotSignStaysOnTheTill()
        {
            // Rate C set to 5.5 %: the bread's 6 % has no letter, so the module refuses its part.
            using (var till = RegisteredTill((1022, ButtonEntryModes.EntryValueIsQuantity), (2121, 5.5m)))
            {
                // The bread is sold.
                till.Sale.ProcessEntry(BackOffice.BreadBarcode);
                // A coffee taken back.
                Assert.False(till.Sale.TryAddProduct(backOffice.CoffeeId, "-1").HasErrors);

                // The close fails.
                Assert.True(till.Sale.TryCloseSale().HasErrors);
                // Both lines stay on the till.
                Assert.Equal(2, till.Sale.SalesTransaction.SalesTransactionDetails.Count);
            }
        }

        [Fact]
        public void ATableWithACommentLineMovesToAnotherTable()
        {
            // Extra parameters for tables.
            using (var till = RegisteredTill((2106, CateringTableModes.Local), (2131, CateringTableTypes.Table)))
            {
                // Table 1 is opened.
                Assert.False(till.Sale.TrySelectTable("1").HasErrors);
                till.Sale.ProcessEntry(BackOffice.CoffeeCode);
                // A comment line follows the coffee.
                till.Sale.ProcessEntry("Zonder suiker", SalesActions.AddComment);
                // The table is parked.
                Assert.False(till.Sale.TryParkTable(true).HasErrors);

                var tables = till.Sale.CateringTables;
                // The table is moved from number 1 to number 2.
                var moved = till.Sale.TransferCateringTable(tables.Single(t => t.CateringTableNumber == 1), tables.Single(t => t.CateringTableNumber == 2));

                Assert.True(moved.IsSucces, moved.Message);
                // Table 2 is opened.
                Assert.False(till.Sale.TrySelectTable("2").HasErrors);
                // The coffee and the comment arrive together.
                Assert.Equal(2, till.Sale.SalesTransaction.SalesTransactionDetails.Count);
                // The moved table can still be paid in cash.
                Assert.False(till.Sale.TryAddPayment("", backOffice.CashId).HasErrors);
            }
        }
    }
}
