/*
 * Links each delivery condition to an optional CostTypes row through a new nullable ProfitTypeId
 * column, with its own index and foreign key, and removes all three on downgrade.
 */
#pragma warning disable CS1591

namespace DraviNix.MasterData.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class DeliveryConditionProfitType : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.DeliveryConditions", "ProfitTypeId", c => c.Int());
            CreateIndex("dbo.DeliveryConditions", "ProfitTypeId");
            AddForeignKey("dbo.DeliveryConditions", "ProfitTypeId", "dbo.CostTypes", "CostTypeId");
        }
        
        public override void Down()
        {
            // The key is dropped before the column it uses, the reverse of the order in Up.
            DropForeignKey("dbo.DeliveryConditions", "ProfitTypeId", "dbo.CostTypes");
            DropIndex("dbo.DeliveryConditions", new[] { "ProfitTypeId" });
            DropColumn("dbo.DeliveryConditions", "ProfitTypeId");
        }
    }
}
