namespace DraviNix.Data.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed partial class initial : DbMigration, System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata
    {
        public override void Up()
        {
            CreateTable(
                "dbo.Brands",
                c => new
                    {
                        BrandId = c.Int(nullable: false),
                        Description = c.String(maxLength: 50),
                        BrandIdExternal = c.String(maxLength: 20),
                        RowVersion = c.Binary(maxLength: 8),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.BrandId);
            
            CreateTable(
                "dbo.CateringTables",
                c => new
                    {
                        CateringTableId = c.Int(nullable: false),
                        CateringTableNumber = c.Int(nullable: false),
                        ShopId = c.Int(nullable: false),
                        Description = c.String(maxLength: 50),
                        Zone = c.String(maxLength: 50),
                        TableShape = c.Int(),
                        HorizontalScale = c.Decimal(precision: 18, scale: 2),
                        VerticalScale = c.Decimal(precision: 18, scale: 2),
                        XPosition = c.Decimal(precision: 18, scale: 2),
                        YPosition = c.Decimal(precision: 18, scale: 2),
                        RowVersion = c.Binary(maxLength: 8),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.CateringTableId)
                .ForeignKey("dbo.Shops", t => t.ShopId, cascadeDelete: true)
                .Index(t => t.ShopId);
            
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
            
            CreateTable(
                "dbo.PaymentMethods",
                c => new
                    {
                        PaymentMethodId = c.Int(nullable: false),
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
                        RowVersion = c.Binary(maxLength: 8),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.PaymentMethodId);
            
            CreateTable(
                "dbo.Products",
                c => new
                    {
                        ProductId = c.Int(nullable: false),
                        ProductCode = c.String(nullable: false, maxLength: 20),
                        ProductCodeShort = c.String(),
                        ProductStateCOID = c.Int(nullable: false),
                        Description = c.String(nullable: false, maxLength: 50),
                        BrandId = c.Int(),
                        ProductCategoryId = c.Int(),
                        UnitCOID = c.Int(nullable: false),
                        SalesStateCOID = c.Int(nullable: false),
                        Price = c.Decimal(nullable: false, precision: 18, scale: 2),
                        IsNetPrice = c.Boolean(nullable: false),
                        CommentInternal = c.String(),
                        VatId = c.Int(nullable: false),
                        RowVersion = c.Binary(maxLength: 8),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ProductId)
                .ForeignKey("dbo.ProductCategories", t => t.ProductCategoryId)
                .ForeignKey("dbo.Codes", t => t.ProductStateCOID)
                .ForeignKey("dbo.Codes", t => t.SalesStateCOID)
                .ForeignKey("dbo.Codes", t => t.UnitCOID)
                .ForeignKey("dbo.Vats", t => t.VatId, cascadeDelete: true)
                .Index(t => t.ProductCode, unique: true)
                .Index(t => t.ProductStateCOID)
                .Index(t => t.ProductCategoryId)
                .Index(t => t.UnitCOID)
                .Index(t => t.SalesStateCOID)
                .Index(t => t.VatId);
            
            CreateTable(
                "dbo.ProductCategories",
                c => new
                    {
                        ProductCategoryId = c.Int(nullable: false),
                        Description = c.String(nullable: false, maxLength: 50),
                        ProductFamilyId = c.Int(nullable: false),
                        RowVersion = c.Binary(maxLength: 8),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ProductCategoryId)
                .ForeignKey("dbo.ProductFamilies", t => t.ProductFamilyId, cascadeDelete: true)
                .Index(t => t.ProductFamilyId);
            
            CreateTable(
                "dbo.ProductFamilies",
                c => new
                    {
                        ProductFamilyId = c.Int(nullable: false),
                        Description = c.String(nullable: false, maxLength: 50),
                        ProductDepartmentId = c.Int(nullable: false),
                        RowVersion = c.Binary(maxLength: 8),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ProductFamilyId)
                .ForeignKey("dbo.ProductDepartments", t => t.ProductDepartmentId, cascadeDelete: true)
                .Index(t => t.ProductDepartmentId);
            
            CreateTable(
                "dbo.ProductDepartments",
                c => new
                    {
                        ProductDepartmentId = c.Int(nullable: false),
                        Description = c.String(nullable: false, maxLength: 50),
                        RowVersion = c.Binary(maxLength: 8),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ProductDepartmentId);
            
            CreateTable(
                "dbo.Codes",
                c => new
                    {
                        CodeId = c.Int(nullable: false),
                        CoidGroup = c.String(nullable: false, maxLength: 40),
                        Description = c.String(nullable: false, maxLength: 50),
                        RowVersion = c.Binary(),
                    })
                .PrimaryKey(t => t.CodeId);
            
            CreateTable(
                "dbo.Vats",
                c => new
                    {
                        VatId = c.Int(nullable: false),
                        VatCode = c.String(maxLength: 10),
                        Description = c.String(maxLength: 50),
                        VatRate = c.Decimal(nullable: false, precision: 18, scale: 2),
                        VatCodeFDM = c.String(),
                        VatForTakeAwayId = c.Int(),
                        RowVersion = c.Binary(maxLength: 8),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.VatId);
            
            CreateTable(
                "dbo.Shops",
                c => new
                    {
                        ShopId = c.Int(nullable: false),
                        ShopCode = c.String(maxLength: 20),
                        Title = c.String(maxLength: 50),
                        Address = c.String(maxLength: 50),
                        InstanceStateId = c.Binary(maxLength: 8),
                        LanguageId = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ShopId);
            
            CreateTable(
                "dbo.Pos",
                c => new
                    {
                        PosId = c.Int(nullable: false),
                        PosGuid = c.Guid(nullable: false),
                        ShopId = c.Int(nullable: false),
                        CreationDate = c.DateTime(nullable: false),
                        RowVersion = c.Binary(maxLength: 8),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.PosId)
                .ForeignKey("dbo.Shops", t => t.ShopId, cascadeDelete: true)
                .Index(t => t.ShopId);
            
            CreateTable(
                "dbo.Languages",
                c => new
                    {
                        LanguageId = c.Int(nullable: false),
                        LanguageCode = c.String(maxLength: 2),
                        Name = c.String(nullable: false, maxLength: 50),
                        RowVersion = c.Binary(maxLength: 8),
                    })
                .PrimaryKey(t => t.LanguageId);
            
            CreateTable(
                "dbo.LayoutProfileContainerButtons",
                c => new
                    {
                        LayoutProfileContainerButtonID = c.Int(nullable: false),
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
                        RowVersion = c.Binary(maxLength: 8),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.LayoutProfileContainerButtonID)
                .ForeignKey("dbo.LayoutProfileContainers", t => t.LayoutProfileContainerID, cascadeDelete: true)
                .Index(t => t.LayoutProfileContainerID);
            
            CreateTable(
                "dbo.LayoutProfileContainers",
                c => new
                    {
                        LayoutProfileContainerID = c.Int(nullable: false),
                        DescriptionContainer = c.String(maxLength: 50),
                        LayoutProfileID = c.Int(nullable: false),
                        GridSize = c.Int(nullable: false),
                        GridMargin = c.Int(nullable: false),
                        ContainerID = c.Int(nullable: false),
                        RowVersion = c.Binary(maxLength: 8),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.LayoutProfileContainerID)
                .ForeignKey("dbo.LayoutProfiles", t => t.LayoutProfileID, cascadeDelete: true)
                .Index(t => t.LayoutProfileID);
            
            CreateTable(
                "dbo.LayoutProfiles",
                c => new
                    {
                        LayoutProfileID = c.Int(nullable: false),
                        Description = c.String(maxLength: 50),
                        RowVersion = c.Binary(maxLength: 8),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.LayoutProfileID);
            
            CreateTable(
                "dbo.Moneys",
                c => new
                    {
                        MoneyId = c.Int(nullable: false),
                        Description = c.String(maxLength: 50),
                        Amount = c.Decimal(nullable: false, precision: 18, scale: 2),
                        ShowInPayAndRefund = c.Boolean(nullable: false),
                        MoneyTypeCoid = c.Int(nullable: false),
                        ImageUri = c.String(maxLength: 200),
                        QuantityInDrawer = c.Int(nullable: false),
                        RowVersion = c.Binary(maxLength: 8),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.MoneyId);
            
            CreateTable(
                "dbo.MoneyStates",
                c => new
                    {
                        MoneyStateId = c.Int(nullable: false, identity: true),
                        MoneyId = c.Int(nullable: false),
                        Quantity = c.Int(nullable: false),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.MoneyStateId)
                .ForeignKey("dbo.Moneys", t => t.MoneyId, cascadeDelete: true)
                .Index(t => t.MoneyId);
            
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
                .Index(t => new { t.Group, t.Reference }, name: "IX_GroupAndReference", unique: true);
            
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
            
            CreateTable(
                "dbo.Pictures",
                c => new
                    {
                        PictureId = c.Int(nullable: false),
                        Description = c.String(maxLength: 50),
                        IsSytemPicture = c.Boolean(nullable: false),
                        PictureData = c.Binary(),
                        RowVersion = c.Binary(maxLength: 8),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.PictureId);
            
            CreateTable(
                "dbo.PriceLists",
                c => new
                    {
                        PriceListId = c.Int(nullable: false),
                        Description = c.String(nullable: false),
                        ValidFrom = c.DateTime(nullable: false),
                        ValidTo = c.DateTime(nullable: false),
                        PriceListStateCOID = c.Int(nullable: false),
                        RowVersion = c.Binary(maxLength: 8),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.PriceListId);
            
            CreateTable(
                "dbo.ProductBarcodes",
                c => new
                    {
                        ProductBarcodeId = c.Int(nullable: false),
                        ProductId = c.Int(nullable: false),
                        Barcode = c.String(maxLength: 30),
                        RowVersion = c.Binary(maxLength: 8),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ProductBarcodeId)
                .ForeignKey("dbo.Products", t => t.ProductId, cascadeDelete: true)
                .Index(t => t.ProductId);
            
            CreateTable(
                "dbo.Roles",
                c => new
                    {
                        RoleId = c.Int(nullable: false),
                        Description = c.String(maxLength: 50),
                        AssociatedSalesAction = c.Int(nullable: false),
                        RowVersion = c.Binary(maxLength: 8),
                    })
                .PrimaryKey(t => t.RoleId);
            
            CreateTable(
                "dbo.SalesTransactionDetails",
                c => new
                    {
                        SalesTransactionDetailId = c.Int(nullable: false, identity: true),
                        SalesTransactionDetailStateCOID = c.Int(nullable: false),
                        SalesTransactionId = c.Int(nullable: false),
                        LineNumber = c.Int(nullable: false),
                        Description = c.String(maxLength: 50),
                        ProductId = c.Int(),
                        ProductCategoryId = c.Int(),
                        Quantity = c.Decimal(precision: 18, scale: 2),
                        Price = c.Decimal(precision: 18, scale: 2),
                        DiscountRate = c.Decimal(precision: 18, scale: 2),
                        DiscountAmount = c.Decimal(precision: 18, scale: 2),
                        DiscountAmountAssigned = c.Decimal(precision: 18, scale: 2),
                        PaymentMethodId = c.Int(),
                        AmountPayed = c.Decimal(precision: 18, scale: 2),
                        PaymentTransactionId = c.String(maxLength: 50),
                        PaymentBarcode = c.String(maxLength: 30),
                    })
                .PrimaryKey(t => t.SalesTransactionDetailId)
                .ForeignKey("dbo.PaymentMethods", t => t.PaymentMethodId)
                .ForeignKey("dbo.Products", t => t.ProductId)
                .ForeignKey("dbo.ProductCategories", t => t.ProductCategoryId)
                .ForeignKey("dbo.SalesTransactions", t => t.SalesTransactionId, cascadeDelete: true)
                .Index(t => t.SalesTransactionId)
                .Index(t => t.ProductId)
                .Index(t => t.ProductCategoryId)
                .Index(t => t.PaymentMethodId);
            
            CreateTable(
                "dbo.SalesTransactions",
                c => new
                    {
                        SalesTransactionId = c.Int(nullable: false, identity: true),
                        TransactionDateTime = c.DateTime(nullable: false),
                        TransactionStartedDateTime = c.DateTime(nullable: false),
                        TicketClosingUserId = c.Int(),
                        SalesTransactionStateCOID = c.Int(nullable: false),
                        Processed = c.DateTime(),
                        SalesTicketNumber = c.Int(nullable: false),
                        PosVersionNumber = c.String(),
                        SalesInvoiceId = c.Int(),
                    })
                .PrimaryKey(t => t.SalesTransactionId)
                .ForeignKey("dbo.Users", t => t.TicketClosingUserId)
                .Index(t => t.TicketClosingUserId);
            
            CreateTable(
                "dbo.Users",
                c => new
                    {
                        UserId = c.Int(nullable: false),
                        Name = c.String(nullable: false, maxLength: 25),
                        FirstName = c.String(nullable: false, maxLength: 25),
                        UserProfileId = c.Int(nullable: false),
                        InszNumber = c.String(maxLength: 11),
                        BisNumber = c.String(maxLength: 11),
                        RowVersion = c.Binary(maxLength: 8),
                        PasswordHash = c.String(maxLength: 32),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.UserId);
            
            CreateTable(
                "dbo.UserRoles",
                c => new
                    {
                        UserRoleId = c.Int(nullable: false),
                        Userid = c.Int(nullable: false),
                        RoleId = c.Int(nullable: false),
                        RowVersion = c.Binary(maxLength: 8),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.UserRoleId)
                .ForeignKey("dbo.Roles", t => t.RoleId, cascadeDelete: true)
                .ForeignKey("dbo.Users", t => t.Userid, cascadeDelete: true)
                .Index(t => t.Userid)
                .Index(t => t.RoleId);
            
        }
        
    }
}
