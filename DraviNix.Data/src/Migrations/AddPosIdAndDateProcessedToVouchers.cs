namespace DraviNix.Data.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class AddPosIdAndDateProcessedToVouchers : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Configuration));
        
        string IMigrationMetadata.Id
        {
            get { return "201909291710117_20190929-1"; }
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
            AddColumn("dbo.Vouchers", "PosId", c => c.Int(nullable: false));
            AddColumn("dbo.Vouchers", "DateProcessed", c => c.DateTime());
            DropColumn("dbo.Vouchers", "PosGuid");
        }
        
        public override void Down()
        {
            AddColumn("dbo.Vouchers", "PosGuid", c => c.Guid(nullable: false));
            DropColumn("dbo.Vouchers", "DateProcessed");
            DropColumn("dbo.Vouchers", "PosId");
        }
    }
}
