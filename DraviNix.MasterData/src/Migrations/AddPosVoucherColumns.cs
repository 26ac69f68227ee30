namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed partial class AddPosVoucherColumns : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Vouchers", "PosGuid", c => c.Guid(nullable: false));
            AddColumn("dbo.Vouchers", "PosVoucherId", c => c.Int(nullable: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Vouchers", "PosVoucherId");
            DropColumn("dbo.Vouchers", "PosGuid");
        }
    }
}
