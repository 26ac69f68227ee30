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
        
        private readonly System.Resources.ResourceManager Resources = new System.Resources.ResourceManager(typeof(commercialactions));
        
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
                          Value = c.String(),
                          RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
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
                          Quantity = c.Int(nullable: false),
                          Value = c.Decimal(precision: 18, scale: 2),
                          Bonus = c.Decimal(precision: 18, scale: 2),
                          RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                          CommercialActionId = c.Int(nullable: false),
                      })
                  .PrimaryKey(t => t.CommercialActionProductId)
                  .ForeignKey("dbo.Products", t => t.ProductId, cascadeDelete: true)
                  .Index(t => t.ProductId);
            
            this.CreateTable(
                  "dbo.CommercialActions",
                  c => new
                      {
                          CommercialActionId = c.Int(nullable: false, identity: true),
                          Number = c.Int(nullable: false),
                          Code = c.String(nullable: false, maxLength: 50),
                          Name = c.String(maxLength: 50),
                          StartDate = c.DateTime(nullable: false),
                          EndDate = c.DateTime(nullable: false),
                          CommercialActionStateCOID = c.Int(nullable: false),
                          IsRecurring = c.Boolean(nullable: false),
                          CommercialActionTypeCOID = c.Int(nullable: false),
                          ProductQuantityBuy = c.Decimal(nullable: false, precision: 18, scale: 2),
                          ProductQuantityBuy2 = c.Decimal(nullable: false, precision: 18, scale: 2),
                          ProductQuantityLess = c.Decimal(nullable: false, precision: 18, scale: 2),
                          RechargeBalanceAccount = c.Decimal(nullable: false, precision: 18, scale: 2),
                          DiscountAmount = c.Decimal(nullable: false, precision: 18, scale: 2),
                          DiscountPercent = c.Decimal(nullable: false, precision: 18, scale: 2),
                          IntervalReference = c.Int(nullable: false),
                          WeekDays = c.String(),
                          SuchThat = c.Boolean(nullable: false),
                          Hours = c.String(),
                          Message = c.String(),
                          Notes = c.String(),
                          RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                          TriggerModeCOID = c.Int(nullable: false),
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
