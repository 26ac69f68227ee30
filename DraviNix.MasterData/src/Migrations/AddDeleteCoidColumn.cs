namespace DraviNix.MasterData.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class AddDeleteCoidColumn : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Configuration));
        
        string IMigrationMetadata.Id
        {
            get { return "201907101209087_20190710-2"; }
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
            AddColumn("dbo.ReportDefinitions", "DeleteCOID", c => c.Int(nullable: false, defaultValue: 2001));
        }
        
        public override void Down()
        {
            DropColumn("dbo.ReportDefinitions", "DeleteCOID");
        }
    }
}
