namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class CreatePosClosuresMigration : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Configuration));
        
        string IMigrationMetadata.Id
        {
            get { return "201908271246274_20190827-1"; }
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
                "dbo.PosClosures",
                c => new
                    {
                        PosClosureId = c.Int(nullable: false, identity: true),
                        ClosureState = c.Int(nullable: false),
                        AcceptedByUserId = c.Int(),
                        ClosedByUserId = c.Int(nullable: false),
                        ClosureStateCOID = c.Int(nullable: false),
                        DateTime = c.DateTime(nullable: false),
                        AmountStart = c.Decimal(precision: 18, scale: 2),
                        AmountEnd = c.Decimal(precision: 18, scale: 2),
                        AmountCashDeposit = c.Decimal(precision: 18, scale: 2),
                    })
                .PrimaryKey(t => t.PosClosureId)
                .ForeignKey("dbo.Users", t => t.AcceptedByUserId)
                .ForeignKey("dbo.Users", t => t.ClosedByUserId, cascadeDelete: true)
                .ForeignKey("dbo.Codes", t => t.ClosureStateCOID, cascadeDelete: true)
                .Index(t => t.ClosedByUserId)
                .Index(t => t.AcceptedByUserId)
                .Index(t => t.ClosureStateCOID);
            
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.PosClosures", "ClosureStateCOID", "dbo.Codes");
            DropForeignKey("dbo.PosClosures", "ClosedByUserId", "dbo.Users");
            DropForeignKey("dbo.PosClosures", "AcceptedByUserId", "dbo.Users");
            DropIndex("dbo.PosClosures", new[] { "ClosureStateCOID" });
            DropIndex("dbo.PosClosures", new[] { "AcceptedByUserId" });
            DropIndex("dbo.PosClosures", new[] { "ClosedByUserId" });
            DropTable("dbo.PosClosures");
        }
    }
}
