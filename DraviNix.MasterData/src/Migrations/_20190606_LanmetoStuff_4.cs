/*
 * Merges the two generated Companies references on CompanyAddresses, Company_CompanyId and
 * Company_CompanyId1, into one required CompanyId foreign key. Up discards the old plain CompanyId
 * column and the values in Company_CompanyId1. Down recreates those columns but not their data.
 */
namespace DraviNix.MasterData.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class _20190606_LanmetoStuff_4 : DbMigration
    {
        public override void Up()
        {
            DropForeignKey("dbo.CompanyAddresses", "Company_CompanyId1", "dbo.Companies");
            DropForeignKey("dbo.CompanyAddresses", "Company_CompanyId", "dbo.Companies");
            DropIndex("dbo.CompanyAddresses", new[] { "Company_CompanyId" });
            DropIndex("dbo.CompanyAddresses", new[] { "Company_CompanyId1" });
            // The existing CompanyId column is dropped before the rename, because
            // Company_CompanyId cannot take that name while it is in use.
            DropColumn("dbo.CompanyAddresses", "CompanyId");
            RenameColumn(table: "dbo.CompanyAddresses", name: "Company_CompanyId", newName: "CompanyId");
            // Fails if any address still has a null Company_CompanyId, because the renamed column
            // is now required.
            AlterColumn("dbo.CompanyAddresses", "CompanyId", c => c.Int(nullable: false));
            CreateIndex("dbo.CompanyAddresses", "CompanyId");
            AddForeignKey("dbo.CompanyAddresses", "CompanyId", "dbo.Companies", "CompanyId");
            DropColumn("dbo.CompanyAddresses", "Company_CompanyId1");
        }
        
        public override void Down()
        {
            AddColumn("dbo.CompanyAddresses", "Company_CompanyId1", c => c.Int());
            DropForeignKey("dbo.CompanyAddresses", "CompanyId", "dbo.Companies");
            DropIndex("dbo.CompanyAddresses", new[] { "CompanyId" });
            AlterColumn("dbo.CompanyAddresses", "CompanyId", c => c.Int());
            RenameColumn(table: "dbo.CompanyAddresses", name: "CompanyId", newName: "Company_CompanyId");
            // Recreates the plain CompanyId column once the rename back has freed its name; its
            // earlier values are not restored.
            AddColumn("dbo.CompanyAddresses", "CompanyId", c => c.Int(nullable: false));
            CreateIndex("dbo.CompanyAddresses", "Company_CompanyId1");
            CreateIndex("dbo.CompanyAddresses", "Company_CompanyId");
            AddForeignKey("dbo.CompanyAddresses", "Company_CompanyId", "dbo.Companies", "CompanyId");
            AddForeignKey("dbo.CompanyAddresses", "Company_CompanyId1", "dbo.Companies", "CompanyId");
        }
    }
}
