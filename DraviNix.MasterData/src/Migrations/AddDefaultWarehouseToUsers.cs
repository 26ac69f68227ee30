namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class AddDefaultWarehouseToUsers : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Configuration));
        
        string IMigrationMetadata.Id
        {
            get { return "202006181506070_20200618-2"; }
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
            AddColumn("dbo.Users", "DefaultWarehouseId", c => c.Int());
            AddColumn("dbo.Users", "LimitUserToDefaultWarehouse", c => c.Boolean(nullable: false));
            CreateIndex("dbo.Users", "DefaultWarehouseId");
            AddForeignKey("dbo.Users", "DefaultWarehouseId", "dbo.Warehouses", "WarehouseId");
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.Users", "DefaultWarehouseId", "dbo.Warehouses");
            DropIndex("dbo.Users", new[] { "DefaultWarehouseId" });
            DropColumn("dbo.Users", "LimitUserToDefaultWarehouse");
            DropColumn("dbo.Users", "DefaultWarehouseId");
        }
    }
}
