namespace DraviNix.MasterData.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class DropReportTypeColumns : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Configuration));
        
        string IMigrationMetadata.Id
        {
            get { return "201907101205487_20190710-1"; }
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
            DropColumn("dbo.ReportDefinitions", "BaseEntityType");
            DropColumn("dbo.ReportDefinitions", "ReportType");
        }
        
        public override void Down()
        {
            AddColumn("dbo.ReportDefinitions", "ReportType", c => c.Int(nullable: false));
            AddColumn("dbo.ReportDefinitions", "BaseEntityType", c => c.Int(nullable: false));
        }
    }
}
