/*
 * Adds a nullable Comment text column with no length limit to dbo.Companies, and Down removes it
 * again.
 */
using System;
using System.Data.Entity.Migrations;
    
namespace DraviNix.MasterData.Migrations
{
    public partial class Company201905221 : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Companies", "Comment", c => c.String());
        }
        
        public override void Down()
        {
            DropColumn("dbo.Companies", "Comment");
        }
    }
}
