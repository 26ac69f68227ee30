/*
 * Creates the dbo.ProductSerialNumbers table, which links each serial number to a required product
 * and an optional company row, and Down removes the table together with its keys and indexes.
 */
using System;
using System.Data.Entity.Migrations;
    
namespace DraviNix.MasterData.Migrations
{
    public partial class ProductSerial : DbMigration
    {
        /// <summary>
        /// The database generates ProductSerialNumberId. Serial numbers are capped at 50
        /// characters. Because of the cascade, deleting a product also deletes its serial rows.
        /// </summary>
        public override void Up()
        {
            // CustomerId has no key, while Customer_CompanyId is nullable and
            // points at Companies. The next migration swaps these two columns.
            CreateTable(
                "dbo.ProductSerialNumbers",
                c => new
                    {
                        ProductSerialNumberId = c.Int(nullable: false, identity: true),
                        ProductId = c.Int(nullable: false),
                        SerialNumber = c.String(maxLength: 50),
                        CustomerId = c.Int(),
                        Customer_CompanyId = c.Int(),
                        Comment = c.String(),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ProductSerialNumberId)
                .ForeignKey("dbo.Companies", t => t.Customer_CompanyId)
                .ForeignKey("dbo.Products", t => t.ProductId, cascadeDelete: true)
                .Index(t => t.ProductId)
                .Index(t => t.Customer_CompanyId);
            
        }
        
        public override void Down()
        {
            // The two foreign keys and their indexes are removed before the table itself, which
            // undoes everything Up created.
            DropForeignKey("dbo.ProductSerialNumbers", "ProductId", "dbo.Products");
            DropForeignKey("dbo.ProductSerialNumbers", "Customer_CompanyId", "dbo.Companies");
            DropIndex("dbo.ProductSerialNumbers", new[] { "Customer_CompanyId" });
            DropIndex("dbo.ProductSerialNumbers", new[] { "ProductId" });
            DropTable("dbo.ProductSerialNumbers");
        }
    }
}
