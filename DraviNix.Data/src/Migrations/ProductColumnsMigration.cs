/*
 * Adds sixteen columns to dbo.Products: five nullable integer ids, two nullable publish dates and
 * nine string columns. Down removes the same columns in exactly the reverse order of Up. Entity
 * Framework's migrator runs Up and Down and finds this migration through the Id in its designer
 * partial.
 */
namespace DraviNix.Data.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class ProductColumnsMigration : DbMigration
    {
        public override void Up()
        {
            // These five ids are nullable, so existing product rows start without a reference.
            AddColumn("dbo.Products", "ProductFamilyId", c => c.Int());
            AddColumn("dbo.Products", "ProductDepartmentId", c => c.Int());
            AddColumn("dbo.Products", "SupplierId", c => c.Int());
            AddColumn("dbo.Products", "ManufacturerId", c => c.Int());
            AddColumn("dbo.Products", "BuyerId", c => c.Int());
            // DateTime() without nullable: false gives a nullable column, so no default date is
            // written into existing rows.
            AddColumn("dbo.Products", "WebPublishFrom", c => c.DateTime());
            AddColumn("dbo.Products", "WebPublishTo", c => c.DateTime());
            // String() with no maximum length maps to an unbounded text column, nvarchar(max) on
            // SQL Server, and existing rows hold null.
            AddColumn("dbo.Products", "Measure", c => c.String());
            AddColumn("dbo.Products", "Color", c => c.String());
            // These columns store plain text, and nothing here checks that it is valid JSON.
            AddColumn("dbo.Products", "CollectionsJSON", c => c.String());
            AddColumn("dbo.Products", "AttributesJSON", c => c.String());
            AddColumn("dbo.Products", "Attribute1", c => c.String());
            AddColumn("dbo.Products", "Attribute2", c => c.String());
            AddColumn("dbo.Products", "Attribute3", c => c.String());
            AddColumn("dbo.Products", "Attribute4", c => c.String());
            AddColumn("dbo.Products", "Attribute5", c => c.String());
        }
        
        public override void Down()
        {
            // Dropping a column deletes its data, so rolling back and reapplying leaves every
            // product with these fields empty.
            DropColumn("dbo.Products", "Attribute5");
            DropColumn("dbo.Products", "Attribute4");
            DropColumn("dbo.Products", "Attribute3");
            DropColumn("dbo.Products", "Attribute2");
            DropColumn("dbo.Products", "Attribute1");
            DropColumn("dbo.Products", "AttributesJSON");
            DropColumn("dbo.Products", "CollectionsJSON");
            DropColumn("dbo.Products", "Color");
            DropColumn("dbo.Products", "Measure");
            DropColumn("dbo.Products", "WebPublishTo");
            DropColumn("dbo.Products", "WebPublishFrom");
            DropColumn("dbo.Products", "BuyerId");
            DropColumn("dbo.Products", "ManufacturerId");
            DropColumn("dbo.Products", "SupplierId");
            DropColumn("dbo.Products", "ProductDepartmentId");
            DropColumn("dbo.Products", "ProductFamilyId");
        }
    }
}
