namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class CreateLanmetoCountersAndMessages : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Configuration));
        
        string IMigrationMetadata.Id
        {
            get { return "201906030824087_20190603-1"; }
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
                "dbo.LanmetoCounters",
                c => new
                    {
                        CounterId = c.Int(nullable: false, identity: true),
                        MessageId = c.Int(),
                        ProductSerialNumberId = c.Int(nullable: false),
                        DateTime = c.DateTime(nullable: false),
                        ColorCounter = c.Int(nullable: false),
                        BlackCounter = c.Int(nullable: false),
                        ScanCounter = c.Int(nullable: false),
                        FaxCounter = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.CounterId)
                .ForeignKey("dbo.Messages", t => t.MessageId)
                .ForeignKey("dbo.ProductSerialNumbers", t => t.ProductSerialNumberId, cascadeDelete: true)
                .Index(t => t.ProductSerialNumberId)
                .Index(t => t.MessageId);
            
            CreateTable(
                "dbo.Messages",
                c => new
                    {
                        MessageId = c.Int(nullable: false, identity: true),
                        MessageText = c.String(),
                        DateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.MessageId);
            
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.LanmetoCounters", "ProductSerialNumberId", "dbo.ProductSerialNumbers");
            DropForeignKey("dbo.LanmetoCounters", "MessageId", "dbo.Messages");
            DropIndex("dbo.LanmetoCounters", new[] { "MessageId" });
            DropIndex("dbo.LanmetoCounters", new[] { "ProductSerialNumberId" });
            DropTable("dbo.Messages");
            DropTable("dbo.LanmetoCounters");
        }
    }
}
