namespace DraviNix.MasterData.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class AddVoucherTransactionTypeCoid : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Configuration));
        
        string IMigrationMetadata.Id
        {
            get { return "202005191143523_20200519-2"; }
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
            AddColumn("dbo.SalesTransactionDetails", "VoucherTransactionTypeCOID", c => c.Int());
        }
        
        public override void Down()
        {
            DropColumn("dbo.SalesTransactionDetails", "VoucherTransactionTypeCOID");
        }
    }
}
