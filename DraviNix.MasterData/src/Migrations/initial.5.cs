/*
 * Defines an Entity Framework code-first migration that builds the initial master-data schema of
 * three independent tables: clients, companies and regions. Up creates each table with its columns
 * and an identity primary key, and Down removes all three in the reverse of their creation order,
 * so applying Up and then Down leaves none of them behind.
 */
namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class initial : DbMigration
    {
        /// <summary>
        /// Columns given as nullable: false become NOT NULL. Value columns without that flag, such
        /// as ClientValue1 or CompanyOption1, allow NULL. Strings without maxLength become
        /// nvarchar(max).
        /// </summary>
        public override void Up()
        {
            // ClientNumber is an identity column, so the database assigns it on insert and inserts
            // must not supply it. The decimal columns hold 18 digits with 2 after the point, so
            // 12345.678 is stored as 12345.68.
            CreateTable(
                "dbo.Clients",
                c => new
                    {
                        ClientNumber = c.Int(nullable: false, identity: true),
                        Active = c.Int(nullable: false),
                        DigitalSignageDefault = c.Int(nullable: false),
                        ClientOption1 = c.Int(nullable: false),
                        ClientOption2 = c.Int(nullable: false),
                        ClientOption3 = c.Int(nullable: false),
                        ClientOption4 = c.Int(nullable: false),
                        ClientValue1 = c.Int(),
                        ClientValue2 = c.Int(),
                        ClientValue3 = c.Int(),
                        ClientName = c.String(maxLength: 50),
                        ClientStatus = c.Int(nullable: false),
                        WhenCreated = c.DateTime(nullable: false),
                        WhoCreated = c.String(),
                        WhenModified = c.DateTime(nullable: false),
                        WhoModified = c.String(),
                        ls1 = c.Decimal(precision: 18, scale: 2),
                        ls2 = c.Decimal(precision: 18, scale: 2),
                        ls3 = c.Int(),
                        RoomNumber = c.String(maxLength: 50),
                        GSTValue = c.String(maxLength: 50),
                        ConnectionString = c.String(maxLength: 50),
                        Active1 = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ClientNumber);
            
            // CompanyName allows up to 200 characters and CompanyAddress1 has no length limit.
            // CompanyGroup and CompanyCompanyGroup are separate nullable int columns with no
            // foreign key between this table and any other.
            CreateTable(
                "dbo.Companies",
                c => new
                    {
                        CompanyNumber = c.Int(nullable: false, identity: true),
                        CompanyStatus = c.Int(nullable: false),
                        CompanyOnlineData = c.Int(),
                        CompanyOnlineImages = c.Int(),
                        CompanyDefaultCust = c.Int(),
                        CompanyName = c.String(maxLength: 200),
                        CompanyAddress1 = c.String(),
                        CompanyDefaultCurrency = c.Decimal(precision: 18, scale: 2),
                        CompanyCountry = c.Int(),
                        CompanyLoggedInUser = c.Decimal(precision: 18, scale: 2),
                        CompanyValue1 = c.Decimal(precision: 18, scale: 2),
                        CompanyValue2 = c.Decimal(precision: 18, scale: 2),
                        CompanyValue3 = c.Decimal(precision: 18, scale: 2),
                        CompanyValue4 = c.Decimal(precision: 18, scale: 2),
                        CompanyCompanyGroup = c.Int(),
                        CompanyOption1 = c.Int(),
                        CompanyOption2 = c.Int(),
                        CompanyTelephone = c.String(maxLength: 50),
                        CompanyFax = c.String(maxLength: 50),
                        CompanyCountryCode = c.String(maxLength: 50),
                        Active = c.Int(nullable: false),
                        CompanyGroup = c.Int(),
                    })
                .PrimaryKey(t => t.CompanyNumber);
            
            // RegionStoreNumber is required, while RegionName is capped at 10 characters.
            // VersionNumber is a SQL Server rowversion that the database sets and changes on every
            // row update. Entity Framework compares it to detect conflicting concurrent edits.
            CreateTable(
                "dbo.Regions",
                c => new
                    {
                        RegionNumber = c.Int(nullable: false, identity: true),
                        RegionStoreNumber = c.String(nullable: false, maxLength: 50),
                        RegionName = c.String(maxLength: 10),
                        VersionNumber = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        Active = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.RegionNumber);
            
        }
        
        /// <summary>
        /// Each DropTable also discards every row in that table, so rolling this migration back
        /// loses all client, company and region data.
        /// </summary>
        public override void Down()
        {
            // The drops run in the reverse of the order in which Up created the tables.
            DropTable("dbo.Regions");
            DropTable("dbo.Companies");
            DropTable("dbo.Clients");
        }
    }
}
