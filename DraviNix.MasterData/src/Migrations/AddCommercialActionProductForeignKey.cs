/*
 * Links CommercialActionProducts rows to their CommercialActions parent through an indexed foreign
 * key on CommercialActionId, and on rollback removes the key first and then the index, the reverse
 * of Up.
 */
using System.Data.Entity.Migrations;

namespace DraviNix.MasterData.Migrations
{
    public partial class AddCommercialActionProductForeignKey : DbMigration
    {
        public override void Up()
        {
            CreateIndex("dbo.CommercialActionProducts", "CommercialActionId");
            // With cascadeDelete, deleting a CommercialActions row also deletes its
            // CommercialActionProducts rows.
            AddForeignKey("dbo.CommercialActionProducts", "CommercialActionId", "dbo.CommercialActions", "CommercialActionId", cascadeDelete: true);
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.CommercialActionProducts", "CommercialActionId", "dbo.CommercialActions");
            DropIndex("dbo.CommercialActionProducts", new[] { "CommercialActionId" });
        }
    }
}
