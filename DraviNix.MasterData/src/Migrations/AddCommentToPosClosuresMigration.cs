namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class AddCommentToPosClosuresMigration : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Configuration));
        
        string IMigrationMetadata.Id
        {
            get { return "201908281832370_20190828-2"; }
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
            AddColumn("dbo.PosClosures", "Comment", c => c.String());
        }
        
        public override void Down()
        {
            DropColumn("dbo.PosClosures", "Comment");
        }
    }
}
