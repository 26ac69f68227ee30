/*
 * Creates and removes the database schema for two tables: company records and company office
 * entries. Up creates dbo.Company, keyed by a database-generated COM_ID, and dbo.CompanyOffices,
 * keyed by four integer columns. Down drops both tables in the reverse of the order Up created
 * them. No foreign key is declared between the tables, so the database does not check that an
 * office's COM_ID matches an existing company.
 */
namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class initial : DbMigration
    {
        /// <summary>
        /// Entity Framework runs this when migrating forward; each CreateTable call adds one table
        /// with the column types, lengths and nullability listed.
        /// </summary>
        public override void Up()
        {
            // The database assigns COM_ID on insert. SQL Server rewrites the rowversion column
            // COM_TIMESTAMP on every insert and update, so Entity Framework can use it to detect
            // concurrent edits.
            CreateTable(
                "dbo.Company",
                c => new
                    {
                        COM_ID = c.Int(nullable: false, identity: true),
                        COM_NAME = c.String(nullable: false, maxLength: 50),
                        COM_ADDRESS = c.String(maxLength: 50),
                        COM_PHONE_NO = c.String(maxLength: 50),
                        COM_EMAIL = c.String(maxLength: 50),
                        COM_GSTIN = c.String(maxLength: 15),
                        COM_PAN_NO = c.String(maxLength: 50),
                        COM_NATURE_OF_BUSINESS = c.Int(),
                        COM_CITY = c.String(maxLength: 50),
                        COM_STATE = c.String(maxLength: 50),
                        COM_COUNTRY = c.String(maxLength: 50),
                        COM_PINCODE = c.String(maxLength: 20),
                        COM_PROMOTER = c.String(maxLength: 50),
                        COM_MANAGING_DIRECTOR = c.String(maxLength: 50),
                        COM_PROPRIETOR = c.String(maxLength: 20),
                        COM_BOND = c.Decimal(precision: 18, scale: 2),
                        COM_SEZ_UNIT = c.Decimal(precision: 18, scale: 2),
                        COM_FREE_TRADE_ZONE = c.Decimal(precision: 18, scale: 2),
                        COM_GOVT = c.Decimal(precision: 18, scale: 2),
                        COM_PUBLIC_SECTOR = c.Decimal(precision: 18, scale: 2),
                        COM_PRIVATE_SECTOR = c.Decimal(precision: 18, scale: 2),
                        COM_NEAREST_RAILHEAD = c.Int(),
                        COM_DISTANCE = c.Int(),
                        COM_RECORD_LOCK = c.Boolean(nullable: false),
                        COM_DELETED = c.Boolean(nullable: false),
                        COM_LATTITUDE = c.Decimal(precision: 18, scale: 2),
                        COM_LONGITUDE = c.Decimal(nullable: false, precision: 18, scale: 2),
                        COM_CREATED_BY = c.Int(),
                        COM_MODIFIED_BY = c.Int(),
                        COM_UPLOADED_ON = c.Int(),
                        COM_TIMESTAMP = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        COM_REMARK = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.COM_ID);
            
            // A row is unique only by the full combination of COM_ID, CMO_ID, CMO_SBU and CMO_BRH.
            // For example, (1,1,1,1) and (1,1,1,2) can both exist, but inserting (1,1,1,1) twice
            // fails.
            CreateTable(
                "dbo.CompanyOffices",
                c => new
                    {
                        COM_ID = c.Int(nullable: false),
                        CMO_ID = c.Int(nullable: false),
                        CMO_SBU = c.Int(nullable: false),
                        CMO_BRH = c.Int(nullable: false),
                        CMO_TIMESTAMP = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        CMO_CREATED_BY = c.Int(nullable: false),
                        CMO_MODIFIED_BY = c.Int(),
                        CMO_MODIFIED_DATE = c.Int(),
                    })
                .PrimaryKey(t => new { t.COM_ID, t.CMO_ID, t.CMO_SBU, t.CMO_BRH });
            
        }
        
        /// <summary>
        /// Reverses Up; dropping the tables also deletes every row they hold.
        /// </summary>
        public override void Down()
        {
            // Drops the tables in the reverse of their creation order.
            DropTable("dbo.CompanyOffices");
            DropTable("dbo.Company");
        }
    }
}
