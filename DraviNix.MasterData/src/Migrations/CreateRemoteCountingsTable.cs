/*
 * Creates the RemoteCountings table keyed by an auto-numbered RemoteCountingId, and drops it again
 * on rollback.
 */
namespace DraviNix.MasterData.Migrations {
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class CreateRemoteCountingsTable : DbMigration {
        /// <summary>
        /// Only ProductId among the numeric columns may hold null; the two string columns are also
        /// optional, and the identity key gets its value from the database on insert.
        /// </summary>
        public override void Up() {
            // A later migration changes TerminalId to text, so this shape holds only until that
            // step runs.
            CreateTable(
                "dbo.RemoteCountings",
                c => new {
                    RemoteCountingId = c.Int(nullable: false, identity: true),
                    TerminalId = c.Int(nullable: false),
                    ExternalCountingId = c.String(),
                    CountingDateTime = c.DateTime(nullable: false),
                    ProductId = c.Int(),
                    ProductCode = c.String(),
                    Quantity = c.Int(nullable: false),
                    DateTimeReceived = c.DateTime(nullable: false),
                    IsArchived = c.Boolean(nullable: false),
                })
                .PrimaryKey(t => t.RemoteCountingId);
            
        }
        
        public override void Down() {
            // Dropping the table discards every stored counting row.
            DropTable("dbo.RemoteCountings");
        }
    }
}
