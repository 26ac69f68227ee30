/*
 * Makes ValidFrom and ValidTo in dbo.PriceLists nullable, and Down makes both required again.
 */
namespace DraviNix.Data.Migrations
{
    using System;
    using System.Data.Entity.Migrations;

    public partial class PriceListCorrection : DbMigration
    {
        public override void Up()
        {
            AlterColumn("dbo.PriceLists", "ValidFrom", c => c.DateTime());
            AlterColumn("dbo.PriceLists", "ValidTo", c => c.DateTime());
        }
        
        public override void Down()
        {
            // Restoring NOT NULL fails while any row still holds a null in one of these columns.
            AlterColumn("dbo.PriceLists", "ValidTo", c => c.DateTime(nullable: false));
            AlterColumn("dbo.PriceLists", "ValidFrom", c => c.DateTime(nullable: false));
        }
    }
}
