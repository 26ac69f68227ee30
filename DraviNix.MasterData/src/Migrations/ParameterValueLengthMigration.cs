/*
 * Widens the ParameterValue string column of the Parameters table to 4000 characters on Up, and
 * Down restores the earlier 250-character limit.
 */
namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class ParameterValueLengthMigration : DbMigration
    {
        public override void Up()
        {
            AlterColumn("dbo.Parameters", "ParameterValue", c => c.String(maxLength: 4000));
        }
        
        public override void Down()
        {
            AlterColumn("dbo.Parameters", "ParameterValue", c => c.String(maxLength: 250));
        }
    }
}
