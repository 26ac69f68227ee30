namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class AddMessageColumnsAndProductSerialFix : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Configuration));
        
        string IMigrationMetadata.Id
        {
            get { return "201906030908421_20190603-2"; }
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
            DropForeignKey("dbo.ProductSerialNumbers", "ProductId", "dbo.Products");
            DropIndex("dbo.ProductSerialNumbers", new[] { "ProductId" });
            AddColumn("dbo.Messages", "Sender", c => c.String(maxLength: 100));
            AddColumn("dbo.Messages", "Destination", c => c.String(maxLength: 100));
            AddColumn("dbo.Messages", "Subject", c => c.String(maxLength: 100));
            AddColumn("dbo.Messages", "Body", c => c.String());
            AlterColumn("dbo.ProductSerialNumbers", "ProductId", c => c.Int());
            CreateIndex("dbo.ProductSerialNumbers", "ProductId");
            AddForeignKey("dbo.ProductSerialNumbers", "ProductId", "dbo.Products", "ProductId");
            DropColumn("dbo.Messages", "MessageText");
        }
        
        public override void Down()
        {
            AddColumn("dbo.Messages", "MessageText", c => c.String());
            DropForeignKey("dbo.ProductSerialNumbers", "ProductId", "dbo.Products");
            DropIndex("dbo.ProductSerialNumbers", new[] { "ProductId" });
            AlterColumn("dbo.ProductSerialNumbers", "ProductId", c => c.Int(nullable: false));
            DropColumn("dbo.Messages", "Body");
            DropColumn("dbo.Messages", "Subject");
            DropColumn("dbo.Messages", "Destination");
            DropColumn("dbo.Messages", "Sender");
            CreateIndex("dbo.ProductSerialNumbers", "ProductId");
            AddForeignKey("dbo.ProductSerialNumbers", "ProductId", "dbo.Products", "ProductId", cascadeDelete: true);
        }
    }
}
