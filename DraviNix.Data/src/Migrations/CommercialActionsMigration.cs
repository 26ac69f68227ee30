namespace DraviNix.Data.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class CommercialActionsMigration : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Configuration));
        
        string IMigrationMetadata.Id
        {
            get { return "201909181225421_20190918-1"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        public override void Up()
        {
            CreateTable(
                "dbo.CommercialActionProducts",
                c => new
                    {
                        CommercialActionProductId = c.Int(nullable: false),
                        CommercialActionId = c.Int(nullable: false),
                        ProductId = c.Int(nullable: false),
                        PriceExVat = c.Decimal(precision: 18, scale: 2),
                        PriceIncVat = c.Decimal(precision: 18, scale: 2),
                        RowVersion = c.Binary(maxLength: 8),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.CommercialActionProductId)
                .ForeignKey("dbo.Products", t => t.ProductId, cascadeDelete: true)
                .ForeignKey("dbo.CommercialActions", t => t.CommercialActionId, cascadeDelete: true)
                .Index(t => t.CommercialActionId)
                .Index(t => t.ProductId);
            
            CreateTable(
                "dbo.CommercialActions",
                c => new
                    {
                        CommercialActionId = c.Int(nullable: false),
                        CommercialActionStateCOID = c.Int(nullable: false),
                        Description = c.String(nullable: false, maxLength: 50),
                        DescriptionCustomer = c.String(maxLength: 50),
                        ValidFrom = c.DateTime(nullable: false),
                        ValidTo = c.DateTime(nullable: false),
                        CommercialActionTypeCOID = c.Int(nullable: false),
                        StopProcessing = c.Boolean(nullable: false),
                        Priority = c.Int(nullable: false),
                        DiscountRate1 = c.Decimal(precision: 18, scale: 2),
                        DiscountRate2 = c.Decimal(precision: 18, scale: 2),
                        DiscountAmount1 = c.Decimal(precision: 18, scale: 2),
                        DiscountAmount2 = c.Decimal(precision: 18, scale: 2),
                        Qty1 = c.Decimal(precision: 18, scale: 2),
                        Price1 = c.Decimal(precision: 18, scale: 2),
                        Qty2 = c.Decimal(precision: 18, scale: 2),
                        Price2 = c.Decimal(precision: 18, scale: 2),
                        TriggerModeCOID = c.Int(nullable: false),
                        TriggerBarcode = c.String(),
                        ApplyOnNetPrices = c.Boolean(nullable: false),
                        CustomerFilter = c.String(),
                        ProductFilter = c.String(),
                        WarehouseFilter = c.String(),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.CommercialActionId)
                .ForeignKey("dbo.Codes", t => t.CommercialActionStateCOID, cascadeDelete: false)
                .ForeignKey("dbo.Codes", t => t.CommercialActionTypeCOID, cascadeDelete: false)
                .ForeignKey("dbo.Codes", t => t.TriggerModeCOID, cascadeDelete: false)
                .Index(t => t.CommercialActionStateCOID)
                .Index(t => t.CommercialActionTypeCOID)
                .Index(t => t.TriggerModeCOID);
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.CommercialActions", "TriggerModeCOID", "dbo.Codes");
            DropForeignKey("dbo.CommercialActions", "CommercialActionTypeCOID", "dbo.Codes");
            DropForeignKey("dbo.CommercialActions", "CommercialActionStateCOID", "dbo.Codes");
            DropForeignKey("dbo.CommercialActionProducts", "CommercialActionId", "dbo.CommercialActions");
            DropForeignKey("dbo.CommercialActionProducts", "ProductId", "dbo.Products");
            DropIndex("dbo.CommercialActions", new[] { "TriggerModeCOID" });
            DropIndex("dbo.CommercialActions", new[] { "CommercialActionTypeCOID" });
            DropIndex("dbo.CommercialActions", new[] { "CommercialActionStateCOID" });
            DropIndex("dbo.CommercialActionProducts", new[] { "ProductId" });
            DropIndex("dbo.CommercialActionProducts", new[] { "CommercialActionId" });
            DropTable("dbo.CommercialActions");
            DropTable("dbo.CommercialActionProducts");
        }
    }
}
