namespace DraviNix.Data.Migrations
{
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Builders;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Data.Entity.Migrations.Model;
    
    public sealed partial class initial : DbMigration, IMigrationMetadata
    {
        private sealed partial class ColumnFactoryCache
        {
            internal FourColumnSetA<ColumnModel, ColumnModel, ColumnModel, ColumnModel> BuildIdAndBinaryColumns(ColumnBuilder c) {
                return new FourColumnSetA<ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Int(nullable: false),
                    c.String(maxLength: 2),
                    c.String(nullable: false, maxLength: 50),
                    c.Binary(maxLength: 8));
            }
            internal EighteenColumnSet<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel> BuildEighteenColumns(ColumnBuilder c) {
                return new EighteenColumnSet<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Int(nullable: false),
                    c.Int(nullable: false),
                    c.Int(nullable: false),
                    c.Int(nullable: false),
                    c.Int(nullable: false),
                    c.Int(nullable: false),
                    c.Int(nullable: false),
                    c.String(maxLength: 15),
                    c.String(maxLength: 15),
                    c.Int(nullable: false),
                    c.Binary(),
                    c.String(maxLength: 100),
                    c.String(maxLength: 50),
                    c.Int(),
                    c.String(),
                    c.Int(nullable: false),
                    c.Binary(maxLength: 8),
                    c.Int(nullable: false));
            }
            internal EightColumnSet<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel> BuildEightColumns(ColumnBuilder c) {
                return new EightColumnSet<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Int(nullable: false),
                    c.String(maxLength: 50),
                    c.Int(nullable: false),
                    c.Int(nullable: false),
                    c.Int(nullable: false),
                    c.Int(nullable: false),
                    c.Binary(maxLength: 8),
                    c.Int(nullable: false));
            }
            internal FourColumnSetB<ColumnModel, ColumnModel, ColumnModel, ColumnModel> BuildStringAndBinaryColumns(ColumnBuilder c) {
                return new FourColumnSetB<ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Int(nullable: false),
                    c.String(maxLength: 50),
                    c.Binary(maxLength: 8),
                    c.Int(nullable: false));
            }
            internal NineColumnSet<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel> BuildNineColumns(ColumnBuilder c) {
                return new NineColumnSet<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Int(nullable: false),
                    c.String(maxLength: 50),
                    c.Decimal(nullable: false, precision: 18, scale: 2),
                    c.Boolean(nullable: false),
                    c.Int(nullable: false),
                    c.String(maxLength: 200),
                    c.Int(nullable: false),
                    c.Binary(maxLength: 8),
                    c.Int(nullable: false));
            }
            internal FourColumnSetC<ColumnModel, ColumnModel, ColumnModel, ColumnModel> BuildIntColumns(ColumnBuilder c) {
                return new FourColumnSetC<ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Int(nullable: false, identity: true),
                    c.Int(nullable: false),
                    c.Int(nullable: false),
                    c.Int(nullable: false));
            }
            internal FourColumnSetD<ColumnModel, ColumnModel, ColumnModel, ColumnModel> BuildFlaggedStringColumns(ColumnBuilder c) {
                return new FourColumnSetD<ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Int(nullable: false, identity: true),
                    c.String(nullable: false, maxLength: 20),
                    c.String(maxLength: 20),
                    c.Int(nullable: false));
            }
            internal FourColumnSetE<ColumnModel, ColumnModel, ColumnModel, ColumnModel> BuildStringAndBooleanColumns(ColumnBuilder c) {
                return new FourColumnSetE<ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Int(nullable: false),
                    c.String(maxLength: 150),
                    c.String(maxLength: 250),
                    c.Boolean(nullable: false));
            }
        }
    }
}
