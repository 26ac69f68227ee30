/*
 * Makes the sent, received and accepted dates and user keys on Transfers optional, and Down makes
 * them required again. Both directions follow the same order: drop the foreign keys to Users, drop
 * the indexes on the user-key columns, alter the columns, then recreate the indexes and foreign
 * keys. Up recreates the foreign keys without cascade delete, while Down restores cascade delete
 * along with the required columns.
 */
namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class TransferUserKeysAndDates : DbMigration
    {
        public override void Up()
        {
            // The foreign keys and indexes come off first so that the user-key columns they cover
            // can be altered.
            DropForeignKey("dbo.Transfers", "AcceptedUserId", "dbo.Users");
            DropForeignKey("dbo.Transfers", "ReceivedUserId", "dbo.Users");
            DropForeignKey("dbo.Transfers", "SentUserId", "dbo.Users");
            DropIndex("dbo.Transfers", new[] { "SentUserId" });
            DropIndex("dbo.Transfers", new[] { "ReceivedUserId" });
            DropIndex("dbo.Transfers", new[] { "AcceptedUserId" });
            // Without nullable: false each column becomes nullable, so a transfer row may leave
            // any of these dates and user keys empty.
            AlterColumn("dbo.Transfers", "DateSent", c => c.DateTime());
            AlterColumn("dbo.Transfers", "SentUserId", c => c.Int());
            AlterColumn("dbo.Transfers", "DateReceived", c => c.DateTime());
            AlterColumn("dbo.Transfers", "ReceivedUserId", c => c.Int());
            AlterColumn("dbo.Transfers", "DateAccepted", c => c.DateTime());
            AlterColumn("dbo.Transfers", "AcceptedUserId", c => c.Int());
            CreateIndex("dbo.Transfers", "SentUserId");
            CreateIndex("dbo.Transfers", "ReceivedUserId");
            CreateIndex("dbo.Transfers", "AcceptedUserId");
            // These foreign keys are recreated without cascadeDelete, unlike in Down, so deleting
            // a user does not delete the transfers that reference it.
            AddForeignKey("dbo.Transfers", "AcceptedUserId", "dbo.Users", "UserId");
            AddForeignKey("dbo.Transfers", "ReceivedUserId", "dbo.Users", "UserId");
            AddForeignKey("dbo.Transfers", "SentUserId", "dbo.Users", "UserId");
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.Transfers", "SentUserId", "dbo.Users");
            DropForeignKey("dbo.Transfers", "ReceivedUserId", "dbo.Users");
            DropForeignKey("dbo.Transfers", "AcceptedUserId", "dbo.Users");
            DropIndex("dbo.Transfers", new[] { "AcceptedUserId" });
            DropIndex("dbo.Transfers", new[] { "ReceivedUserId" });
            DropIndex("dbo.Transfers", new[] { "SentUserId" });
            // Making these columns required again fails if any existing row holds a null in them.
            AlterColumn("dbo.Transfers", "AcceptedUserId", c => c.Int(nullable: false));
            AlterColumn("dbo.Transfers", "DateAccepted", c => c.DateTime(nullable: false));
            AlterColumn("dbo.Transfers", "ReceivedUserId", c => c.Int(nullable: false));
            AlterColumn("dbo.Transfers", "DateReceived", c => c.DateTime(nullable: false));
            AlterColumn("dbo.Transfers", "SentUserId", c => c.Int(nullable: false));
            AlterColumn("dbo.Transfers", "DateSent", c => c.DateTime(nullable: false));
            CreateIndex("dbo.Transfers", "AcceptedUserId");
            CreateIndex("dbo.Transfers", "ReceivedUserId");
            CreateIndex("dbo.Transfers", "SentUserId");
            // Cascade delete comes back here, so deleting a user also deletes every transfer that
            // references it through any of the three keys.
            AddForeignKey("dbo.Transfers", "SentUserId", "dbo.Users", "UserId", cascadeDelete: true);
            AddForeignKey("dbo.Transfers", "ReceivedUserId", "dbo.Users", "UserId", cascadeDelete: true);
            AddForeignKey("dbo.Transfers", "AcceptedUserId", "dbo.Users", "UserId", cascadeDelete: true);
        }
    }
}
