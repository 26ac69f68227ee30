/*
 * Switches the RemoteCountings TerminalId column from a required integer to nullable text, with a
 * reverse step for rollback.
 */
namespace DraviNix.MasterData.Migrations {
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AlterRemoteCountingTerminalId : DbMigration {
        public override void Up() {
            AlterColumn("dbo.RemoteCountings", "TerminalId", c => c.String());
        }
        
        public override void Down() {
            // Restores the required integer type.
            AlterColumn("dbo.RemoteCountings", "TerminalId", c => c.Int(nullable: false));
        }
    }
}
