namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class _20190607_eresstuffV21 : DbMigration, IMigrationMetadata
    {
        public override void Up()
        {
            DropForeignKey("dbo.LanmetoContractInvoices", "LanmetoContractId", "dbo.LanmetoContracts");
            DropForeignKey("dbo.LanmetoContracts", "ProductSerialNumberId", "dbo.ProductSerialNumbers");
            DropIndex("dbo.LanmetoContractInvoices", new[] { "LanmetoContractId" });
            DropIndex("dbo.LanmetoContracts", new[] { "ProductSerialNumberId" });
            CreateTable(
                "dbo.LanmetoContractProducts",
                c => new
                    {
                        LanmetoContractProductId = c.Int(nullable: false, identity: true),
                        LanmetoContractId = c.Int(nullable: false),
                        ProductSerialNumberId = c.Int(nullable: false),
                        ValidFrom = c.DateTime(),
                        ValidTo = c.DateTime(),
                        FeeMachine = c.Decimal(precision: 18, scale: 2),
                        FeeBWContractPer100 = c.Decimal(precision: 18, scale: 2),
                        FeeBWExtraPer100 = c.Decimal(precision: 18, scale: 2),
                        CopyCountBW = c.Int(),
                        FeeColorContractPer100 = c.Decimal(precision: 18, scale: 2),
                        FeeColorExtraPer100 = c.Decimal(precision: 18, scale: 2),
                        CopyCountColor = c.Int(),
                    })
                .PrimaryKey(t => t.LanmetoContractProductId)
                .ForeignKey("dbo.LanmetoContracts", t => t.LanmetoContractId, cascadeDelete: true)
                .ForeignKey("dbo.ProductSerialNumbers", t => t.ProductSerialNumberId, cascadeDelete: true)
                .Index(t => t.LanmetoContractId)
                .Index(t => t.ProductSerialNumberId);
            
            AddColumn("dbo.LanmetoContractInvoices", "LanmetoContractProductId", c => c.Int(nullable: false));
            AddColumn("dbo.LanmetoContracts", "FeeBWContractPer100", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AddColumn("dbo.LanmetoContracts", "FeeBWExtraPer100", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AddColumn("dbo.LanmetoContracts", "FeeColorContractPer100", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AddColumn("dbo.LanmetoContracts", "FeeColorExtraPer100", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            CreateIndex("dbo.LanmetoContractInvoices", "LanmetoContractProductId");
            AddForeignKey("dbo.LanmetoContractInvoices", "LanmetoContractProductId", "dbo.LanmetoContractProducts", "LanmetoContractProductId", cascadeDelete: true);
            DropColumn("dbo.LanmetoContractInvoices", "LanmetoContractId");
            DropColumn("dbo.LanmetoContracts", "ProductSerialNumberId");
            DropColumn("dbo.LanmetoContracts", "FeeBWContract");
            DropColumn("dbo.LanmetoContracts", "FeeBWExtra");
            DropColumn("dbo.LanmetoContracts", "FeeColorContract");
            DropColumn("dbo.LanmetoContracts", "FeeColorExtra");
        }
        
        public override void Down()
        {
            AddColumn("dbo.LanmetoContracts", "FeeColorExtra", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AddColumn("dbo.LanmetoContracts", "FeeColorContract", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AddColumn("dbo.LanmetoContracts", "FeeBWExtra", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AddColumn("dbo.LanmetoContracts", "FeeBWContract", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AddColumn("dbo.LanmetoContracts", "ProductSerialNumberId", c => c.Int(nullable: false));
            AddColumn("dbo.LanmetoContractInvoices", "LanmetoContractId", c => c.Int(nullable: false));
            DropForeignKey("dbo.LanmetoContractProducts", "ProductSerialNumberId", "dbo.ProductSerialNumbers");
            DropForeignKey("dbo.LanmetoContractInvoices", "LanmetoContractProductId", "dbo.LanmetoContractProducts");
            DropForeignKey("dbo.LanmetoContractProducts", "LanmetoContractId", "dbo.LanmetoContracts");
            DropIndex("dbo.LanmetoContractProducts", new[] { "ProductSerialNumberId" });
            DropIndex("dbo.LanmetoContractProducts", new[] { "LanmetoContractId" });
            DropIndex("dbo.LanmetoContractInvoices", new[] { "LanmetoContractProductId" });
            DropColumn("dbo.LanmetoContracts", "FeeColorExtraPer100");
            DropColumn("dbo.LanmetoContracts", "FeeColorContractPer100");
            DropColumn("dbo.LanmetoContracts", "FeeBWExtraPer100");
            DropColumn("dbo.LanmetoContracts", "FeeBWContractPer100");
            DropColumn("dbo.LanmetoContractInvoices", "LanmetoContractProductId");
            DropTable("dbo.LanmetoContractProducts");
            CreateIndex("dbo.LanmetoContracts", "ProductSerialNumberId");
            CreateIndex("dbo.LanmetoContractInvoices", "LanmetoContractId");
            AddForeignKey("dbo.LanmetoContracts", "ProductSerialNumberId", "dbo.ProductSerialNumbers", "ProductSerialNumberId", cascadeDelete: true);
            AddForeignKey("dbo.LanmetoContractInvoices", "LanmetoContractId", "dbo.LanmetoContracts", "LanmetoContractId", cascadeDelete: true);
        }
        
        string IMigrationMetadata.Id
        {
            get { return "201906071406333_20190607_eresstuffV2-1"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }

        private readonly System.Resources.ResourceManager Resources = new System.Resources.ResourceManager(typeof(Configuration));
    }
}
