namespace DraviNix.MasterData.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.5.1")]
    public sealed class picturethumbnail : DbMigration, IMigrationMetadata
    {
        public override void Up()
        {
            AddColumn("dbo.Pictures", "ThumbNailData", c => c.Binary());
        }
        
        public override void Down()
        {
            DropColumn("dbo.Pictures", "ThumbNailData");
        }
        
        string IMigrationMetadata.Id
        {
            get { return "202509120706303_picturethumbnail"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        private readonly ResourceManager Resources = new ResourceManager(typeof(Configuration));
    }
}
