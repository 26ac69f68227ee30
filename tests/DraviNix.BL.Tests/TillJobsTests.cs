/*
 * Runs whole jobs end to end. One sale goes from the first scan, through discounts, a voucher and
 * mixed payments, to a ticket file and a drawer pulse. Other tests cover printing through
 * StandardPrinterBL to the queue and to a bitmap, synchronisation in both directions, registration
 * and invoicing in the master, and the data a new back office must hold. Ticket files and drawer
 * pulse files are listed before and after a step, so the files that step produced can be singled
 * out. Dispose resets the static ParameterBL.WorkingEnvironment, which is shared by the
 * collection.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using DraviNix.BL.Printer;
using DraviNix.Data;
using DraviNix.GenericData;
using DraviNix.MasterData;
using DraviNix.Testing;
using Xunit;

namespace DraviNix.BL.Tests
{
    /// <summary>
    /// The jobs the tills' screens drive, each through BL as the screen calls it, on the two
    /// databases of the fixture and a back office set up and synchronised as a new user does.
    /// </summary>
    [Collection(TillFixture.Collection)]
    public class TillJobsTests : IDisposable
    {
        private readonly BackOffice backOffice;

        public TillJobsTests(TillFixture fixture)
        {
            backOffice = BackOffice.Of(fixture);
        }

        public void Dispose()
        {
            ParameterBL.WorkingEnvironment = WorkingEnvironments.Local;
        }

        [Fact]
        public void ASaleGoesFromTheFirstScanToAPrintedTicket()
        {
            // The ticket files and drawer pulse files that already exist, so the ones this sale
            // adds can be found afterwards.
            var ticketsBefore = Tickets.Files();
            var pulsesBefore = Tickets.DrawerPulses();
            int number;
            // The number this sale will get: the current value of the SalesTicketNumber counter,
            // or 1 when that row does not exist yet.
            using (var context = new DraviNixContext())
                number = context.NextNumbers.FirstOrDefault(n => n.Group == "SalesTicketNumber")?.Value ?? 1;

            // The cashier closes the sale with the button, not on a zero balance.
            using (var till = new Till((1024, false)))
            {
                var sale = till.Sale;
                Assert.Equal(ActionStates.Ok, sale.ProcessEntry(BackOffice.BreadBarcode, true).ActionState);
                Assert.Equal(ActionStates.Ok, sale.ProcessEntry(BackOffice.CoffeeCode).ActionState);
                // The Till keeps the selected line on the last added detail, so the quantity and
                // the line discount both apply to the coffee.
                Assert.Equal(ActionStates.Ok, sale.TryApplyQuantity("3").ActionState);
                Assert.Equal(ActionStates.Ok, sale.TryApplyLineDiscountRate("10").ActionState);
                // A global discount of 0.98, typed with a decimal comma as the cashier would enter
                // it.
                Assert.Equal(ActionStates.Ok, sale.TryApplyGlobalDiscountAmount("0,98").ActionState);
                // Another Pos's voucher, which pays 5.00 of the sale.
                Assert.True(sale.ProcessEntry(backOffice.OtherPosVoucherNumber).IsSucces);
                // The card pays 4.00 and the cash 5.00; with parameter 1024 false, the sale is
                // closed by TryCloseSale below.
                Assert.Equal(ActionStates.Ok, sale.TryAddPayment("4", backOffice.CardId).ActionState);
                Assert.Equal(ActionStates.Ok, sale.TryAddPayment("5", backOffice.CashId).ActionState);

                var result = sale.TryCloseSale();

                Assert.False(result.HasErrors, result.Message);
                Assert.True(sale.IsTicketEmpty());
            }

            using (var context = new DraviNixContext())
            {
                var saved = SalesTransactionBL.SalesTransactionQuery(context).Single(st => st.SalesTicketNumber == number);
                // Closing the sale used the counter's number and advanced the counter by one.
                Assert.Equal(number + 1, context.NextNumbers.Single(n => n.Group == "SalesTicketNumber").Value);
                var lines = saved.SalesTransactionDetails;
                Assert.Equal(1, lines.Single(d => d.ProductId == backOffice.BreadId).Quantity);
                var coffee = lines.Single(d => d.ProductId == backOffice.CoffeeId);
                // Coffee keeps quantity 3, unit price 3.50 and a 10 percent discount: 3 × 3.50 =
                // 10.50, less 1.05, gives 9.45; with bread at 2.95 and the 0.98 global discount,
                // the total is 11.42.
                Assert.Equal((3m, 3.50m, 10m), (coffee.Quantity.Value, coffee.Price.Value, coffee.DiscountRate.Value));
                Assert.Equal(0.98m, lines.Single(d => d.SalesTransactionDetailType == SalesTransactionDetailTypes.GlobalDiscountAmount).DiscountAmount);
                var voucher = lines.Single(d => d.SalesTransactionDetailType == SalesTransactionDetailTypes.Voucher);
                Assert.Equal(5m, voucher.AmountPayed);
                // The voucher is marked as collected by this till's Pos.
                Assert.Equal(backOffice.PosId, voucher.Voucher.PosIdCollected);
                Assert.Equal(4m, lines.Single(d => d.PaymentMethodId == backOffice.CardId).AmountPayed);
                // 11.42 due, rounded to 11.40 for cash; of the 5.00 given 2.60 goes back.
                var cash = lines.Single(d => d.PaymentMethodId == backOffice.CashId);
                // After the 5.00 voucher and the 4.00 card, 2.42 remains; the cash line records
                // 2.40 paid and a rounding difference of 0.02.
                Assert.Equal((2.40m, 0.02m), (cash.AmountPayed.Value, cash.PaymentRoundingDifference.Value));
            }

            var ticket = Tickets.Next(ticketsBefore);
            foreach (var line in new[] { "Vendor nv", "Grijs brood", "Koffie", "Lijnkorting 10%", "Globale korting", "Totaal", "5 cent afronding", "Bon IN", "Bancontact", "Cash", "Bedankt en tot ziens" })
                Assert.Contains(line, ticket);
            // The drawer opened once: exactly one new pulse file, holding the single byte 0x07.
            Assert.Equal(new byte[] { 0x07 }, File.ReadAllBytes(Tickets.DrawerPulses().Except(pulsesBefore).Single()));
        }

        [Fact]
        public void TheTicketPrinterPrintsOnTheQueueOfThePrinterParameterAndIntoABitmap()
        {
            // A closed cash sale of one bread, used here to print again.
            int number = Till.SellForCash(BackOffice.BreadBarcode);
            using (var context = new DraviNixContext())
            {
                // The sale as the search screen shows it: read back and recalculated for print.
                var stored = SalesTransactionBL.SalesTransactionQuery(context).Single(st => st.SalesTicketNumber == number);
                // The stored sale is prepared and recalculated before printing, in the same way
                // the search screen does it.
                SalesTransactionBL.PreprocessSalesTransactionForPrint(stored);
                new SalesTransactionBL(context, "1.0") { SalesTransaction = stored }.ReProcesSalesTransaction(false);
                var printer = new StandardPrinterBL(context);
                // The printer name is read from the printer parameter the back office set up.
                Assert.Equal(BackOffice.TicketPrinter, printer.PrinterName);
                var ticketsBefore = Tickets.Files();
                var pulsesBefore = Tickets.DrawerPulses();

                var printed = printer.PrintTicket(stored, false);
                var bitmap = printer.PrintToBitmap(stored);
                printer.OpenDrawer();

                Assert.False(printed.HasWarnings, printed.Message);
                var ticket = Tickets.Next(ticketsBefore);
                Assert.Contains("Grijs brood", ticket);
                Assert.Contains("Totaal", ticket);
                // The bitmap holds the whole width of the ticket, the column of the amounts included.
                Assert.True(Ink(bitmap, 208, 268), "no amounts drawn");
                // Opening the drawer adds exactly one pulse file holding 0x07.
                Assert.Equal(new byte[] { 0x07 }, File.ReadAllBytes(Tickets.DrawerPulses().Except(pulsesBefore).Single()));

                printer.PrinterName = "Geen printer";
                // With a printer name that matches no queue, PrintTicket returns a warning instead
                // of throwing.
                Assert.True(printer.PrintTicket(stored, false).HasWarnings);
            }
        }

        /// <summary>
        /// True when any pixel from column fromX up to but not including toX, over the whole
        /// height, is not fully transparent and is darker than half brightness. The columns must
        /// lie within the bitmap, or GetPixel throws.
        /// </summary>
        private static bool Ink(Bitmap bitmap, int fromX, int toX)
        {
            for (int y = 0; y < bitmap.Height; y++)
                for (int x = fromX; x < toX; x++)
                    if (bitmap.GetPixel(x, y).A > 0 && bitmap.GetPixel(x, y).GetBrightness() < 0.5f) return true;
            return false;
        }

        [Fact]
        public void SyncBringsTheBackOfficeToTheTillAndTheTillsSalesToTheBackOffice()
        {
            // The first synchronisation, made with the back office, brought the master data.
            using (var master = new DraviNixMasterContext())
            using (var local = new DraviNixContext())
            {
                Assert.Equal("Bakkerij Peeters", local.Parameters.Find(1031).ParameterValue);
                var codes = master.Codes.Select(c => c.CodeId).ToList();
                // Every code in the master also exists in the local database.
                Assert.Equal(codes.Count, local.Codes.Count(c => codes.Contains(c.CodeId)));
                Assert.Equal(2.95m, local.Products.Find(backOffice.BreadId).Price);
                Assert.Equal(backOffice.VatLowId, local.Products.Find(backOffice.BreadId).VatId);
                Assert.Equal(backOffice.BreadId, local.ProductBarcodes.Single(b => b.Barcode == BackOffice.BreadBarcode).ProductId);
                Assert.True(local.Users.Find(backOffice.UserId).UserRoles.Any(r => r.RoleId == backOffice.RoleId));
                Assert.Equal(new[] { 6m, 21m }, local.Vats.Where(v => v.VatId == backOffice.VatLowId || v.VatId == backOffice.VatHighId).Select(v => v.VatRate).OrderBy(r => r));
                Assert.NotNull(local.LayoutProfiles.Find(backOffice.LayoutProfileId));
                Assert.NotNull(local.CommercialActions.Find(backOffice.CommercialActionId));
                Assert.Equal(new[] { 1, 2 }, local.CateringTables.Select(t => t.CateringTableNumber).OrderBy(n => n));
                Assert.NotNull(local.Pictures.Find(backOffice.LogoId));
                Assert.Equal("Winkel Gent", local.Warehouses.Find(backOffice.ShopId).Name);
            }

            // Later changes in the back office, and a sale on the till that gives out a voucher.
            using (var master = new DraviNixMasterContext())
            {
                // A back office change that the next sync must carry to the till.
                master.Products.Find(backOffice.CakeId).Description = "Appeltaart";
                master.SaveChanges();
            }
            int number;
            using (var till = new Till())
            {
                // The Voucher action with the cake at -1 gives out a voucher for the returned
                // cake; its master copy is checked below to hold 18.
                till.Sale.ProcessEntry("", SalesActions.Voucher);
                till.Sale.ProcessEntry("4003");
                till.Sale.TryApplyQuantity("-1");
                Assert.False(till.Sale.TryCloseSale().HasErrors);
                using (var context = new DraviNixContext())
                    number = context.SalesTransactions.Max(st => st.SalesTicketNumber);
            }

            var log = backOffice.Sync();

            // In the sync log, the product step lists only the changed cake (code, new description
            // and id), and the barcode step follows it.
            Assert.Equal(new[] { "Started: Product", "4003 Appeltaart #" + backOffice.CakeId, "Started: ProductBarcode" }, log.SkipWhile(l => !l.StartsWith("Started: Product ")).Take(3).Select(l => l.Trim()));
            using (var master = new DraviNixMasterContext())
            using (var local = new DraviNixContext())
            {
                Assert.Equal("Appeltaart", local.Products.Find(backOffice.CakeId).Description);
                // After the transfer, every local sale is marked as processed.
                Assert.Empty(local.SalesTransactions.Where(st => st.Processed == null));
                // The sale is looked up in the master by ticket number together with this till's
                // PosGuid.
                var sent = master.SalesTransactions.Single(st => st.SalesTicketNumber == number && st.PosGuid == Settings.ActiveProfile.PosGuid);
                // The stock history records the returned cake as -1.
                Assert.Equal(-1, master.ProductStockHistories.Single(h => h.SalesTransactionId == sent.SalesTransactionId).Quantity);
                var voucher = local.Vouchers.Find(local.SalesTransactions.Where(st => st.SalesTicketNumber == number).SelectMany(st => st.SalesTransactionDetails).Single(d => d.VoucherId != null).VoucherId);
                // The local voucher points to its master copy through MasterVoucherId.
                Assert.Equal(18m, master.Vouchers.Find(voucher.MasterVoucherId).Amount);
                Assert.Equal(master.ProductStocks.Single(s => s.ProductId == backOffice.CakeId && s.WarehouseId == backOffice.ShopId).PhysicalStockQuantity,
                    local.ProductStocks.Single(s => s.ProductId == backOffice.CakeId && s.WarehouseId == backOffice.ShopId).PhysicalStockQuantity);
            }

            var second = backOffice.Sync();
            // A second sync with nothing changed logs only step starts, the Synchronisatie lines
            // and the two fixed step lines.
            Assert.Empty(second.Where(l => !l.StartsWith("Started:") && !l.StartsWith("Synchronisatie") && l != "Toepassen prijslijst" && l != "Transfert verkopen naar master"));
        }

        [Fact]
        public void ATillRegistersWithTheBackOfficeAndATicketBecomesAnInvoice()
        {
            // The registration made the shop and the Pos; a till that lost its number finds its Pos
            // again by the PosGuid of its profile.
            using (var local = new DraviNixContext())
            {
                // Setting parameter 9002 to 0 makes the till look unnumbered; Register must find
                // its Pos by PosGuid and write 9002 and 9003 again.
                local.Parameters.Find(9002).ParameterValue = "0";
                local.SaveChanges();
            }
            backOffice.Register();
            using (var master = new DraviNixMasterContext())
            using (var local = new DraviNixContext())
            {
                var pos = master.Pos.Include("Shop").Single(p => p.PosGuid == Settings.ActiveProfile.PosGuid);
                Assert.Equal((backOffice.PosId, backOffice.ShopId), (pos.PosId, pos.ShopId));
                Assert.True(pos.Shop.IsShop);
                Assert.Equal(backOffice.PosId.ToString(), local.Parameters.Find(9002).ParameterValue);
                Assert.Equal(backOffice.ShopId.ToString(), local.Parameters.Find(9003).ParameterValue);
            }

            int number;
            using (var till = new Till())
            {
                Assert.True(till.Sale.TryAssignCustomer(backOffice.CustomerId).IsSucces);
                till.Sale.ProcessEntry(BackOffice.CoffeeCode);
                // A card sale of one coffee for the customer, which will be invoiced later.
                Assert.False(till.Sale.TryAddPayment("", backOffice.CardId).HasErrors);
                using (var context = new DraviNixContext())
                    number = context.SalesTransactions.Max(st => st.SalesTicketNumber);
            }
            backOffice.SyncSales();

            // The search screen's "Factuur" and the invoice wizard.
            using (var master = new DraviNixMasterContext())
            {
                // Looked up in the master by ticket number and this till's PosGuid.
                var ticket = SalesTransactionBL.GetSalesTransactionByNumber(number, Settings.ActiveProfile.PosGuid.Value, master);
                Assert.True(SalesInvoiceBL.AllowToInvoiceSalesTransaction(ticket, out var why), why);
                var salesInvoiceBL = new SalesInvoiceBL(master);
                // FromSalesTransaction returns the new invoice in the AdditionalInfo of its
                // result.
                var invoice = (SalesInvoice)salesInvoiceBL.FromSalesTransaction(ticket).AdditionalInfo;
                var saved = salesInvoiceBL.Save(invoice, $"Factuur # van kasverkoop ticket #{number}");
                Assert.False(saved.HasErrors, saved.Message);
                // The counter booking and the link from ticket to invoice are made here, then
                // saved together with one SaveChanges.
                SalesTransactionBL.CounterBookSalesTransaction(ticket, master, SalesTransactionStates.CounterBookedForInvoicing, null);
                ticket.SalesInvoiceId = invoice.SalesInvoiceId;
                master.SaveChanges();

                var report = SalesInvoiceBL.LoadReport(invoice.SalesInvoiceId, master);

                var line = invoice.SalesInvoiceDetails.Single();
                // One invoice line: coffee, quantity 1, 3.50 including VAT.
                Assert.Equal((backOffice.CoffeeId, 1m, 3.50m), (line.ProductId.Value, line.Quantity.Value, line.PriceIncVat.Value));
                Assert.Equal(backOffice.CustomerId, invoice.CustomerId);
                Assert.True(invoice.IsPayed);
                Assert.Equal(backOffice.JournalId, invoice.JournalId);
                Assert.Equal(invoice.SalesInvoiceId, ((System.Collections.Generic.IEnumerable<SalesInvoice>)report.DataSource).Single().SalesInvoiceId);
                // Once the ticket has been invoiced, it may not be invoiced a second time.
                Assert.False(SalesInvoiceBL.AllowToInvoiceSalesTransaction(master.SalesTransactions.Find(ticket.SalesTransactionId), out why));
            }
        }

        [Fact]
        public void AFreshBackOfficeHoldsTheCodesTheMenuAndTheParametersTheTillsRead()
        {
            using (var master = new DraviNixMasterContext())
            {
                // For each enum, the values must match its code rows in the master one for one.
                foreach (var type in new[] { typeof(SalesTransactionStates), typeof(RoundingModes), typeof(VoucherTypes), typeof(SalesActions) })
                    Assert.Equal(Enum.GetValues(type).Cast<int>().OrderBy(v => v), CodeBL.Get(type, master).Select(c => c.CodeId).OrderBy(v => v));
                int menus = master.ApplicationMenus.Count();
                Assert.True(menus > 0);
                // Running CheckDatabase on a database that is already set up must not add menu
                // entries again.
                new ServiceBL(master).CheckDatabase(new Version(1, 0));
                Assert.Equal(menus, master.ApplicationMenus.Count());
                Assert.Equal(backOffice.CountryId.ToString(), master.Parameters.Find(1041).ParameterValue);
            }

            // The parameters the tills read must pass the check, and ParameterBL then returns the
            // back office's ids.
            Assert.False(SyncBL.CheckParameters().HasErrors);
            Assert.Equal((backOffice.CountryId, backOffice.VatLowId, backOffice.CurrencyId, backOffice.PriceListId, backOffice.CashId),
                (ParameterBL.CompanyCountryId, ParameterBL.DefaultVatId, ParameterBL.CurrencyId, ParameterBL.PriceListIdForPos, ParameterBL.CashPaymentMethodId));
        }
    }
}
