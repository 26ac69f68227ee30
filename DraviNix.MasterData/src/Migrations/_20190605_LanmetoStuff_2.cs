/*
 * Makes ProductSerialNumbers.ProductId optional and lets each ProductSerialCustomers row point at
 * a CompanyAddresses row through a new nullable CompanyAddressId; Down reverses both changes.
 */
namespace DraviNix.MasterData.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class _20190605_LanmetoStuff_2 : DbMigration
    {
        public override void Up()
        {
            // The ProductId foreign key and index are removed here and rebuilt after the
            // AlterColumn, so the column has no dependents while its nullability changes.
            DropForeignKey("dbo.ProductSerialNumbers", "ProductId", "dbo.Products");
            DropIndex("dbo.ProductSerialNumbers", new[] { "ProductId" });
            AddColumn("dbo.ProductSerialCustomers", "CompanyAddressId", c => c.Int());
            AlterColumn("dbo.ProductSerialNumbers", "ProductId", c => c.Int());
            CreateIndex("dbo.ProductSerialNumbers", "ProductId");
            CreateIndex("dbo.ProductSerialCustomers", "CompanyAddressId");
            AddForeignKey("dbo.ProductSerialCustomers", "CompanyAddressId", "dbo.CompanyAddresses", "CompanyAddressId");
            // Recreated without cascadeDelete, unlike the key that Down restores, so deleting a
            // Products row no longer takes its serial numbers with it.
            AddForeignKey("dbo.ProductSerialNumbers", "ProductId", "dbo.Products", "ProductId");
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.ProductSerialNumbers", "ProductId", "dbo.Products");
            DropForeignKey("dbo.ProductSerialCustomers", "CompanyAddressId", "dbo.CompanyAddresses");
            DropIndex("dbo.ProductSerialCustomers", new[] { "CompanyAddressId" });
            DropIndex("dbo.ProductSerialNumbers", new[] { "ProductId" });
            // Any serial number stored with a null ProductId must be given a product first, or
            // this alter fails.
            AlterColumn("dbo.ProductSerialNumbers", "ProductId", c => c.Int(nullable: false));
            DropColumn("dbo.ProductSerialCustomers", "CompanyAddressId");
            CreateIndex("dbo.ProductSerialNumbers", "ProductId");
            AddForeignKey("dbo.ProductSerialNumbers", "ProductId", "dbo.Products", "ProductId", cascadeDelete: true);
        }
    }
}
