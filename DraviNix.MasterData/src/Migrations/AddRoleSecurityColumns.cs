namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class AddRoleSecurityColumns : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Configuration));
        
        string IMigrationMetadata.Id
        {
            get { return "202006161118022_20200616-1"; }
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
            AddColumn("dbo.Users", "ApplyRoleBasedSecurity", c => c.Boolean(nullable: false));
            AddColumn("dbo.Roles", "FormName", c => c.String());
            AddColumn("dbo.Roles", "RoleCategory", c => c.Int(nullable: false));
            AddColumn("dbo.Roles", "DenyAccess", c => c.Boolean(nullable: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Roles", "DenyAccess");
            DropColumn("dbo.Roles", "RoleCategory");
            DropColumn("dbo.Roles", "FormName");
            DropColumn("dbo.Users", "ApplyRoleBasedSecurity");
        }
    }
}
