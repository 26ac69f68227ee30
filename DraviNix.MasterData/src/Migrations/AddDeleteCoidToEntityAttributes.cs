/*
 * Adds a required integer DeleteCOID column to dbo.EntityAttributes on upgrade and drops it again
 * on downgrade.
 */
using System.Data.Entity.Migrations;
    
namespace DraviNix.MasterData.Migrations
{
    public partial class AddDeleteCoidToEntityAttributes : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.EntityAttributes", "DeleteCOID", c => c.Int(nullable: false));
        }
        
        public override void Down()
        {
            // Any values stored in DeleteCOID are lost here.
            DropColumn("dbo.EntityAttributes", "DeleteCOID");
        }
    }
}
