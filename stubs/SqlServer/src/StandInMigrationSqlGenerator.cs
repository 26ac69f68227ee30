// Stand-in for SQL Server (served here by PostgreSQL through Npgsql): the migrations SQL generator.
// It writes PostgreSQL DDL for EF's migration operations as SQL Server's generator would behave:
// identity columns, rowversion columns (filled by a trigger), index names per table, unique indexes
// that treat NULLs as equal, defaults for new non-null columns. A migration's Sql() is SQL Server's
// dialect and is translated when it runs.
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Migrations.Model;
using System.Data.Entity.Migrations.Sql;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SqlServerStandIn
{
    public class StandInMigrationSqlGenerator : MigrationSqlGenerator
    {
        List<MigrationStatement> _statements;

        public override IEnumerable<MigrationStatement> Generate(IEnumerable<MigrationOperation> migrationOperations, string providerManifestToken)
        {
            _statements = new List<MigrationStatement>();
            foreach (var op in migrationOperations)
            {
                switch (op)
                {
                    case CreateTableOperation o: CreateTable(o); break;
                    case AddColumnOperation o: AddColumn(o); break;
                    case AlterColumnOperation o: AlterColumn(o); break;
                    case DropColumnOperation o: DropColumn(o); break;
                    case RenameColumnOperation o:
                        Statement("ALTER TABLE " + PgNames.Table(o.Table) + " RENAME COLUMN " + PgNames.Quote(o.Name) + " TO " + PgNames.Quote(o.NewName));
                        break;
                    case RenameTableOperation o: RenameTable(o); break;
                    case MoveTableOperation o: MoveTable(o); break;
                    case DropTableOperation o:
                        Statement("DROP TABLE " + PgNames.Table(o.Name));
                        break;
                    case AddForeignKeyOperation o:
                        Statement("ALTER TABLE " + PgNames.Table(o.DependentTable) + " ADD CONSTRAINT " + PgNames.Quote(o.Name)
                            + " FOREIGN KEY (" + Columns(o.DependentColumns) + ") REFERENCES " + PgNames.Table(o.PrincipalTable)
                            + (o.PrincipalColumns.Count > 0 ? " (" + Columns(o.PrincipalColumns) + ")" : "") + (o.CascadeDelete ? " ON DELETE CASCADE" : ""));
                        break;
                    case DropForeignKeyOperation o:
                        Statement("ALTER TABLE " + PgNames.Table(o.DependentTable) + " DROP CONSTRAINT " + PgNames.Quote(o.Name));
                        break;
                    case CreateIndexOperation o:
                        // The index's IsClustered setting is not used, unlike SQL Server's
                        // generator, which writes CLUSTERED when it is set.
                        Statement("CREATE " + (o.IsUnique ? "UNIQUE " : "") + "INDEX " + PgNames.IndexName(o.Table, o.Name) + " ON "
                            + PgNames.Table(o.Table) + " (" + Columns(o.Columns) + ")" + (o.IsUnique ? " NULLS NOT DISTINCT" : ""));
                        break;
                    case DropIndexOperation o:
                        Statement("DROP INDEX " + SchemaOf(o.Table) + "." + PgNames.IndexName(o.Table, o.Name));
                        break;
                    case RenameIndexOperation o:
                        Statement("ALTER INDEX " + SchemaOf(o.Table) + "." + PgNames.IndexName(o.Table, o.Name) + " RENAME TO " + PgNames.IndexName(o.Table, o.NewName));
                        break;
                    case AddPrimaryKeyOperation o:
                        // The key's IsClustered setting is likewise ignored, while SQL Server's
                        // generator writes NONCLUSTERED when it is false.
                        Statement("ALTER TABLE " + PgNames.Table(o.Table) + " ADD CONSTRAINT " + PgNames.Quote(o.Name) + " PRIMARY KEY (" + Columns(o.Columns) + ")");
                        break;
                    case DropPrimaryKeyOperation o:
                        Statement("ALTER TABLE " + PgNames.Table(o.Table) + " DROP CONSTRAINT " + PgNames.Quote(o.Name));
                        break;
                    case HistoryOperation o:
                        foreach (var tree in o.CommandTrees) Statement(SqlGenerator.Generate(tree, true).Sql);
                        break;
                    case SqlOperation o:
                        _statements.Add(new MigrationStatement { Sql = o.Sql, SuppressTransaction = o.SuppressTransaction, BatchTerminator = "GO" });
                        break;
                    case AlterTableOperation _:
                    case NotSupportedOperation _:
                        break;
                    // Operations not handled above, such as creating or altering stored
                    // procedures, throw here, whereas EF's SQL Server generator writes SQL for
                    // them.
                    default:
                        throw new NotSupportedException("The SqlServer stand-in does not run the migration operation " + op.GetType().Name + ".");
                }
            }
            return _statements;
        }

        void Statement(string sql)
        {
            _statements.Add(new MigrationStatement { Sql = StandInCommand.NativeMarker + sql, BatchTerminator = "GO" });
        }

        static string Columns(IEnumerable<string> columns) => string.Join(", ", columns.Select(PgNames.Quote));

        static string SchemaOf(string table)
        {
            PgNames.Split(table, out var schema, out _);
            return PgNames.Quote(schema);
        }

        static string RegClass(string table) => PgNames.Literal(PgNames.Table(table)) + "::regclass";

        static bool IsRowVersion(ColumnModel c)
        {
            var store = c.StoreType?.ToLowerInvariant();
            return c.IsTimestamp || store == "rowversion" || store == "timestamp";
        }

        // The PostgreSQL type of a column, written as format_type() writes it.
        static string ColumnType(ColumnModel c)
        {
            if (IsRowVersion(c)) return "dbo.rowversion";
            switch (c.StoreType?.ToLowerInvariant())
            {
                case "date": return "date";
                case "money": return "numeric(19,4)";
                case "smallmoney": return "numeric(10,4)";
                // xml becomes text, so values are not checked as XML, as SQL Server's xml type
                // would check them.
                case "xml": return "text";
                case "datetimeoffset": return "timestamp with time zone";
            }
            switch (c.Type)
            {
                case PrimitiveTypeKind.Boolean: return "boolean";
                case PrimitiveTypeKind.Byte:
                case PrimitiveTypeKind.SByte:
                case PrimitiveTypeKind.Int16: return "smallint";
                case PrimitiveTypeKind.Int32: return "integer";
                case PrimitiveTypeKind.Int64: return "bigint";
                case PrimitiveTypeKind.Double: return "double precision";
                case PrimitiveTypeKind.Single: return "real";
                case PrimitiveTypeKind.Guid: return "uuid";
                // Strings become citext whatever their MaxLength, IsFixedLength or IsUnicode, and
                // binary becomes bytea whatever its length, so the database accepts values longer
                // than the model allows, where SQL Server's generator writes nvarchar(n),
                // varbinary(n) and the like and SQL Server rejects the overflow.
                case PrimitiveTypeKind.String: return "citext";
                case PrimitiveTypeKind.Binary: return "bytea";
                case PrimitiveTypeKind.DateTime: return "timestamp without time zone";
                case PrimitiveTypeKind.Time: return "time without time zone";
                case PrimitiveTypeKind.DateTimeOffset: return "timestamp with time zone";
                case PrimitiveTypeKind.Decimal:
                    return "numeric(" + (c.Precision ?? 18).ToString(CultureInfo.InvariantCulture) + "," + (c.Scale ?? 0).ToString(CultureInfo.InvariantCulture) + ")";
                // Kinds not listed, such as the geography and geometry kinds that SQL Server's
                // generator supports, throw here.
                default:
                    throw new NotSupportedException("The SqlServer stand-in has no column type for " + c.Type);
            }
        }

        static string DefaultLiteral(object value, ColumnModel c)
        {
            var inv = CultureInfo.InvariantCulture;
            switch (value)
            {
                case bool b: return c.Type == PrimitiveTypeKind.Boolean ? (b ? "true" : "false") : (b ? "1" : "0");
                case string s: return PgNames.Literal(s);
                case DateTime d: return "'" + d.ToString("yyyy-MM-dd HH:mm:ss.ffffff", inv) + "'";
                case DateTimeOffset d: return "'" + d.ToString("yyyy-MM-dd HH:mm:ss.ffffffzzz", inv) + "'";
                case TimeSpan t: return "'" + t.ToString("c", inv) + "'";
                case Guid g: return "'" + g.ToString("D") + "'";
                case byte[] bytes: return "'\\x" + string.Concat(bytes.Select(x => x.ToString("x2", inv))) + "'";
                case IFormattable f:
                    if (c.Type == PrimitiveTypeKind.Boolean) return Convert.ToInt64(value, inv) != 0 ? "true" : "false";
                    return "(" + f.ToString(null, inv) + ")";
                default: return PgNames.Literal(Convert.ToString(value, inv));
            }
        }

        static string Default(ColumnModel c, bool forNewColumn)
        {
            if (c.DefaultValueSql != null) return TSqlTranslator.TranslateExpression(c.DefaultValueSql);
            if (c.DefaultValue != null) return DefaultLiteral(c.DefaultValue, c);
            if (IsRowVersion(c)) return "dbo.__next_rowversion()";
            if (forNewColumn && c.IsNullable == false && !c.IsIdentity)
                return c.Type == PrimitiveTypeKind.DateTime ? "'1900-01-01 00:00:00'" : DefaultLiteral(c.ClrDefaultValue, c);
            return null;
        }

        static string ColumnDefinition(ColumnModel c, bool forNewColumn)
        {
            var sb = new StringBuilder(PgNames.Quote(c.Name) + " " + ColumnType(c));
            // A Guid identity defaults to gen_random_uuid(), which gives random values, whereas
            // SQL Server's generator uses newsequentialid(), which gives sequential ones.
            if (c.IsIdentity && (c.Type == PrimitiveTypeKind.Int32 || c.Type == PrimitiveTypeKind.Int64 || c.Type == PrimitiveTypeKind.Int16))
                sb.Append(" GENERATED BY DEFAULT AS IDENTITY");
            else if (c.IsIdentity && c.Type == PrimitiveTypeKind.Guid && c.DefaultValueSql == null)
                sb.Append(" DEFAULT gen_random_uuid()");
            else
            {
                var d = Default(c, forNewColumn);
                if (d != null) sb.Append(" DEFAULT " + d);
            }
            sb.Append(c.IsNullable == false || IsRowVersion(c) ? " NOT NULL" : " NULL");
            return sb.ToString();
        }

        void RowVersionTrigger(string table)
        {
            Statement("CREATE OR REPLACE TRIGGER \"__rowversion\" BEFORE INSERT OR UPDATE ON " + PgNames.Table(table)
                + " FOR EACH ROW EXECUTE FUNCTION dbo.__rowversion_trigger()");
        }

        void CreateTable(CreateTableOperation o)
        {
            PgNames.Split(o.Name, out var schema, out _);
            if (!schema.Equals(PgNames.DefaultSchema, StringComparison.OrdinalIgnoreCase))
                Statement("CREATE SCHEMA IF NOT EXISTS " + PgNames.Quote(schema));
            var parts = o.Columns.Select(c => "    " + ColumnDefinition(c, false)).ToList();
            if (o.PrimaryKey != null)
                parts.Add("    CONSTRAINT " + PgNames.Quote(o.PrimaryKey.Name) + " PRIMARY KEY (" + Columns(o.PrimaryKey.Columns) + ")");
            Statement("CREATE TABLE " + PgNames.Table(o.Name) + " (\n" + string.Join(",\n", parts) + "\n)");
            if (o.Columns.Any(IsRowVersion)) RowVersionTrigger(o.Name);
        }

        void AddColumn(AddColumnOperation o)
        {
            Statement("ALTER TABLE " + PgNames.Table(o.Table) + " ADD COLUMN " + ColumnDefinition(o.Column, true));
            if (IsRowVersion(o.Column)) RowVersionTrigger(o.Table);
        }

        void AlterColumn(AlterColumnOperation o)
        {
            var c = o.Column;
            var table = PgNames.Table(o.Table);
            var column = PgNames.Quote(c.Name);
            var type = ColumnType(c);
            var alter = "ALTER TABLE " + table + " ALTER COLUMN " + column;
            var attribute = "FROM pg_attribute a WHERE a.attrelid = " + RegClass(o.Table) + " AND a.attname = " + PgNames.Literal(PgNames.Fold(c.Name)) + " AND NOT a.attisdropped";
            if (!IsRowVersion(c))
                Statement("DO $$ BEGIN\n  IF (SELECT a.attidentity " + attribute + ") = '' THEN\n    " + alter + " DROP DEFAULT;\n  END IF;\nEND $$");
            var d = Default(c, false);
            if (c.IsNullable == false && d != null && !IsRowVersion(c))
                Statement("UPDATE " + table + " SET " + column + " = " + d + " WHERE " + column + " IS NULL");
            Statement("DO $$ BEGIN\n  IF (SELECT replace(replace(format_type(a.atttypid, a.atttypmod), 'dbo.', ''), 'public.', '') " + attribute + ")"
                + " IS DISTINCT FROM " + PgNames.Literal(type.Replace("dbo.", "")) + " THEN\n    "
                + alter + " TYPE " + type + " USING " + column + "::" + type + ";\n  END IF;\nEND $$");
            Statement(alter + (c.IsNullable == false || IsRowVersion(c) ? " SET NOT NULL" : " DROP NOT NULL"));
            if (d != null && !c.IsIdentity) Statement(alter + " SET DEFAULT " + d);
            if (IsRowVersion(c)) RowVersionTrigger(o.Table);
        }

        void DropColumn(DropColumnOperation o)
        {
            Statement("ALTER TABLE " + PgNames.Table(o.Table) + " DROP COLUMN " + PgNames.Quote(o.Name));
        }

        void RenameTable(RenameTableOperation o)
        {
            PgNames.Split(o.Name, out var schema, out var oldName);
            var newTable = PgNames.Table(schema, o.NewName);
            Statement("ALTER TABLE " + PgNames.Table(o.Name) + " RENAME TO " + PgNames.Quote(o.NewName));
            var oldPk = PgNames.Fold("PK_" + schema + "." + oldName);
            var newPk = PgNames.Fold("PK_" + schema + "." + o.NewName);
            var oldPrefix = PgNames.Fold(oldName) + ".";
            var newPrefix = PgNames.Fold(o.NewName) + ".";
            Statement("DO $$ DECLARE r record; BEGIN\n"
                + "  IF EXISTS (SELECT 1 FROM pg_constraint WHERE conrelid = " + PgNames.Literal(newTable) + "::regclass AND conname = " + PgNames.Literal(oldPk) + ") THEN\n"
                + "    ALTER TABLE " + newTable + " RENAME CONSTRAINT " + PgNames.Quote(oldPk) + " TO " + PgNames.Quote(newPk) + ";\n  END IF;\n"
                + "  FOR r IN SELECT c.relname FROM pg_index i JOIN pg_class c ON c.oid = i.indexrelid WHERE i.indrelid = " + PgNames.Literal(newTable) + "::regclass"
                + " AND left(c.relname, " + oldPrefix.Length + ") = " + PgNames.Literal(oldPrefix) + " LOOP\n"
                + "    EXECUTE format('ALTER INDEX %I.%I RENAME TO %I', " + PgNames.Literal(PgNames.Fold(schema)) + ", r.relname, "
                + PgNames.Literal(newPrefix) + " || substr(r.relname, " + (oldPrefix.Length + 1) + "));\n  END LOOP;\nEND $$");
        }

        void MoveTable(MoveTableOperation o)
        {
            Statement("CREATE SCHEMA IF NOT EXISTS " + PgNames.Quote(o.NewSchema ?? PgNames.DefaultSchema));
            Statement("ALTER TABLE " + PgNames.Table(o.Name) + " SET SCHEMA " + PgNames.Quote(o.NewSchema ?? PgNames.DefaultSchema));
        }

        // The tables of a store model, for a database created without migrations.
        internal static string CreateScript(StoreItemCollection items)
        {
            var sb = new StringBuilder();
            foreach (var container in items.GetItems<EntityContainer>())
            {
                foreach (var set in container.BaseEntitySets.OfType<EntitySet>())
                {
                    var table = SqlGenerator.TableName(set);
                    if (!string.IsNullOrEmpty(set.Schema) && !set.Schema.Equals(PgNames.DefaultSchema, StringComparison.OrdinalIgnoreCase))
                        sb.Append("CREATE SCHEMA IF NOT EXISTS " + PgNames.Quote(set.Schema) + ";\n");
                    var parts = new List<string>();
                    bool rowVersion = false;
                    foreach (var p in set.ElementType.Properties)
                    {
                        var type = StandInProviderManifest.PgType(p.TypeUsage);
                        var def = PgNames.Quote(p.Name) + " " + type;
                        var kind = ((PrimitiveType)p.TypeUsage.EdmType).PrimitiveTypeKind;
                        if (type == "dbo.rowversion") { rowVersion = true; def += " DEFAULT dbo.__next_rowversion()"; }
                        else if (p.StoreGeneratedPattern == StoreGeneratedPattern.Identity)
                            def += kind == PrimitiveTypeKind.Guid ? " DEFAULT gen_random_uuid()" : " GENERATED BY DEFAULT AS IDENTITY";
                        def += p.Nullable ? " NULL" : " NOT NULL";
                        parts.Add("    " + def);
                    }
                    parts.Add("    CONSTRAINT " + PgNames.Quote("PK_" + (set.Schema ?? PgNames.DefaultSchema) + "." + (set.Table ?? set.Name))
                        + " PRIMARY KEY (" + Columns(set.ElementType.KeyMembers.Select(k => k.Name)) + ")");
                    sb.Append("CREATE TABLE " + table + " (\n" + string.Join(",\n", parts) + "\n);\n");
                    if (rowVersion)
                        sb.Append("CREATE OR REPLACE TRIGGER \"__rowversion\" BEFORE INSERT OR UPDATE ON " + table + " FOR EACH ROW EXECUTE FUNCTION dbo.__rowversion_trigger();\n");
                }
                foreach (var set in container.BaseEntitySets.OfType<AssociationSet>())
                {
                    var constraint = set.ElementType.ReferentialConstraints.FirstOrDefault();
                    if (constraint == null) continue;
                    var principal = set.AssociationSetEnds[constraint.FromRole.Name].EntitySet;
                    var dependent = set.AssociationSetEnds[constraint.ToRole.Name].EntitySet;
                    var cascade = constraint.FromRole.DeleteBehavior == OperationAction.Cascade;
                    sb.Append("ALTER TABLE " + SqlGenerator.TableName(dependent) + " ADD CONSTRAINT " + PgNames.Quote("FK_" + set.Name)
                        + " FOREIGN KEY (" + Columns(constraint.ToProperties.Select(p => p.Name)) + ") REFERENCES " + SqlGenerator.TableName(principal)
                        + " (" + Columns(constraint.FromProperties.Select(p => p.Name)) + ")" + (cascade ? " ON DELETE CASCADE" : "") + ";\n");
                }
            }
            return sb.ToString();
        }
    }
}
