namespace DraviNix.MasterData.Migrations {
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class CreateRemoteCountingsTable : DbMigration {
        public override void Up() {
            // TerminalId is the only nullable column here; a later migration changes it to text,
            // so this shape holds only until that step runs.
            CreateTable(
                "dbo.RemoteCountings",
                c => new {
                    RemoteCountingId = c.Int(nullable: false, identity: true),
                    RemoteCountingCode = c.String(),
                    Date = c.DateTime(nullable: false),
                    TerminalId = c.Int(),
                    WareHouseCode = c.String(),
                    UserInId = c.Int(nullable: false),
                    UserOutId = c.Int(nullable: false),
                    ModificationDate = c.DateTime(nullable: false),
                    RemoteCountingStatus = c.Boolean(nullable: false),
                })
                .PrimaryKey(t => t.RemoteCountingId);
            
        }
        
        /// <summary>
        /// Dropping the table removes every stored count with it; nothing is kept for a later Up.
        /// </summary>
        public override void Down() {
            DropTable("dbo.RemoteCountings");
        }
    }
}
