namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class reporting1 : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Configuration));
        
        string IMigrationMetadata.Id
        {
            get { return "201907051224570_reporting-1"; }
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
                "dbo.ReportDefinitions",
                c => new
                    {
                        ReportDefinitionId = c.Int(nullable: false, identity: true),
                        Description = c.String(),
                        BaseEntityType = c.Int(nullable: false),
                        ReportType = c.Int(nullable: false),
                        BaseEntityTypeCOID = c.Int(nullable: false),
                        ReportTypeCOID = c.Int(nullable: false),
                        Comment = c.String(),
                        ReportData = c.Binary(),
                        SamplePdf = c.Binary(),
                    })
                .PrimaryKey(t => t.ReportDefinitionId)
                .ForeignKey("dbo.Codes", t => t.BaseEntityTypeCOID)
                .ForeignKey("dbo.Codes", t => t.ReportTypeCOID)
                .Index(t => t.BaseEntityTypeCOID)
                .Index(t => t.ReportTypeCOID);
            
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.ReportDefinitions", "ReportTypeCOID", "dbo.Codes");
            DropForeignKey("dbo.ReportDefinitions", "BaseEntityTypeCOID", "dbo.Codes");
            DropIndex("dbo.ReportDefinitions", new[] { "ReportTypeCOID" });
            DropIndex("dbo.ReportDefinitions", new[] { "BaseEntityTypeCOID" });
            DropTable("dbo.ReportDefinitions");
        }
    }
}
