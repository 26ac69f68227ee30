namespace DraviNix.Data.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class TableWarehouseAdded : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Configuration));
        
        string IMigrationMetadata.Id
        {
            get { return "202001281019091_TableWarehouseAdded"; }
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
                "dbo.Warehouses",
                c => new
                    {
                        WarehouseId = c.Int(nullable: false),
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
                        RowVersion = c.Binary(maxLength: 8),
                        WarehouseIdExternal = c.String(maxLength: 20),
                        DeleteCOID = c.Int(nullable: false),
                        Language_LanguageId = c.Int(),
                    })
                .PrimaryKey(t => t.WarehouseId)
                .ForeignKey("dbo.Languages", t => t.Language_LanguageId)
                .ForeignKey("dbo.Languages", t => t.Language2Id)
                .Index(t => t.WarehouseCode, unique: true)
                .Index(t => t.Language2Id)
                .Index(t => t.Language_LanguageId);
            
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.Warehouses", "Language2Id", "dbo.Languages");
            DropForeignKey("dbo.Warehouses", "Language_LanguageId", "dbo.Languages");
            DropIndex("dbo.Warehouses", new[] { "Language_LanguageId" });
            DropIndex("dbo.Warehouses", new[] { "Language2Id" });
            DropIndex("dbo.Warehouses", new[] { "WarehouseCode" });
            DropTable("dbo.Warehouses");
        }
    }
}
