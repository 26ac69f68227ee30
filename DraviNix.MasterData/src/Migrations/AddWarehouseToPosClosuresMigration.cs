namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class AddWarehouseToPosClosuresMigration : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Configuration));
        
        string IMigrationMetadata.Id
        {
            get { return "201908281400385_20190828-1"; }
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
            AddColumn("dbo.PosClosures", "WarehouseId", c => c.Int(nullable: false));
            AddColumn("dbo.PosClosures", "AmountCashTotalCounted", c => c.Decimal(precision: 18, scale: 2));
            CreateIndex("dbo.PosClosures", "WarehouseId");
            AddForeignKey("dbo.PosClosures", "WarehouseId", "dbo.Warehouses", "WarehouseId", cascadeDelete: true);
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.PosClosures", "WarehouseId", "dbo.Warehouses");
            DropIndex("dbo.PosClosures", new[] { "WarehouseId" });
            DropColumn("dbo.PosClosures", "AmountCashTotalCounted");
            DropColumn("dbo.PosClosures", "WarehouseId");
        }
    }
}
