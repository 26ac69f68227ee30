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
                        Definition = c.String(maxLength: 50),
                        ImagePath = c.String(maxLength: 20),
                        InstanceStateId = c.Binary(maxLength: 8),
                        LanguageId = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.BrandId);
            
            CreateTable(
                "dbo.CateringTables",
                c => new
                    {
                        CateringTableId = c.Int(nullable: false),
                        FloorCOID = c.Int(nullable: false),
                        ShopId = c.Int(nullable: false),
                        Address = c.String(maxLength: 50),
                        Description = c.String(maxLength: 50),
                        ServiceAmount = c.Int(),
                        PriceListNo = c.Decimal(precision: 18, scale: 2),
                        MinAmount = c.Decimal(precision: 18, scale: 2),
                        MaxAmount = c.Decimal(precision: 18, scale: 2),
                        OrdinalNo = c.Decimal(precision: 18, scale: 2),
                        InstanceStateId = c.Binary(maxLength: 8),
                        LanguageId = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.CateringTableId)
                .ForeignKey("dbo.Shops", t => t.ShopId, cascadeDelete: true)
                .Index(t => t.ShopId);
            
            CreateTable(
                "dbo.CateringTableSalesTransactionDetails",
                c => new
                    {
                        CateringTableSalesTransactionDetailId = c.Int(nullable: false, identity: true),
                        PaymentMethodId = c.Int(nullable: false),
                        ProductId = c.Int(nullable: false),
                        CateringTableId = c.Int(nullable: false),
                        SalesTransactionId = c.Int(nullable: false),
                        IsService = c.Int(nullable: false),
                        Description = c.String(maxLength: 50),
                        Quantity = c.Int(),
                        UnitPrice = c.Decimal(precision: 18, scale: 2),
                        Amount = c.Decimal(precision: 18, scale: 2),
                        UnitCost = c.Decimal(precision: 18, scale: 2),
                        TotalCost = c.Decimal(precision: 18, scale: 2),
                        TotalDiscount = c.Decimal(precision: 18, scale: 2),
                        FPNo = c.Int(),
                        Rate = c.Decimal(precision: 18, scale: 2),
                        ReceiptNo = c.String(maxLength: 30),
                        Note = c.String(maxLength: 50),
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
                        Definition = c.String(nullable: false, maxLength: 50),
                        IsDefault = c.Boolean(nullable: false),
                        IsForeign = c.Boolean(nullable: false),
                        IsFiche = c.Boolean(nullable: false),
                        ExchangeRate = c.Decimal(nullable: false, precision: 18, scale: 2),
                        ValOrderKbFaturaCOID = c.String(),
                        ValOrderBoFaturaCOID = c.String(),
                        IkramFaturaCOID = c.String(),
                        IsCashRegister = c.Boolean(nullable: false),
                        GroupName = c.String(maxLength: 20),
                        InstanceStateId = c.Binary(maxLength: 8),
                        LanguageId = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.PaymentMethodId);
            
            CreateTable(
                "dbo.Products",
                c => new
                    {
                        ProductId = c.Int(nullable: false),
                        ProductCode = c.String(nullable: false, maxLength: 20),
                        NetBarcode = c.String(),
                        ProductStateCOID = c.Int(nullable: false),
                        Definition = c.String(nullable: false, maxLength: 50),
                        SalesStateCOID = c.Int(),
                        PriceType = c.Int(),
                        ProductCategoryId = c.Int(nullable: false),
                        UnitCOID = c.Int(nullable: false),
                        DefaultPrice = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Discontinued = c.Boolean(nullable: false),
                        CategoryBarcode = c.String(),
                        VatId = c.Int(nullable: false),
                        InstanceStateId = c.Binary(maxLength: 8),
                        LanguageId = c.Int(nullable: false),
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
                        State = c.String(nullable: false, maxLength: 50),
                        ProductFamilyId = c.Int(nullable: false),
                        InstanceStateId = c.Binary(maxLength: 8),
                        LanguageId = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ProductCategoryId)
                .ForeignKey("dbo.ProductFamilies", t => t.ProductFamilyId, cascadeDelete: true)
                .Index(t => t.ProductFamilyId);
            
            CreateTable(
                "dbo.ProductFamilies",
                c => new
                    {
                        ProductFamilyId = c.Int(nullable: false),
                        State = c.String(nullable: false, maxLength: 50),
                        ProductDepartmentId = c.Int(nullable: false),
                        InstanceStateId = c.Binary(maxLength: 8),
                        LanguageId = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ProductFamilyId)
                .ForeignKey("dbo.ProductDepartments", t => t.ProductDepartmentId, cascadeDelete: true)
                .Index(t => t.ProductDepartmentId);
            
            CreateTable(
                "dbo.ProductDepartments",
                c => new
                    {
                        ProductDepartmentId = c.Int(nullable: false),
                        State = c.String(nullable: false, maxLength: 50),
                        InstanceStateId = c.Binary(maxLength: 8),
                        LanguageId = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ProductDepartmentId);
            
            CreateTable(
                "dbo.Codes",
                c => new
                    {
                        CodeId = c.Int(nullable: false),
                        ParentCode = c.String(nullable: false, maxLength: 40),
                        Code = c.String(nullable: false, maxLength: 50),
                        InstanceStateId = c.Binary(),
                    })
                .PrimaryKey(t => t.CodeId);
            
            CreateTable(
                "dbo.Vats",
                c => new
                    {
                        VatId = c.Int(nullable: false),
                        VatKod = c.String(maxLength: 10),
                        Vat = c.String(maxLength: 50),
                        Rate = c.Decimal(nullable: false, precision: 18, scale: 2),
                        RateDescription = c.String(),
                        VatIncluded = c.Int(),
                        InstanceStateId = c.Binary(maxLength: 8),
                        LanguageId = c.Int(nullable: false),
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
                        RecordDate = c.DateTime(nullable: false),
                        InstanceStateId = c.Binary(maxLength: 8),
                        LanguageId = c.Int(nullable: false),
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
                        LanguageDefinition = c.String(nullable: false, maxLength: 50),
                        InstanceStateId = c.Binary(maxLength: 8),
                    })
                .PrimaryKey(t => t.LanguageId);
            
            CreateTable(
                "dbo.LayoutProfileContainerButtons",
                c => new
                    {
                        LayoutProfileContainerButtonID = c.Int(nullable: false),
                        LayoutProfileContainerID = c.Int(nullable: false),
                        ButtonIndex = c.Int(nullable: false),
                        TopPos = c.Int(nullable: false),
                        LeftPos = c.Int(nullable: false),
                        Width = c.Int(nullable: false),
                        Height = c.Int(nullable: false),
                        FontSize = c.String(maxLength: 15),
                        FontStyle = c.String(maxLength: 15),
                        IsText = c.Int(nullable: false),
                        Picture = c.Binary(),
                        Definition = c.String(maxLength: 100),
                        FilterCODE = c.String(maxLength: 50),
                        Family = c.Int(),
                        Tag = c.String(),
                        OrdinalNo = c.Int(nullable: false),
                        InstanceStateId = c.Binary(maxLength: 8),
                        LanguageId = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.LayoutProfileContainerButtonID)
                .ForeignKey("dbo.LayoutProfileContainers", t => t.LayoutProfileContainerID, cascadeDelete: true)
                .Index(t => t.LayoutProfileContainerID);
            
            CreateTable(
                "dbo.LayoutProfileContainers",
                c => new
                    {
                        LayoutProfileContainerID = c.Int(nullable: false),
                        Definition = c.String(maxLength: 50),
                        LayoutProfileID = c.Int(nullable: false),
                        ButtonsRowCount = c.Int(nullable: false),
                        ButtonsColumnCount = c.Int(nullable: false),
                        Width = c.Int(nullable: false),
                        InstanceStateId = c.Binary(maxLength: 8),
                        IsContextMenu = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.LayoutProfileContainerID)
                .ForeignKey("dbo.LayoutProfiles", t => t.LayoutProfileID, cascadeDelete: true)
                .Index(t => t.LayoutProfileID);
            
            CreateTable(
                "dbo.LayoutProfiles",
                c => new
                    {
                        LayoutProfileID = c.Int(nullable: false),
                        Definition = c.String(maxLength: 50),
                        InstanceStateId = c.Binary(maxLength: 8),
                        ContainerCount = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.LayoutProfileID);
            
            CreateTable(
                "dbo.Moneys",
                c => new
                    {
                        MoneyId = c.Int(nullable: false),
                        Definition = c.String(maxLength: 50),
                        Value = c.Decimal(nullable: false, precision: 18, scale: 2),
                        IsChecked = c.Boolean(nullable: false),
                        OrdinalNo = c.Int(nullable: false),
                        ImagePath = c.String(maxLength: 200),
                        Picture = c.Int(nullable: false),
                        InstanceStateId = c.Binary(maxLength: 8),
                        LanguageId = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.MoneyId);
            
            CreateTable(
                "dbo.MoneyStates",
                c => new
                    {
                        MoneyStateId = c.Int(nullable: false, identity: true),
                        MoneyId = c.Int(nullable: false),
                        Count = c.Int(nullable: false),
                        Total = c.Int(nullable: false),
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
                        Code = c.String(maxLength: 150),
                        Definition = c.String(maxLength: 250),
                        Boolean = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.ParameterID);
            
            CreateTable(
                "dbo.Pictures",
                c => new
                    {
                        PictureId = c.Int(nullable: false),
                        Definition = c.String(maxLength: 50),
                        State = c.Boolean(nullable: false),
                        Content = c.Binary(),
                        InstanceStateId = c.Binary(maxLength: 8),
                        LanguageId = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.PictureId);
            
            CreateTable(
                "dbo.PriceLists",
                c => new
                    {
                        PriceListId = c.Int(nullable: false),
                        State = c.String(nullable: false),
                        CreatedDate = c.DateTime(nullable: false),
                        UpdatedDate = c.DateTime(nullable: false),
                        LogUserId = c.Int(nullable: false),
                        InstanceStateId = c.Binary(maxLength: 8),
                        LanguageId = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.PriceListId);
            
            CreateTable(
                "dbo.ProductBarcodes",
                c => new
                    {
                        ProductBarcodeId = c.Int(nullable: false),
                        ProductId = c.Int(nullable: false),
                        Barcode = c.String(maxLength: 30),
                        InstanceStateId = c.Binary(maxLength: 8),
                        IsMain = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ProductBarcodeId)
                .ForeignKey("dbo.Products", t => t.ProductId, cascadeDelete: true)
                .Index(t => t.ProductId);
            
            CreateTable(
                "dbo.Roles",
                c => new
                    {
                        RoleId = c.Int(nullable: false),
                        Definition = c.String(maxLength: 50),
                        OrdinalNo = c.Int(nullable: false),
                        InstanceStateId = c.Binary(maxLength: 8),
                    })
                .PrimaryKey(t => t.RoleId);
            
            CreateTable(
                "dbo.SalesTransactionDetails",
                c => new
                    {
                        SalesTransactionDetailId = c.Int(nullable: false, identity: true),
                        PaymentMethodId = c.Int(nullable: false),
                        ProductId = c.Int(nullable: false),
                        SalesTransactionId = c.Int(nullable: false),
                        Description = c.String(maxLength: 50),
                        ProductCategoryId = c.Int(),
                        Quantity = c.Int(),
                        UnitPrice = c.Decimal(precision: 18, scale: 2),
                        Amount = c.Decimal(precision: 18, scale: 2),
                        UnitCost = c.Decimal(precision: 18, scale: 2),
                        TotalCost = c.Decimal(precision: 18, scale: 2),
                        TotalDiscount = c.Decimal(precision: 18, scale: 2),
                        FPNo = c.Int(),
                        Rate = c.Decimal(precision: 18, scale: 2),
                        Note = c.String(maxLength: 50),
                        ReceiptNo = c.String(maxLength: 30),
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
                        TicketNumberDate = c.DateTime(nullable: false),
                        TransactionDate = c.DateTime(nullable: false),
                        State = c.Int(),
                        TicketNumber = c.Int(nullable: false),
                        TicketClosingDate = c.DateTime(),
                        TicketClosingUserId = c.Int(nullable: false),
                        Description = c.String(),
                        CustomerId = c.Int(),
                    })
                .PrimaryKey(t => t.SalesTransactionId)
                .ForeignKey("dbo.Users", t => t.TicketClosingUserId)
                .Index(t => t.TicketClosingUserId);
            
            CreateTable(
                "dbo.Users",
                c => new
                    {
                        UserId = c.Int(nullable: false),
                        UserName = c.String(nullable: false, maxLength: 25),
                        Password = c.String(nullable: false, maxLength: 25),
                        LanguageId = c.Int(nullable: false),
                        FirstName = c.String(maxLength: 11),
                        LastName = c.String(maxLength: 11),
                        InstanceStateId = c.Binary(maxLength: 8),
                        Question = c.String(maxLength: 32),
                        Status = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.UserId);
            
            CreateTable(
                "dbo.UserRoles",
                c => new
                    {
                        UserRoleId = c.Int(nullable: false),
                        Userid = c.Int(nullable: false),
                        RoleId = c.Int(nullable: false),
                        InstanceStateId = c.Binary(maxLength: 8),
                        LanguageId = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.UserRoleId)
                .ForeignKey("dbo.Roles", t => t.RoleId, cascadeDelete: true)
                .ForeignKey("dbo.Users", t => t.Userid, cascadeDelete: true)
                .Index(t => t.Userid)
                .Index(t => t.RoleId);
            
        }
        
    }
}
