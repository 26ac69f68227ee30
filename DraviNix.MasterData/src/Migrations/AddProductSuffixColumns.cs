/*
 * Moves the product code and description suffix columns from CustomAttributes to
 * CustomAttributeValues and marks products as stock managed; Down puts the columns back on
 * CustomAttributes and leaves IsStockManaged as Up set it.
 */
using System;
using System.Data.Entity.Migrations;

namespace DraviNix.MasterData.Migrations
{
    public partial class AddProductSuffixColumns : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.CustomAttributeValues", "ProductCodeSuffix", c => c.String());
            AddColumn("dbo.CustomAttributeValues", "ProductDescriptionSuffix", c => c.String());
            DropColumn("dbo.CustomAttributes", "ProductCodeSuffix");
            DropColumn("dbo.CustomAttributes", "ProductDescriptionSuffix");
            // With no WHERE clause, this sets IsStockManaged to 1 on every row of products.
            Sql("Update products set IsStockManaged=1");
        }
        
        public override void Down()
        {
            AddColumn("dbo.CustomAttributes", "ProductDescriptionSuffix", c => c.String());
            AddColumn("dbo.CustomAttributes", "ProductCodeSuffix", c => c.String());
            DropColumn("dbo.CustomAttributeValues", "ProductDescriptionSuffix");
            DropColumn("dbo.CustomAttributeValues", "ProductCodeSuffix");
        }
    }
}
