/*
 * Adds loyalty card tracking to sales transactions: four new columns, one of them a state code
 * that is indexed and tied by foreign key to the Codes table. Up first makes sure the Codes row
 * for the Open state exists, because existing rows get Open as their default state and the foreign
 * key needs that row. Down removes the key, index and columns in reverse order.
 */
using System;
using DraviNix.GenericData;
using System.Data.Common;
using System.Data.Entity.Migrations;


namespace DraviNix.Data.Migrations
{
    public partial class AddLoyaltyCardColumns : DbMigration
    {
        public override void Up()
        {
            // The Active code row may already exist, so a failed insert is swallowed and the
            // migration carries on. The insert runs at once on its own connection, as Sql() would
            // only queue it and fail outside this catch.
            try
            {
                using (DbConnection connection = System.Data.Entity.Database.DefaultConnectionFactory.CreateConnection(DraviNixContext.ConnectionString))
                {
                    DbCommand command = connection.CreateCommand();
                    // The Open value is written twice: its integer as CodeId and its enum name as
                    // Description, in the LoyaltyCardStates group.
                    command.CommandText =
                    $"Insert into Codes (CodeId, CoidGroup, Description) values ({ (int) LoyaltyCardStates.Open}, 'LoyaltyCardStates', '{ LoyaltyCardStates.Open }')";
                    connection.Open();
                    command.ExecuteNonQuery();
                }
            }
            catch
            {
            }

            // The column is neither nullable nor an identity, so every existing sales row is
            // filled with the Open value.
            AddColumn("dbo.SalesTransactions", "LoyaltyCardStateCOID",
                c => c.Int(false, false, defaultValue: (int) LoyaltyCardStates.Open));

            // These three columns are nullable, so existing rows simply get null.
            AddColumn("dbo.SalesTransactions", "LoyaltyCardCollectDate", c => c.DateTime());
            AddColumn("dbo.SalesTransactions", "LoyaltyCardPoints", c => c.Int());
            AddColumn("dbo.SalesTransactions", "LoyaltyCardCollectSalesTransactionId", c => c.Int());
            CreateIndex("dbo.SalesTransactions", "LoyaltyCardStateCOID");
            // Cascade delete is on, so deleting a code row also deletes the sales transactions
            // that point at it.
            AddForeignKey("dbo.SalesTransactions", "LoyaltyCardStateCOID", "dbo.Codes", "CodeId", true);
        }
        
        public override void Down()
        {
            // The foreign key has to go before its index and column can be dropped.
            DropForeignKey("dbo.SalesTransactions", "LoyaltyCardStateCOID", "dbo.Codes");
            DropIndex("dbo.SalesTransactions", new[] { "LoyaltyCardStateCOID" });
            DropColumn("dbo.SalesTransactions", "LoyaltyCardCollectSalesTransactionId");
            DropColumn("dbo.SalesTransactions", "LoyaltyCardPoints");
            DropColumn("dbo.SalesTransactions", "LoyaltyCardCollectDate");
            DropColumn("dbo.SalesTransactions", "LoyaltyCardStateCOID");
        }
    }
}
