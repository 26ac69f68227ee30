/*
 * Adds three required text columns of up to 50 characters to the Codes table on upgrade and drops
 * them on rollback.
 */
namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class Coid201905233 : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Codes", "Description2", c => c.String(nullable: false, maxLength: 50));
            AddColumn("dbo.Codes", "Description3", c => c.String(nullable: false, maxLength: 50));
            AddColumn("dbo.Codes", "Description4", c => c.String(nullable: false, maxLength: 50));
        }
        
        public override void Down()
        {
            // Columns are dropped in the reverse order of Up so the rollback mirrors the upgrade
            // step by step.
            DropColumn("dbo.Codes", "Description4");
            DropColumn("dbo.Codes", "Description3");
            DropColumn("dbo.Codes", "Description2");
        }
    }
}
