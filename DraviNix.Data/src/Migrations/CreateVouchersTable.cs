namespace DraviNix.Data.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class CreateVouchersTable : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Configuration));
        
        string IMigrationMetadata.Id
        {
            get { return "201909271117587_20190927-2"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        public override void Up()
        {
            CreateTable(
                "dbo.Vouchers",
                c => new
                    {
                        VoucherId = c.Int(nullable: false, identity: true),
                        MasterVoucherId = c.Int(),
                        DateCreated = c.DateTime(nullable: false),
                        DateExpiry = c.DateTime(),
                        Amount = c.Decimal(nullable: false, precision: 18, scale: 2),
                        VoucherTypeCOID = c.Int(nullable: false),
                        DateCollected = c.DateTime(),
                    })
                .PrimaryKey(t => t.VoucherId)
                .ForeignKey("dbo.Codes", t => t.VoucherTypeCOID, cascadeDelete: true)
                .Index(t => t.VoucherTypeCOID);
            
            CreateIndex("dbo.SalesTransactionDetails", "VoucherId");
            AddForeignKey("dbo.SalesTransactionDetails", "VoucherId", "dbo.Vouchers", "VoucherId");
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.SalesTransactionDetails", "VoucherId", "dbo.Vouchers");
            DropForeignKey("dbo.Vouchers", "VoucherTypeCOID", "dbo.Codes");
            DropIndex("dbo.Vouchers", new[] { "VoucherTypeCOID" });
            DropIndex("dbo.SalesTransactionDetails", new[] { "VoucherId" });
            DropTable("dbo.Vouchers");
        }
    }
}
