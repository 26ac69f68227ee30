namespace DraviNix.Data.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Builders;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Data.Entity.Migrations.Model;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed partial class initial : DbMigration, IMigrationMetadata
    {
        [Serializable]
        private sealed partial class ColumnFactoryCache
        {
            internal Product2<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel> BuildWideTableColumns(ColumnBuilder c)
            {
                return new Product2<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Int(nullable: false),
                    c.String(nullable: false, maxLength: 20),
                    c.String(),
                    c.Int(nullable: false),
                    c.String(nullable: false, maxLength: 50),
                    c.Int(),
                    c.Int(),
                    c.Int(nullable: false),
                    c.Int(nullable: false),
                    c.Decimal(nullable: false, precision: 18, scale: 2),
                    c.Boolean(nullable: false),
                    c.String(),
                    c.Int(nullable: false),
                    c.Binary(maxLength: 8),
                    c.Int(nullable: false));
            }
            
            internal ProductCategory2<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel> BuildCompactColumns(ColumnBuilder c)
            {
                return new ProductCategory2<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Int(nullable: false),
                    c.String(nullable: false, maxLength: 50),
                    c.Int(nullable: false),
                    c.Binary(maxLength: 8),
                    c.Int(nullable: false));
            }
            
            internal ProductFamily2<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel> BuildSummaryColumns(ColumnBuilder c)
            {
                return new ProductFamily2<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Int(nullable: false),
                    c.String(nullable: false, maxLength: 50),
                    c.Int(nullable: false),
                    c.Binary(maxLength: 8),
                    c.Int(nullable: false));
            }
            
            internal ProductDepartment2<ColumnModel, ColumnModel, ColumnModel, ColumnModel> BuildBinaryColumns(ColumnBuilder c)
            {
                return new ProductDepartment2<ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Int(nullable: false),
                    c.String(nullable: false, maxLength: 50),
                    c.Binary(maxLength: 8),
                    c.Int(nullable: false));
            }
            
            internal Code2<ColumnModel, ColumnModel, ColumnModel, ColumnModel> BuildDefaultColumns(ColumnBuilder c)
            {
                return new Code2<ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Int(nullable: false),
                    c.String(nullable: false, maxLength: 40),
                    c.String(nullable: false, maxLength: 50),
                    c.Binary());
            }
            
            internal Vat2<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel> BuildOrderColumns(ColumnBuilder c)
            {
                return new Vat2<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Int(nullable: false),
                    c.String(maxLength: 10),
                    c.String(maxLength: 50),
                    c.Decimal(nullable: false, precision: 18, scale: 2),
                    c.String(),
                    c.Int(),
                    c.Binary(maxLength: 8),
                    c.Int(nullable: false));
            }
            
            internal Shop<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel> BuildNameColumns(ColumnBuilder c)
            {
                return new Shop<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Int(nullable: false),
                    c.String(maxLength: 20),
                    c.String(maxLength: 50),
                    c.String(maxLength: 50),
                    c.Binary(maxLength: 8),
                    c.Int(nullable: false));
            }
            
            internal PosColumnTuple<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel> BuildGuidColumns(ColumnBuilder c)
            {
                return new PosColumnTuple<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Int(nullable: false),
                    c.Guid(nullable: false),
                    c.Int(nullable: false),
                    c.DateTime(nullable: false),
                    c.Binary(maxLength: 8),
                    c.Int(nullable: false));
            }
        }
    }
}
