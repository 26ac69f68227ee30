/*
 * Extends the schema around product serial numbers with eight new tables for contracts, work
 * orders, work executions and their detail lines, histories, price indexes, serial customers and
 * serial number details. Up creates the tables, then adds nullable link columns, indexes and
 * foreign keys to ProductSerialNumbers and LanmetoCounters, and re-adds the ProductSerialNumbers
 * key to Products that it dropped first. Down removes all 24 foreign keys and 24 indexes Up
 * created, then changes ProductSerialNumbers.ProductId, drops the added columns and tables, and
 * restores that ProductId index and key without cascade delete. The class pairs with its designer
 * part, which supplies the migration id that EF records.
 */
namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public sealed partial class _20190605_LanmetoStuff_1 : DbMigration
    {
        /// <summary>
        /// Up builds eight tables, then adds three nullable columns to two existing tables, four
        /// indexes and four foreign keys on them. The ProductSerialNumbers index and key on
        /// ProductId that its first two steps remove are among those four indexes and four keys.
        /// </summary>
        public override void Up()
        {
            // The Products key and its index are dropped here and rebuilt at the end of Up with
            // cascadeDelete on. That way a column change between these two points is not blocked
            // by the old constraint.
            DropForeignKey("dbo.ProductSerialNumbers", "ProductId", "dbo.Products");
            // The index goes with the key and is recreated with the other ProductSerialNumbers
            // indexes near the end of Up, before the key that uses it is added back.
            DropIndex("dbo.ProductSerialNumbers", new[] { "ProductId" });
            // Every contract requires a serial number, a customer company, three dates and all fee
            // and copy-count values. Deleting a company removes its contracts through the cascade,
            // while a serial number still named by a contract cannot be deleted, since that key
            // has no cascade. The fee columns are decimal(18,2), so only two decimal places are
            // kept.
            CreateTable(
                "dbo.LanmetoContracts",
                c => new
                    {
                        LanmetoContractId = c.Int(nullable: false, identity: true),
                        ProductSerialNumberId = c.Int(nullable: false),
                        CustomerId = c.Int(nullable: false),
                        ContractDate = c.DateTime(nullable: false),
                        ValidFrom = c.DateTime(nullable: false),
                        ValidTo = c.DateTime(nullable: false),
                        FeeMachine = c.Decimal(nullable: false, precision: 18, scale: 2),
                        CopyCountBW = c.Int(nullable: false),
                        CopyCountColor = c.Int(nullable: false),
                        FeeColorExtra = c.Decimal(nullable: false, precision: 18, scale: 2),
                        FeeColorContract = c.Decimal(nullable: false, precision: 18, scale: 2),
                        FeeBWExtra = c.Decimal(nullable: false, precision: 18, scale: 2),
                        FeeBWContract = c.Decimal(nullable: false, precision: 18, scale: 2),
                    })
                .PrimaryKey(t => t.LanmetoContractId)
                .ForeignKey("dbo.Companies", t => t.CustomerId, cascadeDelete: true)
                .ForeignKey("dbo.ProductSerialNumbers", t => t.ProductSerialNumberId)
                .Index(t => t.ProductSerialNumberId)
                .Index(t => t.CustomerId);
            
            // LanmetoWorkExecutions references LanmetoWorkOrders, which is created after it. EF emits
            // foreign key constraints only after all tables in the migration exist, so this order
            // works.
            CreateTable(
                "dbo.LanmetoWorkExecutions",
                c => new
                    {
                        LanmetoWorkExecutionId = c.Int(nullable: false, identity: true),
                        LanmetoWorkOrderId = c.Int(nullable: false),
                        LanmetoWorkExecutionLocationCOID = c.Int(nullable: false),
                        LanmetoWorkExecutionTypeCOID = c.Int(),
                        LanmetoWorkExecutionResultCOID = c.Int(),
                        WorkSalesDetailTypeCOID = c.Int(nullable: false),
                        TravelSalesDetailTypeCOID = c.Int(nullable: false),
                        UserId = c.Int(nullable: false),
                        TravelTime = c.Int(nullable: false),
                        DatetTimeFrom = c.DateTime(nullable: false),
                        DatetTimeTo = c.DateTime(nullable: false),
                        TravelDistance = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.LanmetoWorkExecutionId)
                .ForeignKey("dbo.Codes", t => t.LanmetoWorkExecutionLocationCOID)
                .ForeignKey("dbo.Codes", t => t.LanmetoWorkExecutionResultCOID)
                .ForeignKey("dbo.Codes", t => t.LanmetoWorkExecutionTypeCOID)
                .ForeignKey("dbo.LanmetoWorkOrders", t => t.LanmetoWorkOrderId)
                .ForeignKey("dbo.Codes", t => t.TravelSalesDetailTypeCOID)
                .ForeignKey("dbo.Users", t => t.UserId)
                .ForeignKey("dbo.Codes", t => t.WorkSalesDetailTypeCOID)
                .Index(t => t.LanmetoWorkOrderId)
                .Index(t => t.UserId)
                .Index(t => t.LanmetoWorkExecutionLocationCOID)
                .Index(t => t.LanmetoWorkExecutionTypeCOID)
                .Index(t => t.LanmetoWorkExecutionResultCOID)
                .Index(t => t.TravelSalesDetailTypeCOID)
                .Index(t => t.WorkSalesDetailTypeCOID);
            
            // Only CustomerId and LanmetoWorkOrderStateCOID are required here; serial number,
            // address and assigned user may be null. None of the five keys cascades, so deleting a
            // company, address, state code, serial number or user still named by a work order
            // fails. The same holds for deleting a work order that executions or histories still
            // point to.
            CreateTable(
                "dbo.LanmetoWorkOrders",
                c => new
                    {
                        LanmetoWorkOrderId = c.Int(nullable: false, identity: true),
                        ProductSerialNumberId = c.Int(),
                        CustomerId = c.Int(nullable: false),
                        CompanyAddressId = c.Int(),
                        LanmetoWorkOrderStateCOID = c.Int(nullable: false),
                        AssignedToUserId = c.Int(),
                        DateTime = c.DateTime(nullable: false),
                        Description = c.String(maxLength: 250),
                        Comment = c.String(),
                    })
                .PrimaryKey(t => t.LanmetoWorkOrderId)
                .ForeignKey("dbo.Companies", t => t.CustomerId)
                .ForeignKey("dbo.CompanyAddresses", t => t.CompanyAddressId)
                .ForeignKey("dbo.Codes", t => t.LanmetoWorkOrderStateCOID)
                .ForeignKey("dbo.ProductSerialNumbers", t => t.ProductSerialNumberId)
                .ForeignKey("dbo.Users", t => t.AssignedToUserId)
                .Index(t => t.ProductSerialNumberId)
                .Index(t => t.CustomerId)
                .Index(t => t.CompanyAddressId)
                .Index(t => t.LanmetoWorkOrderStateCOID)
                .Index(t => t.AssignedToUserId);
            
            // LanmetoWorkOrderId is nullable, so a history row may exist without any work order.
            CreateTable(
                "dbo.Histories",
                c => new
                    {
                        HistoryId = c.Int(nullable: false, identity: true),
                        DateTime = c.DateTime(nullable: false),
                        Description = c.String(),
                        LanmetoWorkOrderId = c.Int(),
                    })
                .PrimaryKey(t => t.HistoryId)
                .ForeignKey("dbo.LanmetoWorkOrders", t => t.LanmetoWorkOrderId)
                .Index(t => t.LanmetoWorkOrderId);
            
            // LanmetoWorkExecutionId is a plain int column with no foreign key or index in this
            // migration. The database does not enforce that a detail line points to an existing
            // execution.
            CreateTable(
                "dbo.LanmetoWorkExecutionDetails",
                c => new
                    {
                        LanmetoWorkExecutionDetailId = c.Int(nullable: false, identity: true),
                        ProductId = c.Int(nullable: false),
                        SalesDetailTypeCOID = c.Int(),
                        LanmetoWorkExecutionId = c.Int(nullable: false),
                        Description = c.String(),
                        Quantity = c.Decimal(nullable: false, precision: 18, scale: 2),
                        PriceExVat = c.Decimal(nullable: false, precision: 18, scale: 2),
                    })
                .PrimaryKey(t => t.LanmetoWorkExecutionDetailId)
                .ForeignKey("dbo.Products", t => t.ProductId)
                .ForeignKey("dbo.Codes", t => t.SalesDetailTypeCOID)
                .Index(t => t.ProductId)
                .Index(t => t.SalesDetailTypeCOID);
            
            // PriceIndexes has no unique index on Date, so the database accepts two values
            // for the same month.
            CreateTable(
                "dbo.PriceIndexes",
                c => new
                    {
                        PriceIndexId = c.Int(nullable: false, identity: true),
                        Date = c.DateTime(nullable: false),
                        Rate = c.Decimal(nullable: false, precision: 18, scale: 2),
                    })
                .PrimaryKey(t => t.PriceIndexId);
            
            // This table holds no serial-number column in this migration. A customer link here is
            // tied only to CustomerId.
            CreateTable(
                "dbo.ProductSerialCustomers",
                c => new
                    {
                        ProductSerialCustomerId = c.Int(nullable: false, identity: true),
                        CustomerId = c.Int(nullable: false),
                        DateFrom = c.DateTime(nullable: false),
                        DateTo = c.DateTime(),
                        Comment = c.String(maxLength: 250),
                    })
                .PrimaryKey(t => t.ProductSerialCustomerId)
                .ForeignKey("dbo.Companies", t => t.CustomerId)
                .Index(t => t.CustomerId);
            
            // A detail row carries its own ProductId and SerialNumber, separate from those of the
            // ProductSerialNumbers row it points to, and nothing in the schema requires the two
            // ProductIds to match. Both references are required.
            CreateTable(
                "dbo.ProductSerialNumberDetails",
                c => new
                    {
                        ProductSerialNumberDetailId = c.Int(nullable: false, identity: true),
                        ProductSerialNumberId = c.Int(nullable: false),
                        ProductId = c.Int(nullable: false),
                        SerialNumber = c.String(maxLength: 50),
                    })
                .PrimaryKey(t => t.ProductSerialNumberDetailId)
                .ForeignKey("dbo.Products", t => t.ProductId, cascadeDelete: true)
                .ForeignKey("dbo.ProductSerialNumbers", t => t.ProductSerialNumberId)
                .Index(t => t.ProductSerialNumberId)
                .Index(t => t.ProductId);
            
            // The new columns are nullable so the ALTER succeeds on tables that already hold rows.
            // Existing rows get null, meaning not linked.
            AddColumn("dbo.LanmetoCounters", "LanmetoWorkExecutionId", c => c.Int());
            // Each serial number can name at most one ReceptionDetails row and one DeliveryDetails
            // row; the keys that enforce this come after the indexes below.
            AddColumn("dbo.ProductSerialNumbers", "ReceptionDetailId", c => c.Int());
            AddColumn("dbo.ProductSerialNumbers", "DeliveryDetailId", c => c.Int());
            // This restores the ProductId index removed at the start of Up. Down drops it and
            // creates it again at its end, so both directions leave one ProductId index on
            // ProductSerialNumbers.
            CreateIndex("dbo.ProductSerialNumbers", "ProductId");
            CreateIndex("dbo.ProductSerialNumbers", "ReceptionDetailId");
            CreateIndex("dbo.ProductSerialNumbers", "DeliveryDetailId");
            CreateIndex("dbo.LanmetoCounters", "LanmetoWorkExecutionId");
            // DeliveryDetails is not created in this migration, so it must already exist. With no
            // cascade, a delivery line still named by a serial number cannot be deleted.
            AddForeignKey("dbo.ProductSerialNumbers", "DeliveryDetailId", "dbo.DeliveryDetails", "DeliveryDetailId");
            // This key is added only after LanmetoWorkExecutions exists. If it moved above the
            // CreateTable calls, the referenced table would be missing.
            AddForeignKey("dbo.LanmetoCounters", "LanmetoWorkExecutionId", "dbo.LanmetoWorkExecutions", "LanmetoWorkExecutionId");
            // Same rule as the delivery key: ReceptionDetails must already exist, and a reception
            // line named by a serial number cannot be deleted while the link stands.
            AddForeignKey("dbo.ProductSerialNumbers", "ReceptionDetailId", "dbo.ReceptionDetails", "ReceptionDetailId");
            // With cascade delete, removing a Product deletes its serial numbers. Serial numbers
            // that are still referenced by LanmetoContracts, LanmetoWorkOrders or
            // ProductSerialNumberDetails have no cascade on those keys, so such a delete fails
            // instead.
            AddForeignKey("dbo.ProductSerialNumbers", "ProductId", "dbo.Products", "ProductId", cascadeDelete: true);
        }
        
        /// <summary>
        /// Reverses Up. Every foreign key and index is dropped before any column or table, because
        /// SQL Server will not drop a column or table that a constraint or index still depends on.
        /// </summary>
        public override void Down()
        {
            // This removes the cascading key Up added last. It has to go before the column change
            // further down, since SQL Server will not alter a column that a foreign key uses.
            DropForeignKey("dbo.ProductSerialNumbers", "ProductId", "dbo.Products");
            DropForeignKey("dbo.ProductSerialNumberDetails", "ProductSerialNumberId", "dbo.ProductSerialNumbers");
            DropForeignKey("dbo.ProductSerialNumberDetails", "ProductId", "dbo.Products");
            DropForeignKey("dbo.ProductSerialCustomers", "CustomerId", "dbo.Companies");
            DropForeignKey("dbo.LanmetoWorkExecutionDetails", "SalesDetailTypeCOID", "dbo.Codes");
            DropForeignKey("dbo.LanmetoWorkExecutionDetails", "ProductId", "dbo.Products");
            // Keys from new tables into ProductSerialNumbers must be gone before those tables are
            // dropped, because ProductSerialNumbers itself stays.
            DropForeignKey("dbo.LanmetoContracts", "ProductSerialNumberId", "dbo.ProductSerialNumbers");
            DropForeignKey("dbo.ProductSerialNumbers", "ReceptionDetailId", "dbo.ReceptionDetails");
            DropForeignKey("dbo.LanmetoCounters", "LanmetoWorkExecutionId", "dbo.LanmetoWorkExecutions");
            DropForeignKey("dbo.LanmetoWorkExecutions", "WorkSalesDetailTypeCOID", "dbo.Codes");
            DropForeignKey("dbo.LanmetoWorkExecutions", "UserId", "dbo.Users");
            DropForeignKey("dbo.LanmetoWorkExecutions", "TravelSalesDetailTypeCOID", "dbo.Codes");
            // Executions and histories point to work orders, so both keys are dropped before the
            // LanmetoWorkOrders table.
            DropForeignKey("dbo.LanmetoWorkExecutions", "LanmetoWorkOrderId", "dbo.LanmetoWorkOrders");
            DropForeignKey("dbo.Histories", "LanmetoWorkOrderId", "dbo.LanmetoWorkOrders");
            DropForeignKey("dbo.LanmetoWorkOrders", "AssignedToUserId", "dbo.Users");
            DropForeignKey("dbo.LanmetoWorkOrders", "ProductSerialNumberId", "dbo.ProductSerialNumbers");
            DropForeignKey("dbo.LanmetoWorkOrders", "LanmetoWorkOrderStateCOID", "dbo.Codes");
            DropForeignKey("dbo.LanmetoWorkOrders", "CompanyAddressId", "dbo.CompanyAddresses");
            DropForeignKey("dbo.LanmetoWorkOrders", "CustomerId", "dbo.Companies");
            DropForeignKey("dbo.LanmetoWorkExecutions", "LanmetoWorkExecutionTypeCOID", "dbo.Codes");
            DropForeignKey("dbo.LanmetoWorkExecutions", "LanmetoWorkExecutionResultCOID", "dbo.Codes");
            DropForeignKey("dbo.LanmetoWorkExecutions", "LanmetoWorkExecutionLocationCOID", "dbo.Codes");
            DropForeignKey("dbo.ProductSerialNumbers", "DeliveryDetailId", "dbo.DeliveryDetails");
            DropForeignKey("dbo.LanmetoContracts", "CustomerId", "dbo.Companies");
            // These drops match the indexes Up created one for one, including the ProductId index
            // it restored on ProductSerialNumbers.
            DropIndex("dbo.ProductSerialNumberDetails", new[] { "ProductId" });
            DropIndex("dbo.ProductSerialNumberDetails", new[] { "ProductSerialNumberId" });
            DropIndex("dbo.ProductSerialCustomers", new[] { "CustomerId" });
            DropIndex("dbo.LanmetoWorkExecutionDetails", new[] { "SalesDetailTypeCOID" });
            DropIndex("dbo.LanmetoWorkExecutionDetails", new[] { "ProductId" });
            DropIndex("dbo.Histories", new[] { "LanmetoWorkOrderId" });
            DropIndex("dbo.LanmetoWorkOrders", new[] { "AssignedToUserId" });
            DropIndex("dbo.LanmetoWorkOrders", new[] { "LanmetoWorkOrderStateCOID" });
            DropIndex("dbo.LanmetoWorkOrders", new[] { "CompanyAddressId" });
            DropIndex("dbo.LanmetoWorkOrders", new[] { "CustomerId" });
            DropIndex("dbo.LanmetoWorkOrders", new[] { "ProductSerialNumberId" });
            DropIndex("dbo.LanmetoWorkExecutions", new[] { "WorkSalesDetailTypeCOID" });
            DropIndex("dbo.LanmetoWorkExecutions", new[] { "TravelSalesDetailTypeCOID" });
            DropIndex("dbo.LanmetoWorkExecutions", new[] { "LanmetoWorkExecutionResultCOID" });
            DropIndex("dbo.LanmetoWorkExecutions", new[] { "LanmetoWorkExecutionTypeCOID" });
            DropIndex("dbo.LanmetoWorkExecutions", new[] { "LanmetoWorkExecutionLocationCOID" });
            DropIndex("dbo.LanmetoWorkExecutions", new[] { "UserId" });
            DropIndex("dbo.LanmetoWorkExecutions", new[] { "LanmetoWorkOrderId" });
            DropIndex("dbo.LanmetoCounters", new[] { "LanmetoWorkExecutionId" });
            DropIndex("dbo.ProductSerialNumbers", new[] { "DeliveryDetailId" });
            DropIndex("dbo.ProductSerialNumbers", new[] { "ReceptionDetailId" });
            // This index must be gone before the AlterColumn below, since SQL Server rejects
            // altering a column an index depends on. It is created again at the end of Down.
            DropIndex("dbo.ProductSerialNumbers", new[] { "ProductId" });
            DropIndex("dbo.LanmetoContracts", new[] { "CustomerId" });
            DropIndex("dbo.LanmetoContracts", new[] { "ProductSerialNumberId" });
            // ProductId goes back to nullable here, so rolling back cannot fail on existing rows.
            // The reverse step in Up would fail if any serial number had a null ProductId.
            AlterColumn("dbo.ProductSerialNumbers", "ProductId", c => c.Int());
            // The index and key on these columns were dropped above, so the columns can now be
            // removed, and every link from a serial number to reception and delivery lines is
            // lost.
            DropColumn("dbo.ProductSerialNumbers", "DeliveryDetailId");
            DropColumn("dbo.ProductSerialNumbers", "ReceptionDetailId");
            // The key to LanmetoWorkExecutions was already dropped, so this column can be removed
            // even though its target table still exists at this point.
            DropColumn("dbo.LanmetoCounters", "LanmetoWorkExecutionId");
            // Tables are dropped in reverse dependency order. Details and executions go before the
            // work orders and serial numbers they reference.
            DropTable("dbo.ProductSerialNumberDetails");
            // With every key already dropped, no table here is still referenced by a constraint,
            // so each drop succeeds and the rows in it are lost.
            DropTable("dbo.ProductSerialCustomers");
            DropTable("dbo.PriceIndexes");
            DropTable("dbo.Histories");
            DropTable("dbo.LanmetoWorkExecutionDetails");
            DropTable("dbo.LanmetoWorkOrders");
            DropTable("dbo.LanmetoWorkExecutions");
            // ProductSerialNumbers is not dropped; the ProductSerial migration creates it, so Down
            // only removes what Up added to it.
            DropTable("dbo.LanmetoContracts");
            // The plain ProductId index and key are rebuilt without cascade delete, matching the
            // schema before Up. They must come after the column change above.
            CreateIndex("dbo.ProductSerialNumbers", "ProductId");
            // Without cascadeDelete, deleting a product that still has serial numbers fails after
            // rollback instead of removing those serial numbers.
            AddForeignKey("dbo.ProductSerialNumbers", "ProductId", "dbo.Products", "ProductId");
        }
    }
}
