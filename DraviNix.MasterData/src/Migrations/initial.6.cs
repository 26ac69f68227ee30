/*
 * Creates the eight tables that hold stock-in, stock-taking, stock-out and write-off records, each
 * kind as a header table paired with a details table, and Down drops all eight again. Every table
 * gets an identity integer ID as its primary key. This migration declares no foreign keys or
 * indexes, so a details row's TransactionID is a plain integer that the database does not check
 * against any header row. Up and Down have to stay mirror images so that rolling back leaves none
 * of these tables behind.
 */
using System;
using System.Data.Entity.Migrations;

namespace DraviNix.MasterData.Migrations
{
    public sealed partial class initial : DbMigration
    {
        /// <summary>
        /// Creates the tables one after another; since none references another through a
        /// constraint, the order here does not affect whether Up succeeds.
        /// </summary>
        public override void Up()
        {
            // ItemID and ReferenceID are nullable because c.Int() is called without nullable:
            // false. TransactionID, UserID and Status are required. Description has no maxLength,
            // so on SQL Server it maps to an unlimited nvarchar(max) column.
            CreateTable(
                "dbo.StockInTransactionDetails",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        TransactionID = c.Int(nullable: false),
                        TranID = c.Guid(nullable: false),
                        TranDate = c.DateTime(nullable: false),
                        TranTime = c.DateTime(nullable: false),
                        ItemID = c.Int(),
                        UserID = c.Int(nullable: false),
                        Status = c.Int(nullable: false),
                        ReferenceID = c.Int(),
                        Description = c.String(),
                    })
                .PrimaryKey(t => t.ID);
            
            // The six quantity columns use decimal(18,2): up to 16 digits before the point and two
            // after, so the largest value is 9999999999999999.99, and an amount such as 12.345 is
            // stored rounded to two places. All six may be null. UserName is capped at 30
            // characters and Added_ComputerName at 50, and the columns do not accept longer
            // values.
            CreateTable(
                "dbo.StockInTransactions",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        TransactionID = c.Int(nullable: false),
                        ItemID = c.Int(nullable: false),
                        Added_UserID = c.Int(nullable: false),
                        CompanyID = c.Int(nullable: false),
                        Added_ComputerName = c.String(maxLength: 50),
                        UserName = c.String(maxLength: 30),
                        WarehouseID = c.Int(),
                        SupplierID = c.Int(),
                        QuantityIn_Requisition = c.Decimal(precision: 18, scale: 2),
                        QuantityIn_Stock = c.Decimal(precision: 18, scale: 2),
                        QuantityIn_Rate_Stock = c.Decimal(precision: 18, scale: 2),
                        QuantityOut_Requisition = c.Decimal(precision: 18, scale: 2),
                        QuantityOut_Stock = c.Decimal(precision: 18, scale: 2),
                        QuantityOut_Rate_Stock = c.Decimal(precision: 18, scale: 2),
                        Description = c.String(maxLength: 50),
                    })
                .PrimaryKey(t => t.ID);
            
            // CheckSum is a SQL Server rowversion. The database writes a new value each time the
            // row is inserted or updated, so comparing it with a stored copy shows whether the row
            // changed since it was read.
            CreateTable(
                "dbo.StockTakingTransactionDetails",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        TransactionID = c.Int(nullable: false),
                        ItemID = c.Int(nullable: false),
                        WarehouseID = c.Int(),
                        Description = c.String(),
                        CheckSum = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        CompanyID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ID);
            
            // UserName is required here with a 50-character limit, which is longer than the 30
            // used in the stock-in and stock-out headers. Remarks and Added_ApplicationVersion may
            // be null.
            CreateTable(
                "dbo.StockTakingTransactions",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        Remarks = c.String(maxLength: 50),
                        UserName = c.String(nullable: false, maxLength: 50),
                        Added_UserID = c.Int(nullable: false),
                        Added_ApplicationVersion = c.String(maxLength: 20),
                        CheckSum = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        CompanyID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ID);
            
            // A Description of at most 50 characters is required here. This table has no ItemID
            // column, unlike the other three details tables.
            CreateTable(
                "dbo.StockOutTransactionDetails",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        TransactionID = c.Int(nullable: false),
                        Description = c.String(nullable: false, maxLength: 50),
                        CheckSum = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        CompanyID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ID);
            
            // The stock-out header holds only the adding user, an optional UserName, the
            // rowversion CheckSum and the company.
            CreateTable(
                "dbo.StockOutTransactions",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        Added_UserID = c.Int(nullable: false),
                        UserName = c.String(maxLength: 30),
                        CheckSum = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        CompanyID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ID);
            
            // WOValue is a required decimal(18,2), so every write-off detail row must carry an
            // amount no larger than 9999999999999999.99.
            CreateTable(
                "dbo.WriteOffRegisterDetails",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        TransactionID = c.Int(nullable: false),
                        ItemID = c.Int(nullable: false),
                        WOValue = c.Decimal(nullable: false, precision: 18, scale: 2),
                        CheckSum = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        CompanyID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ID);
            
            // Write-off headers keep two parallel sets of audit columns, Added_ and Edit_. All
            // Added_ strings are required. All Edit_ dates, Guids, IDs, counters and statuses are
            // non-nullable too, so an inserted row must supply them before any edit happens. Only
            // the Edit_ name strings may be null.
            CreateTable(
                "dbo.WriteOffRegisters",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        UserName = c.String(nullable: false, maxLength: 30),
                        AddedDate = c.DateTime(nullable: false),
                        AddedTime = c.DateTime(nullable: false),
                        Added_ApplicationID = c.Int(nullable: false),
                        Added_ApplicationVersion = c.String(nullable: false, maxLength: 20),
                        Added_ApplicationUpdateCounter = c.Int(nullable: false),
                        Added_UserID = c.Int(nullable: false),
                        Added_AssemblyName = c.String(nullable: false, maxLength: 50),
                        Added_ClassName = c.String(nullable: false, maxLength: 50),
                        Added_FormName = c.String(nullable: false, maxLength: 50),
                        Added_OperationName = c.String(nullable: false, maxLength: 50),
                        Added_ComputerName = c.String(nullable: false, maxLength: 50),
                        Added_SrcDBInstanceName = c.String(nullable: false, maxLength: 50),
                        Added_SrcDBName = c.String(nullable: false, maxLength: 50),
                        Added_TranID = c.Guid(nullable: false),
                        Added_TranDate = c.DateTime(nullable: false),
                        Added_TranTime = c.DateTime(nullable: false),
                        Added_BaseTranID = c.Guid(nullable: false),
                        Added_BaseTranDate = c.DateTime(nullable: false),
                        Added_Status = c.Int(nullable: false),
                        EditDate = c.DateTime(nullable: false),
                        EditTime = c.DateTime(nullable: false),
                        Edit_ApplicationID = c.Int(nullable: false),
                        Edit_ApplicationVersion = c.String(nullable: false, maxLength: 20),
                        Edit_ApplicationUpdateCounter = c.Int(nullable: false),
                        Edit_UserID = c.Int(nullable: false),
                        Edit_AssemblyName = c.String(maxLength: 50),
                        Edit_ClassName = c.String(maxLength: 50),
                        Edit_FormName = c.String(maxLength: 50),
                        Edit_OperationName = c.String(maxLength: 50),
                        Edit_ComputerName = c.String(maxLength: 50),
                        Edit_SrcDBInstanceName = c.String(maxLength: 50),
                        Edit_SrcDBName = c.String(maxLength: 50),
                        Edit_TranID = c.Guid(nullable: false),
                        Edit_TranDate = c.DateTime(nullable: false),
                        Edit_TranTime = c.DateTime(nullable: false),
                        Edit_BaseTranID = c.Guid(nullable: false),
                        Edit_BaseTranDate = c.DateTime(nullable: false),
                        Edit_Status = c.Int(nullable: false),
                        CheckSum = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        CompanyID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ID);
            
        }
        
        /// <summary>
        /// Drops the tables in the reverse of the order Up created them. Dropping a table removes
        /// all its rows, so running Down discards every stock and write-off record held in these
        /// eight tables.
        /// </summary>
        public override void Down()
        {
            DropTable("dbo.WriteOffRegisters");
            DropTable("dbo.WriteOffRegisterDetails");
            DropTable("dbo.StockOutTransactions");
            DropTable("dbo.StockOutTransactionDetails");
            DropTable("dbo.StockTakingTransactions");
            DropTable("dbo.StockTakingTransactionDetails");
            DropTable("dbo.StockInTransactions");
            DropTable("dbo.StockInTransactionDetails");
        }
    }
}
