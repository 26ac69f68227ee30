namespace DraviNix.MasterData.Migrations
{
    using DraviNix.GenericData;
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class VatRegimeMigration : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Configuration));

        string IMigrationMetadata.Id
        {
            get { return "202008111428203_20200811-1"; }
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
            try
            {
                Sql($"IF NOT EXISTS (SELECT 1 FROM Codes WHERE CodeId = {(int)SystemAttributes.SourceEpcisDataSender}) Insert into Codes (CodeId, CoidGroup, Description) values ({(int)SystemAttributes.SourceEpcisDataSender}, 'SystemAttributes', '{SystemAttributes.SourceEpcisDataSender}')");
            }
            catch { }


            CreateTable(
                "dbo.VatRegimes",
                c => new
                    {
                        VatRegimeId = c.Int(nullable: false, identity: true),
                        DefaultMappedVatId = c.Int(),
                        Description = c.String(maxLength: 100),
                        LegalNoteOnInvoice = c.String(),
                    })
                .PrimaryKey(t => t.VatRegimeId)
                .ForeignKey("dbo.Vats", t => t.DefaultMappedVatId)
                .Index(t => t.DefaultMappedVatId);
            
            CreateTable(
                "dbo.VatMappings",
                c => new
                    {
                        VatMappingId = c.Int(nullable: false, identity: true),
                        VatRegimeId = c.Int(nullable: false),
                        VatId = c.Int(nullable: false),
                        MappedVatId = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.VatMappingId)
                .ForeignKey("dbo.Vats", t => t.MappedVatId, cascadeDelete: true)
                .ForeignKey("dbo.VatRegimes", t => t.VatRegimeId, cascadeDelete: true)
                .ForeignKey("dbo.Vats", t => t.VatId)
                .Index(t => t.VatRegimeId)
                .Index(t => t.VatId)
                .Index(t => t.MappedVatId);
            
            AddColumn("dbo.Companies", "VatRegimeId", c => c.Int());
            AddColumn("dbo.EntityAttributes", "VatId", x => x.Int());
            AddColumn("dbo.CustomAttributes", "SystemAttributeCOID", c => c.Int(nullable: false, defaultValue: (int)SystemAttributes.SourceEpcisDataSender));
            AddColumn("dbo.Warehouses", "VatNumber", c => c.String(maxLength: 20));
            AddColumn("dbo.Warehouses", "LogoId", c => c.Int());
            AddColumn("dbo.SalesInvoices", "IsPayed", c => c.Boolean(nullable: false));
            AddColumn("dbo.SalesInvoices", "PaymentInfo", c => c.String(maxLength: 250));
            AddColumn("dbo.ProductLabelRequests", "WarehouseId", c => c.Int());
            AlterColumn("dbo.ProductLanguages", "DescriptionShort", c => c.String(nullable: false, maxLength: 100));
            AlterColumn("dbo.ProductLanguages", "DescriptionLong", c => c.String(maxLength: 500));
            CreateIndex("dbo.Companies", "VatRegimeId");
            CreateIndex("dbo.EntityAttributes", "VatId");
            CreateIndex("dbo.CustomAttributes", "SystemAttributeCOID");
            CreateIndex("dbo.Warehouses", "LogoId");
            CreateIndex("dbo.ProductLabelRequests", "WarehouseId");


            AddForeignKey("dbo.CustomAttributes", "SystemAttributeCOID", "dbo.Codes", "CodeId");
            AddForeignKey("dbo.Warehouses", "LogoId", "dbo.Pictures", "PictureId");
            AddForeignKey("dbo.EntityAttributes", "VatId", "dbo.Vats", "VatId");
            AddForeignKey("dbo.Companies", "VatRegimeId", "dbo.VatRegimes", "VatRegimeId");
            AddForeignKey("dbo.ProductLabelRequests", "WarehouseId", "dbo.Warehouses", "WarehouseId");
         

        }
        
        public override void Down()
        {
            DropForeignKey("dbo.ProductLabelRequests", "WarehouseId", "dbo.Warehouses");
            DropForeignKey("dbo.Companies", "VatRegimeId", "dbo.VatRegimes");
            DropForeignKey("dbo.VatMappings", "VatId", "dbo.Vats");
            DropForeignKey("dbo.VatMappings", "VatRegimeId", "dbo.VatRegimes");
            DropForeignKey("dbo.VatMappings", "MappedVatId", "dbo.Vats");
            DropForeignKey("dbo.VatRegimes", "DefaultMappedVatId", "dbo.Vats");
            DropForeignKey("dbo.EntityAttributes", "VatId", "dbo.Vats");
            DropForeignKey("dbo.Warehouses", "LogoId", "dbo.Pictures");
            DropForeignKey("dbo.CustomAttributes", "SystemAttributeCOID", "dbo.Codes");
            DropIndex("dbo.ProductLabelRequests", new[] { "WarehouseId" });
            DropIndex("dbo.VatMappings", new[] { "MappedVatId" });
            DropIndex("dbo.VatMappings", new[] { "VatId" });
            DropIndex("dbo.VatMappings", new[] { "VatRegimeId" });
            DropIndex("dbo.VatRegimes", new[] { "DefaultMappedVatId" });
            DropIndex("dbo.Warehouses", new[] { "LogoId" });
            DropIndex("dbo.CustomAttributes", new[] { "SystemAttributeCOID" });
            DropIndex("dbo.EntityAttributes", new[] { "VatId" });
            DropIndex("dbo.Companies", new[] { "VatRegimeId" });
            AlterColumn("dbo.ProductLanguages", "DescriptionLong", c => c.String(maxLength: 100));
            AlterColumn("dbo.ProductLanguages", "DescriptionShort", c => c.String(nullable: false, maxLength: 30));
            DropColumn("dbo.ProductLabelRequests", "WarehouseId");
            DropColumn("dbo.SalesInvoices", "PaymentInfo");
            DropColumn("dbo.SalesInvoices", "IsPayed");
            DropColumn("dbo.Warehouses", "LogoId");
            DropColumn("dbo.Warehouses", "VatNumber");
            DropColumn("dbo.CustomAttributes", "SystemAttributeCOID");
            DropColumn("dbo.EntityAttributes", "VatId");
            DropColumn("dbo.Companies", "VatRegimeId");
            DropTable("dbo.VatMappings");
            DropTable("dbo.VatRegimes");
        }
    }
}
