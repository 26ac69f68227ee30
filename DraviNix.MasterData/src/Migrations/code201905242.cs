/*
 * Drops the three description columns from the Codes table that Coid201905233 adds, and re-adds
 * them as required 50-character strings on rollback.
 */
namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class code201905242 : DbMigration
    {
        public override void Up()
        {
            // Any data in these columns is lost; Down recreates the columns but not their values.
            DropColumn("dbo.Codes", "Description2");
            DropColumn("dbo.Codes", "Description3");
            DropColumn("dbo.Codes", "Description4");
        }
        
        public override void Down()
        {
            AddColumn("dbo.Codes", "Description4", c => c.String(nullable: false, maxLength: 50));
            AddColumn("dbo.Codes", "Description3", c => c.String(nullable: false, maxLength: 50));
            AddColumn("dbo.Codes", "Description2", c => c.String(nullable: false, maxLength: 50));
        }
    }
}
