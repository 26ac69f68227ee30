/*
 * Builds Entity Framework column definitions for the initial migration as positional tuples of
 * ColumnModel objects created from the ColumnBuilder passed in. Each factory method returns its
 * own column layout, and every layout starts with a non-nullable identity int and ends with a
 * rowversion binary followed by a non-nullable int. The methods keep no state, so they can be
 * called in any order. Only the position of a ColumnModel in the tuple identifies its column, so
 * reordering the arguments changes which column a caller receives.
 */
using System;
using System.Data.Entity.Migrations;
    
namespace DraviNix.MasterData.Migrations
{
    using System.Data.Entity;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Builders;
    using System.Data.Entity.Migrations.Model;
    
    public sealed partial class initial : DbMigration
    {
        private sealed partial class CachedColumnFactories
        {
            /// <summary>
            /// Six columns in this order: identity int, required string of at most 50 characters,
            /// required int, optional string of at most 30 characters, rowversion, and required
            /// int.
            /// </summary>
            internal ColumnTupleSixA<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel> CreateVersionedEntityColumns(ColumnBuilder c)
            {
                // The fixed-length binary column marked as a timestamp with store type rowversion
                // is filled by SQL Server and changes on every update of the row. Entity Framework
                // can use it as a concurrency token, and inserts never supply its value.
                return new ColumnTupleSixA<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Int(nullable: false, identity: true),
                    c.String(nullable: false, maxLength: 50),
                    c.Int(nullable: false),
                    c.String(maxLength: 30),
                    c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                    c.Int(nullable: false));
            }
            
            /// <summary>
            /// Yields the same column definitions as CreateVersionedEntityColumns but in a
            /// different tuple type, so either layout can be edited without touching the other.
            /// </summary>
            internal ColumnTupleSixB<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel> CreateVersionedRecordColumns(ColumnBuilder c)
            {
                return new ColumnTupleSixB<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Int(nullable: false, identity: true),
                    c.String(nullable: false, maxLength: 50),
                    c.Int(nullable: false),
                    c.String(maxLength: 30),
                    c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                    c.Int(nullable: false));
            }
            
            /// <summary>
            /// Same as the six-column versioned layout without the required int in third place:
            /// identity, required 50-character string, optional 30-character string, rowversion,
            /// required int.
            /// </summary>
            internal ColumnTupleFiveA<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel> CreateNamedVersionedColumns(ColumnBuilder c)
            {
                return new ColumnTupleFiveA<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Int(nullable: false, identity: true),
                    c.String(nullable: false, maxLength: 50),
                    c.String(maxLength: 30),
                    c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                    c.Int(nullable: false));
            }
            
            /// <summary>
            /// Puts two required ints after the identity where other layouts have strings, so this
            /// layout has no text column.
            /// </summary>
            internal ColumnTupleFiveB<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel> CreateKeyedVersionColumns(ColumnBuilder c)
            {
                return new ColumnTupleFiveB<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Int(nullable: false, identity: true),
                    c.Int(nullable: false),
                    c.Int(nullable: false),
                    c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                    c.Int(nullable: false));
            }
            
            /// <summary>
            /// Smallest layout, with four columns: identity, required 50-character string,
            /// rowversion, required int.
            /// </summary>
            internal ColumnTupleFour<ColumnModel, ColumnModel, ColumnModel, ColumnModel> CreateNamedColumnPair(ColumnBuilder c)
            {
                return new ColumnTupleFour<ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Int(nullable: false, identity: true),
                    c.String(nullable: false, maxLength: 50),
                    c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                    c.Int(nullable: false));
            }
            
            /// <summary>
            /// Three required ints follow the identity, then the usual rowversion and required int.
            /// </summary>
            internal ColumnTupleSixC<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel> CreateQuadKeyColumns(ColumnBuilder c)
            {
                return new ColumnTupleSixC<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Int(nullable: false, identity: true),
                    c.Int(nullable: false),
                    c.Int(nullable: false),
                    c.Int(nullable: false),
                    c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                    c.Int(nullable: false));
            }
            
            internal ColumnTupleEight<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel> CreateExtendedColumns(ColumnBuilder c)
            {
                // Of the three strings, the first is required with at most 30 characters and the
                // second is optional with at most 100. The third has no maxLength and no nullable
                // argument, so it is nullable and unbounded, which SQL Server maps to
                // nvarchar(max).
                return new ColumnTupleEight<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Int(nullable: false, identity: true),
                    c.Int(nullable: false),
                    c.Int(nullable: false),
                    c.String(nullable: false, maxLength: 30),
                    c.String(maxLength: 100),
                    c.String(),
                    c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                    c.Int(nullable: false));
            }
        }
    }
}
