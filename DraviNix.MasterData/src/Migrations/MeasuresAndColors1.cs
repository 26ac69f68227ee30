/*
 * Adds a text column for menu actions to application menus and three nullable integer columns to
 * products, with no indexes or foreign keys. Down drops them in reverse order, and their data is
 * lost.
 */
namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class MeasuresAndColors1 : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.ApplicationMenus", "MenuAction", c => c.String());
            // Because the column is nullable, existing product rows get NULL and no default value
            // is needed.
            AddColumn("dbo.Products", "MeasAndColParentProductId", c => c.Int());
            AddColumn("dbo.Products", "MeasAndColCustomerAttributeIdHorizontal", c => c.Int());
            AddColumn("dbo.Products", "MeasAndColCustomerAttributeIdVertical", c => c.Int());
        }
        
        public override void Down()
        {
            DropColumn("dbo.Products", "MeasAndColCustomerAttributeIdVertical");
            DropColumn("dbo.Products", "MeasAndColCustomerAttributeIdHorizontal");
            DropColumn("dbo.Products", "MeasAndColParentProductId");
            DropColumn("dbo.ApplicationMenus", "MenuAction");
        }
    }
}
