using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using DraviNix.BL;
using DraviNix.Data;
using DraviNix.GenericData;
using DraviNix.MasterData;
using log4net;

namespace DraviNix.Testing
{
    /// <summary>
    /// A back office set up as a new user would, for a till on this machine. The master database
    /// made by the migrator holds only a few codes, the VAT regimes and one VAT; nothing in the
    /// project makes the master data and the parameters the tills read, so they are made here,
    /// through BL's own creators where BL has one.
    /// </summary>
    public partial class BackOffice
    {
        public const string TicketPrinter = "DraviNixTicket";
        public const string BreadBarcode = "5412345000013";
        public const string CoffeeCode = "4002";
        public const string UserPassword = "4321";

        public static readonly ILog Logger = LogManager.GetLogger(typeof(BackOffice));

        public int CountryId, CurrencyId, LanguageId, VatLowId, VatHighId, CashId, CardId, PriceListId;
        public int BreadId, CoffeeId, CakeId, UserId, RoleId, ShopId, PosId, LogoId, CustomerId, JournalId, LayoutProfileId;
        public int CommercialActionId, CostTypeId;
        public string OtherPosVoucherNumber;

        private Dictionary<int, string> parameters;

        /// <summary>
        /// The folder as c:\DraviNix\ of a till with a new Settings.json profile, fresh local and
        /// master databases made by the project's migrators, the back office's data and the till's
        /// own settings. The till registers itself at its first start. A registered till gets the
        /// settings of the fiscal data module (SetUpRegisteredTill).
        /// </summary>
        public static BackOffice Prepare(string folder, string localDatabase, string masterDatabase, bool catering = true, bool registered = false)
        {
            CreateDatabases(folder, localDatabase, masterDatabase);
            var backOffice = new BackOffice();
            backOffice.SetUpMaster(catering);
            backOffice.SetUpTill();
            backOffice.AddButtons(registered);
            return backOffice;
        }

        /// <summary>
        /// Writes the profile and the export templates into the folder and makes both databases
        /// again with the migrators.
        /// </summary>
        public static void CreateDatabases(string folder, string localDatabase, string masterDatabase)
        {
            Directory.CreateDirectory(folder);
            WriteProfile(folder, localDatabase, masterDatabase);
            // The export templates that parameters #4003 and #4012 name by default.
            var templates = Directory.CreateDirectory(Path.Combine(folder, "Export", "Templates")).FullName;
            foreach (var template in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Export", "Templates")))
                File.Copy(template, Path.Combine(templates, Path.GetFileName(template)), true);
            DropDatabases(localDatabase, masterDatabase);
            UseProfile(folder);
            Data.Migrations.Migrate.UpDate();
            MasterData.Migrations.Migrate.UpDate(Logger);
        }

        public static string ConnectionString(string database) => $"server=127.0.0.1;database={database};uid=dravinix;pwd=dravinix";

        /// <summary>
        /// Writes a Settings.json with one active profile "Kassa" whose passwords are plain text,
        /// as a user would type them.
        /// </summary>
        public static void WriteProfile(string folder, string localDatabase, string masterDatabase)
        {
            string connection(string database) => database == null ? "null"
                : $@"{{ ""ConnectionStringWithoutPassword"": ""server=127.0.0.1;database={database};uid=dravinix"", ""Password"": ""dravinix"" }}";
            File.WriteAllText(Path.Combine(folder, Settings.FileName),
                $@"{{ ""ActiveProfileName"": ""Kassa"", ""Profiles"": [ {{ ""Name"": ""Kassa"", ""ConnectionLocalDb"": {connection(localDatabase)}, ""ConnectionMasterDb"": {connection(masterDatabase)} }} ] }}");
        }

        /// <summary>
        /// Makes the folder current and loads and validates its profile for the till, which sets
        /// both contexts' connection strings.
        /// </summary>
        public static void UseProfile(string folder)
        {
            Environment.CurrentDirectory = folder;
            Settings.LoadActiveProfile(Logger);
            var result = Settings.Validate(WorkingEnvironments.Local);
            if (result.HasErrors) throw new InvalidOperationException(result.Message);
        }

        public static void DropDatabases(string localDatabase, string masterDatabase)
        {
            DraviNixContext.ConnectionString = ConnectionString(localDatabase);
            using (var context = new DraviNixContext())
                if (context.Database.Exists()) context.Database.Delete();
            DraviNixMasterContext.ConnectionString = ConnectionString(masterDatabase);
            using (var context = new DraviNixMasterContext())
                if (context.Database.Exists()) context.Database.Delete();
        }

        /// <summary>
        /// The codes and the standard menu (ServiceBL.CheckDatabase, as the back office does at its
        /// start), then what a user enters in the back office's screens before a till can sell:
        /// with catering, the tills of the shop serve its tables.
        /// </summary>
        public void SetUpMaster(bool catering)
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
                var vatLow = new MasterData.Vat { VatCode = "6", Description = "6 %", VatRate = 6, VatCodeFDM = "C", DeleteCOID = 2001 };
                var vatHigh = new MasterData.Vat { VatCode = "21", Description = "21 %", VatRate = 21, VatCodeFDM = "A", DeleteCOID = 2001 };
                var cash = PaymentMethodBL.Create();
                cash.Description = "Cash";
                cash.AllowRefund = true;
                cash.OpenDrawer = true;
                var card = PaymentMethodBL.Create();
                card.Description = "Bancontact";
                card.RoundingMode = RoundingModes.DoNotRound;
                var french = LanguageBL.Create();
                french.LanguageCode = "fr";
                french.Name = "Français";
                context.Countries.Add(country);
                context.Currencies.Add(currency);
                context.Languages.AddRange(new[] { language, french });
                context.Vats.AddRange(new[] { vatLow, vatHigh });
                context.PaymentMethods.AddRange(new[] { cash, card });
                // The accounts sales are booked on where a product names none.
                var costType = CostTypeBL.Create();
                (costType.Description, costType.AccountNoSales, costType.AccountNoVatSales) = ("Verkopen", "700000", "451000");
                context.CostTypes.Add(costType);
                context.SaveChanges();
                (CountryId, CurrencyId, LanguageId, VatLowId, VatHighId, CashId, CardId, CostTypeId) =
                    (country.CountryId, currency.CurrencyId, language.LanguageId, vatLow.VatId, vatHigh.VatId, cash.PaymentMethodId, card.PaymentMethodId, costType.CostTypeId);

                // The shop the first till is given to, with its tables.
                var shop = WarehouseBL.New();
                shop.Name = "Winkel Gent";
                shop.WarehouseCode = "GENT";
                shop.IsShop = true;
                shop.CountryId = CountryId;
                shop.LanguageId = LanguageId;
                shop.Language2Id = french.LanguageId;
                context.Warehouses.Add(shop);
                context.CateringTables.AddRange(new[] { 1, 2 }.Select(n => new MasterData.CateringTable { Shop = shop, CateringTableNumber = n, Description = "Tafel " + n, DeleteCOID = 2001 }));
                context.SaveChanges();
                ShopId = shop.WarehouseId;
            }

            // The parameters of the company, as the back office's settings screen saves them.
            ParameterBL.WorkingEnvironment = WorkingEnvironments.Master;
            ParameterBL.CompanyName = "Bakkerij Peeters";
            ParameterBL.CompanyCountryId = CountryId;
            ParameterBL.DefaultVatId = VatLowId;
            ParameterBL.CurrencyId = CurrencyId;
            ParameterBL.DefaultLanguageId = LanguageId;
            ParameterBL.CashPaymentMethodId = CashId;
            ParameterBL.DefaultElectronicPaymentId = CardId;
            ParameterBL.DefaultCostTypeId = CostTypeId;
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
                var user = new MasterData.User { Name = "Peeters", FirstName = "An", PasswordHash = Security.GetPasswordHash(UserPassword), InszNumber = "85073100328", DeleteCOID = 2001 };
                context.Users.Add(user);
                context.SaveChanges();
                ParameterBL.CurrentUser = user;

                var bread = AddProduct(context, "4001", "Grijs brood", VatLowId, 2.95m, BreadBarcode);
                var coffee = AddProduct(context, CoffeeCode, "Koffie", VatHighId, 3.50m, "5412345000020");
                var cake = AddProduct(context, "4003", "Taart", VatLowId, 18.00m, "5412345000037");

                var role = RoleBL.New();
                role.Description = "Kassa korting";
                role.AssociatedSalesAction = (int)SalesActions.GlobalDiscountRate;
                context.Roles.Add(role);
                context.UserRoles.Add(new MasterData.UserRole { User = user, Role = role, DeleteCOID = 2001 });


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
                // The customer first: the layout has a button for it.
                context.SaveChanges();
                CustomerId = customer.CompanyId;
                var layout = new MasterData.LayoutProfile { Description = "Bakkerij", DeleteCOID = 2001, LayoutProfileContainers = Containers() };
                context.LayoutProfiles.Add(layout);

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
                // The conditions and the warehouse a sales order made at the till takes.
                var delivery = DeliveryConditionBL.Create();
                delivery.Description = "Afhalen";
                var payment = PaymentConditionBL.New();
                payment.Description = "Contant";
                context.DeliveryConditions.Add(delivery);
                context.PaymentConditions.Add(payment);
                context.SaveChanges();
                JournalId = journal.JournalId;
                context.Parameters.Find(3008).ParameterValue = ShopId.ToString();
                context.Parameters.Find(3103).ParameterValue = delivery.DeliveryConditionId.ToString();
                context.Parameters.Find(3104).ParameterValue = payment.PaymentConditionId.ToString();
                context.SaveChanges();
            }
            // Parameters BL keeps read-only are edited as rows, as the settings screen does.
            using (var context = new DraviNixMasterContext())
            {
                context.Parameters.Find(3009).ParameterValue = JournalId.ToString();
                if (catering)
                {
                    context.Parameters.Find(2106).ParameterValue = nameof(CateringTableModes.Local);
                    context.Parameters.Find(2131).ParameterValue = nameof(CateringTableTypes.Table);
                }
                context.SaveChanges();
                parameters = context.Parameters.Where(p => p.IsGlobalParameter).ToDictionary(p => p.ParameterID, p => p.ParameterValue);
            }
            ParameterBL.WorkingEnvironment = WorkingEnvironments.Local;
        }

        /// <summary>
        /// A product sold by the piece with its barcode and its price on the till's price list.
        /// </summary>
        public MasterData.Product AddProduct(DraviNixMasterContext context, string code, string description, int vatId, decimal price, string barcode)
        {
            var product = ProductBL.New(context.Vats.Find(vatId));
            product.ProductCode = code;
            product.Description = description;
            product.ProductStateCOID = (int)ProductStates.Active;
            product.UnitCOID = (int)Units.Piece;
            var productBarcode = ProductBL.CreateProductBarcode();
            productBarcode.Barcode = barcode;
            product.ProductBarcodes = new List<MasterData.ProductBarcode> { productBarcode };
            var productPrice = PriceListBL.NewPrice();
            productPrice.PriceListId = PriceListId;
            productPrice.VatId = vatId;
            productPrice.Price = price;
            product.Prices = new List<MasterData.PriceListProduct> { productPrice };
            context.Products.Add(product);
            return product;
        }

        /// <summary>
        /// The till's screen: every product, with the scale below them, on the left, the functions of
        /// the till on the right, on two pages (Meer, Terug).
        /// </summary>
        private List<MasterData.LayoutProfileContainer> Containers()
        {
            MasterData.LayoutProfileContainerButton button(int x, int y, SalesActions action, string description, object entityId = null)
            {
                var b = LayoutProfileBL.CreateButton();
                (b.XPosition, b.YPosition, b.VerticalScale, b.ButtonType, b.Description, b.EntityID) = (x, y, 1, (int)action, description, entityId?.ToString());
                return b;
            }
            var products = LayoutProfileBL.CreateButton();
            products.LayoutProfileContainerButtonSource = (int)LayoutProfileContainerButtonSources.AllItems;
            var scale = LayoutProfileBL.CreateButton();
            (scale.LayoutProfileContainerButtonSource, scale.XPosition, scale.YPosition, scale.HorizontalScale, scale.VerticalScale) = ((int)LayoutProfileContainerButtonSources.ScaleDisplay, 2, 3, 5, 3);
            return new List<MasterData.LayoutProfileContainer>
            {
                new MasterData.LayoutProfileContainer { DescriptionContainer = "Producten", ContainerID = 1, GridSize = 50, GridMargin = 4, DeleteCOID = 2001,
                    LayoutProfileContainerButtons = new List<MasterData.LayoutProfileContainerButton> { products, button(0, 3, SalesActions.ScaleStart, "Weeg"), button(0, 4, SalesActions.ScaleUseWeigth, "Gewicht"),
                        button(0, 5, SalesActions.ScaleAddTare, "Tarra"), button(0, 6, SalesActions.ScaleResetTare, "Tarra wissen"), scale } },
                new MasterData.LayoutProfileContainer { DescriptionContainer = "Functies", ContainerID = 2, GridSize = 50, GridMargin = 4, DeleteCOID = 2001,
                    LayoutProfileContainerButtons = new List<MasterData.LayoutProfileContainerButton>
                    {
                        button(0, 0, SalesActions.SelectTable, "Tafel"), button(2, 0, SalesActions.ParkTable, "Parkeer"), button(4, 0, SalesActions.TableManagement, "Tafels"),
                        button(0, 1, SalesActions.Payment, null, CashId), button(2, 1, SalesActions.Payment, null, CardId), button(4, 1, SalesActions.CloseSale, "Afsluiten"),
                        button(0, 2, SalesActions.CustomerSearch, "Klanten"), button(2, 2, SalesActions.SalesTransactionSearch, "Verkopen"), button(4, 2, SalesActions.DeleteLine, "Lijn wissen"),
                        button(0, 3, SalesActions.ElectronicPayment, "Kaart"), button(2, 3, SalesActions.ElectronicPaymentReprintTicket, "Kaartticket"), button(4, 3, SalesActions.MoneyInOut, "Kas in/uit"),
                        button(0, 4, SalesActions.ToggleInvoice, "Factuur"), button(2, 4, SalesActions.PrintInvoice, "Laatste factuur"), button(4, 4, SalesActions.ShowCustomersCreditState, "Krediet"),
                        button(0, 5, SalesActions.ProductSearch, "Zoeken"), button(2, 5, SalesActions.Plus, "+"), button(4, 5, SalesActions.Minus, "-"),
                        button(6, 4, SalesActions.SalesOrderCreate, "Bestelling"), button(8, 4, SalesActions.SalesOrderGet, "Bestelling ophalen"),
                        button(6, 5, SalesActions.ToggleTicketLanguage, "Taal"), button(8, 5, SalesActions.Refund, "Retour"),
                        button(10, 0, SalesActions.Enter, "Enter"), button(10, 1, SalesActions.ApplyQuantity, "Aantal"), button(10, 2, SalesActions.ApplyPrice, "Prijs"),
                        button(10, 3, SalesActions.ProductDescription, "Omschrijving"), button(10, 4, SalesActions.AddComment, "Opmerking"), button(10, 5, SalesActions.CancelSale, "Annuleren"),
                        button(10, 6, SalesActions.OpenDrawer, "Lade"), button(10, 7, SalesActions.ChangePage, "Meer", 20),
                        button(0, 6, SalesActions.Voucher, "Bon"), button(2, 6, SalesActions.Debt, "Schuld"), button(4, 6, SalesActions.LineDiscountRate, "Korting %"),
                        button(6, 6, SalesActions.LineDiscountAmount, "Korting €"), button(8, 6, SalesActions.ToggleDineInTakeAway, "Hier/mee"),
                        button(0, 7, SalesActions.GlobalDiscountRate, "Totaalkorting %"), button(2, 7, SalesActions.GlobalDiscountAmount, "Totaalkorting €"),
                        button(4, 7, SalesActions.Customer, null, CustomerId),
                        // The second page, from column 20: Meer shows it, Terug the first again.
                        button(20, 0, SalesActions.ApplyPriceExvat, "Prijs excl."), button(22, 0, SalesActions.DeleteSale, "Tegenboeken"),
                        button(24, 0, SalesActions.CommercialActionActivate, "Actie aan"), button(26, 0, SalesActions.CommercialActionDeactivate, "Actie uit"),
                        button(20, 1, SalesActions.LockPos, "Vergrendel"), button(22, 1, SalesActions.Login, "Aanmelden"), button(24, 1, SalesActions.Logout, "Afmelden"),
                        button(30, 7, SalesActions.ChangePage, "Terug", 0)
                    } }
            };
        }

        /// <summary>
        /// The till's own settings: the receipt printer (a CUPS queue that keeps each job as a PDF
        /// file), the logo on the ticket and the layout of its screen.
        /// </summary>
        public void SetUpTill()
        {
            ParameterBL.WorkingEnvironment = WorkingEnvironments.Local;
            ParameterBL.PrinterName = TicketPrinter;
            ParameterBL.TicketPrinterType = "Star";
            ParameterBL.ScaleBrand = "DEMO";
            ParameterBL.LogoForSalesTicket = LogoId;
            ParameterBL.ActiveLayoutProfile = LayoutProfileId;
            ParameterBL.ElectronicPaymentTerminalType = "Ccv";
            ParameterBL.ElectronicPaymentTerminalPort = "127.0.0.1";
            ParameterBL.Save();
            // The card terminal's slip is printed after the ticket (a row, as BL keeps it read-only).
            using (var context = new DraviNixContext())
            {
                context.Parameters.Find(2132).ParameterValue = "True";
                context.SaveChanges();
            }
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
            synchronisation.Sync(Logger);
            Data.Product.Cache.Reset();
            Data.Product.SearchCache?.Reset();
            return log;
        }
    }
}
