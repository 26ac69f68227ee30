/*
 * Adds a required warehouse reference to remote countings and picks the value for existing rows
 * before any schema change. Up reads the default warehouse parameter and counts sales transactions
 * over its own connection. It stops when transactions exist but no warehouse id was found, and
 * otherwise adds the column with that id as default, indexes it and links it to warehouses with
 * cascading delete.
 */
namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddRemoteCountingWarehouseId : DbMigration
    {
        public override void Up()
        {
            // The Id of the default warehouse, read from the parameters (#3008).
            int _iDefaultWareHouseId = 0;

            using (var _dbCon = System.Data.Entity.Database.DefaultConnectionFactory.CreateConnection(DraviNixMasterContext.ConnectionString))
            {
                var _dbCmd_Wh = _dbCon.CreateCommand();
                _dbCmd_Wh.CommandText = @"select ParameterValue from Parameters where ParameterId=3008";
                _dbCon.Open();
                // The as cast yields null when the parameter row is missing or holds a database
                // null, and the id then stays 0.
                var _sParamValue = _dbCmd_Wh.ExecuteScalar() as String;
                if (_sParamValue != null)
                {
                    // A non-numeric value makes Convert.ToInt32 throw, which aborts the migration.
                    _iDefaultWareHouseId = Convert.ToInt32(_sParamValue);
                    System.Diagnostics.Debug.WriteLine(_iDefaultWareHouseId);
                }

                var _dbCmd = _dbCon.CreateCommand();
                _dbCmd.CommandText = "select count(*) from SalesTransactions";
                int _iCount = (int)_dbCmd.ExecuteScalar();
                _dbCon.Close();
                // With an empty SalesTransactions table the id may stay 0; with rows present, an
                // id of 0 aborts before any column is added.
                if (_iDefaultWareHouseId == 0 && _iCount > 0)
                    throw new System.Exception("De update van de database is niet mogelijk als het default warehouseid niet ingevuld is in parameters (#3008). Gelezen waarde: " + _sParamValue);
            }

            AddColumn("dbo.RemoteCountings", "WarehouseId", c => c.Int(nullable: false, defaultValue: _iDefaultWareHouseId));
            CreateIndex("dbo.RemoteCountings", "WarehouseId");
            AddForeignKey("dbo.RemoteCountings", "WarehouseId", "dbo.Warehouses", "WarehouseId", cascadeDelete: true);


        }
        
        public override void Down()
        {
            DropForeignKey("dbo.RemoteCountings", "WarehouseId", "dbo.Warehouses");
            DropIndex("dbo.RemoteCountings", new[] { "WarehouseId" });
            DropColumn("dbo.RemoteCountings", "WarehouseId");
        }
    }
}
