namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class objectLock : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Configuration));
        
        string IMigrationMetadata.Id
        {
            get { return "201907150922504_objectLock"; }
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
                "dbo.ObjectLocks",
                c => new
                    {
                        ObjectLockId = c.Int(nullable: false, identity: true),
                        ObjectId = c.String(maxLength: 50),
                        ObjectName = c.String(maxLength: 100),
                        LockedBy = c.String(maxLength: 100),
                        LockedUntil = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.ObjectLockId)
                .Index(t => new { t.ObjectName, t.ObjectId }, unique: true, name: "IX_ObjectLockUnique");
            
        }
        
        public override void Down()
        {
            DropIndex("dbo.ObjectLocks", "IX_ObjectLockUnique");
            DropTable("dbo.ObjectLocks");
        }
    }
}
