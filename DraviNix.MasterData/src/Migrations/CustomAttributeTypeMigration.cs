namespace DraviNix.MasterData.Migrations {
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class CustomAttributeTypeMigration : DbMigration, IMigrationMetadata {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Configuration));

        string IMigrationMetadata.Id {
            get { return "201909130935392_20190913-1"; }
        }

        string IMigrationMetadata.Source {
            get { return null; }
        }

        string IMigrationMetadata.Target {
            get { return Resources.GetString("Target"); }
        }

        public override void Up() {
            try {
                var q = $"If Not Exists (Select 1 From Codes Where CodeId = {(int) GenericData.AttributeTypes.Undefined}) Insert into Codes (CodeId, CoidGroup, Description) values ({(int) GenericData.AttributeTypes.Undefined}, 'AttributeTypes', '{GenericData.AttributeTypes.Undefined}')";
                Sql(q);
            }
            catch {
                // ignored
            }

            AddColumn("dbo.CustomAttributes", "AttributeTypeCOID", c => c.Int(false, defaultValue: (int) GenericData.AttributeTypes.Undefined));
            AddColumn("dbo.CustomAttributes", "AttributeType", c => c.Int(false));
            AddColumn("dbo.CustomAttributes", "ProductCodeSuffix", c => c.String());
            AddColumn("dbo.CustomAttributes", "ProductDescriptionSuffix", c => c.String());
            AddColumn("dbo.CommercialActions", "DiscountRate2", c => c.Decimal(precision: 18, scale: 2));
            AddColumn("dbo.CommercialActions", "DiscountAmount2", c => c.Decimal(precision: 18, scale: 2));
            AlterColumn("dbo.CommercialActions", "DiscountRate1", c => c.Decimal(precision: 18, scale: 2));
            AlterColumn("dbo.CommercialActions", "DiscountAmount1", c => c.Decimal(precision: 18, scale: 2));
            AlterColumn("dbo.CommercialActions", "Qty1", c => c.Decimal(precision: 18, scale: 2));
            AlterColumn("dbo.CommercialActions", "Price1", c => c.Decimal(precision: 18, scale: 2));
            AlterColumn("dbo.CommercialActions", "Qty2", c => c.Decimal(precision: 18, scale: 2));
            AlterColumn("dbo.CommercialActions", "Price2", c => c.Decimal(precision: 18, scale: 2));
            CreateIndex("dbo.CustomAttributes", "AttributeTypeCOID");
            AddForeignKey("dbo.CustomAttributes", "AttributeTypeCOID", "dbo.Codes", "CodeId");
        }

        public override void Down() {
            DropForeignKey("dbo.CustomAttributes", "AttributeTypeCOID", "dbo.Codes");
            DropIndex("dbo.CustomAttributes", new[] { "AttributeTypeCOID" });
            AlterColumn("dbo.CommercialActions", "Price2", c => c.Decimal(false, precision: 18, scale: 2));
            AlterColumn("dbo.CommercialActions", "Qty2", c => c.Decimal(false, precision: 18, scale: 2));
            AlterColumn("dbo.CommercialActions", "Price1", c => c.Decimal(false, precision: 18, scale: 2));
            AlterColumn("dbo.CommercialActions", "Qty1", c => c.Decimal(false, precision: 18, scale: 2));
            AlterColumn("dbo.CommercialActions", "DiscountAmount1", c => c.Decimal(false, precision: 18, scale: 2));
            AlterColumn("dbo.CommercialActions", "DiscountRate1", c => c.Decimal(false, precision: 18, scale: 2));
            DropColumn("dbo.CommercialActions", "DiscountAmount2");
            DropColumn("dbo.CommercialActions", "DiscountRate2");
            DropColumn("dbo.CustomAttributes", "ProductDescriptionSuffix");
            DropColumn("dbo.CustomAttributes", "ProductCodeSuffix");
            DropColumn("dbo.CustomAttributes", "AttributeType");
            DropColumn("dbo.CustomAttributes", "AttributeTypeCOID");
        }
    }
}
