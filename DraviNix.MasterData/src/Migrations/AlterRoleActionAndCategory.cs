namespace DraviNix.MasterData.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class AlterRoleActionAndCategory : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Configuration));
        
        string IMigrationMetadata.Id
        {
            get { return "202006161313169_20200616-2"; }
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
            AlterColumn("dbo.Roles", "AssociatedSalesAction", c => c.Int());
            AlterColumn("dbo.Roles", "RoleCategory", c => c.Int());
        }
        
        public override void Down()
        {
            AlterColumn("dbo.Roles", "RoleCategory", c => c.Int(nullable: false));
            AlterColumn("dbo.Roles", "AssociatedSalesAction", c => c.Int(nullable: false));
        }
    }
}
