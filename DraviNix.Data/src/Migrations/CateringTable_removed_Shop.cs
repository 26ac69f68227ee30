/*
 * Removes the Shops and Pos tables and the ShopId link from dbo.CateringTables, and Down rebuilds
 * all three. Up drops the foreign keys and their indexes before the ShopId column and the two
 * tables, because SQL Server will not drop a column or table that a constraint or index still
 * depends on.
 */
namespace DraviNix.Data.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class CateringTable_removed_Shop : DbMigration
    {
        public override void Up()
        {
            DropForeignKey("dbo.CateringTables", "ShopId", "dbo.Shops");
            // Pos also references dbo.Shops, so this key must go as well before Shops can be
            // dropped.
            DropForeignKey("dbo.Pos", "ShopId", "dbo.Shops");
            DropIndex("dbo.CateringTables", new[] { "ShopId" });
            DropIndex("dbo.Pos", new[] { "ShopId" });
            DropColumn("dbo.CateringTables", "ShopId");
            // Pos no longer has a key to Shops, so these two tables can be dropped in either
            // order.
            DropTable("dbo.Shops");
            DropTable("dbo.Pos");
        }
        
        public override void Down()
        {
            // Both tables are recreated without foreign keys, which are added at the end once the
            // tables and the CateringTables column exist.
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
                .PrimaryKey(t => t.PosId);
            
            CreateTable(
                "dbo.Shops",
                c => new
                    {
                        ShopId = c.Int(nullable: false),
                        BusinessName = c.String(nullable: false, maxLength: 20),
                        Address1 = c.String(maxLength: 50),
                        Address2 = c.String(maxLength: 50),
                        EntrySnapShot = c.Binary(maxLength: 8, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        IsActive = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.ShopId);
            
            // ShopId returns as a required int, so the key added below needs every CateringTables
            // value to match a row in Shops.
            AddColumn("dbo.CateringTables", "ShopId", c => c.Int(nullable: false));
            CreateIndex("dbo.Pos", "ShopId");
            CreateIndex("dbo.CateringTables", "ShopId");
            // With cascadeDelete, deleting a Shops row also deletes its Pos and CateringTables
            // rows.
            AddForeignKey("dbo.Pos", "ShopId", "dbo.Shops", "ShopId", cascadeDelete: true);
            AddForeignKey("dbo.CateringTables", "ShopId", "dbo.Shops", "ShopId", cascadeDelete: true);
        }
    }
}
