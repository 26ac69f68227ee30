namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.Data.Common;
    using System.Data.Entity.Migrations;
    
    public sealed partial class RoundingModes1 : DbMigration
    {
        public override void Up()
        {

            // A failing insert, e.g. when the code row already exists, is swallowed so the
            // migration still runs. The insert runs at once on its own connection, as Sql() would
            // only queue it and fail outside this catch.
            try
            {
                using (DbConnection connection = System.Data.Entity.Database.DefaultConnectionFactory.CreateConnection(DraviNixMasterContext.ConnectionString))
                {
                    DbCommand command = connection.CreateCommand();
                    command.CommandText = string.Format("Insert into Codes (CodeId, CoidGroup, Description) values ({0}, 'RoundingModes', '{1}')", (int)GenericData.RoundingModes.DoNotRound, GenericData.RoundingModes.DoNotRound);
                    connection.Open();
                    command.ExecuteNonQuery();
                }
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
