/*
 * Adds two optional text columns, each capped at ten characters, to the CostTypes table on
 * upgrade, and removes them on downgrade.
 */
#pragma warning disable CS1591

namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class CostTypeVatAccountNumbers : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.CostTypes", "AccountNoVatPurchase", c => c.String(maxLength: 10));
            AddColumn("dbo.CostTypes", "AccountNoVatSales", c => c.String(maxLength: 10));
        }
        
        public override void Down()
        {
            // Drops run in the reverse order of Up, though the two columns do not depend on each
            // other.
            DropColumn("dbo.CostTypes", "AccountNoVatSales");
            DropColumn("dbo.CostTypes", "AccountNoVatPurchase");
        }
    }
}
