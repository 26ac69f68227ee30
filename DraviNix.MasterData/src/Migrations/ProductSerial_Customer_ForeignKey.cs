/*
 * Replaces the unkeyed CustomerId column with the company-linked Customer_CompanyId by taking over
 * its name and index name. Down re-adds an empty, nullable CustomerId.
 */
using System.Data.Entity.Migrations;
    
namespace DraviNix.MasterData.Migrations
{
    public partial class ProductSerial_Customer_ForeignKey : DbMigration
    {
        public override void Up()
        {
            // The old column must be dropped before the rename, or the new name would clash. Its
            // values are discarded.
            DropColumn("dbo.ProductSerialNumbers", "CustomerId");
            RenameColumn("dbo.ProductSerialNumbers", "Customer_CompanyId", "CustomerId");
            RenameIndex("dbo.ProductSerialNumbers", "IX_Customer_CompanyId", "IX_CustomerId");
        }
        
        public override void Down()
        {
            RenameIndex("dbo.ProductSerialNumbers", "IX_CustomerId", "IX_Customer_CompanyId");
            RenameColumn("dbo.ProductSerialNumbers", "CustomerId", "Customer_CompanyId");
            AddColumn("dbo.ProductSerialNumbers", "CustomerId", c => c.Int());
        }
    }
}
