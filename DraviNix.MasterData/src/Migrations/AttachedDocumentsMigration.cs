/*
 * Moves the database schema forward or back one step with Entity Framework migrations. Up adds an
 * AttachedDocuments table, whose rows can each point at a company, work order, product or sales
 * order, and extends LanmetoWorkOrders with two dates and a priority code. Down undoes these
 * changes in reverse dependency order, so Up followed by Down leaves the schema as it was.
 */
namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AttachedDocumentsMigration : DbMigration
    {
        public override void Up()
        {
            // All four link columns are nullable, so a document may belong to none, one or several
            // owners; each link column gets its own index so lookups by owner avoid a table scan.
            CreateTable(
                "dbo.AttachedDocuments",
                c => new
                    {
                        AttachedDocumentId = c.Int(nullable: false, identity: true),
                        Description = c.String(maxLength: 100),
                        CompanyId = c.Int(),
                        LanmetoWorkOrderId = c.Int(),
                        ProductId = c.Int(),
                        SalesOrderId = c.Int(),
                        CreatedDate = c.DateTime(nullable: false),
                        FileName = c.String(maxLength: 200),
                        DocumentData = c.Binary(),
                    })
                .PrimaryKey(t => t.AttachedDocumentId)
                .ForeignKey("dbo.Companies", t => t.CompanyId)
                .ForeignKey("dbo.LanmetoWorkOrders", t => t.LanmetoWorkOrderId)
                .ForeignKey("dbo.Products", t => t.ProductId)
                .ForeignKey("dbo.SalesOrders", t => t.SalesOrderId)
                .Index(t => t.CompanyId)
                .Index(t => t.ProductId)
                .Index(t => t.SalesOrderId)
                .Index(t => t.LanmetoWorkOrderId);
            
            AddColumn("dbo.LanmetoWorkOrders", "RequestedDate", c => c.DateTime());
            AddColumn("dbo.LanmetoWorkOrders", "PlannedDate", c => c.DateTime());
            // Rows already in LanmetoWorkOrders take the default 2001, which lets a NOT NULL
            // column be added to a filled table; the foreign key added below then needs a Codes
            // row with CodeId 2001, or that step fails.
            AddColumn("dbo.LanmetoWorkOrders", "PriorityCOID", c => c.Int(nullable: false, defaultValue: 2001));
            CreateIndex("dbo.LanmetoWorkExecutionDetails", "LanmetoWorkExecutionId");
            CreateIndex("dbo.LanmetoWorkOrders", "PriorityCOID");
            // With cascadeDelete, deleting an execution deletes its detail rows, and deleting a
            // Codes row deletes every work order that points at it.
            AddForeignKey("dbo.LanmetoWorkExecutionDetails", "LanmetoWorkExecutionId", "dbo.LanmetoWorkExecutions", "LanmetoWorkExecutionId", cascadeDelete: true);
            AddForeignKey("dbo.LanmetoWorkOrders", "PriorityCOID", "dbo.Codes", "CodeId", cascadeDelete: true);
        }
        
        public override void Down()
        {
            // Constraints and indexes are dropped before the columns and table they cover, since
            // SQL Server refuses to drop a column that one of them still uses.
            DropForeignKey("dbo.AttachedDocuments", "SalesOrderId", "dbo.SalesOrders");
            DropForeignKey("dbo.AttachedDocuments", "ProductId", "dbo.Products");
            DropForeignKey("dbo.AttachedDocuments", "LanmetoWorkOrderId", "dbo.LanmetoWorkOrders");
            DropForeignKey("dbo.AttachedDocuments", "CompanyId", "dbo.Companies");
            DropForeignKey("dbo.LanmetoWorkOrders", "PriorityCOID", "dbo.Codes");
            DropForeignKey("dbo.LanmetoWorkExecutionDetails", "LanmetoWorkExecutionId", "dbo.LanmetoWorkExecutions");
            DropIndex("dbo.LanmetoWorkOrders", new[] { "PriorityCOID" });
            DropIndex("dbo.LanmetoWorkExecutionDetails", new[] { "LanmetoWorkExecutionId" });
            DropIndex("dbo.AttachedDocuments", new[] { "LanmetoWorkOrderId" });
            DropIndex("dbo.AttachedDocuments", new[] { "SalesOrderId" });
            DropIndex("dbo.AttachedDocuments", new[] { "ProductId" });
            DropIndex("dbo.AttachedDocuments", new[] { "CompanyId" });
            DropColumn("dbo.LanmetoWorkOrders", "PriorityCOID");
            DropColumn("dbo.LanmetoWorkOrders", "PlannedDate");
            DropColumn("dbo.LanmetoWorkOrders", "RequestedDate");
            DropTable("dbo.AttachedDocuments");
        }
    }
}
