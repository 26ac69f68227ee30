/*
 * Schema migration that widens dbo.Products with 22 display columns in Up and removes the same 22
 * in Down, so the two methods must be edited together. Together with the other part of the class,
 * which supplies the migration Id and the stored target model, the Entity Framework migrator uses
 * it to move the database between this step and the previous one.
 */
using System.Data.Entity.Migrations;
namespace DraviNix.MasterData.Migrations
{
    public partial class AddProductDisplayColumns : DbMigration
    {
        /// <summary>
        /// Adds the columns one by one. The text columns pass no nullable argument, while the five
        /// price and rate columns are declared non-nullable.
        /// </summary>
        public override void Up()
        {
            // Text widths differ by group: 20 for color and measure, 30 for attributes and
            // supplier data, and 50 for the department, family and category names.
            AddColumn("dbo.Products", "DisplayColor", c => c.String(maxLength: 20));
            AddColumn("dbo.Products", "DisplayMeasure", c => c.String(maxLength: 20));
            AddColumn("dbo.Products", "DisplayAttribute1", c => c.String(maxLength: 30));
            AddColumn("dbo.Products", "DisplayAttribute2", c => c.String(maxLength: 30));
            AddColumn("dbo.Products", "DisplayAttribute3", c => c.String(maxLength: 30));
            AddColumn("dbo.Products", "DisplayAttribute4", c => c.String(maxLength: 30));
            AddColumn("dbo.Products", "DisplayAttribute5", c => c.String(maxLength: 30));
            AddColumn("dbo.Products", "DisplayCollections", c => c.String(maxLength: 30));
            AddColumn("dbo.Products", "DisplayBarcodes", c => c.String(maxLength: 30));
            AddColumn("dbo.Products", "DisplayProductDepartment", c => c.String(maxLength: 50));
            AddColumn("dbo.Products", "DisplayProductFamily", c => c.String(maxLength: 50));
            AddColumn("dbo.Products", "DisplayProductCategory", c => c.String(maxLength: 50));
            AddColumn("dbo.Products", "DisplaySupplier", c => c.String(maxLength: 30));
            AddColumn("dbo.Products", "DisplaySupplierReference", c => c.String(maxLength: 30));
            AddColumn("dbo.Products", "DisplayManufacturer", c => c.String(maxLength: 30));
            AddColumn("dbo.Products", "DisplayBuyer", c => c.String(maxLength: 30));
            // The precision of 18 with a scale of 2 leaves 16 digits before the decimal point. A
            // value such as 12.345 is kept with only two decimals.
            AddColumn("dbo.Products", "DisplayPurchasePrice", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            // This is the narrowest column, holding at most three characters.
            AddColumn("dbo.Products", "DisplayPurchaseCurrency", c => c.String(maxLength: 3));
            AddColumn("dbo.Products", "DisplayPurchaseDiscount", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AddColumn("dbo.Products", "DisplayCostPrice", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AddColumn("dbo.Products", "DisplaySalesPrice", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AddColumn("dbo.Products", "DisplayVatRate", c => c.Decimal(nullable: false, precision: 18, scale: 2));
        }
        
        /// <summary>
        /// Drops exactly the columns Up adds, in reverse order, so that rolling back leaves
        /// dbo.Products without any of the display columns.
        /// </summary>
        public override void Down()
        {
            DropColumn("dbo.Products", "DisplayVatRate");
            DropColumn("dbo.Products", "DisplaySalesPrice");
            DropColumn("dbo.Products", "DisplayCostPrice");
            DropColumn("dbo.Products", "DisplayPurchaseDiscount");
            DropColumn("dbo.Products", "DisplayPurchaseCurrency");
            DropColumn("dbo.Products", "DisplayPurchasePrice");
            DropColumn("dbo.Products", "DisplayBuyer");
            DropColumn("dbo.Products", "DisplayManufacturer");
            DropColumn("dbo.Products", "DisplaySupplierReference");
            DropColumn("dbo.Products", "DisplaySupplier");
            DropColumn("dbo.Products", "DisplayProductCategory");
            DropColumn("dbo.Products", "DisplayProductFamily");
            DropColumn("dbo.Products", "DisplayProductDepartment");
            DropColumn("dbo.Products", "DisplayBarcodes");
            DropColumn("dbo.Products", "DisplayCollections");
            DropColumn("dbo.Products", "DisplayAttribute5");
            DropColumn("dbo.Products", "DisplayAttribute4");
            DropColumn("dbo.Products", "DisplayAttribute3");
            DropColumn("dbo.Products", "DisplayAttribute2");
            DropColumn("dbo.Products", "DisplayAttribute1");
            DropColumn("dbo.Products", "DisplayMeasure");
            DropColumn("dbo.Products", "DisplayColor");
        }
    }
}
