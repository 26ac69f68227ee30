/*
 * Makes AcceptedDate and AcceptUserId in dbo.MiscStocks optional. The index and the foreign key to
 * Users are rebuilt around the column change. Down makes both columns required again.
 */
using System;
using System.Data.Entity.Migrations;
    
namespace DraviNix.MasterData.Migrations
{
    public partial class miscstock_nullable_fields : DbMigration
    {
        public override void Up()
        {
            // The foreign key and the index that depend on AcceptUserId must be removed before its
            // type can be altered. They are recreated afterwards.
            DropForeignKey("dbo.MiscStocks", "AcceptUserId", "dbo.Users");
            DropIndex("dbo.MiscStocks", new[] { "AcceptUserId" });
            AlterColumn("dbo.MiscStocks", "AcceptedDate", c => c.DateTime());
            AlterColumn("dbo.MiscStocks", "AcceptUserId", c => c.Int());
            CreateIndex("dbo.MiscStocks", "AcceptUserId");
            // This foreign key has no cascade delete, unlike the one Down restores.
            AddForeignKey("dbo.MiscStocks", "AcceptUserId", "dbo.Users", "UserId");
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.MiscStocks", "AcceptUserId", "dbo.Users");
            DropIndex("dbo.MiscStocks", new[] { "AcceptUserId" });
            // Making the columns required again fails if any row still holds null in them.
            AlterColumn("dbo.MiscStocks", "AcceptUserId", c => c.Int(nullable: false));
            AlterColumn("dbo.MiscStocks", "AcceptedDate", c => c.DateTime(nullable: false));
            CreateIndex("dbo.MiscStocks", "AcceptUserId");
            AddForeignKey("dbo.MiscStocks", "AcceptUserId", "dbo.Users", "UserId", cascadeDelete: true);
        }
    }
}
