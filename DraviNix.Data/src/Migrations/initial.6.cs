/*
 * Creates dbo.PriceLists. Each row is owned by a user, may be tied to a supplier customer, and
 * holds a required name of up to 200 characters, validity dates, a default flag and audit columns.
 * Down reverses Up by removing the foreign keys, then the indexes, then the table.
 */
namespace DraviNix.Data.Migrations
{
    using System;
    using System.Data.Entity.Migrations;

    public sealed partial class initial : DbMigration
    {
        public override void Up()
        {
            // RowVersion uses the rowversion store type, which the database updates on every row
            // change. ValidFrom and ValidTo start out required here, and PriceListCorrection makes
            // them nullable. The Name index is not unique, so duplicate names are allowed.
            CreateTable(
                "dbo.PriceLists",
                c => new
                    {
                        PriceListId = c.Int(nullable: false, identity: true),
                        OwnerUserId = c.Int(nullable: false),
                        SupplierCustomerId = c.Int(),
                        Name = c.String(nullable: false, maxLength: 200),
                        ValidFrom = c.DateTime(nullable: false),
                        ValidTo = c.DateTime(nullable: false),
                        IsDefault = c.Boolean(nullable: false),
                        Created = c.DateTime(nullable: false),
                        Modified = c.DateTime(nullable: false),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        CreateUserId = c.Int(nullable: false),
                        ModifyUserId = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.PriceListId)
                .ForeignKey("dbo.Users", t => t.OwnerUserId)
                .ForeignKey("dbo.Customers", t => t.SupplierCustomerId)
                .Index(t => t.OwnerUserId)
                .Index(t => t.SupplierCustomerId)
                .Index(t => t.Name);
            
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.PriceLists", "SupplierCustomerId", "dbo.Customers");
            DropForeignKey("dbo.PriceLists", "OwnerUserId", "dbo.Users");
            DropIndex("dbo.PriceLists", new[] { "Name" });
            DropIndex("dbo.PriceLists", new[] { "SupplierCustomerId" });
            DropIndex("dbo.PriceLists", new[] { "OwnerUserId" });
            DropTable("dbo.PriceLists");
        }
    }
}
