using DraviNix.GenericData;
using System;
using System.Data.Entity.Migrations;

namespace DraviNix.Data.Migrations
{
    public partial class FixParameterValueLenghtTo4000 : DbMigration
    {
        public override void Up()
        {
            // Raises the maximum length of parameter values to 4000 characters. Down returns the
            // limit to 250.
            AlterColumn("dbo.Parameters", "ParameterValue", c => c.String(maxLength: 4000));
        }

        public override void Down()
        {
            AlterColumn("dbo.Parameters", "ParameterValue", c => c.String(maxLength: 250));
        }
    }
}
