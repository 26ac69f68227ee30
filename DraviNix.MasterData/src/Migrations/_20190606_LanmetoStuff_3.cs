/*
 * Ties each ProductSerialCustomers row to one required ProductSerialNumbers row through an indexed
 * key with cascade delete, so removing a serial number removes its customer rows; Down drops the
 * key, the index and the column in reverse order.
 */
namespace DraviNix.MasterData.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class _20190606_LanmetoStuff_3 : DbMigration
    {
        public override void Up()
        {
            // Because the column is non-nullable, every existing row must hold a valid serial
            // number id before the key below can be created.
            AddColumn("dbo.ProductSerialCustomers", "ProductSerialNumberId", c => c.Int(nullable: false));
            CreateIndex("dbo.ProductSerialCustomers", "ProductSerialNumberId");
            AddForeignKey("dbo.ProductSerialCustomers", "ProductSerialNumberId", "dbo.ProductSerialNumbers", "ProductSerialNumberId", cascadeDelete: true);
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.ProductSerialCustomers", "ProductSerialNumberId", "dbo.ProductSerialNumbers");
            DropIndex("dbo.ProductSerialCustomers", new[] { "ProductSerialNumberId" });
            DropColumn("dbo.ProductSerialCustomers", "ProductSerialNumberId");
        }
    }
}
