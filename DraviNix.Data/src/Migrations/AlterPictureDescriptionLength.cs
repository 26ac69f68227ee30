/*
 * Widens the picture description column from 50 to 150 characters. Down sets the limit back to 50.
 */
using System;
using System.Data.Entity.Migrations;

namespace DraviNix.Data.Migrations
{
    public partial class AlterPictureDescriptionLength : DbMigration
    {
        public override void Up()
        {
            AlterColumn("dbo.Pictures", "Description", c => c.String(maxLength: 150));
        }
        
        public override void Down()
        {
            AlterColumn("dbo.Pictures", "Description", c => c.String(maxLength: 50));
        }
    }
}
