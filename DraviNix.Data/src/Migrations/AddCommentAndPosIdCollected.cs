/*
 * Adds a nullable string Comment column to sales transaction details and a nullable integer
 * PosIdCollected column to vouchers; Down removes both.
 */
namespace DraviNix.Data.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddCommentAndPosIdCollected : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.SalesTransactionDetails", "Comment", c => c.String());
            AddColumn("dbo.Vouchers", "PosIdCollected", c => c.Int());
        }
        
        public override void Down()
        {
            // The drops run in reverse order of the adds.
            DropColumn("dbo.Vouchers", "PosIdCollected");
            DropColumn("dbo.SalesTransactionDetails", "Comment");
        }
    }
}
