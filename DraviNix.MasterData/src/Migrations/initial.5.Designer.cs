namespace DraviNix.MasterData.Migrations {
    using System;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Builders;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Data.Entity.Migrations.Model;
    using System.Resources;

    public sealed partial class initial : DbMigration, IMigrationMetadata {
        #region Designer Helpers
        private sealed partial class CachedColumnFactories {
            internal ColumnQuad<ColumnModel, ColumnModel, ColumnModel, ColumnModel>
                BuildIdAndRowVersionColumns(ColumnBuilder c)
            {
                return
                new ColumnQuad<ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Int(nullable: false, identity: true),
                    c.String(nullable: false, maxLength: 50),
                    c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                    c.Int(nullable: false));
            }

            internal ColumnSextet<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>
                BuildFlaggedStringColumns(ColumnBuilder c)
            {
                return
                new ColumnSextet<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Int(nullable: false, identity: true),
                    c.String(maxLength: 30),
                    c.String(),
                    c.String(),
                    c.String(),
                    c.Int(nullable: false));
            }

            internal ColumnSeptet<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>
                BuildIntegerAndDecimalColumns(ColumnBuilder c)
            {
                return
                new ColumnSeptet<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Int(nullable: false, identity: true),
                    c.Int(nullable: false),
                    c.Int(nullable: false),
                    c.Decimal(nullable: false, precision: 18, scale: 2),
                    c.Int(nullable: false),
                    c.String(maxLength: 100),
                    c.Int(nullable: false));
            }

            internal ColumnNonet<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>
                BuildTimestampedColumns(ColumnBuilder c)
            {
                return
                new ColumnNonet<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Int(nullable: false, identity: true),
                    c.Int(nullable: false),
                    c.Int(nullable: false),
                    c.DateTime(nullable: false),
                    c.Int(nullable: false),
                    c.DateTime(nullable: false),
                    c.Int(nullable: false),
                    c.String(),
                    c.Int(nullable: false));
            }

            internal ColumnOctet<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>
                BuildBinaryAndStringColumns(ColumnBuilder c)
            {
                return
                new ColumnOctet<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Int(nullable: false, identity: true),
                    c.String(maxLength: 50),
                    c.Decimal(nullable: false, precision: 18, scale: 2),
                    c.Boolean(nullable: false),
                    c.Int(nullable: false),
                    c.String(maxLength: 200),
                    c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                    c.Int(nullable: false));
            }

            internal ColumnQuintet<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>
                BuildIntColumnsWithRowVersion(ColumnBuilder c)
            {
                return
                new ColumnQuintet<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Int(nullable: false, identity: true),
                    c.Int(nullable: false),
                    c.Int(nullable: false),
                    c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                    c.Int(nullable: false));
            }

            internal ColumnQuadIdentity<ColumnModel, ColumnModel, ColumnModel, ColumnModel>
                BuildStringPairColumns(ColumnBuilder c)
            {
                return
                new ColumnQuadIdentity<ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Int(nullable: false, identity: true),
                    c.String(nullable: false, maxLength: 20),
                    c.String(maxLength: 20),
                    c.Int(nullable: false));
            }

            internal ColumnQuadText<ColumnModel, ColumnModel, ColumnModel, ColumnModel>
                BuildStringAndBooleanColumns(ColumnBuilder c)
            {
                return
                new ColumnQuadText<ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Int(nullable: false),
                    c.String(maxLength: 150),
                    c.String(maxLength: 250),
                    c.Boolean(nullable: false));
            }

            internal ColumnNonetMixed<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>
                BuildDecimalAndStringColumns(ColumnBuilder c)
            {
                return
                new ColumnNonetMixed<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Int(nullable: false, identity: true),
                    c.Int(nullable: false),
                    c.Int(nullable: false),
                    c.Decimal(nullable: false, precision: 18, scale: 2),
                    c.Decimal(precision: 18, scale: 2),
                    c.Decimal(precision: 18, scale: 2),
                    c.Decimal(precision: 18, scale: 2),
                    c.String(),
                    c.Int(nullable: false));
            }
        }
        #endregion
    }
}
