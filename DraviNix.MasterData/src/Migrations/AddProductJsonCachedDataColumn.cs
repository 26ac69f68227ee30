/*
 * Adds a nullable string column with no length given to products; Down drops it, losing whatever
 * was stored there.
 */
namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddProductJsonCachedDataColumn : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Products", "JSONCachedData", c => c.String());
        }
        
        public override void Down()
        {
            DropColumn("dbo.Products", "JSONCachedData");
        }
    }
}
