/*
 * Adds GlobalDiscountRate and GlobalDiscountAmount to dbo.CateringTables as required decimal
 * columns with precision 18 and scale 2, and Down removes them again.
 */
namespace DraviNix.Data.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class CateringTable_GlobalDiscounts : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.CateringTables", "GlobalDiscountRate", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AddColumn("dbo.CateringTables", "GlobalDiscountAmount", c => c.Decimal(nullable: false, precision: 18, scale: 2));
        }
        
        public override void Down()
        {
            // Columns are dropped in the reverse of the order Up added them, so Down undoes Up
            // step by step.
            DropColumn("dbo.CateringTables", "GlobalDiscountAmount");
            DropColumn("dbo.CateringTables", "GlobalDiscountRate");
        }
    }
}
