/*
 * Defines five column-factory methods for an Entity Framework 6 migration, each turning the
 * ColumnBuilder that a CreateTable-style call supplies into a fixed, positional group of column
 * definitions. None of the methods holds state, so each call returns new ColumnModel objects and
 * they can be called in any order. In every group the first column is a non-null identity int and
 * the last two are a store-generated rowversion followed by a non-null int. The position of each
 * argument is its slot in the returned tuple, so inserting, removing or reordering a column shifts
 * every later slot.
 */
using System;
using System.Data.Entity;
using System.Data.Entity.Migrations;
namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public sealed partial class initial : DbMigration, System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata
    {
        private sealed partial class CachedColumnFactories
        {
            
            /// <summary>
            /// Builds twelve columns: identity key, two required ints, one required money-style
            /// decimal, then optional decimals of scale 3, 6 and 2, an optional short string, the
            /// rowversion and a required int.
            /// </summary>
            internal PricingColumnTuple<System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel> BuildPricingColumns(System.Data.Entity.Migrations.Builders.ColumnBuilder c)
            {
                // Decimal(18, 2) leaves 16 digits before the point (largest 9999999999999999.99),
                // scale 3 leaves 15 and scale 6 leaves 12, so a value such as 1234567890123.5 fits
                // scale 3 but overflows scale 6. Columns that omit nullable are created as
                // nullable, so only the first four and the last two reject NULL. The 30-character
                // string limit is enforced by the database column type.
                return new PricingColumnTuple<System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel>(
                    c.Int(nullable: false, identity: true),
                    c.Int(nullable: false),
                    c.Int(nullable: false),
                    c.Decimal(nullable: false, precision: 18, scale: 2),
                    c.Decimal(precision: 18, scale: 3),
                    c.Decimal(precision: 18, scale: 6),
                    c.Decimal(precision: 18, scale: 2),
                    c.Decimal(precision: 18, scale: 2),
                    c.Decimal(precision: 18, scale: 2),
                    c.String(maxLength: 30),
                    c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                    c.Int(nullable: false));
            }
            /// <summary>
            /// Builds eight columns: identity key, two required ints, two required booleans, an
            /// optional string of up to 50 characters, the rowversion and a required int.
            /// </summary>
            internal FlagColumnTuple<System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel> BuildFlagColumns(System.Data.Entity.Migrations.Builders.ColumnBuilder c)
            {
                // Both booleans are non-null, so inserts must supply them or rely on a default set
                // elsewhere. The rowversion is filled in by SQL Server on every insert and update,
                // and timestamp: true lets Entity Framework treat it as a concurrency token, so a
                // stale row version makes an update affect no rows.
                return new FlagColumnTuple<System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel>(
                    c.Int(nullable: false, identity: true),
                    c.Int(nullable: false),
                    c.Int(nullable: false),
                    c.Boolean(nullable: false),
                    c.Boolean(nullable: false),
                    c.String(maxLength: 50),
                    c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                    c.Int(nullable: false));
            }
            /// <summary>
            /// Builds six columns: identity key, an optional string of up to 50 characters, a
            /// required boolean, an optional unbounded binary, the rowversion and a required int.
            /// </summary>
            internal NameColumnTuple<System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel> BuildNameColumns(System.Data.Entity.Migrations.Builders.ColumnBuilder c)
            {
                // Binary() with no length maps to varbinary(max) on SQL Server, unlike the
                // rowversion column, which is fixed-length and never written by the application.
                return new NameColumnTuple<System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel>(
                    c.Int(nullable: false, identity: true),
                    c.String(maxLength: 50),
                    c.Boolean(nullable: false),
                    c.Binary(),
                    c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                    c.Int(nullable: false));
            }
            /// <summary>
            /// Builds eight columns: identity key, three required ints, an optional string of up to
            /// 50 characters, an optional unbounded string, the rowversion and a required int.
            /// </summary>
            internal AuditColumnTuple<System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel> BuildAuditColumns(System.Data.Entity.Migrations.Builders.ColumnBuilder c)
            {
                // String() without maxLength becomes nvarchar(max), so that column has no length
                // check in the database while the one before it is capped at 50 characters.
                return new AuditColumnTuple<System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel>(
                    c.Int(nullable: false, identity: true),
                    c.Int(nullable: false),
                    c.Int(nullable: false),
                    c.Int(nullable: false),
                    c.String(maxLength: 50),
                    c.String(),
                    c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                    c.Int(nullable: false));
            }
            /// <summary>
            /// Builds fourteen columns: identity key, two required ints, nine optional decimals of
            /// precision 18 and scale 2, the rowversion and a required int.
            /// </summary>
            internal AmountColumnTuple<System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel> BuildAmountColumns(System.Data.Entity.Migrations.Builders.ColumnBuilder c)
            {
                // All nine decimals share precision 18 and scale 2, so each holds up to 16 whole
                // digits and rounds or rejects extra fractional digits depending on the provider.
                // They are nullable, so a missing amount stays NULL rather than 0. Their slots
                // differ only by position, so the order below decides which amount lands in which
                // tuple item.
                return new AmountColumnTuple<System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel>(
                    c.Int(nullable: false, identity: true),
                    c.Int(nullable: false),
                    c.Int(nullable: false),
                    c.Decimal(precision: 18, scale: 2),
                    c.Decimal(precision: 18, scale: 2),
                    c.Decimal(precision: 18, scale: 2),
                    c.Decimal(precision: 18, scale: 2),
                    c.Decimal(precision: 18, scale: 2),
                    c.Decimal(precision: 18, scale: 2),
                    c.Decimal(precision: 18, scale: 2),
                    c.Decimal(precision: 18, scale: 2),
                    c.Decimal(precision: 18, scale: 2),
                    c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                    c.Int(nullable: false));
            }
        }
    }
}
