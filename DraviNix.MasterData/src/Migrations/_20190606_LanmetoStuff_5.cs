/*
 * Up and Down each drop and recreate the CompanyAddresses.CompanyId foreign key to Companies with
 * identical arguments and no cascade delete, so the constraint is defined the same way in either
 * direction.
 */
namespace DraviNix.MasterData.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class _20190606_LanmetoStuff_5 : DbMigration
    {
        public override void Up()
        {
            DropForeignKey("dbo.CompanyAddresses", "CompanyId", "dbo.Companies");
            AddForeignKey("dbo.CompanyAddresses", "CompanyId", "dbo.Companies", "CompanyId");
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.CompanyAddresses", "CompanyId", "dbo.Companies");
            AddForeignKey("dbo.CompanyAddresses", "CompanyId", "dbo.Companies", "CompanyId");
        }
    }
}
