using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DraviNix.Data;
using DraviNix.GenericData;
using DraviNix.MasterData;

namespace DraviNix.BL.Tests
{
    /// <summary>
    /// A back office set up as a new user would, a till registered to it as the till does at its
    /// first start (002 Helpers.Initialize) and synchronised as the SyncForm does it. The master
    /// database made by the migrator holds only a few codes, the VAT regimes and one VAT; nothing
    /// in the project makes the master data and the parameters the tills read, so they are made
    /// here, through BL's own creators where BL has one.
    /// </summary>
    public class BackOffice
    {
        public const string TicketPrinter = "DraviNixTicket";
        public const string BreadBarcode = "5412345000013";
        public const string CoffeeCode = "4002";
        public const string UserPassword = "4321";

        private static BackOffice current;

        public static BackOffice Current => current;

        public int CountryId, CurrencyId, LanguageId, VatLowId, VatHighId, CashId, CardId, PriceListId;
        public int BreadId, CoffeeId, CakeId, UserId, RoleId, ShopId, PosId, LogoId, CustomerId, JournalId, LayoutProfileId;
        public int CommercialActionId;
        public string OtherPosVoucherNumber;

        /// <summary>
        /// The back office of this fixture's databases, made and synchronised on first use.
        /// </summary>
        public static BackOffice Of(TillFixture fixture)
        {
            if (current?.master != fixture.MasterDatabase)
            {
                fixture.UseProfile();
                var backOffice = new BackOffice { master = fixture.MasterDatabase };
                backOffice.SetUpMaster();
                backOffice.Register();
                backOffice.CompleteShop();
                backOffice.SetUpTill();
                backOffice.Sync();
                current = backOffice;
            }
            fixture.UseProfile();
            ParameterBL.WorkingEnvironment = WorkingEnvironments.Local;
            return current;
        }

        private string master;
        private Dictionary<int, string> parameters;

        /// <summary>
        /// The codes and the standard menu (ServiceBL.CheckDatabase, as the back office does at its
        /// start), then what a user enters in the back office's screens before a till can sell.
        /// </summary>
        public void SetUpMaster()
        {
            using (var context = new DraviNixMasterContext())
            {
                // Tests of the collection that ran before may have left parameters behind.
                context.Parameters.RemoveRange(context.Parameters);
                context.SaveChanges();
                new ServiceBL(context).CheckDatabase(new Version(1, 0));

                var country = CountryBL.Create();
                country.CountryCode = "BE";
                country.Name = "België";
                var currency = CurrencyBL.Create();
                currency.CurrencyCode = "EUR";
                currency.Name = "Euro";
                currency.Symbol = "€";
                currency.Rate = 1;
                var language = LanguageBL.Create();
                language.LanguageCode = "nl";
                language.Name = "Nederlands";
                var vatLow = new MasterData.Vat { VatCode = "6", Description = "6 %", VatRate = 6, VatCodeFDM = "B", DeleteCOID = 2001 };
                var vatHigh = new MasterData.Vat { VatCode = "21", Description = "21 %", VatRate = 21, VatCodeFDM = "A", DeleteCOID = 2001 };
                var cash = PaymentMethodBL.Create();
                cash.Description = "Cash";
                cash.AllowRefund = true;
                cash.OpenDrawer = true;
                var card = PaymentMethodBL.Create();
                card.Description = "Bancontact";
                card.RoundingMode = RoundingModes.DoNotRound;
                context.Countries.Add(country);
                context.Currencies.Add(currency);
                context.Languages.Add(language);
                context.Vats.AddRange(new[] { vatLow, vatHigh });
                context.PaymentMethods.AddRange(new[] { cash, card });
                context.SaveChanges();
                (CountryId, CurrencyId, LanguageId, VatLowId, VatHighId, CashId, CardId) =
                    (country.CountryId, currency.CurrencyId, language.LanguageId, vatLow.VatId, vatHigh.VatId, cash.PaymentMethodId, card.PaymentMethodId);
            }

            // The parameters of the company, as the back office's settings screen saves them.
            ParameterBL.WorkingEnvironment = WorkingEnvironments.Master;
            ParameterBL.CompanyName = "Bakkerij Peeters";
            ParameterBL.CompanyCountryId = CountryId;
            ParameterBL.DefaultVatId = VatLowId;
            ParameterBL.CurrencyId = CurrencyId;
            ParameterBL.DefaultLanguageId = LanguageId;
            ParameterBL.CashPaymentMethodId = CashId;
            ParameterBL.Save();

            using (var context = new DraviNixMasterContext())
            {
                var priceList = PriceListBL.New();
                priceList.Description = "Kassa";
                context.PriceLists.Add(priceList);
                context.SaveChanges();
                PriceListId = priceList.PriceListId;
            }
            ParameterBL.PriceListIdForPos = PriceListId;
            ParameterBL.DefaultPriceListId = PriceListId;
            ParameterBL.Save();

            using (var context = new DraviNixMasterContext())
            {
                // The back office's first user, logged in from here on.
                var user = new MasterData.User { Name = "Peeters", FirstName = "An", PasswordHash = Security.GetPasswordHash(UserPassword), InszNumber = "85073100366", DeleteCOID = 2001 };
                context.Users.Add(user);
                context.SaveChanges();
                ParameterBL.CurrentUser = user;

                MasterData.Product product(string code, string description, int vatId, decimal price, string barcode)
                {
                    var p = ProductBL.New(context.Vats.Find(vatId));
                    p.ProductCode = code;
                    p.Description = description;
                    p.ProductStateCOID = (int)ProductStates.Active;
                    p.UnitCOID = (int)Units.Piece;
                    var productBarcode = ProductBL.CreateProductBarcode();
                    productBarcode.Barcode = barcode;
                    p.ProductBarcodes = new List<MasterData.ProductBarcode> { productBarcode };
                    var productPrice = PriceListBL.NewPrice();
                    productPrice.PriceListId = PriceListId;
                    productPrice.VatId = vatId;
                    productPrice.Price = price;
                    p.Prices = new List<MasterData.PriceListProduct> { productPrice };
                    context.Products.Add(p);
                    return p;
                }
                var bread = product("4001", "Grijs brood", VatLowId, 2.95m, BreadBarcode);
                var coffee = product(CoffeeCode, "Koffie", VatHighId, 3.50m, "5412345000020");
                var cake = product("4003", "Taart", VatLowId, 18.00m, "5412345000037");

                var role = RoleBL.New();
                role.Description = "Kassa korting";
                role.AssociatedSalesAction = (int)SalesActions.GlobalDiscountRate;
                context.Roles.Add(role);
                context.UserRoles.Add(new MasterData.UserRole { User = user, Role = role, DeleteCOID = 2001 });

                var layout = new MasterData.LayoutProfile { Description = "Bakkerij", DeleteCOID = 2001, LayoutProfileContainers = new List<MasterData.LayoutProfileContainer>() };
                context.LayoutProfiles.Add(layout);

                var action = CommercialActionBL.Create();
                action.Description = "Zomeractie";
                action.CommercialActionTypeCOID = (int)CommercialActionTypes.GlobalDiscountRate;
                context.CommercialActions.Add(action);

                var logo = new Bitmap(200, 50);
                using (var graphics = Graphics.FromImage(logo))
                    graphics.FillRectangle(Brushes.Black, 10, 10, 180, 30);
                var picture = PictureBL.Create(logo, "logo.png");
                context.Pictures.Add(picture);

                var customer = CompanyBL.New();
                customer.Name = "Brasserie De Linde";
                customer.IsCustomer = true;
                context.Companies.Add(customer);

                var bookYear = BookYearBL.Create();
                context.BookYears.Add(bookYear);

                // A voucher given out by another till (98) of the company.
                var voucher = new MasterData.Voucher { Posid = 98, PosVoucherId = 7, Amount = 5m, DateCreated = DateTime.Today.AddDays(-3), DateExpiry = DateTime.Today.AddYears(1), VoucherTypeCOID = (int)VoucherTypes.GiftVoucher, DeleteCOID = 2001 };
                context.Vouchers.Add(voucher);
                context.SaveChanges();

                (BreadId, CoffeeId, CakeId, UserId, RoleId, LogoId, CustomerId, LayoutProfileId, CommercialActionId, OtherPosVoucherNumber) =
                    (bread.ProductId, coffee.ProductId, cake.ProductId, user.UserId, role.RoleId, picture.PictureId, customer.CompanyId, layout.LayoutProfileID, action.CommercialActionId, voucher.VoucherNumberFormatted);
            }

            using (var context = new DraviNixMasterContext())
            {
                var journal = JournalBL.Create();
                journal.Description = "Verkopen";
                context.Journal.Add(journal);
                context.SaveChanges();
                JournalId = journal.JournalId;
            }
            ParameterBL.ActiveLayoutProfile = LayoutProfileId;
            ParameterBL.Save();
            // Parameters BL keeps read-only are edited as rows, as the settings screen does.
            using (var context = new DraviNixMasterContext())
            {
                context.Parameters.Find(3009).ParameterValue = JournalId.ToString();
                context.SaveChanges();
                parameters = context.Parameters.Where(p => p.IsGlobalParameter).ToDictionary(p => p.ParameterID, p => p.ParameterValue);
            }
            ParameterBL.WorkingEnvironment = WorkingEnvironments.Local;
        }

        /// <summary>
        /// The first start of a till (002 Helpers.Initialize), after the fixture loaded and validated
        /// the profile and migrated the local database: a till without CurrentPosId is looked up on
        /// the master by its PosGuid and created there, in the first shop or in a new one.
        /// </summary>
        public void Register()
        {
            ParameterBL.WorkingEnvironment = WorkingEnvironments.Local;
            if (ParameterBL.CurrentPosId == 0)
            {
                var mastercontext = new DraviNixMasterContext();
                var masterPos = mastercontext.Pos.Include("Shop").FirstOrDefault(p => p.PosGuid == Settings.ActiveProfile.PosGuid);
                if (masterPos == null)
                {
                    var shop = mastercontext.Warehouses.Include("Pos").FirstOrDefault(wh => wh.IsShop && wh.DeleteCOID == 2001);
                    if (shop == null)
                    {
                        shop = WarehouseBL.New();
                        shop.Name = "Nieuwe winkel";
                        shop.WarehouseCode = DateTime.Now.ToString("yyMMddHHmm");
                        shop.IsShop = true;
                        mastercontext.Warehouses.Add(shop);
                    }
                    masterPos = PosBL.Create();
                    masterPos.PosGuid = (Guid)Settings.ActiveProfile.PosGuid;
                    shop.Pos.Add(masterPos);
                    mastercontext.SaveChanges();
                    ParameterBL.CurrentShopId = shop.WarehouseId;
                }
                ParameterBL.CurrentPosId = masterPos.PosId;
                ParameterBL.Save();
            }
            PosId = ParameterBL.CurrentPosId;
            ShopId = ParameterBL.CurrentShopId;
            Data.Product.LocalShopId = ParameterBL.CurrentShopId;
        }

        /// <summary>
        /// The back office completes the shop the till made at its registration and gives it its
        /// tables.
        /// </summary>
        public void CompleteShop()
        {
            using (var context = new DraviNixMasterContext())
            {
                var shop = context.Warehouses.Find(ShopId);
                shop.Name = "Winkel Gent";
                shop.CountryId = CountryId;
                shop.LanguageId = LanguageId;
                context.CateringTables.AddRange(new[] { 1, 2 }.Select(n => new MasterData.CateringTable { ShopId = ShopId, CateringTableNumber = n, Description = "Tafel " + n, DeleteCOID = 2001 }));
                context.SaveChanges();
            }
        }

        /// <summary>
        /// The till's own settings: the receipt printer (a CUPS queue that keeps each job as a PDF
        /// file) and the logo on the ticket.
        /// </summary>
        public void SetUpTill()
        {
            ParameterBL.PrinterName = TicketPrinter;
            ParameterBL.TicketPrinterType = "Star";
            ParameterBL.LogoForSalesTicket = LogoId;
            ParameterBL.Save();
        }

        /// <summary>
        /// The synchronisation of the sales only, as the till runs it after a sale.
        /// </summary>
        public void SyncSales()
        {
            using (var master = new DraviNixMasterContext())
            using (var local = new DraviNixContext())
                new SyncBL(local, master).SyncSales(TillFixture.Logger);
        }

        /// <summary>
        /// A synchronisation as the SyncForm runs it; returns the lines it logged.
        /// </summary>
        public List<string> Sync()
        {
            // Other tests of the collection change global parameters in the master; the till gets
            // the back office's own again.
            using (var context = new DraviNixMasterContext())
            {
                foreach (var parameter in parameters)
                {
                    var row = context.Parameters.Find(parameter.Key);
                    if (row == null) context.Parameters.Add(row = new MasterData.Parameter { ParameterID = parameter.Key, Description = "", IsGlobalParameter = true });
                    if (row.ParameterValue != parameter.Value) row.ParameterValue = parameter.Value;
                }
                context.SaveChanges();
            }
            var log = new List<string>();
            var synchronisation = new SyncBL(new DraviNixContext(), new DraviNixMasterContext());
            synchronisation.Log += (time, text) => log.Add(text);
            synchronisation.Sync(TillFixture.Logger);
            Data.Product.Cache.Reset();
            Data.Product.SearchCache?.Reset();
            return log;
        }
    }
}
