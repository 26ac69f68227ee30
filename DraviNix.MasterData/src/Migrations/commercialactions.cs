namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class commercialactions : DbMigration, System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata
    {
        System.String System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Id
        {
            get { return "201905030717218_commercialactions"; }
        }
        
        System.String System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        System.String System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Target
        {
            get { return ((System.Resources.ResourceManager)(this.Resources)).GetString("Target"); }
        }
        
        private readonly System.Resources.ResourceManager Resources = new System.Resources.ResourceManager(typeof(Configuration));
        
        public override void Up()
        {
            this.CreateTable(
                  "dbo.EntityAttributes",
                  c => new
                      {
                          EntityAttributeId = c.Int(nullable: false, identity: true),
                          ProductId = c.Int(),
                          CompanyId = c.Int(),
                          WarehouseId = c.Int(),
                          CustomAttributeId = c.Int(nullable: false),
                          CustomAttributeValueId = c.Int(),
                          RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                          CustomAttributeValue2 = c.String(),
                      })
                  .PrimaryKey(t => t.EntityAttributeId)
                  .ForeignKey("dbo.Companies", t => t.CompanyId)
                  .ForeignKey("dbo.CustomAttributes", t => t.CustomAttributeId, cascadeDelete: true)
                  .ForeignKey("dbo.CustomAttributeValues", t => t.CustomAttributeValueId)
                  .ForeignKey("dbo.Products", t => t.ProductId)
                  .ForeignKey("dbo.Warehouses", t => t.WarehouseId)
                  .Index(t => t.ProductId)
                  .Index(t => t.CompanyId)
                  .Index(t => t.WarehouseId)
                  .Index(t => t.CustomAttributeId)
                  .Index(t => t.CustomAttributeValueId);
            
            this.CreateTable(
                  "dbo.CommercialActionProducts",
                  c => new
                      {
                          CommercialActionProductId = c.Int(nullable: false, identity: true),
                          ProductId = c.Int(nullable: false),
                          RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                          CommercialActionId = c.Int(nullable: false),
                          PriceExVat = c.Decimal(precision: 18, scale: 2),
                          PriceIncVat = c.Decimal(precision: 18, scale: 2),
                          DeleteCOID = c.Int(nullable: false),
                      })
                  .PrimaryKey(t => t.CommercialActionProductId)
                  .ForeignKey("dbo.Products", t => t.ProductId, cascadeDelete: true)
                  .Index(t => t.ProductId);
            
            this.CreateTable(
                  "dbo.CommercialActions",
                  c => new
                      {
                          CommercialActionId = c.Int(nullable: false, identity: true),
                          CommercialActionStateCOID = c.Int(nullable: false),
                          CommercialActionTypeCOID = c.Int(nullable: false),
                          RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                          TriggerModeCOID = c.Int(nullable: false),
                          Description = c.String(nullable: false, maxLength: 50),
                          DescriptionCustomer = c.String(maxLength: 50),
                          ValidFrom = c.DateTime(nullable: false),
                          ValidTo = c.DateTime(nullable: false),
                          StopProcessing = c.Boolean(nullable: false),
                          Priority = c.Int(nullable: false),
                          DiscountRate1 = c.Decimal(nullable: false, precision: 18, scale: 2),
                          DiscountAmount1 = c.Decimal(nullable: false, precision: 18, scale: 2),
                          Qty1 = c.Decimal(nullable: false, precision: 18, scale: 2),
                          Price1 = c.Decimal(nullable: false, precision: 18, scale: 2),
                          Qty2 = c.Decimal(nullable: false, precision: 18, scale: 2),
                          Price2 = c.Decimal(nullable: false, precision: 18, scale: 2),
                          TriggerBarcode = c.String(),
                          ApplyOnNetPrices = c.Boolean(nullable: false),
                          CustomerFilter = c.String(),
                          ProductFilter = c.String(),
                          WarehouseFilter = c.String(),
                          DeleteCOID = c.Int(nullable: false),
                      })
                  .PrimaryKey(t => t.CommercialActionId)
                  .ForeignKey("dbo.Codes", t => t.CommercialActionStateCOID)
                  .ForeignKey("dbo.Codes", t => t.CommercialActionTypeCOID)
                  .ForeignKey("dbo.Codes", t => t.TriggerModeCOID)
                  .Index(t => t.CommercialActionStateCOID)
                  .Index(t => t.CommercialActionTypeCOID)
                  .Index(t => t.TriggerModeCOID);
            
            this.AddColumn("dbo.Companies", "EmailInvoicing", c => c.String(maxLength: 50));
        }
        
        public override void Down()
        {
            this.DropForeignKey("dbo.CommercialActions", "TriggerModeCOID", "dbo.Codes");
            this.DropForeignKey("dbo.CommercialActions", "CommercialActionTypeCOID", "dbo.Codes");
            this.DropForeignKey("dbo.CommercialActions", "CommercialActionStateCOID", "dbo.Codes");
            this.DropForeignKey("dbo.CommercialActionProducts", "ProductId", "dbo.Products");
            this.DropForeignKey("dbo.EntityAttributes", "WarehouseId", "dbo.Warehouses");
            this.DropForeignKey("dbo.EntityAttributes", "ProductId", "dbo.Products");
            this.DropForeignKey("dbo.EntityAttributes", "CustomAttributeValueId", "dbo.CustomAttributeValues");
            this.DropForeignKey("dbo.EntityAttributes", "CustomAttributeId", "dbo.CustomAttributes");
            this.DropForeignKey("dbo.EntityAttributes", "CompanyId", "dbo.Companies");
            this.DropIndex("dbo.CommercialActions", new[] { "TriggerModeCOID" });
            this.DropIndex("dbo.CommercialActions", new[] { "CommercialActionTypeCOID" });
            this.DropIndex("dbo.CommercialActions", new[] { "CommercialActionStateCOID" });
            this.DropIndex("dbo.CommercialActionProducts", new[] { "ProductId" });
            this.DropIndex("dbo.EntityAttributes", new[] { "CustomAttributeValueId" });
            this.DropIndex("dbo.EntityAttributes", new[] { "CustomAttributeId" });
            this.DropIndex("dbo.EntityAttributes", new[] { "WarehouseId" });
            this.DropIndex("dbo.EntityAttributes", new[] { "CompanyId" });
            this.DropIndex("dbo.EntityAttributes", new[] { "ProductId" });
            this.DropColumn("dbo.Companies", "EmailInvoicing");
            this.DropTable("dbo.CommercialActions");
            this.DropTable("dbo.CommercialActionProducts");
            this.DropTable("dbo.EntityAttributes");
        }
    }
}
