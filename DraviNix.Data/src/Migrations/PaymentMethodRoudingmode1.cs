/*
 * Adds a rounding mode to every payment method as a required reference into the Codes table. Up
 * first inserts the Round code if it is absent, then adds the column with that code as its
 * default, indexes it and links it to Codes; Down removes the link, the index and the column.
 */
namespace DraviNix.Data.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class PaymentMethodRoudingmode1 : DbMigration
    {
        public override void Up()
        {
            try
            {
                // {0} is the enum's integer value, used as CodeId, and {1} formats as the enum
                // member's name for Description; IF NOT EXISTS stops a second insert of the same
                // code.
                Sql(String.Format("IF NOT EXISTS (SELECT 1 FROM Codes WHERE CodeId = {0}) Insert into Codes (CodeId, CoidGroup, Description) values ({0}, 'RoundingModes', '{1}')", 
                                  (int)GenericData.RoundingModes.Round, 
                                  GenericData.RoundingModes.Round));
            }
            catch { } // no issue if it fails, will by default set to the existing omde anyway
            
            // Existing rows take the Round value, so the matching Codes row must exist before the
            // foreign key below is added.
            AddColumn("dbo.PaymentMethods", "RoundingModeCOID", c => c.Int(nullable: false, defaultValue: (int)GenericData.RoundingModes.Round));
            CreateIndex("dbo.PaymentMethods", "RoundingModeCOID");
            // With cascadeDelete, deleting that Codes row also deletes every payment method that
            // references it.
            AddForeignKey("dbo.PaymentMethods", "RoundingModeCOID", "dbo.Codes", "CodeId", cascadeDelete: true);
        }
        
        public override void Down()
        {
            // The key and index go before the column, because SQL Server refuses to drop a column
            // that they still depend on.
            DropForeignKey("dbo.PaymentMethods", "RoundingModeCOID", "dbo.Codes");
            DropIndex("dbo.PaymentMethods", new[] { "RoundingModeCOID" });
            DropColumn("dbo.PaymentMethods", "RoundingModeCOID");
        }
    }
}
