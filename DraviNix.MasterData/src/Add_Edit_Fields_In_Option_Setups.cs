/*
 * Adds a required boolean Edited column to the four stock and write-off header tables, and Down
 * removes it again.
 */
using System;
using System.Data.Entity.Migrations;

public partial class Add_Edit_Fields_In_Option_Setups : DbMigration
{
    public override void Up()
    {
        // Each new column is non-nullable, so every row already in these tables must receive a
        // value when the column is added.
        AddColumn("dbo.WriteOffRegisters", "Edited", c => c.Boolean(nullable: false));
        AddColumn("dbo.StockTakingTransactions", "Edited", c => c.Boolean(nullable: false));
        AddColumn("dbo.StockInTransactions", "Edited", c => c.Boolean(nullable: false));
        AddColumn("dbo.StockOutTransactions", "Edited", c => c.Boolean(nullable: false));
    }
    
    public override void Down()
    {
        DropColumn("dbo.StockOutTransactions", "Edited");
        DropColumn("dbo.StockInTransactions", "Edited");
        DropColumn("dbo.StockTakingTransactions", "Edited");
        DropColumn("dbo.WriteOffRegisters", "Edited");
    }
}
