using System.CodeDom.Compiler;
using System.Data.Entity.Infrastructure.Annotations;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Builders;
using System.Data.Entity.Migrations.Infrastructure;
using System.Data.Entity.Migrations.Model;
using System;

namespace DraviNix.MasterData.Migrations
{
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class _20190607_eresstuff7 : DbMigration, IMigrationMetadata
    {
        
        string IMigrationMetadata.Id
        {
            get { return "201906071141276_20190607_eresstuff-7"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }

        private readonly global::System.Resources.ResourceManager Resources = new global::System.Resources.ResourceManager(typeof(Configuration));

        public override void Up()
        {
            AddColumn("dbo.LanmetoContractInvoices", "CounterCutOffDate", c => c.DateTime(false));
            AddColumn("dbo.LanmetoContracts", "InvoicingFrequency", c => c.Int(false));
            AddColumn("dbo.LanmetoContracts", "InvoicingMonthCorrection", c => c.Int(false));
            AddColumn("dbo.LanmetoContracts", "FirstPriceIndexCorrection", c => c.DateTime());
        }
        
        public override void Down()
        {
            DropColumn("dbo.LanmetoContracts", "FirstPriceIndexCorrection");
            DropColumn("dbo.LanmetoContracts", "InvoicingMonthCorrection");
            DropColumn("dbo.LanmetoContracts", "InvoicingFrequency");
            DropColumn("dbo.LanmetoContractInvoices", "CounterCutOffDate");
        }
    }
}
