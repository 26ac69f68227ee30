/*
 * Adds a required reception number to Receptions and makes ETA optional; rollback reverses both.
 */
namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class reception201905241 : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Receptions", "ReceptionNumber", c => c.Int(nullable: false));
            AlterColumn("dbo.Receptions", "ETA", c => c.DateTime());
        }
        
        public override void Down()
        {
            // Fails if any reception has a null ETA, since the column cannot become NOT NULL while
            // nulls remain.
            AlterColumn("dbo.Receptions", "ETA", c => c.DateTime(nullable: false));
            DropColumn("dbo.Receptions", "ReceptionNumber");
        }
    }
}
