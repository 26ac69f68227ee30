namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class AddCommentAndPosIdColumnsMigration : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Configuration));
        
        string IMigrationMetadata.Id
        {
            get { return "202204191517559_20220419-1"; }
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
            AddColumn("dbo.SalesTransactionDetails", "Comment", c => c.String());
            AddColumn("dbo.Vouchers", "PosIdCollected", c => c.Int());
        }
        
        public override void Down()
        {
            DropColumn("dbo.Vouchers", "PosIdCollected");
            DropColumn("dbo.SalesTransactionDetails", "Comment");
        }
    }
}
