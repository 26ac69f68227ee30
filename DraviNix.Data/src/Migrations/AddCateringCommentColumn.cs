/*
 * Adds a nullable string Comment column to dbo.CateringTableSalesTransactionDetails on upgrade and
 * removes it on downgrade.
 */
namespace DraviNix.Data.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddCateringCommentColumn : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.CateringTableSalesTransactionDetails", "Comment", c => c.String());
        }
        
        public override void Down()
        {
            // Dropping the column discards any comments already stored in it.
            DropColumn("dbo.CateringTableSalesTransactionDetails", "Comment");
        }
    }
}
