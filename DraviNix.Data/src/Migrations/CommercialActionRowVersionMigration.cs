/*
 * Replaces the RowVersion column of dbo.CommercialActions with a nullable binary column of at most
 * 8 bytes, and Down turns it back into a SQL Server rowversion.
 */
namespace DraviNix.Data.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class CommercialActionRowVersionMigration : DbMigration
    {
        public override void Up()
        {
            // Dropping the column first discards every stored RowVersion value, so existing rows
            // start with null in the re-added column.
            DropColumn("dbo.CommercialActions", "RowVersion");
            AddColumn("dbo.CommercialActions", "RowVersion", c => c.Binary(maxLength: 8));
            AlterColumn("dbo.CommercialActions", "RowVersion", c => c.Binary(maxLength: 8));
        }
        
        public override void Down()
        {
            // As in Up, the column is dropped and re-added, as non-nullable and server-generated.
            DropColumn("dbo.CommercialActions", "RowVersion");
            AddColumn("dbo.CommercialActions", "RowVersion", c => c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"));
        }
    }
}
