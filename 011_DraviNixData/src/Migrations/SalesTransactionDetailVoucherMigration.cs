namespace DraviNix.Data.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class SalesTransactionDetailVoucherMigration : DbMigration
    {
        public override void Up()
        {
            // Existing detail rows receive VoucherId 0, since the column is non-nullable.
            AddColumn("dbo.SalesTransactionDetails", "VoucherId", c => c.Int(nullable: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.SalesTransactionDetails", "VoucherId");
        }
    }
}
