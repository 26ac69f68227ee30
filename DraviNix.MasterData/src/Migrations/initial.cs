/*
 * Builds one Entity Framework 6 code-based migration for SQL Server, covering a retail and
 * back-office data model: lookup codes, users and roles, companies and their addresses, countries,
 * currencies, VAT rates and price lists, products and their side tables, warehouses and points of
 * sale, sales orders, deliveries, expeditions and invoices, purchasing and receptions, stock
 * movements and transfers, money rows, and screen layout profiles. Up creates each table with its
 * primary key and then chains its foreign keys and indexes onto it. Down takes the same objects
 * apart in three phases. The migrations runner calls Up when the migration is applied and Down
 * when it is rolled back, so both methods must name exactly the same tables, columns, constraints
 * and indexes.
 */
namespace DraviNix.MasterData.Migrations
{
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    
    public sealed partial class initial : DbMigration, IMigrationMetadata
    {
        /// <summary>
        /// Each CreateTable call takes a table name and a lambda whose anonymous object lists the
        /// columns in order, and each property name becomes a column name. Some defaults apply
        /// throughout. c.String() with no maxLength becomes nvarchar(max), c.Binary() with no
        /// length becomes varbinary(max), and c.Guid() becomes uniqueidentifier. Decimal(18, 2)
        /// keeps exactly two decimals, so 12.345 cannot be stored as given. Many tables also carry
        /// a required DeleteCOID integer that has no foreign key here, so its values are not
        /// checked against Codes.
        /// </summary>
        public override void Up()
        {
            // ApplicationMenus forms a tree. ParentApplicationMenuId points back into the same
            // table and is nullable, so a root menu leaves it null. That self-link does not
            // cascade, so SQL Server refuses to delete a menu while a child row still names it as
            // parent, and the children must be removed or re-parented first.
            // ApplicationMenuTypeCOID does cascade, so deleting the referenced Codes row deletes
            // every menu that uses it. Text is capped at 50 characters and Sequence is optional.
            CreateTable(
                "dbo.ApplicationMenus",
                c => new
                    {
                        ApplicationMenuId = c.Int(nullable: false, identity: true),
                        ParentApplicationMenuId = c.Int(),
                        ApplicationMenuTypeCOID = c.Int(nullable: false),
                        Text = c.String(maxLength: 50),
                        Sequence = c.Int(),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ApplicationMenuId)
                .ForeignKey("dbo.Codes", t => t.ApplicationMenuTypeCOID, cascadeDelete: true)
                .ForeignKey("dbo.ApplicationMenus", t => t.ParentApplicationMenuId)
                .Index(t => t.ParentApplicationMenuId)
                .Index(t => t.ApplicationMenuTypeCOID);
            
            // CodeId is not an identity column, so every insert must supply the key itself, and
            // reusing an existing id fails on the primary key. CoidGroup (up to 40 characters) and
            // Description (up to 50) are both required. Many tables below link to this key with
            // cascading deletes, so deleting one code row can remove rows in several tables at
            // once. For example, it deletes every Products row whose UnitCOID holds that id.
            CreateTable(
                "dbo.Codes",
                c => new
                    {
                        CodeId = c.Int(nullable: false),
                        CoidGroup = c.String(nullable: false, maxLength: 40),
                        Description = c.String(nullable: false, maxLength: 50),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                    })
                .PrimaryKey(t => t.CodeId);
            
            // AuditTrails stands alone. No foreign key points into or out of it, so UserId is a
            // plain integer and is not checked against Users. EntityName and EntityKey have no
            // length limit. FieldName is capped at 20 characters, and OldValue, NewValue and Info
            // at 50, so an insert with a longer value fails with a truncation error instead of
            // storing part of it. CreateUpdateDelete holds a single character.
            CreateTable(
                "dbo.AuditTrails",
                c => new
                    {
                        AuditTrailId = c.Int(nullable: false, identity: true),
                        EntityName = c.String(),
                        EntityKey = c.String(),
                        AuditDateTime = c.DateTime(nullable: false),
                        CreateUpdateDelete = c.String(maxLength: 1),
                        UserId = c.Int(nullable: false),
                        FieldName = c.String(maxLength: 20),
                        OldValue = c.String(maxLength: 50),
                        NewValue = c.String(maxLength: 50),
                        Info = c.String(maxLength: 50),
                    })
                .PrimaryKey(t => t.AuditTrailId);
            
            // FromDate and ToDate are both required, but no constraint here relates them to each
            // other or to other book years. Description allows only 10 characters. Journals links
            // to BookYearId with a cascading delete, so removing a book year removes its journals
            // as well.
            CreateTable(
                "dbo.BookYears",
                c => new
                    {
                        BookYearId = c.Int(nullable: false, identity: true),
                        Description = c.String(nullable: false, maxLength: 10),
                        FromDate = c.DateTime(nullable: false),
                        ToDate = c.DateTime(nullable: false),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.BookYearId);
            
            // Each journal belongs to exactly one book year through the required BookYearId.
            // NextDocumentNo is a required integer with no default, so the inserting code has to
            // set its first value. DocumentNoMask holds up to 20 characters. SalesInvoices
            // cascades from JournalId, and SalesInvoiceDetails cascades from SalesInvoices. A
            // single book-year delete can therefore reach through journals and invoices down to
            // invoice lines.
            CreateTable(
                "dbo.Journals",
                c => new
                    {
                        JournalId = c.Int(nullable: false, identity: true),
                        Description = c.String(nullable: false, maxLength: 50),
                        BookYearId = c.Int(nullable: false),
                        NextDocumentNo = c.Int(nullable: false),
                        DocumentNoMask = c.String(maxLength: 20),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.JournalId)
                .ForeignKey("dbo.BookYears", t => t.BookYearId, cascadeDelete: true)
                .Index(t => t.BookYearId);
            
            // The unique index IX_CateringTableNumber covers ShopId and CateringTableNumber
            // together. Table number 5 can therefore exist once in shop 1 and once in shop 2, but
            // a second number 5 in shop 1 is rejected. ShopId references Warehouses and cascades,
            // so deleting that warehouse deletes its tables. No separate ShopId index is created,
            // and lookups by ShopId can use this one because ShopId is its first column.
            // TableLockedByPosGuid is an optional uniqueidentifier.
            CreateTable(
                "dbo.CateringTables",
                c => new
                    {
                        CateringTableId = c.Int(nullable: false, identity: true),
                        ShopId = c.Int(nullable: false),
                        CateringTableNumber = c.Int(nullable: false),
                        Description = c.String(nullable: false, maxLength: 50),
                        Zone = c.String(maxLength: 50),
                        TableShape = c.Int(),
                        HorizontalScale = c.Decimal(precision: 18, scale: 2),
                        VerticalScale = c.Decimal(precision: 18, scale: 2),
                        XPosition = c.Decimal(precision: 18, scale: 2),
                        YPosition = c.Decimal(precision: 18, scale: 2),
                        TableLockedByPosGuid = c.Guid(),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.CateringTableId)
                .ForeignKey("dbo.Warehouses", t => t.ShopId, cascadeDelete: true)
                .Index(t => new { t.ShopId, t.CateringTableNumber }, unique: true, name: "IX_CateringTableNumber");
            
            // Rows here are deleted together with their catering table through the cascade on
            // CateringTableId. SalesTransactionDetailId and SalesTransactionId are required
            // integers with no foreign key in this migration, so they are not checked against the
            // sales transaction tables. ProductId and PaymentMethodId are optional and do not
            // cascade, so a product or payment method still named here cannot be deleted.
            // PaymentTransactionId allows 30 characters and PaymentBarcode 50, which is the
            // opposite of the limits on SalesTransactionDetails.
            CreateTable(
                "dbo.CateringTableSalesTransactionDetails",
                c => new
                    {
                        CateringTableSalesTransactionDetailId = c.Int(nullable: false, identity: true),
                        CateringTableId = c.Int(nullable: false),
                        SalesTransactionDetailId = c.Int(nullable: false),
                        SalesTransactionDetailStateCOID = c.Int(nullable: false),
                        SalesTransactionId = c.Int(nullable: false),
                        LineNumber = c.Int(nullable: false),
                        Description = c.String(maxLength: 50),
                        ProductId = c.Int(),
                        Quantity = c.Decimal(precision: 18, scale: 2),
                        Price = c.Decimal(precision: 18, scale: 2),
                        DiscountRate = c.Decimal(precision: 18, scale: 2),
                        DiscountAmount = c.Decimal(precision: 18, scale: 2),
                        DiscountAmountAssigned = c.Decimal(precision: 18, scale: 2),
                        PaymentMethodId = c.Int(),
                        AmountPayed = c.Decimal(precision: 18, scale: 2),
                        PaymentTransactionId = c.String(maxLength: 30),
                        PaymentBarcode = c.String(maxLength: 50),
                    })
                .PrimaryKey(t => t.CateringTableSalesTransactionDetailId)
                .ForeignKey("dbo.PaymentMethods", t => t.PaymentMethodId)
                .ForeignKey("dbo.Products", t => t.ProductId)
                .ForeignKey("dbo.CateringTables", t => t.CateringTableId, cascadeDelete: true)
                .Index(t => t.CateringTableId)
                .Index(t => t.ProductId)
                .Index(t => t.PaymentMethodId);
            
            // DefaultAmount is a required decimal with no default, so each row must give one, even
            // if it is 0. TriggerBarcodeRegex and AmountRegex are stored as unlimited text, and
            // the schema does not check their contents. OpenDrawer, AllowRefund, AllowCumul and
            // IsDiscount are all required bits. Two detail tables reference this key without
            // cascade, so a payment method still in use cannot be deleted.
            CreateTable(
                "dbo.PaymentMethods",
                c => new
                    {
                        PaymentMethodId = c.Int(nullable: false, identity: true),
                        Description = c.String(nullable: false, maxLength: 50),
                        OpenDrawer = c.Boolean(nullable: false),
                        AllowRefund = c.Boolean(nullable: false),
                        AllowCumul = c.Boolean(nullable: false),
                        DefaultAmount = c.Decimal(nullable: false, precision: 18, scale: 2),
                        TriggerBarcodeRegex = c.String(),
                        AmountRegex = c.String(),
                        PaymentTerminalIdentifier = c.String(),
                        IsDiscount = c.Boolean(nullable: false),
                        PaymentMethodIdExternal = c.String(maxLength: 20),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.PaymentMethodId);
            
            // ProductCode is required, at most 20 characters and unique, so a second product with
            // the same code fails on insert. Six foreign keys point at Codes. ProductStateCOID,
            // UnitCOID, SalesStateCOID and LabelTypeCOID are required and cascade, while
            // BomTypeForPurchaseCOID and BomTypeForSalesCOID are optional and do not. SupplierId
            // and ManufacturerId both point at Companies, and BuyerId points at Users, and none of
            // them cascade. Each of the eleven foreign key columns gets its own index.
            CreateTable(
                "dbo.Products",
                c => new
                    {
                        ProductId = c.Int(nullable: false, identity: true),
                        ProductCode = c.String(nullable: false, maxLength: 20),
                        ProductCodeShort = c.String(),
                        ProductStateCOID = c.Int(nullable: false),
                        Description = c.String(nullable: false, maxLength: 50),
                        ProductCategoryId = c.Int(),
                        IsStockManaged = c.Boolean(nullable: false),
                        UnitCOID = c.Int(nullable: false),
                        SalesStateCOID = c.Int(nullable: false),
                        IsNetPrice = c.Boolean(nullable: false),
                        LabelTypeCOID = c.Int(nullable: false),
                        SupplierId = c.Int(),
                        ManufacturerId = c.Int(),
                        PurchaseCurrencyId = c.Int(),
                        PurchaseCurrencyRate = c.Decimal(precision: 18, scale: 2),
                        PurchasePrice = c.Decimal(precision: 18, scale: 2),
                        PurchaseDiscount = c.Decimal(precision: 18, scale: 2),
                        BuyerId = c.Int(),
                        CommentInternal = c.String(),
                        WebPublishFrom = c.DateTime(),
                        WebPublishTo = c.DateTime(),
                        BomTypeForPurchaseCOID = c.Int(),
                        BomTypeForSalesCOID = c.Int(),
                        StockLocation = c.String(),
                        MinimumStock = c.Decimal(precision: 18, scale: 2),
                        MaximumStock = c.Decimal(precision: 18, scale: 2),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ProductId)
                .ForeignKey("dbo.Codes", t => t.BomTypeForPurchaseCOID)
                .ForeignKey("dbo.Codes", t => t.BomTypeForSalesCOID)
                .ForeignKey("dbo.Users", t => t.BuyerId)
                .ForeignKey("dbo.Codes", t => t.LabelTypeCOID, cascadeDelete: true)
                .ForeignKey("dbo.Companies", t => t.ManufacturerId)
                .ForeignKey("dbo.ProductCategories", t => t.ProductCategoryId)
                .ForeignKey("dbo.Codes", t => t.ProductStateCOID, cascadeDelete: true)
                .ForeignKey("dbo.Currencies", t => t.PurchaseCurrencyId)
                .ForeignKey("dbo.Codes", t => t.SalesStateCOID, cascadeDelete: true)
                .ForeignKey("dbo.Companies", t => t.SupplierId)
                .ForeignKey("dbo.Codes", t => t.UnitCOID, cascadeDelete: true)
                .Index(t => t.ProductCode, unique: true)
                .Index(t => t.ProductStateCOID)
                .Index(t => t.ProductCategoryId)
                .Index(t => t.UnitCOID)
                .Index(t => t.SalesStateCOID)
                .Index(t => t.LabelTypeCOID)
                .Index(t => t.SupplierId)
                .Index(t => t.ManufacturerId)
                .Index(t => t.PurchaseCurrencyId)
                .Index(t => t.BuyerId)
                .Index(t => t.BomTypeForPurchaseCOID)
                .Index(t => t.BomTypeForSalesCOID);
            
            // Name and FirstName are required and limited to 25 characters each. UserProfileId is
            // a required integer with no foreign key here. PasswordHash holds at most 32
            // characters, so whatever is stored there must fit that limit. Links from Products,
            // PurchaseOrders, SalesOrders, SalesTransactions and Expeditions are optional and do
            // not cascade. UserRoles, DocumentHistories, MiscStocks and Transfers do cascade, so
            // deleting a user deletes their rows in those tables.
            CreateTable(
                "dbo.Users",
                c => new
                    {
                        UserId = c.Int(nullable: false, identity: true),
                        Name = c.String(nullable: false, maxLength: 25),
                        FirstName = c.String(nullable: false, maxLength: 25),
                        UserProfileId = c.Int(nullable: false),
                        InszNumber = c.String(maxLength: 11),
                        BisNumber = c.String(maxLength: 11),
                        Email = c.String(maxLength: 50),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        PasswordHash = c.String(maxLength: 32),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.UserId);
            
            // Each row joins one user to one role, and deleting either side deletes the row
            // through the cascades. No index makes the pair unique, so the same user and role can
            // be linked twice.
            CreateTable(
                "dbo.UserRoles",
                c => new
                    {
                        UserRoleId = c.Int(nullable: false, identity: true),
                        Userid = c.Int(nullable: false),
                        RoleId = c.Int(nullable: false),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.UserRoleId)
                .ForeignKey("dbo.Roles", t => t.RoleId, cascadeDelete: true)
                .ForeignKey("dbo.Users", t => t.Userid, cascadeDelete: true)
                .Index(t => t.Userid)
                .Index(t => t.RoleId);
            
            // AssociatedSalesAction is a required integer with no foreign key, and this migration
            // places no limit on its values. Unlike most tables here, Roles has no DeleteCOID
            // column. UserRoles cascades from this key.
            CreateTable(
                "dbo.Roles",
                c => new
                    {
                        RoleId = c.Int(nullable: false, identity: true),
                        Description = c.String(maxLength: 50),
                        AssociatedSalesAction = c.Int(nullable: false),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                    })
                .PrimaryKey(t => t.RoleId);
            
            // Each line belongs to one delivery and is deleted with it through the DeliveryId
            // cascade. SalesOrderDetailId is optional and does not cascade, so a sales order line
            // still named by a delivery line cannot be deleted. UnitCOID and SalesDetailTypeCOID
            // both point at Codes, but only the required SalesDetailTypeCOID cascades.
            // QuantityToDeliver and QuantityDelivered are optional two-decimal amounts, so 2.5
            // fits but 2.125 cannot be stored exactly.
            CreateTable(
                "dbo.DeliveryDetails",
                c => new
                    {
                        DeliveryDetailId = c.Int(nullable: false, identity: true),
                        DeliveryId = c.Int(nullable: false),
                        SalesOrderDetailId = c.Int(),
                        ProductId = c.Int(),
                        Description = c.String(maxLength: 50),
                        Comment = c.String(),
                        QuantityToDeliver = c.Decimal(precision: 18, scale: 2),
                        QuantityDelivered = c.Decimal(precision: 18, scale: 2),
                        SalesDetailTypeCOID = c.Int(nullable: false),
                        UnitCOID = c.Int(),
                        PutBackInStock = c.Boolean(),
                        MakeCreditNote = c.Boolean(),
                    })
                .PrimaryKey(t => t.DeliveryDetailId)
                .ForeignKey("dbo.SalesOrderDetails", t => t.SalesOrderDetailId)
                .ForeignKey("dbo.Deliveries", t => t.DeliveryId, cascadeDelete: true)
                .ForeignKey("dbo.Products", t => t.ProductId)
                .ForeignKey("dbo.Codes", t => t.SalesDetailTypeCOID, cascadeDelete: true)
                .ForeignKey("dbo.Codes", t => t.UnitCOID)
                .Index(t => t.DeliveryId)
                .Index(t => t.SalesOrderDetailId)
                .Index(t => t.ProductId)
                .Index(t => t.SalesDetailTypeCOID)
                .Index(t => t.UnitCOID);
            
            // A delivery requires a customer, a warehouse, a delivery condition, a payment
            // condition, a type code and a state code, and each of those links cascades. Deleting
            // any one of those rows therefore also deletes the delivery and, through
            // DeliveryDetails, its lines. DeliveryAddressId is the only optional link and does not
            // cascade. CustomerId points at Companies. The table has no RowVersion or DeleteCOID
            // column.
            CreateTable(
                "dbo.Deliveries",
                c => new
                    {
                        DeliveryId = c.Int(nullable: false, identity: true),
                        DeliveryTypeCOID = c.Int(nullable: false),
                        RequestedDeliveryDate = c.DateTime(nullable: false),
                        DeliveryDate = c.DateTime(),
                        DeliveryStateCOID = c.Int(nullable: false),
                        CustomerId = c.Int(nullable: false),
                        DeliveryAddressId = c.Int(),
                        WarehouseId = c.Int(nullable: false),
                        CustomersReference = c.String(maxLength: 50),
                        DeliveryConditionId = c.Int(nullable: false),
                        PaymentConditionId = c.Int(nullable: false),
                        Comment = c.String(),
                    })
                .PrimaryKey(t => t.DeliveryId)
                .ForeignKey("dbo.Companies", t => t.CustomerId, cascadeDelete: true)
                .ForeignKey("dbo.CompanyAddresses", t => t.DeliveryAddressId)
                .ForeignKey("dbo.DeliveryConditions", t => t.DeliveryConditionId, cascadeDelete: true)
                .ForeignKey("dbo.Codes", t => t.DeliveryStateCOID, cascadeDelete: true)
                .ForeignKey("dbo.Codes", t => t.DeliveryTypeCOID, cascadeDelete: true)
                .ForeignKey("dbo.PaymentConditions", t => t.PaymentConditionId, cascadeDelete: true)
                .ForeignKey("dbo.Warehouses", t => t.WarehouseId, cascadeDelete: true)
                .Index(t => t.DeliveryTypeCOID)
                .Index(t => t.DeliveryStateCOID)
                .Index(t => t.CustomerId)
                .Index(t => t.DeliveryAddressId)
                .Index(t => t.WarehouseId)
                .Index(t => t.DeliveryConditionId)
                .Index(t => t.PaymentConditionId);
            
            // IsCustomer and IsSupplier are separate required bits, and no constraint here stops a
            // row from setting both. Name is the only required text and is capped at 50
            // characters, while Zip allows 15 and VatNumber 20. All six foreign keys are optional
            // and none cascade, so a country, currency, language, price list or default condition
            // that any company still uses cannot be deleted. The six cost element defaults keep
            // two decimals each.
            CreateTable(
                "dbo.Companies",
                c => new
                    {
                        CompanyId = c.Int(nullable: false, identity: true),
                        Name = c.String(nullable: false, maxLength: 50),
                        Name2 = c.String(maxLength: 50),
                        Address = c.String(maxLength: 50),
                        Address2 = c.String(maxLength: 50),
                        Zip = c.String(maxLength: 15),
                        City = c.String(maxLength: 50),
                        CountryId = c.Int(),
                        Phone = c.String(maxLength: 50),
                        Fax = c.String(maxLength: 50),
                        Email = c.String(maxLength: 50),
                        VatNumber = c.String(maxLength: 20),
                        WebSite = c.String(maxLength: 50),
                        ContactName = c.String(maxLength: 50),
                        CompanyIdExternal = c.String(maxLength: 20),
                        CostElement1DefaultValue = c.Decimal(precision: 18, scale: 2),
                        CostElement2DefaultValue = c.Decimal(precision: 18, scale: 2),
                        CostElement3DefaultValue = c.Decimal(precision: 18, scale: 2),
                        CostElement4DefaultValue = c.Decimal(precision: 18, scale: 2),
                        CostElement5DefaultValue = c.Decimal(precision: 18, scale: 2),
                        CostElement6DefaultValue = c.Decimal(precision: 18, scale: 2),
                        CurrencyId = c.Int(),
                        LanguageId = c.Int(),
                        IsSupplier = c.Boolean(nullable: false),
                        IsCustomer = c.Boolean(nullable: false),
                        DefaultSalesDiscount = c.Decimal(precision: 18, scale: 2),
                        DefaultAllowPartialDelivery = c.Boolean(nullable: false),
                        DefaultDeliveryConditionId = c.Int(),
                        DefaultPaymentConditionId = c.Int(),
                        PriceListId = c.Int(),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.CompanyId)
                .ForeignKey("dbo.Countries", t => t.CountryId)
                .ForeignKey("dbo.Currencies", t => t.CurrencyId)
                .ForeignKey("dbo.DeliveryConditions", t => t.DefaultDeliveryConditionId)
                .ForeignKey("dbo.PaymentConditions", t => t.DefaultPaymentConditionId)
                .ForeignKey("dbo.PriceLists", t => t.PriceListId)
                .ForeignKey("dbo.Languages", t => t.LanguageId)
                .Index(t => t.CountryId)
                .Index(t => t.CurrencyId)
                .Index(t => t.LanguageId)
                .Index(t => t.DefaultDeliveryConditionId)
                .Index(t => t.DefaultPaymentConditionId)
                .Index(t => t.PriceListId);
            
            // AddressCompanyId is required and cascades, so deleting that company deletes the
            // address row. Company_CompanyId and Company_CompanyId1 are optional and do not
            // cascade, so a company named in either column cannot be deleted while the row exists.
            // The required CompanyId column has no foreign key or index in this migration.
            // AddressTypeCOID cascades from Codes.
            CreateTable(
                "dbo.CompanyAddresses",
                c => new
                    {
                        CompanyAddressId = c.Int(nullable: false, identity: true),
                        Company_CompanyId = c.Int(),
                        AddressTypeCOID = c.Int(nullable: false),
                        AddressCompanyId = c.Int(nullable: false),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        DeleteCOID = c.Int(nullable: false),
                        Company_CompanyId1 = c.Int(),
                        CompanyId = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.CompanyAddressId)
                .ForeignKey("dbo.Companies", t => t.AddressCompanyId, cascadeDelete: true)
                .ForeignKey("dbo.Codes", t => t.AddressTypeCOID, cascadeDelete: true)
                .ForeignKey("dbo.Companies", t => t.Company_CompanyId)
                .ForeignKey("dbo.Companies", t => t.Company_CompanyId1)
                .Index(t => t.Company_CompanyId1)
                .Index(t => t.AddressTypeCOID)
                .Index(t => t.AddressCompanyId)
                .Index(t => t.Company_CompanyId);
            
            // CountryCode is required, at most 2 characters and unique, so two countries cannot
            // share a code such as XY. CurrencyId is optional and does not cascade. Companies,
            // Warehouses, PriceLists and ProductCountries all point here, but only
            // ProductCountries cascades. Deleting a country therefore removes its product rows,
            // yet the delete is refused while any company, warehouse or price list still uses the
            // country.
            CreateTable(
                "dbo.Countries",
                c => new
                    {
                        CountryId = c.Int(nullable: false, identity: true),
                        CountryCode = c.String(nullable: false, maxLength: 2),
                        Name = c.String(maxLength: 50),
                        NameLocal = c.String(maxLength: 50),
                        CurrencyId = c.Int(),
                        Region = c.String(maxLength: 50),
                        Flag = c.String(maxLength: 80),
                        IsIntraComm = c.Boolean(nullable: false),
                        CountryIdExternal = c.String(maxLength: 20),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.CountryId)
                .ForeignKey("dbo.Currencies", t => t.CurrencyId)
                .Index(t => t.CountryCode, unique: true)
                .Index(t => t.CurrencyId);
            
            // CurrencyCode is required, at most 3 characters and unique. Rate is required and
            // keeps two decimals, so a Rate of 1.0837 ends up as 1.08 and the rest is lost.
            // SalesInvoices and ProductSuppliers cascade from this key, so deleting a currency
            // deletes their rows. The delete is refused, though, while a company, country, price
            // list or product's PurchaseCurrencyId still names the currency.
            CreateTable(
                "dbo.Currencies",
                c => new
                    {
                        CurrencyId = c.Int(nullable: false, identity: true),
                        CurrencyCode = c.String(nullable: false, maxLength: 3),
                        Name = c.String(nullable: false, maxLength: 50),
                        CurrencyIdExternal = c.String(maxLength: 20),
                        Symbol = c.String(maxLength: 10),
                        Rate = c.Decimal(nullable: false, precision: 18, scale: 2),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.CurrencyId)
                .Index(t => t.CurrencyCode, unique: true);
            
            // This table holds only an identity key, an optional Description of up to 50
            // characters and DeleteCOID, with no RowVersion. Deliveries and SalesOrders cascade
            // from it, while Companies uses it only as an optional default without cascade.
            CreateTable(
                "dbo.DeliveryConditions",
                c => new
                    {
                        DeliveryConditionId = c.Int(nullable: false, identity: true),
                        Description = c.String(maxLength: 50),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.DeliveryConditionId);
            
            // NumberOfDays and NumberOfMonths are optional integers, and ForceEndOfMonth and
            // IsDomiciliation are required bits. PaymentDiscount keeps two decimals. Deliveries
            // and SalesOrders cascade from this key, while SalesInvoices and Companies reference
            // it optionally and without cascade.
            CreateTable(
                "dbo.PaymentConditions",
                c => new
                    {
                        PaymentConditionId = c.Int(nullable: false, identity: true),
                        Description = c.String(maxLength: 50),
                        NumberOfDays = c.Int(),
                        NumberOfMonths = c.Int(),
                        ForceEndOfMonth = c.Boolean(nullable: false),
                        PaymentDiscount = c.Decimal(precision: 18, scale: 2),
                        IsDomiciliation = c.Boolean(nullable: false),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.PaymentConditionId);
            
            // ValidFrom and ValidTo are both optional, so a price list may have a start, an end,
            // both or neither, and no constraint here relates the two. CurrencyId and CountryId
            // are optional and do not cascade. PriceListStateCOID is required but has no foreign
            // key to Codes in this migration. SalesOrders and SalesInvoices require a price list
            // and cascade from it, so deleting a price list deletes the orders and invoices that
            // use it.
            CreateTable(
                "dbo.PriceLists",
                c => new
                    {
                        PriceListId = c.Int(nullable: false, identity: true),
                        Description = c.String(nullable: false, maxLength: 50),
                        ValidFrom = c.DateTime(),
                        ValidTo = c.DateTime(),
                        PriceListStateCOID = c.Int(nullable: false),
                        CurrencyId = c.Int(),
                        CurrencyRate = c.Decimal(precision: 18, scale: 2),
                        CountryId = c.Int(),
                        IsVatIncluded = c.Boolean(nullable: false),
                        CostElement1DefaultValue = c.Decimal(precision: 18, scale: 2),
                        CostElement2DefaultValue = c.Decimal(precision: 18, scale: 2),
                        CostElement3DefaultValue = c.Decimal(precision: 18, scale: 2),
                        CostElement4DefaultValue = c.Decimal(precision: 18, scale: 2),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        PriceListExternalId = c.String(maxLength: 20),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.PriceListId)
                .ForeignKey("dbo.Countries", t => t.CountryId)
                .ForeignKey("dbo.Currencies", t => t.CurrencyId)
                .Index(t => t.CurrencyId)
                .Index(t => t.CountryId);
            
            // Price is the only required amount on the row, and it keeps two decimals like the
            // cost elements and Margin. PriceListId and ProductId both cascade, so deleting either
            // the list or the product deletes the row. No index makes the pair unique, so a
            // product can appear twice in the same list. VatId is optional and does not cascade.
            // The table has no DeleteCOID column.
            CreateTable(
                "dbo.PriceListProducts",
                c => new
                    {
                        PriceListProductId = c.Int(nullable: false, identity: true),
                        PriceListId = c.Int(nullable: false),
                        ProductId = c.Int(nullable: false),
                        VatId = c.Int(),
                        CostElement1 = c.Decimal(precision: 18, scale: 2),
                        CostElement2 = c.Decimal(precision: 18, scale: 2),
                        CostElement3 = c.Decimal(precision: 18, scale: 2),
                        CostElement4 = c.Decimal(precision: 18, scale: 2),
                        Margin = c.Decimal(precision: 18, scale: 2),
                        Price = c.Decimal(nullable: false, precision: 18, scale: 2),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                    })
                .PrimaryKey(t => t.PriceListProductId)
                .ForeignKey("dbo.PriceLists", t => t.PriceListId, cascadeDelete: true)
                .ForeignKey("dbo.Products", t => t.ProductId, cascadeDelete: true)
                .ForeignKey("dbo.Vats", t => t.VatId)
                .Index(t => t.PriceListId)
                .Index(t => t.ProductId)
                .Index(t => t.VatId);
            
            // VatRate is required with two decimals, so 21 and 5.5 fit but 5.555 cannot be stored
            // exactly. VatForTakeAwayId points back into Vats and is optional, and no check stops
            // a row from naming itself there. ProductCountries requires a VAT row and cascades
            // from it, while PriceListProducts and SalesInvoiceDetails link optionally and without
            // cascade.
            CreateTable(
                "dbo.Vats",
                c => new
                    {
                        VatId = c.Int(nullable: false, identity: true),
                        VatCode = c.String(maxLength: 10),
                        Description = c.String(maxLength: 50),
                        VatRate = c.Decimal(nullable: false, precision: 18, scale: 2),
                        VatCodeFDM = c.String(),
                        VatForTakeAwayId = c.Int(),
                        VatIdExternal = c.String(maxLength: 20),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.VatId)
                .ForeignKey("dbo.Vats", t => t.VatForTakeAwayId)
                .Index(t => t.VatForTakeAwayId);
            
            // LanguageCode is optional, at most 2 characters and unique. SQL Server treats null as
            // a value in a unique index, so only one language row may leave LanguageCode null, and
            // a second such insert fails. Name is required. ProductLanguages cascades from this
            // key, while Companies and Warehouses link without cascade.
            CreateTable(
                "dbo.Languages",
                c => new
                    {
                        LanguageId = c.Int(nullable: false, identity: true),
                        LanguageCode = c.String(maxLength: 2),
                        Name = c.String(nullable: false, maxLength: 50),
                        LanguageIdExternal = c.String(maxLength: 20),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.LanguageId)
                .Index(t => t.LanguageCode, unique: true);
            
            // UserId and DocumentActionCOID are required and cascade, so deleting the user or the
            // action code deletes the matching history rows. SalesOrderId, ExpeditionId,
            // SalesInvoiceId, PurchaseOrder_PurchaseOrderId and Delivery_DeliveryId are all
            // optional and none cascade, and no constraint requires any particular number of them
            // to be set. PDF is an optional varbinary(max) column and Comment is capped at 200
            // characters.
            CreateTable(
                "dbo.DocumentHistories",
                c => new
                    {
                        DocumentHistoryId = c.Int(nullable: false, identity: true),
                        DateTime = c.DateTime(nullable: false),
                        UserId = c.Int(nullable: false),
                        SalesOrderId = c.Int(),
                        ExpeditionId = c.Int(),
                        SalesInvoiceId = c.Int(),
                        PurchaseOrder_PurchaseOrderId = c.Int(),
                        DocumentActionCOID = c.Int(nullable: false),
                        Comment = c.String(maxLength: 200),
                        PDF = c.Binary(),
                        Delivery_DeliveryId = c.Int(),
                    })
                .PrimaryKey(t => t.DocumentHistoryId)
                .ForeignKey("dbo.Codes", t => t.DocumentActionCOID, cascadeDelete: true)
                .ForeignKey("dbo.Expeditions", t => t.ExpeditionId)
                .ForeignKey("dbo.PurchaseOrders", t => t.PurchaseOrder_PurchaseOrderId)
                .ForeignKey("dbo.SalesOrders", t => t.SalesOrderId)
                .ForeignKey("dbo.SalesInvoices", t => t.SalesInvoiceId)
                .ForeignKey("dbo.Users", t => t.UserId, cascadeDelete: true)
                .ForeignKey("dbo.Deliveries", t => t.Delivery_DeliveryId)
                .Index(t => t.UserId)
                .Index(t => t.SalesOrderId)
                .Index(t => t.ExpeditionId)
                .Index(t => t.SalesInvoiceId)
                .Index(t => t.PurchaseOrder_PurchaseOrderId)
                .Index(t => t.DocumentActionCOID)
                .Index(t => t.Delivery_DeliveryId);
            
            // CustomerId, CompanyAddressId and WarehouseId are required and each cascades, so
            // deleting the customer company, the address or the warehouse deletes the expedition.
            // The user links run through LoadedBy_UserId and QualityCheckBy_UserId, which are
            // optional and do not cascade. The required LoadedById and QualityCheckById columns
            // carry no foreign key or index. PreparedDate, PlannedExpeditionDate and SentDate are
            // all required, so an insert must supply each of them.
            CreateTable(
                "dbo.Expeditions",
                c => new
                    {
                        ExpeditionId = c.Int(nullable: false, identity: true),
                        CustomerId = c.Int(nullable: false),
                        PreparedDate = c.DateTime(nullable: false),
                        PlannedExpeditionDate = c.DateTime(nullable: false),
                        SentDate = c.DateTime(nullable: false),
                        CompanyAddressId = c.Int(nullable: false),
                        WarehouseId = c.Int(nullable: false),
                        QualityCheckById = c.Int(nullable: false),
                        LoadedById = c.Int(nullable: false),
                        DeleteCOID = c.Int(nullable: false),
                        LoadedBy_UserId = c.Int(),
                        QualityCheckBy_UserId = c.Int(),
                    })
                .PrimaryKey(t => t.ExpeditionId)
                .ForeignKey("dbo.CompanyAddresses", t => t.CompanyAddressId, cascadeDelete: true)
                .ForeignKey("dbo.Companies", t => t.CustomerId, cascadeDelete: true)
                .ForeignKey("dbo.Users", t => t.LoadedBy_UserId)
                .ForeignKey("dbo.Users", t => t.QualityCheckBy_UserId)
                .ForeignKey("dbo.Warehouses", t => t.WarehouseId, cascadeDelete: true)
                .Index(t => t.CustomerId)
                .Index(t => t.CompanyAddressId)
                .Index(t => t.WarehouseId)
                .Index(t => t.LoadedBy_UserId)
                .Index(t => t.QualityCheckBy_UserId);
            
            // WarehouseCode is required, at most 10 characters and unique. IsShop is a required
            // bit, and CateringTables and Pos refer to this table through columns named ShopId.
            // Language2Id and Language_LanguageId point at Languages, while LanguageId has no
            // foreign key or index here. CompanyId and CountryId are optional and do not cascade.
            // Many transactional tables cascade from this key, so deleting a warehouse can remove
            // orders, deliveries, invoices, receptions, stock rows, transfers and points of sale
            // that use it.
            CreateTable(
                "dbo.Warehouses",
                c => new
                    {
                        WarehouseId = c.Int(nullable: false, identity: true),
                        WarehouseCode = c.String(nullable: false, maxLength: 10),
                        Description = c.String(maxLength: 50),
                        Name = c.String(nullable: false, maxLength: 50),
                        Name2 = c.String(maxLength: 50),
                        Address = c.String(maxLength: 50),
                        Address2 = c.String(maxLength: 50),
                        Zip = c.String(maxLength: 15),
                        City = c.String(maxLength: 50),
                        CountryId = c.Int(),
                        Phone = c.String(maxLength: 50),
                        Fax = c.String(maxLength: 50),
                        Email = c.String(maxLength: 50),
                        ContactName = c.String(maxLength: 50),
                        LanguageId = c.Int(),
                        Language2Id = c.Int(),
                        IsShop = c.Boolean(nullable: false),
                        CompanyId = c.Int(),
                        Comment = c.String(),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        WarehouseIdExternal = c.String(maxLength: 20),
                        DeleteCOID = c.Int(nullable: false),
                        Language_LanguageId = c.Int(),
                    })
                .PrimaryKey(t => t.WarehouseId)
                .ForeignKey("dbo.Companies", t => t.CompanyId)
                .ForeignKey("dbo.Countries", t => t.CountryId)
                .ForeignKey("dbo.Languages", t => t.Language_LanguageId)
                .ForeignKey("dbo.Languages", t => t.Language2Id)
                .Index(t => t.WarehouseCode, unique: true)
                .Index(t => t.CountryId)
                .Index(t => t.Language2Id)
                .Index(t => t.CompanyId)
                .Index(t => t.Language_LanguageId);
            
            // PosGuid is a required uniqueidentifier with no unique index, so two rows may hold
            // the same value. ShopId points at Warehouses and cascades, so deleting that warehouse
            // deletes its Pos rows. CreationDate is required and has no default.
            CreateTable(
                "dbo.Pos",
                c => new
                    {
                        PosId = c.Int(nullable: false, identity: true),
                        PosGuid = c.Guid(nullable: false),
                        ShopId = c.Int(nullable: false),
                        CreationDate = c.DateTime(nullable: false),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.PosId)
                .ForeignKey("dbo.Warehouses", t => t.ShopId, cascadeDelete: true)
                .Index(t => t.ShopId);
            
            // An invoice requires a type code, a journal, a warehouse, a price list, a customer
            // company and a currency, and all six links cascade. Deleting any one of those rows
            // therefore deletes the invoice and, through SalesInvoiceDetails, its lines. The three
            // address columns and PaymentConditionId are optional and do not cascade. InvoiceNo is
            // a required integer with no unique index, so the database does not stop two invoices
            // from sharing a number. InvoiceDate and InvoiceEntryDate are required, while
            // InvoiceDueDate may be null.
            CreateTable(
                "dbo.SalesInvoices",
                c => new
                    {
                        SalesInvoiceId = c.Int(nullable: false, identity: true),
                        SalesInvoiceTypeCOID = c.Int(nullable: false),
                        JournalId = c.Int(nullable: false),
                        InvoiceNo = c.Int(nullable: false),
                        WarehouseId = c.Int(nullable: false),
                        PriceListId = c.Int(nullable: false),
                        CustomerId = c.Int(nullable: false),
                        PostalCompanyAddressId = c.Int(),
                        InvoiceCompanyAddressId = c.Int(),
                        DeliveryCompanyAddressId = c.Int(),
                        CustomersReference = c.String(maxLength: 50),
                        CurrencyId = c.Int(nullable: false),
                        InvoiceDate = c.DateTime(nullable: false),
                        InvoiceDueDate = c.DateTime(),
                        InvoiceEntryDate = c.DateTime(nullable: false),
                        Comment = c.String(),
                        GlobalDiscountRate = c.Decimal(precision: 18, scale: 2),
                        GlobalDiscountAmount = c.Decimal(precision: 18, scale: 2),
                        PaymentConditionId = c.Int(),
                        AdditionalInfo1 = c.String(maxLength: 50),
                        AdditionalInfo2 = c.String(maxLength: 50),
                        AdditionalInfo3 = c.String(maxLength: 50),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.SalesInvoiceId)
                .ForeignKey("dbo.Currencies", t => t.CurrencyId, cascadeDelete: true)
                .ForeignKey("dbo.Companies", t => t.CustomerId, cascadeDelete: true)
                .ForeignKey("dbo.CompanyAddresses", t => t.DeliveryCompanyAddressId)
                .ForeignKey("dbo.CompanyAddresses", t => t.InvoiceCompanyAddressId)
                .ForeignKey("dbo.Journals", t => t.JournalId, cascadeDelete: true)
                .ForeignKey("dbo.PaymentConditions", t => t.PaymentConditionId)
                .ForeignKey("dbo.CompanyAddresses", t => t.PostalCompanyAddressId)
                .ForeignKey("dbo.PriceLists", t => t.PriceListId, cascadeDelete: true)
                .ForeignKey("dbo.Codes", t => t.SalesInvoiceTypeCOID, cascadeDelete: true)
                .ForeignKey("dbo.Warehouses", t => t.WarehouseId, cascadeDelete: true)
                .Index(t => t.SalesInvoiceTypeCOID)
                .Index(t => t.JournalId)
                .Index(t => t.WarehouseId)
                .Index(t => t.PriceListId)
                .Index(t => t.CustomerId)
                .Index(t => t.PostalCompanyAddressId)
                .Index(t => t.InvoiceCompanyAddressId)
                .Index(t => t.DeliveryCompanyAddressId)
                .Index(t => t.CurrencyId)
                .Index(t => t.PaymentConditionId);
            
            // Each line is deleted with its invoice through the SalesInvoiceId cascade. Every
            // other link is optional and does not cascade, so a product, VAT row, cost centre,
            // cost type, delivery line, sales order line or unit code still named here cannot be
            // deleted. ProfitCentreId points at CostCentres and ProfitTypeId at CostTypes.
            // Unit_CodeId carries the foreign key to Codes, while the required UnitCOID column has
            // none. Prices and discounts are stored both excluding and including VAT, each with
            // two decimals.
            CreateTable(
                "dbo.SalesInvoiceDetails",
                c => new
                    {
                        SalesInvoiceDetailId = c.Int(nullable: false, identity: true),
                        SalesInvoiceId = c.Int(nullable: false),
                        DeliveryDetailId = c.Int(),
                        SalesOrderDetailId = c.Int(),
                        ProductId = c.Int(),
                        Description = c.String(maxLength: 200),
                        Comment = c.String(),
                        Quantity = c.Decimal(precision: 18, scale: 2),
                        Unit_CodeId = c.Int(),
                        PriceExVat = c.Decimal(precision: 18, scale: 2),
                        PriceIncVat = c.Decimal(precision: 18, scale: 2),
                        DiscountRate = c.Decimal(precision: 18, scale: 2),
                        DiscountAmountExVat = c.Decimal(precision: 18, scale: 2),
                        DiscountAmountIncVat = c.Decimal(precision: 18, scale: 2),
                        VatId = c.Int(),
                        ProfitCentreId = c.Int(),
                        ProfitTypeId = c.Int(),
                        AdditionalInfo1 = c.String(maxLength: 50),
                        AdditionalInfo2 = c.String(maxLength: 50),
                        AdditionalInfo3 = c.String(maxLength: 50),
                        DeleteCOID = c.Int(nullable: false),
                        UnitCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.SalesInvoiceDetailId)
                .ForeignKey("dbo.DeliveryDetails", t => t.DeliveryDetailId)
                .ForeignKey("dbo.Products", t => t.ProductId)
                .ForeignKey("dbo.CostCentres", t => t.ProfitCentreId)
                .ForeignKey("dbo.CostTypes", t => t.ProfitTypeId)
                .ForeignKey("dbo.SalesInvoices", t => t.SalesInvoiceId, cascadeDelete: true)
                .ForeignKey("dbo.SalesOrderDetails", t => t.SalesOrderDetailId)
                .ForeignKey("dbo.Codes", t => t.Unit_CodeId)
                .ForeignKey("dbo.Vats", t => t.VatId)
                .Index(t => t.SalesInvoiceId)
                .Index(t => t.DeliveryDetailId)
                .Index(t => t.SalesOrderDetailId)
                .Index(t => t.ProductId)
                .Index(t => t.Unit_CodeId)
                .Index(t => t.VatId)
                .Index(t => t.ProfitCentreId)
                .Index(t => t.ProfitTypeId);
            
            // Description is required and capped at 50 characters, and AccountNo allows 10. The
            // only reference into this table is SalesInvoiceDetails.ProfitCentreId, which does not
            // cascade, so a cost centre named on an invoice line cannot be deleted.
            CreateTable(
                "dbo.CostCentres",
                c => new
                    {
                        CostCentreId = c.Int(nullable: false, identity: true),
                        Description = c.String(nullable: false, maxLength: 50),
                        AccountNo = c.String(maxLength: 10),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.CostCentreId);
            
            // This table has the same columns as CostCentres in a different order. Column order
            // fixes the physical layout of the created table but has no effect on how rows are
            // queried. The only reference into it is SalesInvoiceDetails.ProfitTypeId, which does
            // not cascade.
            CreateTable(
                "dbo.CostTypes",
                c => new
                    {
                        CostTypeId = c.Int(nullable: false, identity: true),
                        Description = c.String(nullable: false, maxLength: 50),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        DeleteCOID = c.Int(nullable: false),
                        AccountNo = c.String(maxLength: 10),
                    })
                .PrimaryKey(t => t.CostTypeId);
            
            // Each line belongs to one sales order and is deleted with it. SalesDetailTypeCOID is
            // required and cascades from Codes, while UnitCOID is optional and does not.
            // IsPriceNet is a required bit, and PriceExVat, PriceVatIn and Discount are optional
            // two-decimal amounts. DeliveryDetails and SalesInvoiceDetails reference these lines
            // without cascade. Deleting a sales order whose lines are named there therefore fails
            // instead of cascading.
            CreateTable(
                "dbo.SalesOrderDetails",
                c => new
                    {
                        SalesOrderDetailId = c.Int(nullable: false, identity: true),
                        SalesOrderId = c.Int(nullable: false),
                        ProductId = c.Int(),
                        Description = c.String(maxLength: 50),
                        Comment = c.String(),
                        QuantityOrdered = c.Decimal(precision: 18, scale: 2),
                        UnitCOID = c.Int(),
                        PriceExVat = c.Decimal(precision: 18, scale: 2),
                        IsPriceNet = c.Boolean(nullable: false),
                        SalesDetailTypeCOID = c.Int(nullable: false),
                        DeleteCOID = c.Int(nullable: false),
                        Discount = c.Decimal(precision: 18, scale: 2),
                        PriceVatIn = c.Decimal(precision: 18, scale: 2),
                    })
                .PrimaryKey(t => t.SalesOrderDetailId)
                .ForeignKey("dbo.Products", t => t.ProductId)
                .ForeignKey("dbo.Codes", t => t.SalesDetailTypeCOID, cascadeDelete: true)
                .ForeignKey("dbo.SalesOrders", t => t.SalesOrderId, cascadeDelete: true)
                .ForeignKey("dbo.Codes", t => t.UnitCOID)
                .Index(t => t.SalesOrderId)
                .Index(t => t.ProductId)
                .Index(t => t.UnitCOID)
                .Index(t => t.SalesDetailTypeCOID);
            
            // SalesOrderNumber and VersionNumber are required integers with no unique index.
            // SalesOrdersSourceQuoteId points back into SalesOrders and is optional, so a row can
            // name another order row. Customer, warehouse, price list, delivery condition, payment
            // condition and the type and state codes are all required, and all of them cascade.
            // DeliveryAddressId and SalesContactId are optional and do not cascade.
            // RequestedDeliveryDate and ExpiryDate may be null, but OrderDate may not.
            CreateTable(
                "dbo.SalesOrders",
                c => new
                    {
                        SalesOrderId = c.Int(nullable: false, identity: true),
                        SalesOrderNumber = c.Int(nullable: false),
                        SalesOrderTypeCOID = c.Int(nullable: false),
                        SalesOrderStateCOID = c.Int(nullable: false),
                        OrderDate = c.DateTime(nullable: false),
                        RequestedDeliveryDate = c.DateTime(),
                        ExpiryDate = c.DateTime(),
                        CustomerId = c.Int(nullable: false),
                        DeliveryAddressId = c.Int(),
                        WarehouseId = c.Int(nullable: false),
                        AllowPartialDelivery = c.Boolean(nullable: false),
                        SalesOrdersSourceQuoteId = c.Int(),
                        PriceListId = c.Int(nullable: false),
                        CustomersReference = c.String(maxLength: 50),
                        VersionNumber = c.Int(nullable: false),
                        DeliveryConditionId = c.Int(nullable: false),
                        PaymentConditionId = c.Int(nullable: false),
                        GlobalDiscount = c.Decimal(precision: 18, scale: 2),
                        SalesContactId = c.Int(),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.SalesOrderId)
                .ForeignKey("dbo.Companies", t => t.CustomerId, cascadeDelete: true)
                .ForeignKey("dbo.CompanyAddresses", t => t.DeliveryAddressId)
                .ForeignKey("dbo.DeliveryConditions", t => t.DeliveryConditionId, cascadeDelete: true)
                .ForeignKey("dbo.PaymentConditions", t => t.PaymentConditionId, cascadeDelete: true)
                .ForeignKey("dbo.PriceLists", t => t.PriceListId, cascadeDelete: true)
                .ForeignKey("dbo.SalesOrders", t => t.SalesOrdersSourceQuoteId)
                .ForeignKey("dbo.Codes", t => t.SalesOrderStateCOID, cascadeDelete: true)
                .ForeignKey("dbo.Codes", t => t.SalesOrderTypeCOID, cascadeDelete: true)
                .ForeignKey("dbo.Users", t => t.SalesContactId)
                .ForeignKey("dbo.Warehouses", t => t.WarehouseId, cascadeDelete: true)
                .Index(t => t.SalesOrderTypeCOID)
                .Index(t => t.SalesOrderStateCOID)
                .Index(t => t.CustomerId)
                .Index(t => t.DeliveryAddressId)
                .Index(t => t.WarehouseId)
                .Index(t => t.SalesOrdersSourceQuoteId)
                .Index(t => t.PriceListId)
                .Index(t => t.DeliveryConditionId)
                .Index(t => t.PaymentConditionId)
                .Index(t => t.SalesContactId);
            
            // Every row needs a product, a warehouse, a StockTransactionTypeCOID and a required
            // two-decimal Quantity. Those three links cascade, so deleting the product, the
            // warehouse or the type code deletes the matching rows. No constraint fixes the sign
            // of Quantity, so both 5 and -5 are accepted. Seven optional columns each reference a
            // different document table without cascade, and no constraint limits how many of them
            // a row sets.
            CreateTable(
                "dbo.ProductStockHistories",
                c => new
                    {
                        ProductStockHistoryId = c.Int(nullable: false, identity: true),
                        DateTime = c.DateTime(nullable: false),
                        ProductId = c.Int(nullable: false),
                        WarehouseId = c.Int(nullable: false),
                        StockTransactionTypeCOID = c.Int(nullable: false),
                        Quantity = c.Decimal(nullable: false, precision: 18, scale: 2),
                        PurchaseOrderId = c.Int(),
                        ReceptionId = c.Int(),
                        SalesOrderId = c.Int(),
                        MiscStockId = c.Int(),
                        TransferId = c.Int(),
                        DeliveryId = c.Int(),
                        SalesTransactionId = c.Int(),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                    })
                .PrimaryKey(t => t.ProductStockHistoryId)
                .ForeignKey("dbo.Deliveries", t => t.DeliveryId)
                .ForeignKey("dbo.Products", t => t.ProductId, cascadeDelete: true)
                .ForeignKey("dbo.SalesOrders", t => t.SalesOrderId)
                .ForeignKey("dbo.Receptions", t => t.ReceptionId)
                .ForeignKey("dbo.SalesTransactions", t => t.SalesTransactionId)
                .ForeignKey("dbo.Codes", t => t.StockTransactionTypeCOID, cascadeDelete: true)
                .ForeignKey("dbo.Warehouses", t => t.WarehouseId, cascadeDelete: true)
                .ForeignKey("dbo.PurchaseOrders", t => t.PurchaseOrderId)
                .ForeignKey("dbo.MiscStocks", t => t.MiscStockId)
                .ForeignKey("dbo.Transfers", t => t.TransferId)
                .Index(t => t.ProductId)
                .Index(t => t.WarehouseId)
                .Index(t => t.StockTransactionTypeCOID)
                .Index(t => t.PurchaseOrderId)
                .Index(t => t.ReceptionId)
                .Index(t => t.SalesOrderId)
                .Index(t => t.MiscStockId)
                .Index(t => t.TransferId)
                .Index(t => t.DeliveryId)
                .Index(t => t.SalesTransactionId);
            
            // PosGuid and PosSalesTransactionId are required, but they carry no foreign key or
            // unique index, so the pair is not checked against Pos and may repeat.
            // TicketClosingUserId is the only foreign key and is optional. SalesInvoiceId is an
            // optional integer with no foreign key to SalesInvoices. The table has no RowVersion
            // or DeleteCOID column. SalesTransactionDetails cascades from this key, while
            // ProductStockHistories references it without cascade.
            CreateTable(
                "dbo.SalesTransactions",
                c => new
                    {
                        SalesTransactionId = c.Int(nullable: false, identity: true),
                        PosSalesTransactionId = c.Int(nullable: false),
                        PosGuid = c.Guid(nullable: false),
                        TransactionDateTime = c.DateTime(nullable: false),
                        TransactionStartedDateTime = c.DateTime(nullable: false),
                        TicketClosingUserId = c.Int(),
                        SalesTransactionStateCOID = c.Int(nullable: false),
                        SalesTicketNumber = c.Int(nullable: false),
                        SalesInvoiceId = c.Int(),
                        PosVersionNumber = c.String(),
                    })
                .PrimaryKey(t => t.SalesTransactionId)
                .ForeignKey("dbo.Users", t => t.TicketClosingUserId)
                .Index(t => t.TicketClosingUserId);
            
            // Lines are deleted with their transaction through the SalesTransactionId cascade.
            // ProductId and PaymentMethodId are both optional and do not cascade, and no
            // constraint requires either one to be set. LineNumber is required but is not unique
            // per transaction. PosSalesTransactionDetailId is a required integer with no foreign
            // key.
            CreateTable(
                "dbo.SalesTransactionDetails",
                c => new
                    {
                        SalesTransactionDetailId = c.Int(nullable: false, identity: true),
                        PosSalesTransactionDetailId = c.Int(nullable: false),
                        SalesTransactionDetailStateCOID = c.Int(nullable: false),
                        SalesTransactionId = c.Int(nullable: false),
                        LineNumber = c.Int(nullable: false),
                        PaymentTransactionId = c.String(maxLength: 50),
                        PaymentBarcode = c.String(maxLength: 30),
                        ProductId = c.Int(),
                        PaymentMethodId = c.Int(),
                        Quantity = c.Decimal(precision: 18, scale: 2),
                        Price = c.Decimal(precision: 18, scale: 2),
                        DiscountRate = c.Decimal(precision: 18, scale: 2),
                        DiscountAmount = c.Decimal(precision: 18, scale: 2),
                        DiscountAmountAssigned = c.Decimal(precision: 18, scale: 2),
                        Description = c.String(maxLength: 50),
                        AmountPayed = c.Decimal(precision: 18, scale: 2),
                    })
                .PrimaryKey(t => t.SalesTransactionDetailId)
                .ForeignKey("dbo.PaymentMethods", t => t.PaymentMethodId)
                .ForeignKey("dbo.Products", t => t.ProductId)
                .ForeignKey("dbo.SalesTransactions", t => t.SalesTransactionId, cascadeDelete: true)
                .Index(t => t.SalesTransactionId)
                .Index(t => t.ProductId)
                .Index(t => t.PaymentMethodId);
            
            // Each row attaches one custom attribute to one product, and both of those links
            // cascade. CustomAttributeValueId is optional and does not cascade, while
            // CustomAttributeValue2 is unlimited text, so a row can carry a listed value, a
            // free-text value, both or neither.
            CreateTable(
                "dbo.ProductAttributes",
                c => new
                    {
                        ProductAttributeId = c.Int(nullable: false, identity: true),
                        ProductId = c.Int(nullable: false),
                        CustomAttributeId = c.Int(nullable: false),
                        CustomAttributeValueId = c.Int(),
                        CustomAttributeValue2 = c.String(),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ProductAttributeId)
                .ForeignKey("dbo.CustomAttributes", t => t.CustomAttributeId, cascadeDelete: true)
                .ForeignKey("dbo.CustomAttributeValues", t => t.CustomAttributeValueId)
                .ForeignKey("dbo.Products", t => t.ProductId, cascadeDelete: true)
                .Index(t => t.ProductId)
                .Index(t => t.CustomAttributeId)
                .Index(t => t.CustomAttributeValueId);
            
            // VariableTypeCOID is required and cascades from Codes. CustomAttributeGroup is
            // optional text of up to 50 characters, and there is no table for groups in this
            // migration. UnitText allows 20 characters and Description 50.
            CreateTable(
                "dbo.CustomAttributes",
                c => new
                    {
                        CustomAttributeId = c.Int(nullable: false, identity: true),
                        CustomAttributeGroup = c.String(maxLength: 50),
                        Description = c.String(nullable: false, maxLength: 50),
                        VariableTypeCOID = c.Int(nullable: false),
                        UnitText = c.String(maxLength: 20),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.CustomAttributeId)
                .ForeignKey("dbo.Codes", t => t.VariableTypeCOID, cascadeDelete: true)
                .Index(t => t.VariableTypeCOID);
            
            // Each value belongs to one custom attribute and is deleted with it through the
            // cascade. Description is required. ProductAttributes names a value without cascade,
            // so a value still in use on a product cannot be deleted on its own.
            CreateTable(
                "dbo.CustomAttributeValues",
                c => new
                    {
                        CustomAttributeValueId = c.Int(nullable: false, identity: true),
                        CustomAttributeId = c.Int(nullable: false),
                        Description = c.String(nullable: false, maxLength: 50),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.CustomAttributeValueId)
                .ForeignKey("dbo.CustomAttributes", t => t.CustomAttributeId, cascadeDelete: true)
                .Index(t => t.CustomAttributeId);
            
            // Barcode is optional, at most 30 characters and has no unique index, so the same
            // barcode can be stored for two products and a lookup by barcode may return several
            // rows. Rows are deleted with their product.
            CreateTable(
                "dbo.ProductBarcodes",
                c => new
                    {
                        ProductBarcodeId = c.Int(nullable: false, identity: true),
                        ProductId = c.Int(nullable: false),
                        Barcode = c.String(maxLength: 30),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ProductBarcodeId)
                .ForeignKey("dbo.Products", t => t.ProductId, cascadeDelete: true)
                .Index(t => t.ProductId);
            
            // Each row pairs a parent product with a child product and a required two-decimal
            // Quantity, such as 0.25. Both links point at Products and cascade, so deleting either
            // product deletes the row. No check stops a product from being listed as its own
            // child.
            CreateTable(
                "dbo.ProductBoms",
                c => new
                    {
                        ProductBomId = c.Int(nullable: false, identity: true),
                        ParentProductId = c.Int(nullable: false),
                        ChildProductId = c.Int(nullable: false),
                        Quantity = c.Decimal(nullable: false, precision: 18, scale: 2),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ProductBomId)
                .ForeignKey("dbo.Products", t => t.ChildProductId, cascadeDelete: true)
                .ForeignKey("dbo.Products", t => t.ParentProductId, cascadeDelete: true)
                .Index(t => t.ParentProductId)
                .Index(t => t.ChildProductId);
            
            // Categories, families and departments form a three-level chain. A category requires a
            // family and a family requires a department, and each of those links cascades, so
            // deleting a department deletes its families and their categories.
            // Products.ProductCategoryId is optional and does not cascade. Deleting a category
            // still used by a product therefore fails, and so does any department delete that
            // would cascade down to such a category.
            CreateTable(
                "dbo.ProductCategories",
                c => new
                    {
                        ProductCategoryId = c.Int(nullable: false, identity: true),
                        Description = c.String(nullable: false, maxLength: 50),
                        ProductFamilyId = c.Int(nullable: false),
                        ProductCategoryIdExternal = c.String(maxLength: 30),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ProductCategoryId)
                .ForeignKey("dbo.ProductFamilies", t => t.ProductFamilyId, cascadeDelete: true)
                .Index(t => t.ProductFamilyId);
            
            // This table sits between categories and departments in that chain.
            // ProductFamilyIdExternal allows 30 characters, as do the external ids on the other
            // two levels.
            CreateTable(
                "dbo.ProductFamilies",
                c => new
                    {
                        ProductFamilyId = c.Int(nullable: false, identity: true),
                        Description = c.String(nullable: false, maxLength: 50),
                        ProductDepartmentId = c.Int(nullable: false),
                        ProductFamilyIdExternal = c.String(maxLength: 30),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ProductFamilyId)
                .ForeignKey("dbo.ProductDepartments", t => t.ProductDepartmentId, cascadeDelete: true)
                .Index(t => t.ProductDepartmentId);
            
            // This is the top of the category chain and has no foreign key of its own.
            CreateTable(
                "dbo.ProductDepartments",
                c => new
                    {
                        ProductDepartmentId = c.Int(nullable: false, identity: true),
                        Description = c.String(nullable: false, maxLength: 50),
                        ProductDepartmentIdExternal = c.String(maxLength: 30),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ProductDepartmentId);
            
            // Each row joins a product to a collection, and both links cascade, so deleting either
            // side removes the row. No index makes the pair unique, so a product can be added to
            // the same collection twice.
            CreateTable(
                "dbo.ProductCollections",
                c => new
                    {
                        ProductCollectionId = c.Int(nullable: false, identity: true),
                        CollectionId = c.Int(nullable: false),
                        ProductId = c.Int(nullable: false),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ProductCollectionId)
                .ForeignKey("dbo.Collections", t => t.CollectionId, cascadeDelete: true)
                .ForeignKey("dbo.Products", t => t.ProductId, cascadeDelete: true)
                .Index(t => t.CollectionId)
                .Index(t => t.ProductId);
            
            // Besides the key, row version and DeleteCOID, this table holds only a required
            // Description. Products are attached to it through ProductCollections.
            CreateTable(
                "dbo.Collections",
                c => new
                    {
                        CollectionId = c.Int(nullable: false, identity: true),
                        Description = c.String(nullable: false, maxLength: 50),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.CollectionId);
            
            // Each row ties a product to a country together with a required VatId. All three links
            // cascade, so deleting the product, the country or the VAT row deletes it. No index
            // makes ProductId and CountryId unique together, so one product can have two rows for
            // the same country.
            CreateTable(
                "dbo.ProductCountries",
                c => new
                    {
                        ProductCountryId = c.Int(nullable: false, identity: true),
                        ProductId = c.Int(nullable: false),
                        CountryId = c.Int(nullable: false),
                        VatId = c.Int(nullable: false),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ProductCountryId)
                .ForeignKey("dbo.Countries", t => t.CountryId, cascadeDelete: true)
                .ForeignKey("dbo.Products", t => t.ProductId, cascadeDelete: true)
                .ForeignKey("dbo.Vats", t => t.VatId, cascadeDelete: true)
                .Index(t => t.ProductId)
                .Index(t => t.CountryId)
                .Index(t => t.VatId);
            
            // DescriptionShort is required and capped at 30 characters, DescriptionLong at 100,
            // and Details has no limit. Both links cascade, and no index makes the product and
            // language pair unique.
            CreateTable(
                "dbo.ProductLanguages",
                c => new
                    {
                        ProductLanguageId = c.Int(nullable: false, identity: true),
                        ProductId = c.Int(nullable: false),
                        LanguageId = c.Int(nullable: false),
                        DescriptionShort = c.String(nullable: false, maxLength: 30),
                        DescriptionLong = c.String(maxLength: 100),
                        Details = c.String(),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ProductLanguageId)
                .ForeignKey("dbo.Languages", t => t.LanguageId, cascadeDelete: true)
                .ForeignKey("dbo.Products", t => t.ProductId, cascadeDelete: true)
                .Index(t => t.ProductId)
                .Index(t => t.LanguageId);
            
            // Each row is typed by the required PackagingTypeCOID and has a required Quantity,
            // plus optional weight, volume and dimension values, all with two decimals. Its
            // Barcode column is separate from ProductBarcodes and is not unique. Both links
            // cascade.
            CreateTable(
                "dbo.ProductPackagings",
                c => new
                    {
                        ProductPackagingId = c.Int(nullable: false, identity: true),
                        ProductId = c.Int(nullable: false),
                        PackagingTypeCOID = c.Int(nullable: false),
                        Quantity = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Weight = c.Decimal(precision: 18, scale: 2),
                        Volume = c.Decimal(precision: 18, scale: 2),
                        Height = c.Decimal(precision: 18, scale: 2),
                        Width = c.Decimal(precision: 18, scale: 2),
                        Depth = c.Decimal(precision: 18, scale: 2),
                        Barcode = c.String(maxLength: 30),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ProductPackagingId)
                .ForeignKey("dbo.Codes", t => t.PackagingTypeCOID, cascadeDelete: true)
                .ForeignKey("dbo.Products", t => t.ProductId, cascadeDelete: true)
                .Index(t => t.ProductId)
                .Index(t => t.PackagingTypeCOID);
            
            // IsMainPicture is a required bit, and no constraint limits a product to one row with
            // it set. Deleting the product or the picture deletes the link through the cascades.
            CreateTable(
                "dbo.ProductPictures",
                c => new
                    {
                        ProductPictureId = c.Int(nullable: false, identity: true),
                        ProductId = c.Int(nullable: false),
                        PictureId = c.Int(nullable: false),
                        IsMainPicture = c.Boolean(nullable: false),
                        UseOnWebsite = c.Boolean(nullable: false),
                        Description = c.String(maxLength: 50),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ProductPictureId)
                .ForeignKey("dbo.Pictures", t => t.PictureId, cascadeDelete: true)
                .ForeignKey("dbo.Products", t => t.ProductId, cascadeDelete: true)
                .Index(t => t.ProductId)
                .Index(t => t.PictureId);
            
            // PictureData is an optional varbinary(max) column, so a row can exist with no data.
            // ProductPictures cascades from this key, so deleting a picture removes every product
            // link to it.
            CreateTable(
                "dbo.Pictures",
                c => new
                    {
                        PictureId = c.Int(nullable: false, identity: true),
                        Description = c.String(maxLength: 50),
                        IsSytemPicture = c.Boolean(nullable: false),
                        PictureData = c.Binary(),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.PictureId);
            
            // Each row links ProductId to ChildProductId in the same Products table and is typed
            // by the required RelationTypeCOID. All three links cascade. Comment is unlimited text
            // and Description is capped at 50 characters.
            CreateTable(
                "dbo.ProductRelateds",
                c => new
                    {
                        ProductRelatedId = c.Int(nullable: false, identity: true),
                        ProductId = c.Int(nullable: false),
                        ChildProductId = c.Int(nullable: false),
                        RelationTypeCOID = c.Int(nullable: false),
                        Description = c.String(maxLength: 50),
                        Comment = c.String(),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ProductRelatedId)
                .ForeignKey("dbo.Products", t => t.ChildProductId, cascadeDelete: true)
                .ForeignKey("dbo.Products", t => t.ProductId, cascadeDelete: true)
                .ForeignKey("dbo.Codes", t => t.RelationTypeCOID, cascadeDelete: true)
                .Index(t => t.ProductId)
                .Index(t => t.ChildProductId)
                .Index(t => t.RelationTypeCOID);
            
            // Each row holds nine optional two-decimal quantity columns for one product in one
            // warehouse. No index makes ProductId and WarehouseId unique together, so two rows for
            // the same pair are accepted. Both links cascade, so deleting the product or the
            // warehouse deletes the row.
            CreateTable(
                "dbo.ProductStocks",
                c => new
                    {
                        ProductStockId = c.Int(nullable: false, identity: true),
                        ProductId = c.Int(nullable: false),
                        WarehouseId = c.Int(nullable: false),
                        PurchaseOrderQuantity = c.Decimal(precision: 18, scale: 2),
                        ReceivedQuantity = c.Decimal(precision: 18, scale: 2),
                        SalesOrderQuantity = c.Decimal(precision: 18, scale: 2),
                        MiscInQuantity = c.Decimal(precision: 18, scale: 2),
                        MiscOutQuantity = c.Decimal(precision: 18, scale: 2),
                        TransferInQuantity = c.Decimal(precision: 18, scale: 2),
                        TransferOutQuantity = c.Decimal(precision: 18, scale: 2),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        QuantityOnDeliveryNote = c.Decimal(precision: 18, scale: 2),
                        SentQuantity = c.Decimal(precision: 18, scale: 2),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ProductStockId)
                .ForeignKey("dbo.Products", t => t.ProductId, cascadeDelete: true)
                .ForeignKey("dbo.Warehouses", t => t.WarehouseId, cascadeDelete: true)
                .Index(t => t.ProductId)
                .Index(t => t.WarehouseId);
            
            // Each row holds three quantity, price and discount tiers, six cost elements and
            // LandedCostTheoretical, all with two decimals. Among them only Price1 is required, so
            // every row has at least its first price. SupplierId points at Companies, and it,
            // ProductId and CurrencyId all cascade. SuppliersReference allows 20 characters.
            CreateTable(
                "dbo.ProductSuppliers",
                c => new
                    {
                        ProductSupplierId = c.Int(nullable: false, identity: true),
                        ProductId = c.Int(nullable: false),
                        SupplierId = c.Int(nullable: false),
                        SuppliersReference = c.String(maxLength: 20),
                        CurrencyId = c.Int(nullable: false),
                        CurrencyRate = c.Decimal(precision: 18, scale: 2),
                        Quantity1 = c.Decimal(precision: 18, scale: 2),
                        Price1 = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Discount1 = c.Decimal(precision: 18, scale: 2),
                        Quantity2 = c.Decimal(precision: 18, scale: 2),
                        Price2 = c.Decimal(precision: 18, scale: 2),
                        Discount2 = c.Decimal(precision: 18, scale: 2),
                        Quantity3 = c.Decimal(precision: 18, scale: 2),
                        Price3 = c.Decimal(precision: 18, scale: 2),
                        Discount3 = c.Decimal(precision: 18, scale: 2),
                        CostElement1 = c.Decimal(precision: 18, scale: 2),
                        CostElement2 = c.Decimal(precision: 18, scale: 2),
                        CostElement3 = c.Decimal(precision: 18, scale: 2),
                        CostElement4 = c.Decimal(precision: 18, scale: 2),
                        CostElement5 = c.Decimal(precision: 18, scale: 2),
                        CostElement6 = c.Decimal(precision: 18, scale: 2),
                        LandedCostTheoretical = c.Decimal(precision: 18, scale: 2),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ProductSupplierId)
                .ForeignKey("dbo.Currencies", t => t.CurrencyId, cascadeDelete: true)
                .ForeignKey("dbo.Products", t => t.ProductId, cascadeDelete: true)
                .ForeignKey("dbo.Companies", t => t.SupplierId, cascadeDelete: true)
                .Index(t => t.ProductId)
                .Index(t => t.SupplierId)
                .Index(t => t.CurrencyId);
            
            // Lines are deleted with their purchase order. The foreign key to Codes runs through
            // Unit_CodeId, while UnitCOID is an optional column with no constraint. ProductId is
            // optional and does not cascade. ReceptionDetails names these lines without cascade,
            // so deleting an order whose lines are named there fails.
            CreateTable(
                "dbo.PurchaseOrderDetails",
                c => new
                    {
                        PurchaseOrderDetailId = c.Int(nullable: false, identity: true),
                        PurchaseOrderId = c.Int(nullable: false),
                        ProductId = c.Int(),
                        Description = c.String(maxLength: 50),
                        Comment = c.String(),
                        QuantityOrdered = c.Decimal(precision: 18, scale: 2),
                        UnitCOID = c.Int(),
                        PriceExVat = c.Decimal(precision: 18, scale: 2),
                        Discount = c.Decimal(precision: 18, scale: 2),
                        DeleteCOID = c.Int(nullable: false),
                        Unit_CodeId = c.Int(),
                    })
                .PrimaryKey(t => t.PurchaseOrderDetailId)
                .ForeignKey("dbo.Products", t => t.ProductId)
                .ForeignKey("dbo.PurchaseOrders", t => t.PurchaseOrderId, cascadeDelete: true)
                .ForeignKey("dbo.Codes", t => t.Unit_CodeId)
                .Index(t => t.PurchaseOrderId)
                .Index(t => t.ProductId)
                .Index(t => t.Unit_CodeId);
            
            // SupplierId, WarehouseId and PurchaseOrderStateCOID are required and cascade, while
            // BuyerId is optional and points at Users without cascade. PurchaseOrderNumber and
            // VersionNumber are required integers with no unique index. DocumentHistories and
            // ProductStockHistories reference purchase orders without cascade. This table has no
            // DeleteCOID column.
            CreateTable(
                "dbo.PurchaseOrders",
                c => new
                    {
                        PurchaseOrderId = c.Int(nullable: false, identity: true),
                        PurchaseOrderNumber = c.Int(nullable: false),
                        PurchaseOrderStateCOID = c.Int(nullable: false),
                        OrderDate = c.DateTime(nullable: false),
                        RequestedDeliveryDate = c.DateTime(),
                        SupplierId = c.Int(nullable: false),
                        WarehouseId = c.Int(nullable: false),
                        AllowPartialDelivery = c.Boolean(nullable: false),
                        OurReference = c.String(maxLength: 50),
                        VersionNumber = c.Int(nullable: false),
                        BuyerId = c.Int(),
                    })
                .PrimaryKey(t => t.PurchaseOrderId)
                .ForeignKey("dbo.Users", t => t.BuyerId)
                .ForeignKey("dbo.Codes", t => t.PurchaseOrderStateCOID, cascadeDelete: true)
                .ForeignKey("dbo.Companies", t => t.SupplierId, cascadeDelete: true)
                .ForeignKey("dbo.Warehouses", t => t.WarehouseId, cascadeDelete: true)
                .Index(t => t.PurchaseOrderStateCOID)
                .Index(t => t.SupplierId)
                .Index(t => t.WarehouseId)
                .Index(t => t.BuyerId);
            
            // Lines belong to one reception and are deleted with it. PurchaseOrderDetailId is
            // optional and does not cascade, so a line can exist without a purchase order line.
            // QuantityToReceive and QuantityReceived are optional two-decimal amounts.
            CreateTable(
                "dbo.ReceptionDetails",
                c => new
                    {
                        ReceptionDetailId = c.Int(nullable: false, identity: true),
                        ReceptionId = c.Int(nullable: false),
                        PurchaseOrderDetailId = c.Int(),
                        ProductId = c.Int(),
                        Description = c.String(maxLength: 50),
                        Comment = c.String(),
                        QuantityToReceive = c.Decimal(precision: 18, scale: 2),
                        QuantityReceived = c.Decimal(precision: 18, scale: 2),
                        UnitCOID = c.Int(),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ReceptionDetailId)
                .ForeignKey("dbo.Products", t => t.ProductId)
                .ForeignKey("dbo.PurchaseOrderDetails", t => t.PurchaseOrderDetailId)
                .ForeignKey("dbo.Receptions", t => t.ReceptionId, cascadeDelete: true)
                .ForeignKey("dbo.Codes", t => t.UnitCOID)
                .Index(t => t.ReceptionId)
                .Index(t => t.PurchaseOrderDetailId)
                .Index(t => t.ProductId)
                .Index(t => t.UnitCOID);
            
            // ETA is required while ETD and ReceivedDate may be null, so a row can be inserted
            // with only ETA known. SupplierId, WarehouseId and ReceptionStateCOID are required and
            // cascade.
            CreateTable(
                "dbo.Receptions",
                c => new
                    {
                        ReceptionId = c.Int(nullable: false, identity: true),
                        ETD = c.DateTime(),
                        ETA = c.DateTime(nullable: false),
                        ReceivedDate = c.DateTime(),
                        ReceptionStateCOID = c.Int(nullable: false),
                        SupplierId = c.Int(nullable: false),
                        WarehouseId = c.Int(nullable: false),
                        Comment = c.String(),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ReceptionId)
                .ForeignKey("dbo.Codes", t => t.ReceptionStateCOID, cascadeDelete: true)
                .ForeignKey("dbo.Companies", t => t.SupplierId, cascadeDelete: true)
                .ForeignKey("dbo.Warehouses", t => t.WarehouseId, cascadeDelete: true)
                .Index(t => t.ReceptionStateCOID)
                .Index(t => t.SupplierId)
                .Index(t => t.WarehouseId);
            
            // This table stands alone with no foreign keys. EntityType allows 30 characters and
            // EntityKey 50, while EntityJSON and Description are unlimited text. EntitySourceId
            // and ImportDate are required. No index is defined apart from the primary key, so a
            // lookup by type or key scans the table.
            CreateTable(
                "dbo.EntityImporteds",
                c => new
                    {
                        EntityImportedId = c.Int(nullable: false, identity: true),
                        EntityType = c.String(maxLength: 30),
                        EntitySourceId = c.Int(nullable: false),
                        EntityKey = c.String(maxLength: 50),
                        Description = c.String(),
                        EntityJSON = c.String(),
                        ImportDate = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.EntityImportedId);
            
            // Each button belongs to one container and is deleted with it. Its position and scale
            // are required integers, unlike the two-decimal values on CateringTables.
            // BackGroundColor and TextColor are text of up to 15 characters. Image is optional
            // varbinary(max), ImageUri allows 100 characters, and ImageSource is a required
            // integer. EntityID is unlimited text, not an integer.
            CreateTable(
                "dbo.LayoutProfileContainerButtons",
                c => new
                    {
                        LayoutProfileContainerButtonID = c.Int(nullable: false, identity: true),
                        LayoutProfileContainerID = c.Int(nullable: false),
                        XPosition = c.Int(nullable: false),
                        YPosition = c.Int(nullable: false),
                        HorizontalScale = c.Int(nullable: false),
                        VerticalScale = c.Int(nullable: false),
                        LayoutProfileContainerButtonSource = c.Int(nullable: false),
                        BackGroundColor = c.String(maxLength: 15),
                        TextColor = c.String(maxLength: 15),
                        ImageSource = c.Int(nullable: false),
                        Image = c.Binary(),
                        ImageUri = c.String(maxLength: 100),
                        Description = c.String(maxLength: 50),
                        ButtonType = c.Int(),
                        EntityID = c.String(),
                        EnabledStates = c.Int(nullable: false),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.LayoutProfileContainerButtonID)
                .ForeignKey("dbo.LayoutProfileContainers", t => t.LayoutProfileContainerID, cascadeDelete: true)
                .Index(t => t.LayoutProfileContainerID);
            
            // Containers belong to one layout profile and cascade from it. Deleting a profile
            // therefore deletes its containers and, through the button cascade, their buttons.
            // GridSize, GridMargin and ContainerID are required integers, and ContainerID has no
            // foreign key or unique index.
            CreateTable(
                "dbo.LayoutProfileContainers",
                c => new
                    {
                        LayoutProfileContainerID = c.Int(nullable: false, identity: true),
                        DescriptionContainer = c.String(nullable: false, maxLength: 50),
                        LayoutProfileID = c.Int(nullable: false),
                        GridSize = c.Int(nullable: false),
                        GridMargin = c.Int(nullable: false),
                        ContainerID = c.Int(nullable: false),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.LayoutProfileContainerID)
                .ForeignKey("dbo.LayoutProfiles", t => t.LayoutProfileID, cascadeDelete: true)
                .Index(t => t.LayoutProfileID);
            
            // This is the top of the profile, container and button chain, with a required
            // Description of up to 50 characters.
            CreateTable(
                "dbo.LayoutProfiles",
                c => new
                    {
                        LayoutProfileID = c.Int(nullable: false, identity: true),
                        Description = c.String(nullable: false, maxLength: 50),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.LayoutProfileID);
            
            // Each row has an optional LookupGroup of up to 30 characters and three unlimited text
            // columns, with no RowVersion. MiscStockDetails.MiscStockTypeId points here with a
            // cascade, so deleting a lookup row deletes the detail lines that name it.
            CreateTable(
                "dbo.Lookups",
                c => new
                    {
                        LookupId = c.Int(nullable: false, identity: true),
                        LookupGroup = c.String(maxLength: 30),
                        Description = c.String(),
                        Comment = c.String(),
                        AdditionalInfo = c.String(),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.LookupId);
            
            // Lines belong to one MiscStocks row and are deleted with it. ProductId,
            // MiscStockTypeId and a two-decimal Quantity are required, and MiscStockTypeId points
            // at Lookups, not Codes. All three links cascade. Comment is capped at 100 characters.
            CreateTable(
                "dbo.MiscStockDetails",
                c => new
                    {
                        MiscStockDetailId = c.Int(nullable: false, identity: true),
                        MiscStockId = c.Int(nullable: false),
                        ProductId = c.Int(nullable: false),
                        Quantity = c.Decimal(nullable: false, precision: 18, scale: 2),
                        MiscStockTypeId = c.Int(nullable: false),
                        Comment = c.String(maxLength: 100),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.MiscStockDetailId)
                .ForeignKey("dbo.MiscStocks", t => t.MiscStockId, cascadeDelete: true)
                .ForeignKey("dbo.Lookups", t => t.MiscStockTypeId, cascadeDelete: true)
                .ForeignKey("dbo.Products", t => t.ProductId, cascadeDelete: true)
                .Index(t => t.MiscStockId)
                .Index(t => t.ProductId)
                .Index(t => t.MiscStockTypeId);
            
            // WarehouseId, MiscStockStateCOID, CreationUserId and AcceptUserId are required and
            // cascade. AcceptedDate and AcceptUserId are required with no default, so the insert
            // must already supply an accepted date and user.
            CreateTable(
                "dbo.MiscStocks",
                c => new
                    {
                        MiscStockId = c.Int(nullable: false, identity: true),
                        MiscStockStateCOID = c.Int(nullable: false),
                        WarehouseId = c.Int(nullable: false),
                        CreationDate = c.DateTime(nullable: false),
                        CreationUserId = c.Int(nullable: false),
                        AcceptedDate = c.DateTime(nullable: false),
                        AcceptUserId = c.Int(nullable: false),
                        Comment = c.String(),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.MiscStockId)
                .ForeignKey("dbo.Users", t => t.AcceptUserId, cascadeDelete: true)
                .ForeignKey("dbo.Users", t => t.CreationUserId, cascadeDelete: true)
                .ForeignKey("dbo.Codes", t => t.MiscStockStateCOID, cascadeDelete: true)
                .ForeignKey("dbo.Warehouses", t => t.WarehouseId, cascadeDelete: true)
                .Index(t => t.MiscStockStateCOID)
                .Index(t => t.WarehouseId)
                .Index(t => t.CreationUserId)
                .Index(t => t.AcceptUserId);
            
            // Amount is required with two decimals, so a value such as 0.05 fits. MoneyTypeCoid is
            // a required integer with no foreign key to Codes. ShowInPayAndRefund is a required
            // bit and ImageUri allows 200 characters.
            CreateTable(
                "dbo.Moneys",
                c => new
                    {
                        MoneyId = c.Int(nullable: false, identity: true),
                        Description = c.String(maxLength: 50),
                        Amount = c.Decimal(nullable: false, precision: 18, scale: 2),
                        ShowInPayAndRefund = c.Boolean(nullable: false),
                        MoneyTypeCoid = c.Int(nullable: false),
                        ImageUri = c.String(maxLength: 200),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.MoneyId);
            
            // Each row pairs a Moneys row with a required Quantity that is an int, so 3 fits but
            // 2.5 does not. Deleting the Moneys row deletes its rows here. No index makes MoneyId
            // unique, so one Moneys row can have several rows here.
            CreateTable(
                "dbo.MoneyStates",
                c => new
                    {
                        MoneyStateId = c.Int(nullable: false, identity: true),
                        MoneyId = c.Int(nullable: false),
                        Quantity = c.Int(nullable: false),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.MoneyStateId)
                .ForeignKey("dbo.Moneys", t => t.MoneyId, cascadeDelete: true)
                .Index(t => t.MoneyId);
            
            // The unique index on Group and Reference allows one row per pair. SQL Server counts
            // null as a value in unique indexes, so only one row per Group may have a null
            // Reference. Value is a required integer.
            CreateTable(
                "dbo.NextNumbers",
                c => new
                    {
                        NextNumberId = c.Int(nullable: false, identity: true),
                        Group = c.String(nullable: false, maxLength: 20),
                        Reference = c.String(maxLength: 20),
                        Value = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.NextNumberId)
                .Index(t => new { t.Group, t.Reference }, unique: true, name: "IX_GroupAndReference");
            
            // ParameterID is not an identity column, so the inserting code chooses each row's id.
            // ParameterValue holds up to 250 characters of text whatever value it represents.
            // IsGlobalParameter is a required bit.
            CreateTable(
                "dbo.Parameters",
                c => new
                    {
                        ParameterID = c.Int(nullable: false),
                        Description = c.String(maxLength: 150),
                        ParameterValue = c.String(maxLength: 250),
                        IsGlobalParameter = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.ParameterID);
            
            // Lines belong to one transfer and cascade from it, and ProductId is required and
            // cascades too. Quantity is required while QuantitySent, QuantityReceived and
            // QuantityDamaged are optional, all with two decimals.
            CreateTable(
                "dbo.TransferDetails",
                c => new
                    {
                        TransferDetailId = c.Int(nullable: false, identity: true),
                        TransferId = c.Int(nullable: false),
                        ProductId = c.Int(nullable: false),
                        Quantity = c.Decimal(nullable: false, precision: 18, scale: 2),
                        QuantitySent = c.Decimal(precision: 18, scale: 2),
                        QuantityReceived = c.Decimal(precision: 18, scale: 2),
                        QuantityDamaged = c.Decimal(precision: 18, scale: 2),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.TransferDetailId)
                .ForeignKey("dbo.Products", t => t.ProductId, cascadeDelete: true)
                .ForeignKey("dbo.Transfers", t => t.TransferId, cascadeDelete: true)
                .Index(t => t.TransferId)
                .Index(t => t.ProductId);
            
            // FromWarehouseId and ToWarehouseId both point at Warehouses, and five separate user
            // columns point at Users. Every link is required and every link cascades. DateSent,
            // DateReceived and DateAccepted are required with no default, so an insert must give
            // all three dates. No check compares FromWarehouseId with ToWarehouseId.
            CreateTable(
                "dbo.Transfers",
                c => new
                    {
                        TransferId = c.Int(nullable: false, identity: true),
                        TransferStateCOID = c.Int(nullable: false),
                        FromWarehouseId = c.Int(nullable: false),
                        ToWarehouseId = c.Int(nullable: false),
                        CreationUserId = c.Int(nullable: false),
                        PreparedUserId = c.Int(nullable: false),
                        DateSent = c.DateTime(nullable: false),
                        SentUserId = c.Int(nullable: false),
                        DateReceived = c.DateTime(nullable: false),
                        ReceivedUserId = c.Int(nullable: false),
                        DateAccepted = c.DateTime(nullable: false),
                        AcceptedUserId = c.Int(nullable: false),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.TransferId)
                .ForeignKey("dbo.Users", t => t.SentUserId, cascadeDelete: true)
                .ForeignKey("dbo.Users", t => t.CreationUserId, cascadeDelete: true)
                .ForeignKey("dbo.Warehouses", t => t.FromWarehouseId, cascadeDelete: true)
                .ForeignKey("dbo.Users", t => t.PreparedUserId, cascadeDelete: true)
                .ForeignKey("dbo.Users", t => t.ReceivedUserId, cascadeDelete: true)
                .ForeignKey("dbo.Users", t => t.AcceptedUserId, cascadeDelete: true)
                .ForeignKey("dbo.Warehouses", t => t.ToWarehouseId, cascadeDelete: true)
                .ForeignKey("dbo.Codes", t => t.TransferStateCOID, cascadeDelete: true)
                .Index(t => t.TransferStateCOID)
                .Index(t => t.FromWarehouseId)
                .Index(t => t.ToWarehouseId)
                .Index(t => t.CreationUserId)
                .Index(t => t.PreparedUserId)
                .Index(t => t.AcceptedUserId)
                .Index(t => t.ReceivedUserId)
                .Index(t => t.SentUserId);
        }

        /// <summary>
        /// Undoes the whole schema that this migration's Up creates, so running it empties the
        /// database of every table listed here and all rows in them. It runs in three phases in a
        /// fixed order: all foreign keys first, then all indexes, then all tables. Each phase has a
        /// reason. A table cannot be dropped while another table still holds a foreign key pointing
        /// at it. An index that backs a foreign key column cannot be removed while that constraint
        /// still exists. Every table, column and index name must match exactly what Up created. If
        /// a later migration renames or removes any of these objects, it has to be reverted before
        /// this one, or the matching call here fails.
        /// </summary>
        public override void Down()
        {
            // EF6 names each constraint from the dependent table, the column and the principal
            // table. For example, this call removes FK_dbo.Transfers_dbo.Codes_TransferStateCOID.
            // Transfers and TransferDetails are cleared first, but within this phase the order has
            // no effect on success. Once all foreign keys are gone, no constraint stops any table
            // from being dropped later.
            DropForeignKey("dbo.Transfers", "TransferStateCOID", "dbo.Codes");
            // This link cascades in Up, but dropping the constraint removes only the rule. No
            // TransferDetails row is deleted by this call.
            DropForeignKey("dbo.TransferDetails", "TransferId", "dbo.Transfers");
            // Transfers holds two links to Warehouses, through ToWarehouseId here and
            // FromWarehouseId a few calls later. Both must be removed before Warehouses can be
            // dropped.
            DropForeignKey("dbo.Transfers", "ToWarehouseId", "dbo.Warehouses");
            // Five Transfers columns reference Users: SentUserId, ReceivedUserId, PreparedUserId,
            // CreationUserId and AcceptedUserId. Each is its own constraint and needs its own
            // call, and if one were missed, DropTable on Users would fail.
            DropForeignKey("dbo.Transfers", "SentUserId", "dbo.Users");
            DropForeignKey("dbo.Transfers", "ReceivedUserId", "dbo.Users");
            // ProductStockHistories points at Transfers, MiscStocks, Receptions, PurchaseOrders,
            // SalesTransactions, SalesOrders, Deliveries, Products, Warehouses and Codes. Every
            // one of those links must be dropped before the table is removed. Each link is dropped
            // where its principal table is handled, so they are spread across this block rather
            // than grouped together.
            DropForeignKey("dbo.ProductStockHistories", "TransferId", "dbo.Transfers");
            DropForeignKey("dbo.Transfers", "PreparedUserId", "dbo.Users");
            DropForeignKey("dbo.Transfers", "FromWarehouseId", "dbo.Warehouses");
            DropForeignKey("dbo.Transfers", "CreationUserId", "dbo.Users");
            DropForeignKey("dbo.Transfers", "AcceptedUserId", "dbo.Users");
            // Products is referenced from many tables, and each of those links is dropped
            // somewhere in this phase. This call handles the one from TransferDetails.
            DropForeignKey("dbo.TransferDetails", "ProductId", "dbo.Products");
            // This is the only constraint between MoneyStates and Moneys.
            DropForeignKey("dbo.MoneyStates", "MoneyId", "dbo.Moneys");
            DropForeignKey("dbo.MiscStockDetails", "ProductId", "dbo.Products");
            // MiscStockDetails.MiscStockTypeId references Lookups, not Codes, so Lookups is named
            // as the principal. Naming another table would derive a different constraint name, and
            // the call would not find the constraint.
            DropForeignKey("dbo.MiscStockDetails", "MiscStockTypeId", "dbo.Lookups");
            DropForeignKey("dbo.MiscStocks", "WarehouseId", "dbo.Warehouses");
            DropForeignKey("dbo.ProductStockHistories", "MiscStockId", "dbo.MiscStocks");
            DropForeignKey("dbo.MiscStocks", "MiscStockStateCOID", "dbo.Codes");
            DropForeignKey("dbo.MiscStockDetails", "MiscStockId", "dbo.MiscStocks");
            // MiscStocks has two links to Users, CreationUserId and AcceptUserId, and they are
            // dropped in this call and the next.
            DropForeignKey("dbo.MiscStocks", "CreationUserId", "dbo.Users");
            DropForeignKey("dbo.MiscStocks", "AcceptUserId", "dbo.Users");
            // Buttons, containers and profiles form a chain. Its two links are removed here one
            // after the other, and the three tables are dropped in the table phase.
            DropForeignKey("dbo.LayoutProfileContainerButtons", "LayoutProfileContainerID", "dbo.LayoutProfileContainers");
            DropForeignKey("dbo.LayoutProfileContainers", "LayoutProfileID", "dbo.LayoutProfiles");
            // CateringTables refers to Warehouses through ShopId. Its composite unique index,
            // which starts with ShopId, stays in place until the index phase removes it.
            DropForeignKey("dbo.CateringTables", "ShopId", "dbo.Warehouses");
            DropForeignKey("dbo.CateringTableSalesTransactionDetails", "CateringTableId", "dbo.CateringTables");
            DropForeignKey("dbo.CateringTableSalesTransactionDetails", "ProductId", "dbo.Products");
            // Products has eleven outgoing foreign keys. They are removed in scattered calls:
            // UnitCOID, SupplierId and SalesStateCOID in this run, and the rest further down.
            DropForeignKey("dbo.Products", "UnitCOID", "dbo.Codes");
            DropForeignKey("dbo.Products", "SupplierId", "dbo.Companies");
            DropForeignKey("dbo.Products", "SalesStateCOID", "dbo.Codes");
            // PurchaseOrderDetails links to Codes through Unit_CodeId, so that is the column
            // passed here, not UnitCOID, because Up put the constraint on Unit_CodeId.
            DropForeignKey("dbo.PurchaseOrderDetails", "Unit_CodeId", "dbo.Codes");
            // ReceptionDetails, by contrast, carries its Codes link directly on UnitCOID.
            DropForeignKey("dbo.ReceptionDetails", "UnitCOID", "dbo.Codes");
            // The three outgoing Receptions links, to Warehouses, Companies and Codes, are removed
            // together here.
            DropForeignKey("dbo.Receptions", "WarehouseId", "dbo.Warehouses");
            DropForeignKey("dbo.Receptions", "SupplierId", "dbo.Companies");
            DropForeignKey("dbo.Receptions", "ReceptionStateCOID", "dbo.Codes");
            DropForeignKey("dbo.ReceptionDetails", "ReceptionId", "dbo.Receptions");
            DropForeignKey("dbo.ProductStockHistories", "ReceptionId", "dbo.Receptions");
            // ReceptionDetails.PurchaseOrderDetailId must go before PurchaseOrderDetails can be
            // dropped, and it is removed here while the purchase order links are handled.
            DropForeignKey("dbo.ReceptionDetails", "PurchaseOrderDetailId", "dbo.PurchaseOrderDetails");
            DropForeignKey("dbo.ReceptionDetails", "ProductId", "dbo.Products");
            // The PurchaseOrders links are grouped from here. They are its outgoing keys to
            // Warehouses, Companies, Codes and Users, and the incoming ones from
            // PurchaseOrderDetails, ProductStockHistories and DocumentHistories.
            DropForeignKey("dbo.PurchaseOrders", "WarehouseId", "dbo.Warehouses");
            DropForeignKey("dbo.PurchaseOrders", "SupplierId", "dbo.Companies");
            DropForeignKey("dbo.PurchaseOrders", "PurchaseOrderStateCOID", "dbo.Codes");
            DropForeignKey("dbo.PurchaseOrderDetails", "PurchaseOrderId", "dbo.PurchaseOrders");
            DropForeignKey("dbo.ProductStockHistories", "PurchaseOrderId", "dbo.PurchaseOrders");
            // This column name, PurchaseOrder_PurchaseOrderId, and Delivery_DeliveryId below, must
            // be passed exactly as they exist in the database. The underscore form is how EF names
            // a key column it generates for a navigation property with no declared key property.
            DropForeignKey("dbo.DocumentHistories", "PurchaseOrder_PurchaseOrderId", "dbo.PurchaseOrders");
            // This is the BuyerId link on PurchaseOrders. Products has its own BuyerId link to
            // Users, which is dropped later.
            DropForeignKey("dbo.PurchaseOrders", "BuyerId", "dbo.Users");
            DropForeignKey("dbo.PurchaseOrderDetails", "ProductId", "dbo.Products");
            // PurchaseCurrencyId is the Products link to Currencies. Its column name differs from
            // the CurrencyId links on other tables, and the call must use it exactly.
            DropForeignKey("dbo.Products", "PurchaseCurrencyId", "dbo.Currencies");
            // SupplierId on ProductSuppliers references Companies, so it is one of the many
            // constraints that must be gone before Companies is dropped.
            DropForeignKey("dbo.ProductSuppliers", "SupplierId", "dbo.Companies");
            DropForeignKey("dbo.ProductSuppliers", "ProductId", "dbo.Products");
            DropForeignKey("dbo.ProductSuppliers", "CurrencyId", "dbo.Currencies");
            // ProductStocks has two links, to Warehouses and to Products, and they are removed
            // here in turn.
            DropForeignKey("dbo.ProductStocks", "WarehouseId", "dbo.Warehouses");
            DropForeignKey("dbo.ProductStocks", "ProductId", "dbo.Products");
            DropForeignKey("dbo.Products", "ProductStateCOID", "dbo.Codes");
            // ProductRelateds has three links in all. This one points at Codes through
            // RelationTypeCOID.
            DropForeignKey("dbo.ProductRelateds", "RelationTypeCOID", "dbo.Codes");
            DropForeignKey("dbo.ProductRelateds", "ProductId", "dbo.Products");
            // ProductRelateds, and ProductBoms below, link to Products twice, through the parent
            // and the child column. Both constraints must be dropped. If either one were left,
            // DropTable on Products would fail.
            DropForeignKey("dbo.ProductRelateds", "ChildProductId", "dbo.Products");
            // The product side tables have their links removed in turn from here: pictures,
            // packagings, languages, countries and collections.
            DropForeignKey("dbo.ProductPictures", "ProductId", "dbo.Products");
            // ProductPictures.PictureId must go before Pictures is dropped.
            DropForeignKey("dbo.ProductPictures", "PictureId", "dbo.Pictures");
            DropForeignKey("dbo.ProductPackagings", "ProductId", "dbo.Products");
            DropForeignKey("dbo.ProductPackagings", "PackagingTypeCOID", "dbo.Codes");
            DropForeignKey("dbo.ProductLanguages", "ProductId", "dbo.Products");
            DropForeignKey("dbo.ProductLanguages", "LanguageId", "dbo.Languages");
            // ProductCountries has three links, to Vats, Products and Countries. The Vats link
            // must go before Vats can be dropped.
            DropForeignKey("dbo.ProductCountries", "VatId", "dbo.Vats");
            DropForeignKey("dbo.ProductCountries", "ProductId", "dbo.Products");
            DropForeignKey("dbo.ProductCountries", "CountryId", "dbo.Countries");
            DropForeignKey("dbo.ProductCollections", "ProductId", "dbo.Products");
            DropForeignKey("dbo.ProductCollections", "CollectionId", "dbo.Collections");
            // The category chain is taken apart here: Products to ProductCategories, then
            // ProductCategories to ProductFamilies, then ProductFamilies to ProductDepartments.
            DropForeignKey("dbo.Products", "ProductCategoryId", "dbo.ProductCategories");
            DropForeignKey("dbo.ProductCategories", "ProductFamilyId", "dbo.ProductFamilies");
            DropForeignKey("dbo.ProductFamilies", "ProductDepartmentId", "dbo.ProductDepartments");
            DropForeignKey("dbo.ProductBoms", "ParentProductId", "dbo.Products");
            DropForeignKey("dbo.ProductBoms", "ChildProductId", "dbo.Products");
            // ProductBarcodes has a single link, to Products.
            DropForeignKey("dbo.ProductBarcodes", "ProductId", "dbo.Products");
            // ProductAttributes has three links, to Products, CustomAttributeValues and
            // CustomAttributes, and they are removed in this call and the next two.
            DropForeignKey("dbo.ProductAttributes", "ProductId", "dbo.Products");
            DropForeignKey("dbo.ProductAttributes", "CustomAttributeValueId", "dbo.CustomAttributeValues");
            DropForeignKey("dbo.ProductAttributes", "CustomAttributeId", "dbo.CustomAttributes");
            // CustomAttributes.VariableTypeCOID points at Codes, and CustomAttributeValues points
            // at CustomAttributes. Both are removed before the attribute tables are dropped.
            DropForeignKey("dbo.CustomAttributes", "VariableTypeCOID", "dbo.Codes");
            DropForeignKey("dbo.CustomAttributeValues", "CustomAttributeId", "dbo.CustomAttributes");
            // ManufacturerId and SupplierId on Products both point at Companies, and SupplierId
            // was already removed above.
            DropForeignKey("dbo.Products", "ManufacturerId", "dbo.Companies");
            DropForeignKey("dbo.Products", "LabelTypeCOID", "dbo.Codes");
            // DeliveryDetails has five links. Four are dropped here, and SalesOrderDetailId is
            // dropped further down with the sales order line links.
            DropForeignKey("dbo.DeliveryDetails", "UnitCOID", "dbo.Codes");
            DropForeignKey("dbo.DeliveryDetails", "SalesDetailTypeCOID", "dbo.Codes");
            DropForeignKey("dbo.DeliveryDetails", "ProductId", "dbo.Products");
            DropForeignKey("dbo.DeliveryDetails", "DeliveryId", "dbo.Deliveries");
            // Deliveries has seven outgoing links. WarehouseId and PaymentConditionId go here, and
            // the other five are removed later in one run.
            DropForeignKey("dbo.Deliveries", "WarehouseId", "dbo.Warehouses");
            DropForeignKey("dbo.Deliveries", "PaymentConditionId", "dbo.PaymentConditions");
            DropForeignKey("dbo.DocumentHistories", "Delivery_DeliveryId", "dbo.Deliveries");
            // DocumentHistories.UserId cascades from Users in Up, and this constraint must go
            // before Users is dropped.
            DropForeignKey("dbo.DocumentHistories", "UserId", "dbo.Users");
            // SalesInvoices has ten outgoing links. WarehouseId and SalesInvoiceTypeCOID are
            // removed here, and the rest come a few dozen calls down.
            DropForeignKey("dbo.SalesInvoices", "WarehouseId", "dbo.Warehouses");
            DropForeignKey("dbo.SalesInvoices", "SalesInvoiceTypeCOID", "dbo.Codes");
            // SalesInvoiceDetails has eight outgoing links spread across this phase, and VatId and
            // Unit_CodeId come first.
            DropForeignKey("dbo.SalesInvoiceDetails", "VatId", "dbo.Vats");
            // The constraint sits on Unit_CodeId. The UnitCOID column on this table has no
            // constraint, so there is nothing to drop for it.
            DropForeignKey("dbo.SalesInvoiceDetails", "Unit_CodeId", "dbo.Codes");
            DropForeignKey("dbo.SalesInvoiceDetails", "SalesOrderDetailId", "dbo.SalesOrderDetails");
            DropForeignKey("dbo.SalesOrderDetails", "UnitCOID", "dbo.Codes");
            // SalesOrders has ten outgoing links, including its self-reference. WarehouseId,
            // SalesContactId and the two code links go first.
            DropForeignKey("dbo.SalesOrders", "WarehouseId", "dbo.Warehouses");
            DropForeignKey("dbo.SalesOrders", "SalesContactId", "dbo.Users");
            DropForeignKey("dbo.SalesOrders", "SalesOrderTypeCOID", "dbo.Codes");
            DropForeignKey("dbo.SalesOrders", "SalesOrderStateCOID", "dbo.Codes");
            // This is a self-reference from SalesOrders to SalesOrders. It must be removed before
            // DropTable("dbo.SalesOrders"), or SQL Server refuses to drop a table that is still
            // referenced by a foreign key, even its own.
            DropForeignKey("dbo.SalesOrders", "SalesOrdersSourceQuoteId", "dbo.SalesOrders");
            DropForeignKey("dbo.SalesOrderDetails", "SalesOrderId", "dbo.SalesOrders");
            DropForeignKey("dbo.ProductStockHistories", "WarehouseId", "dbo.Warehouses");
            DropForeignKey("dbo.ProductStockHistories", "StockTransactionTypeCOID", "dbo.Codes");
            // SalesTransactions is referenced by ProductStockHistories and
            // SalesTransactionDetails. Both links are removed here before its one outgoing link,
            // TicketClosingUserId.
            DropForeignKey("dbo.ProductStockHistories", "SalesTransactionId", "dbo.SalesTransactions");
            DropForeignKey("dbo.SalesTransactionDetails", "SalesTransactionId", "dbo.SalesTransactions");
            DropForeignKey("dbo.SalesTransactionDetails", "ProductId", "dbo.Products");
            // This is one of two links into PaymentMethods. The other, from
            // CateringTableSalesTransactionDetails, is removed near the end of this phase.
            DropForeignKey("dbo.SalesTransactionDetails", "PaymentMethodId", "dbo.PaymentMethods");
            DropForeignKey("dbo.SalesTransactions", "TicketClosingUserId", "dbo.Users");
            DropForeignKey("dbo.ProductStockHistories", "SalesOrderId", "dbo.SalesOrders");
            DropForeignKey("dbo.ProductStockHistories", "ProductId", "dbo.Products");
            DropForeignKey("dbo.ProductStockHistories", "DeliveryId", "dbo.Deliveries");
            // The remaining outgoing SalesOrders links are removed in this run: to PriceLists,
            // PaymentConditions, DeliveryConditions, CompanyAddresses and Companies.
            DropForeignKey("dbo.SalesOrders", "PriceListId", "dbo.PriceLists");
            DropForeignKey("dbo.SalesOrders", "PaymentConditionId", "dbo.PaymentConditions");
            // DocumentHistories.SalesOrderId is an incoming link to SalesOrders and must also go
            // before that table is dropped.
            DropForeignKey("dbo.DocumentHistories", "SalesOrderId", "dbo.SalesOrders");
            DropForeignKey("dbo.SalesOrders", "DeliveryConditionId", "dbo.DeliveryConditions");
            DropForeignKey("dbo.SalesOrders", "DeliveryAddressId", "dbo.CompanyAddresses");
            DropForeignKey("dbo.SalesOrders", "CustomerId", "dbo.Companies");
            DropForeignKey("dbo.SalesOrderDetails", "SalesDetailTypeCOID", "dbo.Codes");
            DropForeignKey("dbo.SalesOrderDetails", "ProductId", "dbo.Products");
            // DeliveryDetails.SalesOrderDetailId is removed here, together with the other links
            // that involve sales order lines.
            DropForeignKey("dbo.DeliveryDetails", "SalesOrderDetailId", "dbo.SalesOrderDetails");
            // The remaining SalesInvoiceDetails links go here. ProfitTypeId targets CostTypes and
            // ProfitCentreId targets CostCentres, so the principal table names differ from the
            // column names.
            DropForeignKey("dbo.SalesInvoiceDetails", "SalesInvoiceId", "dbo.SalesInvoices");
            DropForeignKey("dbo.SalesInvoiceDetails", "ProfitTypeId", "dbo.CostTypes");
            DropForeignKey("dbo.SalesInvoiceDetails", "ProductId", "dbo.Products");
            DropForeignKey("dbo.SalesInvoiceDetails", "DeliveryDetailId", "dbo.DeliveryDetails");
            DropForeignKey("dbo.SalesInvoiceDetails", "ProfitCentreId", "dbo.CostCentres");
            // The other eight outgoing SalesInvoices links follow. The three address links all
            // target CompanyAddresses, and each is a separate constraint named after its own
            // column.
            DropForeignKey("dbo.SalesInvoices", "PriceListId", "dbo.PriceLists");
            DropForeignKey("dbo.SalesInvoices", "PostalCompanyAddressId", "dbo.CompanyAddresses");
            DropForeignKey("dbo.SalesInvoices", "PaymentConditionId", "dbo.PaymentConditions");
            DropForeignKey("dbo.SalesInvoices", "JournalId", "dbo.Journals");
            DropForeignKey("dbo.SalesInvoices", "InvoiceCompanyAddressId", "dbo.CompanyAddresses");
            DropForeignKey("dbo.DocumentHistories", "SalesInvoiceId", "dbo.SalesInvoices");
            DropForeignKey("dbo.SalesInvoices", "DeliveryCompanyAddressId", "dbo.CompanyAddresses");
            DropForeignKey("dbo.SalesInvoices", "CustomerId", "dbo.Companies");
            DropForeignKey("dbo.SalesInvoices", "CurrencyId", "dbo.Currencies");
            // Expeditions has one incoming link, from DocumentHistories, and five outgoing ones,
            // removed from here with the Warehouses links in between.
            DropForeignKey("dbo.DocumentHistories", "ExpeditionId", "dbo.Expeditions");
            DropForeignKey("dbo.Expeditions", "WarehouseId", "dbo.Warehouses");
            // Pos has a single link, to Warehouses through ShopId.
            DropForeignKey("dbo.Pos", "ShopId", "dbo.Warehouses");
            // Warehouses has four outgoing links. Two go to Languages, through Language2Id and
            // Language_LanguageId, and each needs its own call.
            DropForeignKey("dbo.Warehouses", "Language2Id", "dbo.Languages");
            DropForeignKey("dbo.Warehouses", "Language_LanguageId", "dbo.Languages");
            DropForeignKey("dbo.Warehouses", "CountryId", "dbo.Countries");
            DropForeignKey("dbo.Warehouses", "CompanyId", "dbo.Companies");
            // The Users links on Expeditions are carried by QualityCheckBy_UserId and
            // LoadedBy_UserId, so those are the column names passed here.
            DropForeignKey("dbo.Expeditions", "QualityCheckBy_UserId", "dbo.Users");
            DropForeignKey("dbo.Expeditions", "LoadedBy_UserId", "dbo.Users");
            DropForeignKey("dbo.Expeditions", "CustomerId", "dbo.Companies");
            DropForeignKey("dbo.Expeditions", "CompanyAddressId", "dbo.CompanyAddresses");
            // DocumentActionCOID is the last DocumentHistories link to go, and the table has no
            // constraints left after this call.
            DropForeignKey("dbo.DocumentHistories", "DocumentActionCOID", "dbo.Codes");
            // The remaining five Deliveries links are removed in this run.
            DropForeignKey("dbo.Deliveries", "DeliveryTypeCOID", "dbo.Codes");
            DropForeignKey("dbo.Deliveries", "DeliveryStateCOID", "dbo.Codes");
            DropForeignKey("dbo.Deliveries", "DeliveryConditionId", "dbo.DeliveryConditions");
            DropForeignKey("dbo.Deliveries", "DeliveryAddressId", "dbo.CompanyAddresses");
            DropForeignKey("dbo.Deliveries", "CustomerId", "dbo.Companies");
            // Companies has six outgoing links. LanguageId and PriceListId go here, and the other
            // four come after the price list links.
            DropForeignKey("dbo.Companies", "LanguageId", "dbo.Languages");
            DropForeignKey("dbo.Companies", "PriceListId", "dbo.PriceLists");
            // PriceListProducts has three links, to Vats, Products and PriceLists, and the Vats
            // self-reference is removed between them.
            DropForeignKey("dbo.PriceListProducts", "VatId", "dbo.Vats");
            // This is a self-reference on Vats, through VatForTakeAwayId. It has to go before Vats
            // is dropped, for the same reason as the SalesOrders self-reference.
            DropForeignKey("dbo.Vats", "VatForTakeAwayId", "dbo.Vats");
            DropForeignKey("dbo.PriceListProducts", "ProductId", "dbo.Products");
            DropForeignKey("dbo.PriceListProducts", "PriceListId", "dbo.PriceLists");
            // PriceLists has two outgoing links, to Currencies and Countries.
            DropForeignKey("dbo.PriceLists", "CurrencyId", "dbo.Currencies");
            DropForeignKey("dbo.PriceLists", "CountryId", "dbo.Countries");
            DropForeignKey("dbo.Companies", "DefaultPaymentConditionId", "dbo.PaymentConditions");
            DropForeignKey("dbo.Companies", "DefaultDeliveryConditionId", "dbo.DeliveryConditions");
            DropForeignKey("dbo.Companies", "CurrencyId", "dbo.Currencies");
            DropForeignKey("dbo.Companies", "CountryId", "dbo.Countries");
            // This call removes the only link between Countries and Currencies, and both tables
            // are dropped later.
            DropForeignKey("dbo.Countries", "CurrencyId", "dbo.Currencies");
            // CompanyAddresses has three separate links to Companies: Company_CompanyId1,
            // Company_CompanyId and AddressCompanyId. The trailing 1 is part of the real column
            // name and must stay as written.
            DropForeignKey("dbo.CompanyAddresses", "Company_CompanyId1", "dbo.Companies");
            DropForeignKey("dbo.CompanyAddresses", "Company_CompanyId", "dbo.Companies");
            // AddressTypeCOID is the CompanyAddresses link that points at Codes rather than
            // Companies.
            DropForeignKey("dbo.CompanyAddresses", "AddressTypeCOID", "dbo.Codes");
            DropForeignKey("dbo.CompanyAddresses", "AddressCompanyId", "dbo.Companies");
            // Products.BuyerId references Users. Once it is removed, Products keeps only its two
            // Codes links on BomTypeForSalesCOID and BomTypeForPurchaseCOID.
            DropForeignKey("dbo.Products", "BuyerId", "dbo.Users");
            // UserRoles has two links, to Users and Roles. The column name Userid must be spelled
            // exactly as Up created it.
            DropForeignKey("dbo.UserRoles", "Userid", "dbo.Users");
            DropForeignKey("dbo.UserRoles", "RoleId", "dbo.Roles");
            // These are the last two Products links, and Products has no outgoing constraints
            // after them.
            DropForeignKey("dbo.Products", "BomTypeForSalesCOID", "dbo.Codes");
            DropForeignKey("dbo.Products", "BomTypeForPurchaseCOID", "dbo.Codes");
            // This is the last link into PaymentMethods.
            DropForeignKey("dbo.CateringTableSalesTransactionDetails", "PaymentMethodId", "dbo.PaymentMethods");
            // This is the only link between Journals and BookYears. SalesInvoices.JournalId was
            // removed above.
            DropForeignKey("dbo.Journals", "BookYearId", "dbo.BookYears");
            // This is a self-reference on ApplicationMenus, which forms its parent and child tree.
            // It is the last constraint dropped before the index phase begins.
            DropForeignKey("dbo.ApplicationMenus", "ParentApplicationMenuId", "dbo.ApplicationMenus");
            // After this call, none of the foreign keys Up created on ApplicationMenus remains.
            DropForeignKey("dbo.ApplicationMenus", "ApplicationMenuTypeCOID", "dbo.Codes");
            // The index phase starts here. Passing a column array makes EF derive the index name
            // as IX_ followed by the column names joined with underscores. For example, new[] {
            // "ToWarehouseId" } targets IX_ToWarehouseId. If an index in the database was created
            // under any other name, this call fails.
            DropIndex("dbo.Transfers", new[] { "ToWarehouseId" });
            // Transfers has eight indexes, one per foreign key column, and they are removed in
            // this block.
            DropIndex("dbo.Transfers", new[] { "FromWarehouseId" });
            DropIndex("dbo.Transfers", new[] { "AcceptedUserId" });
            DropIndex("dbo.Transfers", new[] { "ReceivedUserId" });
            DropIndex("dbo.Transfers", new[] { "SentUserId" });
            DropIndex("dbo.Transfers", new[] { "PreparedUserId" });
            DropIndex("dbo.Transfers", new[] { "CreationUserId" });
            DropIndex("dbo.Transfers", new[] { "TransferStateCOID" });
            // The two TransferDetails indexes, on TransferId and ProductId, come next.
            DropIndex("dbo.TransferDetails", new[] { "ProductId" });
            DropIndex("dbo.TransferDetails", new[] { "TransferId" });
            // This index is removed by its explicit name rather than by column list, because its
            // name does not follow the IX_ plus column pattern. The name string must match exactly
            // what Up gave it. The same applies to IX_CateringTableNumber further down.
            DropIndex("dbo.NextNumbers", "IX_GroupAndReference");
            // MoneyStates has only the MoneyId index.
            DropIndex("dbo.MoneyStates", new[] { "MoneyId" });
            // MiscStocks has four indexes and MiscStockDetails three, and they are removed in this
            // run.
            DropIndex("dbo.MiscStocks", new[] { "AcceptUserId" });
            DropIndex("dbo.MiscStocks", new[] { "CreationUserId" });
            DropIndex("dbo.MiscStocks", new[] { "WarehouseId" });
            DropIndex("dbo.MiscStocks", new[] { "MiscStockStateCOID" });
            DropIndex("dbo.MiscStockDetails", new[] { "MiscStockTypeId" });
            DropIndex("dbo.MiscStockDetails", new[] { "ProductId" });
            DropIndex("dbo.MiscStockDetails", new[] { "MiscStockId" });
            // Each layout table has one index, on its parent column. LayoutProfiles has none apart
            // from its primary key.
            DropIndex("dbo.LayoutProfileContainers", new[] { "LayoutProfileID" });
            DropIndex("dbo.LayoutProfileContainerButtons", new[] { "LayoutProfileContainerID" });
            // Receptions has three indexes and ReceptionDetails four.
            DropIndex("dbo.Receptions", new[] { "WarehouseId" });
            DropIndex("dbo.Receptions", new[] { "SupplierId" });
            DropIndex("dbo.Receptions", new[] { "ReceptionStateCOID" });
            DropIndex("dbo.ReceptionDetails", new[] { "UnitCOID" });
            DropIndex("dbo.ReceptionDetails", new[] { "ProductId" });
            DropIndex("dbo.ReceptionDetails", new[] { "PurchaseOrderDetailId" });
            DropIndex("dbo.ReceptionDetails", new[] { "ReceptionId" });
            // PurchaseOrders has four indexes and PurchaseOrderDetails three. The Unit_CodeId
            // entry matches the column Up indexed.
            DropIndex("dbo.PurchaseOrders", new[] { "BuyerId" });
            DropIndex("dbo.PurchaseOrders", new[] { "WarehouseId" });
            DropIndex("dbo.PurchaseOrders", new[] { "SupplierId" });
            DropIndex("dbo.PurchaseOrders", new[] { "PurchaseOrderStateCOID" });
            DropIndex("dbo.PurchaseOrderDetails", new[] { "Unit_CodeId" });
            DropIndex("dbo.PurchaseOrderDetails", new[] { "ProductId" });
            DropIndex("dbo.PurchaseOrderDetails", new[] { "PurchaseOrderId" });
            // ProductSuppliers has three indexes and ProductStocks two.
            DropIndex("dbo.ProductSuppliers", new[] { "CurrencyId" });
            DropIndex("dbo.ProductSuppliers", new[] { "SupplierId" });
            DropIndex("dbo.ProductSuppliers", new[] { "ProductId" });
            DropIndex("dbo.ProductStocks", new[] { "WarehouseId" });
            DropIndex("dbo.ProductStocks", new[] { "ProductId" });
            DropIndex("dbo.ProductRelateds", new[] { "RelationTypeCOID" });
            DropIndex("dbo.ProductRelateds", new[] { "ChildProductId" });
            DropIndex("dbo.ProductRelateds", new[] { "ProductId" });
            DropIndex("dbo.ProductPictures", new[] { "PictureId" });
            DropIndex("dbo.ProductPictures", new[] { "ProductId" });
            DropIndex("dbo.ProductPackagings", new[] { "PackagingTypeCOID" });
            DropIndex("dbo.ProductPackagings", new[] { "ProductId" });
            DropIndex("dbo.ProductLanguages", new[] { "LanguageId" });
            DropIndex("dbo.ProductLanguages", new[] { "ProductId" });
            // ProductCountries has three indexes, on VatId, CountryId and ProductId.
            DropIndex("dbo.ProductCountries", new[] { "VatId" });
            DropIndex("dbo.ProductCountries", new[] { "CountryId" });
            DropIndex("dbo.ProductCountries", new[] { "ProductId" });
            DropIndex("dbo.ProductCollections", new[] { "ProductId" });
            DropIndex("dbo.ProductCollections", new[] { "CollectionId" });
            // ProductFamilies and ProductCategories each have one index, on their parent column,
            // and ProductDepartments has none.
            DropIndex("dbo.ProductFamilies", new[] { "ProductDepartmentId" });
            DropIndex("dbo.ProductCategories", new[] { "ProductFamilyId" });
            // Both ProductBoms indexes, on ChildProductId and ParentProductId, are removed here.
            DropIndex("dbo.ProductBoms", new[] { "ChildProductId" });
            DropIndex("dbo.ProductBoms", new[] { "ParentProductId" });
            DropIndex("dbo.ProductBarcodes", new[] { "ProductId" });
            DropIndex("dbo.CustomAttributeValues", new[] { "CustomAttributeId" });
            DropIndex("dbo.CustomAttributes", new[] { "VariableTypeCOID" });
            DropIndex("dbo.ProductAttributes", new[] { "CustomAttributeValueId" });
            DropIndex("dbo.ProductAttributes", new[] { "CustomAttributeId" });
            DropIndex("dbo.ProductAttributes", new[] { "ProductId" });
            DropIndex("dbo.SalesTransactionDetails", new[] { "PaymentMethodId" });
            DropIndex("dbo.SalesTransactionDetails", new[] { "ProductId" });
            DropIndex("dbo.SalesTransactionDetails", new[] { "SalesTransactionId" });
            DropIndex("dbo.SalesTransactions", new[] { "TicketClosingUserId" });
            // ProductStockHistories carries ten indexes, one per foreign key column, and this
            // block removes all of them.
            DropIndex("dbo.ProductStockHistories", new[] { "SalesTransactionId" });
            DropIndex("dbo.ProductStockHistories", new[] { "DeliveryId" });
            DropIndex("dbo.ProductStockHistories", new[] { "TransferId" });
            DropIndex("dbo.ProductStockHistories", new[] { "MiscStockId" });
            DropIndex("dbo.ProductStockHistories", new[] { "SalesOrderId" });
            DropIndex("dbo.ProductStockHistories", new[] { "ReceptionId" });
            DropIndex("dbo.ProductStockHistories", new[] { "PurchaseOrderId" });
            DropIndex("dbo.ProductStockHistories", new[] { "StockTransactionTypeCOID" });
            DropIndex("dbo.ProductStockHistories", new[] { "WarehouseId" });
            DropIndex("dbo.ProductStockHistories", new[] { "ProductId" });
            // SalesOrders has ten indexes, one per foreign key, including
            // SalesOrdersSourceQuoteId.
            DropIndex("dbo.SalesOrders", new[] { "SalesContactId" });
            DropIndex("dbo.SalesOrders", new[] { "PaymentConditionId" });
            DropIndex("dbo.SalesOrders", new[] { "DeliveryConditionId" });
            DropIndex("dbo.SalesOrders", new[] { "PriceListId" });
            DropIndex("dbo.SalesOrders", new[] { "SalesOrdersSourceQuoteId" });
            DropIndex("dbo.SalesOrders", new[] { "WarehouseId" });
            DropIndex("dbo.SalesOrders", new[] { "DeliveryAddressId" });
            DropIndex("dbo.SalesOrders", new[] { "CustomerId" });
            DropIndex("dbo.SalesOrders", new[] { "SalesOrderStateCOID" });
            DropIndex("dbo.SalesOrders", new[] { "SalesOrderTypeCOID" });
            DropIndex("dbo.SalesOrderDetails", new[] { "UnitCOID" });
            DropIndex("dbo.SalesOrderDetails", new[] { "SalesDetailTypeCOID" });
            DropIndex("dbo.SalesOrderDetails", new[] { "ProductId" });
            DropIndex("dbo.SalesOrderDetails", new[] { "SalesOrderId" });
            // SalesInvoiceDetails has eight indexes. There is none on UnitCOID because Up created
            // none.
            DropIndex("dbo.SalesInvoiceDetails", new[] { "Unit_CodeId" });
            DropIndex("dbo.SalesInvoiceDetails", new[] { "ProfitTypeId" });
            DropIndex("dbo.SalesInvoiceDetails", new[] { "ProfitCentreId" });
            DropIndex("dbo.SalesInvoiceDetails", new[] { "VatId" });
            DropIndex("dbo.SalesInvoiceDetails", new[] { "ProductId" });
            DropIndex("dbo.SalesInvoiceDetails", new[] { "SalesOrderDetailId" });
            DropIndex("dbo.SalesInvoiceDetails", new[] { "DeliveryDetailId" });
            DropIndex("dbo.SalesInvoiceDetails", new[] { "SalesInvoiceId" });
            // SalesInvoices has ten indexes, one per foreign key.
            DropIndex("dbo.SalesInvoices", new[] { "PaymentConditionId" });
            DropIndex("dbo.SalesInvoices", new[] { "CurrencyId" });
            DropIndex("dbo.SalesInvoices", new[] { "DeliveryCompanyAddressId" });
            DropIndex("dbo.SalesInvoices", new[] { "InvoiceCompanyAddressId" });
            DropIndex("dbo.SalesInvoices", new[] { "PostalCompanyAddressId" });
            DropIndex("dbo.SalesInvoices", new[] { "CustomerId" });
            DropIndex("dbo.SalesInvoices", new[] { "PriceListId" });
            DropIndex("dbo.SalesInvoices", new[] { "WarehouseId" });
            DropIndex("dbo.SalesInvoices", new[] { "JournalId" });
            DropIndex("dbo.SalesInvoices", new[] { "SalesInvoiceTypeCOID" });
            // Pos has one index, on ShopId. Its PosGuid column has none.
            DropIndex("dbo.Pos", new[] { "ShopId" });
            // Warehouses has four foreign key indexes here, followed by its unique code index.
            // LanguageId has no index to drop.
            DropIndex("dbo.Warehouses", new[] { "Language_LanguageId" });
            DropIndex("dbo.Warehouses", new[] { "CompanyId" });
            DropIndex("dbo.Warehouses", new[] { "Language2Id" });
            DropIndex("dbo.Warehouses", new[] { "CountryId" });
            // WarehouseCode, LanguageCode, CurrencyCode, CountryCode and ProductCode are indexes
            // on plain code columns, not on foreign keys. They are dropped by the same naming
            // convention as the others.
            DropIndex("dbo.Warehouses", new[] { "WarehouseCode" });
            // The Expeditions indexes are named after LoadedBy_UserId and QualityCheckBy_UserId,
            // not LoadedById and QualityCheckById, because Up indexed the underscore columns.
            DropIndex("dbo.Expeditions", new[] { "QualityCheckBy_UserId" });
            DropIndex("dbo.Expeditions", new[] { "LoadedBy_UserId" });
            DropIndex("dbo.Expeditions", new[] { "WarehouseId" });
            DropIndex("dbo.Expeditions", new[] { "CompanyAddressId" });
            DropIndex("dbo.Expeditions", new[] { "CustomerId" });
            // DocumentHistories has seven indexes, one per link.
            DropIndex("dbo.DocumentHistories", new[] { "PurchaseOrder_PurchaseOrderId" });
            DropIndex("dbo.DocumentHistories", new[] { "Delivery_DeliveryId" });
            DropIndex("dbo.DocumentHistories", new[] { "DocumentActionCOID" });
            DropIndex("dbo.DocumentHistories", new[] { "SalesInvoiceId" });
            DropIndex("dbo.DocumentHistories", new[] { "ExpeditionId" });
            DropIndex("dbo.DocumentHistories", new[] { "SalesOrderId" });
            DropIndex("dbo.DocumentHistories", new[] { "UserId" });
            DropIndex("dbo.Languages", new[] { "LanguageCode" });
            // Vats has one index, on the self-referencing VatForTakeAwayId.
            DropIndex("dbo.Vats", new[] { "VatForTakeAwayId" });
            DropIndex("dbo.PriceListProducts", new[] { "VatId" });
            DropIndex("dbo.PriceListProducts", new[] { "ProductId" });
            DropIndex("dbo.PriceListProducts", new[] { "PriceListId" });
            DropIndex("dbo.PriceLists", new[] { "CountryId" });
            DropIndex("dbo.PriceLists", new[] { "CurrencyId" });
            DropIndex("dbo.Currencies", new[] { "CurrencyCode" });
            DropIndex("dbo.Countries", new[] { "CurrencyId" });
            DropIndex("dbo.Countries", new[] { "CountryCode" });
            // CompanyAddresses has four indexes. Its CompanyId column has none.
            DropIndex("dbo.CompanyAddresses", new[] { "Company_CompanyId1" });
            DropIndex("dbo.CompanyAddresses", new[] { "Company_CompanyId" });
            DropIndex("dbo.CompanyAddresses", new[] { "AddressCompanyId" });
            DropIndex("dbo.CompanyAddresses", new[] { "AddressTypeCOID" });
            // Companies has six indexes, one per foreign key.
            DropIndex("dbo.Companies", new[] { "PriceListId" });
            DropIndex("dbo.Companies", new[] { "DefaultPaymentConditionId" });
            DropIndex("dbo.Companies", new[] { "DefaultDeliveryConditionId" });
            DropIndex("dbo.Companies", new[] { "LanguageId" });
            DropIndex("dbo.Companies", new[] { "CurrencyId" });
            DropIndex("dbo.Companies", new[] { "CountryId" });
            // Deliveries has seven indexes and DeliveryDetails five.
            DropIndex("dbo.Deliveries", new[] { "PaymentConditionId" });
            DropIndex("dbo.Deliveries", new[] { "DeliveryConditionId" });
            DropIndex("dbo.Deliveries", new[] { "WarehouseId" });
            DropIndex("dbo.Deliveries", new[] { "DeliveryAddressId" });
            DropIndex("dbo.Deliveries", new[] { "CustomerId" });
            DropIndex("dbo.Deliveries", new[] { "DeliveryStateCOID" });
            DropIndex("dbo.Deliveries", new[] { "DeliveryTypeCOID" });
            DropIndex("dbo.DeliveryDetails", new[] { "UnitCOID" });
            DropIndex("dbo.DeliveryDetails", new[] { "SalesDetailTypeCOID" });
            DropIndex("dbo.DeliveryDetails", new[] { "ProductId" });
            DropIndex("dbo.DeliveryDetails", new[] { "SalesOrderDetailId" });
            DropIndex("dbo.DeliveryDetails", new[] { "DeliveryId" });
            // UserRoles has two indexes, on RoleId and Userid.
            DropIndex("dbo.UserRoles", new[] { "RoleId" });
            DropIndex("dbo.UserRoles", new[] { "Userid" });
            // Products has twelve indexes: eleven on foreign keys, then the unique ProductCode
            // index.
            DropIndex("dbo.Products", new[] { "BomTypeForSalesCOID" });
            DropIndex("dbo.Products", new[] { "BomTypeForPurchaseCOID" });
            DropIndex("dbo.Products", new[] { "BuyerId" });
            DropIndex("dbo.Products", new[] { "PurchaseCurrencyId" });
            DropIndex("dbo.Products", new[] { "ManufacturerId" });
            DropIndex("dbo.Products", new[] { "SupplierId" });
            DropIndex("dbo.Products", new[] { "LabelTypeCOID" });
            DropIndex("dbo.Products", new[] { "SalesStateCOID" });
            DropIndex("dbo.Products", new[] { "UnitCOID" });
            DropIndex("dbo.Products", new[] { "ProductCategoryId" });
            DropIndex("dbo.Products", new[] { "ProductStateCOID" });
            DropIndex("dbo.Products", new[] { "ProductCode" });
            DropIndex("dbo.CateringTableSalesTransactionDetails", new[] { "PaymentMethodId" });
            DropIndex("dbo.CateringTableSalesTransactionDetails", new[] { "ProductId" });
            DropIndex("dbo.CateringTableSalesTransactionDetails", new[] { "CateringTableId" });
            // This is the second index removed by explicit name rather than derived from columns.
            DropIndex("dbo.CateringTables", "IX_CateringTableNumber");
            // Journals has one index, on BookYearId, and BookYears has none.
            DropIndex("dbo.Journals", new[] { "BookYearId" });
            // The two ApplicationMenus indexes close the index phase.
            DropIndex("dbo.ApplicationMenus", new[] { "ApplicationMenuTypeCOID" });
            DropIndex("dbo.ApplicationMenus", new[] { "ParentApplicationMenuId" });
            // The table phase starts here. By this point no foreign key remains between any of
            // these tables, so the order of the DropTable calls does not matter for success. Some
            // tables, such as Parameters, EntityImporteds, Brands and AuditTrails, have no
            // constraint or index removed above. They are simply dropped along with their data.
            DropTable("dbo.Transfers");
            // Dropping a table removes its rows with it. This migration keeps no copy, so any data
            // that is needed must be exported before Down runs.
            DropTable("dbo.TransferDetails");
            // Parameters and NextNumbers come back empty if Up runs again, and their rows have to
            // be inserted anew.
            DropTable("dbo.Parameters");
            DropTable("dbo.NextNumbers");
            DropTable("dbo.MoneyStates");
            DropTable("dbo.Moneys");
            DropTable("dbo.MiscStocks");
            DropTable("dbo.MiscStockDetails");
            DropTable("dbo.Lookups");
            DropTable("dbo.LayoutProfiles");
            DropTable("dbo.LayoutProfileContainers");
            DropTable("dbo.LayoutProfileContainerButtons");
            DropTable("dbo.EntityImporteds");
            DropTable("dbo.Receptions");
            DropTable("dbo.ReceptionDetails");
            DropTable("dbo.PurchaseOrders");
            DropTable("dbo.PurchaseOrderDetails");
            DropTable("dbo.ProductSuppliers");
            DropTable("dbo.ProductStocks");
            DropTable("dbo.ProductRelateds");
            DropTable("dbo.Pictures");
            DropTable("dbo.ProductPictures");
            DropTable("dbo.ProductPackagings");
            DropTable("dbo.ProductLanguages");
            DropTable("dbo.ProductCountries");
            DropTable("dbo.Collections");
            DropTable("dbo.ProductCollections");
            DropTable("dbo.ProductDepartments");
            DropTable("dbo.ProductFamilies");
            DropTable("dbo.ProductCategories");
            DropTable("dbo.ProductBoms");
            DropTable("dbo.ProductBarcodes");
            DropTable("dbo.CustomAttributeValues");
            DropTable("dbo.CustomAttributes");
            DropTable("dbo.ProductAttributes");
            DropTable("dbo.SalesTransactionDetails");
            DropTable("dbo.SalesTransactions");
            DropTable("dbo.ProductStockHistories");
            DropTable("dbo.SalesOrders");
            DropTable("dbo.SalesOrderDetails");
            DropTable("dbo.CostTypes");
            DropTable("dbo.CostCentres");
            DropTable("dbo.SalesInvoiceDetails");
            DropTable("dbo.SalesInvoices");
            DropTable("dbo.Pos");
            // DROP TABLE does not apply cascade rules, so no other table loses rows because of
            // this call.
            DropTable("dbo.Warehouses");
            DropTable("dbo.Expeditions");
            DropTable("dbo.DocumentHistories");
            DropTable("dbo.Languages");
            DropTable("dbo.Vats");
            DropTable("dbo.PriceListProducts");
            DropTable("dbo.PriceLists");
            DropTable("dbo.PaymentConditions");
            DropTable("dbo.DeliveryConditions");
            DropTable("dbo.Currencies");
            DropTable("dbo.Countries");
            DropTable("dbo.CompanyAddresses");
            DropTable("dbo.Companies");
            DropTable("dbo.Deliveries");
            DropTable("dbo.DeliveryDetails");
            DropTable("dbo.Roles");
            DropTable("dbo.UserRoles");
            DropTable("dbo.Users");
            DropTable("dbo.Products");
            DropTable("dbo.PaymentMethods");
            DropTable("dbo.CateringTableSalesTransactionDetails");
            DropTable("dbo.CateringTables");
            DropTable("dbo.Brands");
            DropTable("dbo.Journals");
            DropTable("dbo.BookYears");
            DropTable("dbo.AuditTrails");
            // Codes is the principal for the many columns ending in COID. It can only be dropped
            // this late because every one of those constraints was removed in the first phase.
            DropTable("dbo.Codes");
            // ApplicationMenus is dropped last, after Codes, even though it pointed at Codes. This
            // works because its link was removed in the first phase.
            DropTable("dbo.ApplicationMenus");
        }
    }
}
