namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed partial class AddRowVersionToVouchers : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Vouchers", "Posid", c => c.Int(nullable: false));
            AddColumn("dbo.Vouchers", "DateProcessed", c => c.DateTime());
            AddColumn("dbo.Vouchers", "RowVersion", c => c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"));
            DropColumn("dbo.Vouchers", "PosGuid");
        }
        
        public override void Down()
        {
            AddColumn("dbo.Vouchers", "PosGuid", c => c.Guid(nullable: false));
            DropColumn("dbo.Vouchers", "RowVersion");
            DropColumn("dbo.Vouchers", "DateProcessed");
            DropColumn("dbo.Vouchers", "Posid");
        }
    }
}
