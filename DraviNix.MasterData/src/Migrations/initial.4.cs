/*
 * Creates the schema for hubs and the locations and products assigned to them by defining three
 * tables when the migration is applied. Each table has an identity integer key and the same audit
 * columns (active flag, creator, updater and their timestamps), plus a server-maintained
 * rowversion, a sort order and an integer status. HubLocations and HubProducts hold HubId as a
 * plain non-null integer, and no foreign key or index is declared here. Down does nothing, so
 * rolling this migration back leaves all three tables in place.
 */
namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class initial : DbMigration
    {
        /// <summary>
        /// Runs when the migration is applied. The three CreateTable calls are independent because
        /// none references another table, so their order does not matter.
        /// </summary>
        public override void Up()
        {
            // HubName is required, while both descriptions may be null; all three allow up to 50
            // characters. Precision 0 on the DateTime columns keeps whole seconds only. The
            // RowVersion column is filled by the database on every insert and update, which lets
            // EF detect concurrent edits.
            CreateTable(
                "dbo.Hubs",
                c => new
                    {
                        HubId = c.Int(nullable: false, identity: true),
                        HubName = c.String(nullable: false, maxLength: 50),
                        CompanyId = c.Int(nullable: false),
                        HubLongDesc = c.String(maxLength: 50),
                        HubShortDesc = c.String(maxLength: 50),
                        IsActive = c.Boolean(nullable: false),
                        CreatedBy = c.String(nullable: false, maxLength: 20),
                        CreatedDateTime = c.DateTime(nullable: false, precision: 0),
                        UpdatedBy = c.String(nullable: false, maxLength: 20),
                        UpdatedDateTime = c.DateTime(nullable: false, precision: 0),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        SortOrder = c.Int(nullable: false),
                        Status = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.HubId);
            
            // Links one hub to one location by their ids. The table has no unique constraint, so
            // the same pair can appear more than once.
            CreateTable(
                "dbo.HubLocations",
                c => new
                    {
                        HubLocationId = c.Int(nullable: false, identity: true),
                        HubId = c.Int(nullable: false),
                        LocationId = c.Int(nullable: false),
                        IsActive = c.Boolean(nullable: false),
                        CreatedBy = c.String(nullable: false, maxLength: 20),
                        CreatedDateTime = c.DateTime(nullable: false, precision: 0),
                        UpdatedBy = c.String(nullable: false, maxLength: 20),
                        UpdatedDateTime = c.DateTime(nullable: false, precision: 0),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        SortOrder = c.Int(nullable: false),
                        Status = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.HubLocationId);
            
            // The quantity columns use precision 18 and scale 2, so they hold up to 16 digits
            // before the point and two after, with 9999999999999999.99 as the largest value.
            CreateTable(
                "dbo.HubProducts",
                c => new
                    {
                        HubProductId = c.Int(nullable: false, identity: true),
                        HubId = c.Int(nullable: false),
                        ProductId = c.Int(nullable: false),
                        MinSalesQty = c.Decimal(nullable: false, precision: 18, scale: 2),
                        MaxSalesQty = c.Decimal(nullable: false, precision: 18, scale: 2),
                        MinOrderQty = c.Decimal(nullable: false, precision: 18, scale: 2),
                        MaxOrderQty = c.Decimal(nullable: false, precision: 18, scale: 2),
                        IsActive = c.Boolean(nullable: false),
                        CreatedBy = c.String(nullable: false, maxLength: 20),
                        CreatedDateTime = c.DateTime(nullable: false, precision: 0),
                        UpdatedBy = c.String(nullable: false, maxLength: 20),
                        UpdatedDateTime = c.DateTime(nullable: false, precision: 0),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        SortOrder = c.Int(nullable: false),
                        Status = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.HubProductId);
            
        }
        
        /// <summary>
        /// Empty, so reverting this migration makes no schema change.
        /// </summary>
        public override void Down()
        {
        }
    }
}
