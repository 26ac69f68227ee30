/*
 * Builds the column definitions that an Entity Framework code-first migration passes to its
 * table-creation calls. Each method of the nested cache takes a ColumnBuilder and returns one
 * generic object holding a fixed number of ColumnModel values, in constructor argument order. The
 * methods keep no state and share nothing but the builder they are handed, so they can be called
 * in any order.
 */
namespace DraviNix.Data.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Builders;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Data.Entity.Migrations.Model;
    
    public sealed partial class initial : DbMigration, IMigrationMetadata
    {
        [Serializable]
        private sealed partial class ColumnFactoryCache
        {
            /// <summary>
            /// Produces twelve columns: three required integers, two strings of at most 50
            /// characters, an optional integer, four optional decimals, an 8-byte binary column and
            /// a final required integer.
            /// </summary>
            internal CateringTable2<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel> CreateColumnSet12(ColumnBuilder c)
            {
                // The arguments are positional, so moving a line changes which element of the
                // returned object holds that column.
                return new CateringTable2<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Int(nullable: false),
                    c.Int(nullable: false),
                    c.Int(nullable: false),
                    c.String(maxLength: 50),
                    c.String(maxLength: 50),
                    c.Int(),
                    c.Decimal(precision: 18, scale: 2),
                    c.Decimal(precision: 18, scale: 2),
                    c.Decimal(precision: 18, scale: 2),
                    c.Decimal(precision: 18, scale: 2),
                    c.Binary(maxLength: 8),
                    c.Int(nullable: false));
            }
            
            /// <summary>
            /// Produces seventeen columns. The first is a required identity integer, so the
            /// database assigns its values rather than the inserting code.
            /// </summary>
            internal CateringTableSalesTransactionDetail2<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel> CreateColumnSet17(ColumnBuilder c)
            {
                // Precision 18 with scale 2 leaves 16 digits before the point, so the largest
                // storable value is 9999999999999999.99.
                return new CateringTableSalesTransactionDetail2<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Int(nullable: false, identity: true),
                    c.Int(nullable: false),
                    c.Int(nullable: false),
                    c.Int(nullable: false),
                    c.Int(nullable: false),
                    c.Int(nullable: false),
                    c.String(maxLength: 50),
                    c.Int(),
                    c.Decimal(precision: 18, scale: 2),
                    c.Decimal(precision: 18, scale: 2),
                    c.Decimal(precision: 18, scale: 2),
                    c.Decimal(precision: 18, scale: 2),
                    c.Decimal(precision: 18, scale: 2),
                    c.Int(),
                    c.Decimal(precision: 18, scale: 2),
                    c.String(maxLength: 30),
                    c.String(maxLength: 50));
            }
            
            /// <summary>
            /// Produces thirteen columns. Here the 50-character string, three flags and the decimal
            /// are all required.
            /// </summary>
            internal PaymentMethod2<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel> CreateColumnSet13(ColumnBuilder c)
            {
                // The three c.String() calls set no maxLength, so this builder puts no length
                // limit on those columns.
                return new PaymentMethod2<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Int(nullable: false),
                    c.String(nullable: false, maxLength: 50),
                    c.Boolean(nullable: false),
                    c.Boolean(nullable: false),
                    c.Boolean(nullable: false),
                    c.Decimal(nullable: false, precision: 18, scale: 2),
                    c.String(),
                    c.String(),
                    c.String(),
                    c.Boolean(nullable: false),
                    c.String(maxLength: 20),
                    c.Binary(maxLength: 8),
                    c.Int(nullable: false));
            }
        }
    }
}
