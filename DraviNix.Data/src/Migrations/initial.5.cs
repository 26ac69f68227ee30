/*
 * Builds the column definitions for several tables in an Entity Framework migration, with one
 * method per table shape. Each method takes a ColumnBuilder, asks it for one ColumnModel per
 * column, and passes them positionally to the constructor of its generic return type. Because they
 * are positional, changing the order of the builder calls changes which column each constructor
 * slot gets. The methods read no fields and share no state, so they can be called in any order.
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
        private sealed partial class ColumnFactoryCache
        {
            /// <summary>
            /// The six columns mix non-nullable ints and a non-nullable boolean with a string
            /// capped at 50 characters and two binary columns. One binary column has no length
            /// limit, and the other is capped at 8 bytes.
            /// </summary>
            internal Picture2<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel> CreateSixColumns(ColumnBuilder c)
            {
                return new Picture2<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Int(nullable: false),
                    c.String(maxLength: 50),
                    c.Boolean(nullable: false),
                    c.Binary(),
                    c.Binary(maxLength: 8),
                    c.Int(nullable: false));
            }
            
            /// <summary>
            /// Every column except the 8-byte binary one is declared non-nullable, including the
            /// unbounded string and both DateTime columns.
            /// </summary>
            internal PriceList2<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel> CreateSevenColumns(ColumnBuilder c)
            {
                return new PriceList2<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Int(nullable: false),
                    c.String(nullable: false),
                    c.DateTime(nullable: false),
                    c.DateTime(nullable: false),
                    c.Int(nullable: false),
                    c.Binary(maxLength: 8),
                    c.Int(nullable: false));
            }
            
            /// <summary>
            /// Both leading ints are non-nullable and the string is capped at 30 characters. It is
            /// declared after them, so it reaches the constructor as the third argument.
            /// </summary>
            internal ProductBarcode2<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel> CreateFiveColumns(ColumnBuilder c)
            {
                return new ProductBarcode2<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Int(nullable: false),
                    c.Int(nullable: false),
                    c.String(maxLength: 30),
                    c.Binary(maxLength: 8),
                    c.Int(nullable: false));
            }
            
            /// <summary>
            /// Only four columns, and the 8-byte binary column comes last here, unlike the other
            /// shapes, where a non-nullable int follows it.
            /// </summary>
            internal Role2<ColumnModel, ColumnModel, ColumnModel, ColumnModel> CreateFourColumns(ColumnBuilder c)
            {
                return new Role2<ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Int(nullable: false),
                    c.String(maxLength: 50),
                    c.Int(nullable: false),
                    c.Binary(maxLength: 8));
            }
            
            /// <summary>
            /// The first column is an identity int, so the database generates its values. Int and
            /// decimal columns without nullable: false do not force NOT NULL. Decimal precision 18
            /// with scale 2 allows 16 digits before the point and 2 after, so the largest value is
            /// 9999999999999999.99.
            /// </summary>
            internal SalesTransactionDetail2<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel> CreateSixteenColumns(ColumnBuilder c)
            {
                return new SalesTransactionDetail2<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Int(nullable: false, identity: true),
                    c.Int(nullable: false),
                    c.Int(nullable: false),
                    c.Int(nullable: false),
                    c.String(maxLength: 50),
                    c.Int(),
                    c.Int(),
                    c.Decimal(precision: 18, scale: 2),
                    c.Decimal(precision: 18, scale: 2),
                    c.Decimal(precision: 18, scale: 2),
                    c.Decimal(precision: 18, scale: 2),
                    c.Decimal(precision: 18, scale: 2),
                    c.Int(),
                    c.Decimal(precision: 18, scale: 2),
                    c.String(maxLength: 50),
                    c.String(maxLength: 30));
            }
            
            /// <summary>
            /// The first column is an identity int, like the first column of the sixteen-column
            /// shape. The string column has no maxLength, so the provider's default length applies.
            /// The third DateTime does not pass nullable: false, unlike the first two.
            /// </summary>
            internal SalesTransaction2<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel> CreateNineColumnsFromBuilder(ColumnBuilder c)
            {
                return new SalesTransaction2<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Int(nullable: false, identity: true),
                    c.DateTime(nullable: false),
                    c.DateTime(nullable: false),
                    c.Int(),
                    c.Int(nullable: false),
                    c.DateTime(),
                    c.Int(nullable: false),
                    c.String(),
                    c.Int());
            }
            
            /// <summary>
            /// The two leading strings are required and capped at 25 characters. The two
            /// 11-character strings and the 32-character string may be null.
            /// </summary>
            internal User2<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel> CreateNineColumnsWithStrings(ColumnBuilder c)
            {
                return new User2<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Int(nullable: false),
                    c.String(nullable: false, maxLength: 25),
                    c.String(nullable: false, maxLength: 25),
                    c.Int(nullable: false),
                    c.String(maxLength: 11),
                    c.String(maxLength: 11),
                    c.Binary(maxLength: 8),
                    c.String(maxLength: 32),
                    c.Int(nullable: false));
            }
        }
    }
}
