/*
 * Extends SalesTransactions with a warehouse reference and loyalty-card fields, and links
 * Companies to a logo picture. Up uses raw connections that run immediately, before the schema
 * operations queued later in the method execute. First it inserts the Codes row that serves as the
 * default loyalty state. Then it reads the default warehouse id from Parameters and counts the
 * existing sales. That id becomes the default of the non-nullable WareHouseId column, so old sales
 * rows can satisfy the new Warehouses foreign key. Down drops the foreign keys, then the indexes,
 * then the columns.
 */
using System;
using System.Data.Entity.Migrations;
using DraviNix.GenericData;
using System.Data.Common;
using System.Diagnostics;

namespace DraviNix.MasterData.Migrations
{
    public partial class AddWarehouseAndLoyaltyColumns : DbMigration
    {
        public override void Up()
        {
            // Stays 0 when parameter 3008 is absent, and 0 then becomes the WareHouseId default.
            int defaultWareHouseId = 0;

            try
            {
                // The Empty code row has to exist before the foreign key on LoyaltyCardStateCOID
                // is created, because existing sales get that code as their default. It runs at
                // once, so an existing row fails here, inside this catch.
                using (DbConnection connection = System.Data.Entity.Database.DefaultConnectionFactory.CreateConnection(DraviNixMasterContext.ConnectionString))
                {
                    DbCommand command = connection.CreateCommand();
                    // CodeId is the integer value of LoyaltyCardStates.NA and Description is its
                    // enum name. The same integer becomes the LoyaltyCardStateCOID default below.
                    command.CommandText = string.Format("Insert into Codes (CodeId, CoidGroup, Description) values ({0}, 'LoyaltyCardStates', '{1}')", (Int32)LoyaltyCardStates.NA, LoyaltyCardStates.NA);
                    connection.Open();
                    command.ExecuteNonQuery();
                }
            }
            catch
            {
            }

            // Checken of het mogelijk is om de database te updaten.
            // Als er al transacties bestaan moet de default warehouseid in parameters ingevuld zijn.
            // Is er geen warehouseid ingevuld, dan wordt het (nu niet ingevulde) Id, en dat is dus 0, gebruikt en in de transacties opgeslagen.
            using (DbConnection connection = System.Data.Entity.Database.DefaultConnectionFactory.CreateConnection(DraviNixMasterContext.ConnectionString))
            {
                DbCommand command = connection.CreateCommand();
                command.CommandText = "select ParameterValue from Parameters where ParameterId=3008";
                connection.Open();
                // Null here means no Parameters row has id 3008. A non-numeric value makes
                // Convert.ToInt32 throw, which ends the migration.
                string warehouseId = (string)command.ExecuteScalar();
                if (warehouseId != null)
                {
                    defaultWareHouseId = Convert.ToInt32(warehouseId);
                    Debug.WriteLine(defaultWareHouseId);
                }
                DbCommand command2 = connection.CreateCommand();
                command2.CommandText = "select count(*) from SalesTransactions";
                int nbrOfSalesTransactions = (Int32)command2.ExecuteScalar();
                connection.Close();
                // Example: no parameter and 120 sales gives 0 and 120, so Up throws before any
                // schema step is queued. With zero sales the default 0 is accepted, because no
                // existing row needs it.
                if (defaultWareHouseId == 0 && nbrOfSalesTransactions > 0)
                    throw new System.Exception("De update van de database is niet mogelijk als het default warehouseid niet ingevuld is in parameters (#3008). Gelezen waarde: " + warehouseId);
            }

            AddColumn("dbo.Companies", "LogoPictureId", c => c.Int());
            // Existing rows get defaultWareHouseId: a parameter value of "5" fills every old sale
            // with 5. That id must exist in Warehouses for the foreign key added below to succeed.
            AddColumn("dbo.SalesTransactions", "WareHouseId", c => c.Int(nullable: false, defaultValue: defaultWareHouseId));
            AddColumn("dbo.SalesTransactions", "LoyaltyCardStateCOID", c => c.Int(nullable: false, defaultValue: (int)LoyaltyCardStates.NA));
            AddColumn("dbo.SalesTransactions", "LoyaltyCardCollectDate", c => c.DateTime());
            AddColumn("dbo.SalesTransactions", "LoyaltyCardPoints", c => c.Int());
            AddColumn("dbo.SalesTransactions", "LoyaltyCardCollectSalesTransactionId", c => c.Int());
            CreateIndex("dbo.Companies", "LogoPictureId");
            CreateIndex("dbo.SalesTransactions", "WareHouseId");
            CreateIndex("dbo.SalesTransactions", "LoyaltyCardStateCOID");
            // Both keys cascade, so deleting a Codes row or a warehouse also deletes the sales
            // that reference it.
            AddForeignKey("dbo.SalesTransactions", "LoyaltyCardStateCOID", "dbo.Codes", "CodeId", cascadeDelete: true);
            AddForeignKey("dbo.SalesTransactions", "WareHouseId", "dbo.Warehouses", "WarehouseId", cascadeDelete: true);
            AddForeignKey("dbo.Companies", "LogoPictureId", "dbo.Pictures", "PictureId");
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.Companies", "LogoPictureId", "dbo.Pictures");
            DropForeignKey("dbo.SalesTransactions", "WareHouseId", "dbo.Warehouses");
            DropForeignKey("dbo.SalesTransactions", "LoyaltyCardStateCOID", "dbo.Codes");
            DropIndex("dbo.SalesTransactions", new[] { "LoyaltyCardStateCOID" });
            DropIndex("dbo.SalesTransactions", new[] { "WareHouseId" });
            DropIndex("dbo.Companies", new[] { "LogoPictureId" });
            DropColumn("dbo.SalesTransactions", "LoyaltyCardCollectSalesTransactionId");
            DropColumn("dbo.SalesTransactions", "LoyaltyCardPoints");
            DropColumn("dbo.SalesTransactions", "LoyaltyCardCollectDate");
            DropColumn("dbo.SalesTransactions", "LoyaltyCardStateCOID");
            DropColumn("dbo.SalesTransactions", "WareHouseId");
            DropColumn("dbo.Companies", "LogoPictureId");
        }
    }
}
