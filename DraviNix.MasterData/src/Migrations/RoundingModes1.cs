namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public sealed partial class RoundingModes1 : DbMigration
    {
        public override void Up()
        {

            // A failing insert, e.g. when the code row already exists, is swallowed so the
            // migration still runs.
            try
            {
                Sql(string.Format("Insert into Codes (CodeId, CoidGroup, Description) values ({0}, 'RoundingModes', '{1}')", (int)GenericData.RoundingModes.DoNotRound, GenericData.RoundingModes.DoNotRound));
            }
            catch (Exception)
            {
            }

            // Existing rows get the NoRounding default, which must exist in Codes before the
            // foreign key below is added.
            AddColumn("dbo.PaymentMethods", "RoundingModeCOID", c => c.Int(nullable: false, defaultValue: (int)GenericData.RoundingModes.DoNotRound));
            CreateIndex("dbo.PaymentMethods", "RoundingModeCOID");
            AddForeignKey("dbo.PaymentMethods", "RoundingModeCOID", "dbo.Codes", "CodeId");
        }
        
        public override void Down()
        {
            // The key is dropped before its index and column, the reverse of Up.
            DropForeignKey("dbo.PaymentMethods", "RoundingModeCOID", "dbo.Codes");
            DropIndex("dbo.PaymentMethods", new[] { "RoundingModeCOID" });
            DropColumn("dbo.PaymentMethods", "RoundingModeCOID");
        }
    }
}
