// Stand-in for SQL Server (served here by PostgreSQL through Npgsql): SQL for EF's command trees
// (queries, inserts, updates, deletes). Names are folded to lower case, strings compare without
// regard to case (citext), NULLs sort first as in SQL Server, and store-generated values come back
// through RETURNING.
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Globalization;
using System.Linq;
using System.Text;
using Npgsql;

namespace SqlServerStandIn
{
    internal sealed class GeneratedCommand
    {
        public string Sql;
        public List<NpgsqlParameter> Parameters = new List<NpgsqlParameter>();
        public Type[] ResultTypes;
    }

    internal sealed class SqlGenerator
    {
        abstract class Shape
        {
        }

        sealed class Leaf : Shape
        {
            public readonly string Sql;
            public readonly TypeUsage Type;
            public Leaf(string sql, TypeUsage type) { Sql = sql; Type = type; }
        }

        sealed class Record : Shape
        {
            public readonly List<KeyValuePair<string, Shape>> Members = new List<KeyValuePair<string, Shape>>();

            public Shape this[string name]
            {
                get
                {
                    foreach (var m in Members) if (m.Key == name) return m.Value;
                    throw new InvalidOperationException("The SqlServer stand-in found no member " + name);
                }
            }

            public void Add(string name, Shape shape) => Members.Add(new KeyValuePair<string, Shape>(name, shape));
        }

        sealed class Select
        {
            public string From;
            public bool FromIsJoin;
            public Shape Row;
            public string Where;
            public List<string> GroupBy;
            public bool Aggregated;
            public List<string> OrderBy;
            public string Limit;
            public string Offset;
            public bool WithTies;
            public bool Distinct;

            public bool OnlyFrom => From != null && Where == null && !Aggregated && OrderBy == null && Limit == null && Offset == null && !Distinct;
        }

        readonly bool _inlineValues;
        readonly GeneratedCommand _result = new GeneratedCommand();
        readonly List<KeyValuePair<string, Shape>> _scope = new List<KeyValuePair<string, Shape>>();
        int _aliasCount;
        bool _dml;

        SqlGenerator(bool inlineValues)
        {
            _inlineValues = inlineValues;
        }

        public static GeneratedCommand Generate(DbCommandTree tree, bool inlineValues = false)
        {
            var g = new SqlGenerator(inlineValues);
            switch (tree)
            {
                case DbQueryCommandTree q: g.Query(q); break;
                case DbInsertCommandTree i: g.Insert(i); break;
                case DbUpdateCommandTree u: g.Update(u); break;
                case DbDeleteCommandTree d: g.Delete(d); break;
                default: throw new NotSupportedException("The SqlServer stand-in does not run " + tree.GetType().Name);
            }
            foreach (var p in tree.Parameters)
            {
                if (g._result.Parameters.Any(x => x.ParameterName == p.Key)) continue;
                g._result.Parameters.Add(new NpgsqlParameter(p.Key, StandInProviderManifest.NpgsqlType(p.Value)));
            }
            return g._result;
        }

        // ---------------------------------------------------------------- statements

        void Query(DbQueryCommandTree tree)
        {
            var s = Relation(tree.Query);
            _result.Sql = Materialize(s, true, out _, out var leaves);
            _result.ResultTypes = leaves.Select(l => StandInProviderManifest.ClrType(l.Type)).ToArray();
        }

        string TargetTable(DbExpressionBinding target, out Record row)
        {
            var set = ((DbScanExpression)target.Expression).Target;
            row = new Record();
            foreach (var p in set.ElementType.Members.OfType<EdmProperty>()) row.Add(p.Name, new Leaf(PgNames.Quote(p.Name), p.TypeUsage));
            return TableName(set);
        }

        string Returning(DbExpression returning)
        {
            if (returning == null) return "";
            var leaves = new List<Leaf>();
            var paths = new List<string>();
            Flatten(Visit(returning), "", leaves, paths);
            _result.ResultTypes = leaves.Select(l => StandInProviderManifest.ClrType(l.Type)).ToArray();
            // EF reads the returned values by the model's member names.
            return " RETURNING " + string.Join(", ", leaves.Select((l, i) => l.Sql + " AS \"" + paths[i].Replace("\"", "\"\"") + "\""));
        }

        void Insert(DbInsertCommandTree tree)
        {
            _dml = true;
            var table = TargetTable(tree.Target, out var row);
            Push(tree.Target.VariableName, row);
            var sb = new StringBuilder("INSERT INTO " + table);
            var clauses = tree.SetClauses.Cast<DbSetClause>().ToList();
            if (clauses.Count == 0) sb.Append(" DEFAULT VALUES");
            else
            {
                sb.Append(" (" + string.Join(", ", clauses.Select(c => PgNames.Quote(((DbPropertyExpression)c.Property).Property.Name))) + ")");
                sb.Append(" VALUES (" + string.Join(", ", clauses.Select(c => Scalar(c.Value))) + ")");
            }
            sb.Append(Returning(tree.Returning));
            Pop();
            _result.Sql = sb.ToString();
        }

        void Update(DbUpdateCommandTree tree)
        {
            _dml = true;
            var table = TargetTable(tree.Target, out var row);
            Push(tree.Target.VariableName, row);
            var sb = new StringBuilder("UPDATE " + table + " SET ");
            var clauses = tree.SetClauses.Cast<DbSetClause>().ToList();
            if (clauses.Count == 0)
            {
                var key = ((DbScanExpression)tree.Target.Expression).Target.ElementType.KeyMembers[0].Name;
                // With nothing to set, the key is assigned to itself. PostgreSQL then rewrites
                // each matched row and fires its row triggers, where EF's SQL Server provider
                // assigns only a variable and leaves the row untouched.
                sb.Append(PgNames.Quote(key) + " = " + PgNames.Quote(key));
            }
            else
                sb.Append(string.Join(", ", clauses.Select(c => PgNames.Quote(((DbPropertyExpression)c.Property).Property.Name) + " = " + Scalar(c.Value))));
            if (tree.Predicate != null) sb.Append(" WHERE " + Scalar(tree.Predicate));
            sb.Append(Returning(tree.Returning));
            Pop();
            _result.Sql = sb.ToString();
        }

        void Delete(DbDeleteCommandTree tree)
        {
            _dml = true;
            var table = TargetTable(tree.Target, out var row);
            Push(tree.Target.VariableName, row);
            var sb = new StringBuilder("DELETE FROM " + table);
            if (tree.Predicate != null) sb.Append(" WHERE " + Scalar(tree.Predicate));
            Pop();
            _result.Sql = sb.ToString();
        }

        // ---------------------------------------------------------------- scopes and names

        void Push(string name, Shape shape) => _scope.Add(new KeyValuePair<string, Shape>(name, shape));
        void Pop() => _scope.RemoveAt(_scope.Count - 1);

        Shape Lookup(string name)
        {
            for (int i = _scope.Count - 1; i >= 0; i--)
                if (_scope[i].Key == name) return _scope[i].Value;
            throw new InvalidOperationException("The SqlServer stand-in found no variable " + name);
        }

        string NewAlias() => "t" + (_aliasCount++).ToString(CultureInfo.InvariantCulture);

        internal static string TableName(EntitySetBase set)
        {
            var es = set as EntitySet;
            var schema = es?.Schema;
            var table = es?.Table ?? set.Name;
            return PgNames.Table(string.IsNullOrEmpty(schema) ? PgNames.DefaultSchema : schema, table);
        }

        // ---------------------------------------------------------------- flattening

        static void Flatten(Shape shape, string path, List<Leaf> leaves, List<string> paths)
        {
            if (shape is Leaf leaf)
            {
                leaves.Add(leaf);
                paths.Add(path.Length == 0 ? "value" : path);
                return;
            }
            foreach (var m in ((Record)shape).Members) Flatten(m.Value, m.Key, leaves, paths);
        }

        static List<string> ColumnNames(List<string> paths)
        {
            var used = new HashSet<string>();
            var names = new List<string>();
            foreach (var p in paths)
            {
                var baseName = p.ToLowerInvariant();
                if (baseName.Length > 50) baseName = baseName.Substring(0, 50);
                var name = baseName;
                for (int i = 1; !used.Add(name); i++) name = baseName + i.ToString(CultureInfo.InvariantCulture);
                names.Add(name);
            }
            return names;
        }

        Shape Rebind(Shape shape, string alias, List<string> names, ref int index)
        {
            if (shape is Leaf leaf) return new Leaf(alias + ".\"" + names[index++] + "\"", leaf.Type);
            var r = new Record();
            foreach (var m in ((Record)shape).Members) r.Add(m.Key, Rebind(m.Value, alias, names, ref index));
            return r;
        }

        string Materialize(Select s, bool keepOrder, out List<string> names, out List<Leaf> leaves)
        {
            leaves = new List<Leaf>();
            var paths = new List<string>();
            Flatten(s.Row, "", leaves, paths);
            var columnNames = names = ColumnNames(paths);
            var sb = new StringBuilder("SELECT ");
            if (s.Distinct) sb.Append("DISTINCT ");
            if (leaves.Count == 0) sb.Append("1 AS \"c\"");
            else sb.Append(string.Join(", ", leaves.Select((l, i) => l.Sql + " AS \"" + columnNames[i] + "\"")));
            if (s.From != null) sb.Append(" FROM " + s.From);
            if (s.Where != null) sb.Append(" WHERE " + s.Where);
            if (s.GroupBy != null && s.GroupBy.Count > 0) sb.Append(" GROUP BY " + string.Join(", ", s.GroupBy));
            bool paged = s.Limit != null || s.Offset != null;
            if (s.OrderBy != null && s.OrderBy.Count > 0 && (keepOrder || paged)) sb.Append(" ORDER BY " + string.Join(", ", s.OrderBy));
            if (s.WithTies)
            {
                sb.Append(" OFFSET " + (s.Offset ?? "0") + " ROWS FETCH FIRST " + s.Limit + " ROWS WITH TIES");
            }
            else
            {
                if (s.Limit != null) sb.Append(" LIMIT " + s.Limit);
                if (s.Offset != null) sb.Append(" OFFSET " + s.Offset);
            }
            return sb.ToString();
        }

        string Materialize(Select s) => Materialize(s, false, out _, out _);

        // A select as an item of a FROM clause, with the shape of its row seen from outside.
        string FromItem(Select s, bool forceSubquery, out Shape shape)
        {
            if (!forceSubquery && s.OnlyFrom)
            {
                shape = s.Row;
                return s.FromIsJoin ? "(" + s.From + ")" : s.From;
            }
            var alias = NewAlias();
            var sql = Materialize(s, false, out var names, out _);
            int index = 0;
            shape = Rebind(s.Row, alias, names, ref index);
            return "(" + sql + ") AS " + alias;
        }

        Select Wrap(Select s)
        {
            var from = FromItem(s, true, out var shape);
            return new Select { From = from, Row = shape };
        }

        // ---------------------------------------------------------------- relational expressions

        Select Relation(DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Scan:
                    {
                        var set = ((DbScanExpression)e).Target;
                        var alias = NewAlias();
                        var row = new Record();
                        foreach (var p in set.ElementType.Members.OfType<EdmProperty>())
                            row.Add(p.Name, new Leaf(alias + "." + PgNames.Quote(p.Name), p.TypeUsage));
                        string from;
                        var es = set as EntitySet;
                        var definingQuery = es?.DefiningQuery;
                        if (!string.IsNullOrEmpty(definingQuery)) from = "(" + TSqlTranslator.Translate(definingQuery) + ") AS " + alias;
                        else from = TableName(set) + " AS " + alias;
                        return new Select { From = from, Row = row };
                    }
                case DbExpressionKind.Filter:
                    {
                        var f = (DbFilterExpression)e;
                        var s = Relation(f.Input.Expression);
                        if (s.Distinct || s.Aggregated || s.Limit != null || s.Offset != null) s = Wrap(s);
                        Push(f.Input.VariableName, s.Row);
                        var w = Scalar(f.Predicate);
                        Pop();
                        s.Where = s.Where == null ? w : "(" + s.Where + ") AND " + w;
                        return s;
                    }
                case DbExpressionKind.Project:
                    {
                        var p = (DbProjectExpression)e;
                        var s = Relation(p.Input.Expression);
                        if (s.Distinct) s = Wrap(s);
                        Push(p.Input.VariableName, s.Row);
                        s.Row = Visit(p.Projection);
                        Pop();
                        return s;
                    }
                case DbExpressionKind.Sort:
                    {
                        var o = (DbSortExpression)e;
                        var s = Relation(o.Input.Expression);
                        if (s.Distinct || s.Limit != null || s.Offset != null) s = Wrap(s);
                        Push(o.Input.VariableName, s.Row);
                        s.OrderBy = SortKeys(o.SortOrder);
                        Pop();
                        return s;
                    }
                case DbExpressionKind.Skip:
                    {
                        var o = (DbSkipExpression)e;
                        var s = Relation(o.Input.Expression);
                        if (s.Distinct || s.Limit != null || s.Offset != null) s = Wrap(s);
                        Push(o.Input.VariableName, s.Row);
                        s.OrderBy = SortKeys(o.SortOrder);
                        Pop();
                        s.Offset = Scalar(o.Count);
                        return s;
                    }
                case DbExpressionKind.Limit:
                    {
                        var l = (DbLimitExpression)e;
                        var s = Relation(l.Argument);
                        if (s.Limit != null) s = Wrap(s);
                        s.Limit = Scalar(l.Limit);
                        s.WithTies = l.WithTies && s.OrderBy != null && s.OrderBy.Count > 0;
                        return s;
                    }
                case DbExpressionKind.Distinct:
                    {
                        var s = Relation(((DbDistinctExpression)e).Argument);
                        if (s.Distinct || s.Limit != null || s.Offset != null || s.OrderBy != null) s = Wrap(s);
                        s.Distinct = true;
                        return s;
                    }
                case DbExpressionKind.GroupBy:
                    return GroupBy((DbGroupByExpression)e);
                case DbExpressionKind.InnerJoin:
                case DbExpressionKind.LeftOuterJoin:
                case DbExpressionKind.FullOuterJoin:
                    {
                        var j = (DbJoinExpression)e;
                        var left = FromItem(Relation(j.Left.Expression), false, out var ls);
                        var right = FromItem(Relation(j.Right.Expression), false, out var rs);
                        Push(j.Left.VariableName, ls);
                        Push(j.Right.VariableName, rs);
                        var on = Scalar(j.JoinCondition);
                        Pop();
                        Pop();
                        var kind = e.ExpressionKind == DbExpressionKind.InnerJoin ? " INNER JOIN "
                            : e.ExpressionKind == DbExpressionKind.LeftOuterJoin ? " LEFT OUTER JOIN " : " FULL OUTER JOIN ";
                        var row = new Record();
                        row.Add(j.Left.VariableName, ls);
                        row.Add(j.Right.VariableName, rs);
                        return new Select { From = left + kind + right + " ON " + on, FromIsJoin = true, Row = row };
                    }
                case DbExpressionKind.CrossJoin:
                    {
                        var j = (DbCrossJoinExpression)e;
                        var row = new Record();
                        var items = new List<string>();
                        foreach (var input in j.Inputs)
                        {
                            items.Add(FromItem(Relation(input.Expression), false, out var shape));
                            row.Add(input.VariableName, shape);
                        }
                        return new Select { From = string.Join(" CROSS JOIN ", items), FromIsJoin = true, Row = row };
                    }
                case DbExpressionKind.CrossApply:
                case DbExpressionKind.OuterApply:
                    {
                        var a = (DbApplyExpression)e;
                        var left = FromItem(Relation(a.Input.Expression), false, out var ls);
                        Push(a.Input.VariableName, ls);
                        var right = FromItem(Relation(a.Apply.Expression), true, out var rs);
                        Pop();
                        var row = new Record();
                        row.Add(a.Input.VariableName, ls);
                        row.Add(a.Apply.VariableName, rs);
                        var from = e.ExpressionKind == DbExpressionKind.CrossApply
                            ? left + " CROSS JOIN LATERAL " + right
                            : left + " LEFT OUTER JOIN LATERAL " + right + " ON true";
                        return new Select { From = from, FromIsJoin = true, Row = row };
                    }
                case DbExpressionKind.UnionAll:
                case DbExpressionKind.Intersect:
                case DbExpressionKind.Except:
                    {
                        var b = (DbBinaryExpression)e;
                        var l = Relation(b.Left);
                        var r = Relation(b.Right);
                        var lsql = Materialize(l, false, out var names, out _);
                        var rsql = Materialize(r, false, out _, out _);
                        var op = e.ExpressionKind == DbExpressionKind.UnionAll ? " UNION ALL " : e.ExpressionKind == DbExpressionKind.Intersect ? " INTERSECT " : " EXCEPT ";
                        var alias = NewAlias();
                        int index = 0;
                        var shape = Rebind(l.Row, alias, names, ref index);
                        return new Select { From = "((" + lsql + ")" + op + "(" + rsql + ")) AS " + alias, Row = shape };
                    }
                case DbExpressionKind.NewInstance:
                    {
                        var n = (DbNewInstanceExpression)e;
                        var element = ((CollectionType)n.ResultType.EdmType).TypeUsage;
                        var alias = NewAlias();
                        string sql;
                        List<string> names;
                        Shape row;
                        if (n.Arguments.Count == 0)
                        {
                            row = EmptyShape(element);
                            var s = new Select { Row = row, Where = "false" };
                            sql = Materialize(s, false, out names, out _);
                        }
                        else
                        {
                            var parts = new List<string>();
                            names = null;
                            row = null;
                            foreach (var arg in n.Arguments)
                            {
                                var shape = Visit(arg);
                                row = row ?? shape;
                                parts.Add("(" + Materialize(new Select { Row = shape }, false, out var partNames, out _) + ")");
                                names = names ?? partNames;
                            }
                            sql = string.Join(" UNION ALL ", parts);
                        }
                        int index = 0;
                        return new Select { From = "(" + sql + ") AS " + alias, Row = Rebind(row, alias, names, ref index) };
                    }
                default:
                    throw new NotSupportedException("The SqlServer stand-in cannot yet translate " + e.ExpressionKind + " as a set.");
            }
        }

        Shape EmptyShape(TypeUsage type)
        {
            if (type.EdmType is RowType rowType)
            {
                var r = new Record();
                foreach (var p in rowType.Properties) r.Add(p.Name, EmptyShape(p.TypeUsage));
                return r;
            }
            if (type.EdmType is EntityType entityType)
            {
                var r = new Record();
                foreach (var p in entityType.Properties) r.Add(p.Name, EmptyShape(p.TypeUsage));
                return r;
            }
            return new Leaf("CAST(NULL AS " + StandInProviderManifest.PgType(type) + ")", type);
        }

        List<string> SortKeys(IEnumerable<DbSortClause> keys)
        {
            return keys.Select(k => NotOrdinal(Scalar(k.Expression)) + (k.Ascending ? " ASC NULLS FIRST" : " DESC NULLS LAST")).ToList();
        }

        // A bare integer in ORDER BY or GROUP BY is a column position in PostgreSQL.
        static string NotOrdinal(string sql)
        {
            long _;
            return long.TryParse(sql.Trim('(', ')'), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out _) ? "(" + sql + " + 0)" : sql;
        }

        Select GroupBy(DbGroupByExpression g)
        {
            var s = Relation(g.Input.Expression);
            if (s.Distinct || s.Aggregated || s.Limit != null || s.Offset != null) s = Wrap(s);
            s.OrderBy = null;
            Push(g.Input.VariableName, s.Row);
            Push(g.Input.GroupVariableName, s.Row);
            var row = new Record();
            var properties = ((RowType)((CollectionType)g.ResultType.EdmType).TypeUsage.EdmType).Properties;
            int i = 0;
            s.GroupBy = new List<string>();
            foreach (var key in g.Keys)
            {
                var sql = Scalar(key);
                s.GroupBy.Add(NotOrdinal(sql));
                row.Add(properties[i++].Name, new Leaf(sql, key.ResultType));
            }
            foreach (var agg in g.Aggregates)
                row.Add(properties[i++].Name, new Leaf(Aggregate(agg), agg.ResultType));
            Pop();
            Pop();
            s.Aggregated = true;
            s.Row = row;
            return s;
        }

        string Aggregate(DbAggregate agg)
        {
            var fa = agg as DbFunctionAggregate;
            if (fa == null) throw new NotSupportedException("The SqlServer stand-in cannot yet translate a group aggregate.");
            var args = fa.Arguments.Select(Scalar).ToList();
            var argType = fa.Arguments.Count > 0 ? fa.Arguments[0].ResultType : null;
            return AggregateCall(fa.Function.Name, fa.Distinct, args, argType, fa.ResultType);
        }

        static string AggregateCall(string name, bool distinct, List<string> args, TypeUsage argType, TypeUsage resultType)
        {
            var d = distinct ? "DISTINCT " : "";
            var arg = args.Count > 0 ? string.Join(", ", args) : "*";
            var kind = (argType?.EdmType as PrimitiveType)?.PrimitiveTypeKind;
            switch (name)
            {
                case "Count": return "CAST(count(" + d + arg + ") AS integer)";
                case "BigCount": return "count(" + d + arg + ")";
                case "Sum": return "CAST(sum(" + d + arg + ") AS " + StandInProviderManifest.PgType(resultType, false) + ")";
                case "Avg":
                    if (kind == PrimitiveTypeKind.Int32 || kind == PrimitiveTypeKind.Int64 || kind == PrimitiveTypeKind.Int16 || kind == PrimitiveTypeKind.Byte)
                        return "CAST(trunc(avg(" + d + arg + ")) AS " + StandInProviderManifest.PgType(resultType, false) + ")";
                    return "CAST(avg(" + d + arg + ") AS " + StandInProviderManifest.PgType(resultType, false) + ")";
                case "Min":
                case "Max":
                    if (kind == PrimitiveTypeKind.Binary) return "dbo." + name.ToLowerInvariant() + "(" + d + arg + ")";
                    // SQL Server rejects MIN and MAX over bit. Here they become bool_and and
                    // bool_or, which give false and true respectively when any row holds that
                    // value.
                    if (kind == PrimitiveTypeKind.Boolean) return (name == "Min" ? "bool_and(" : "bool_or(") + d + arg + ")";
                    return name.ToLowerInvariant() + "(" + d + arg + ")";
                case "StDev": return "stddev_samp(" + d + arg + ")";
                case "StDevP": return "stddev_pop(" + d + arg + ")";
                case "Var": return "var_samp(" + d + arg + ")";
                case "VarP": return "var_pop(" + d + arg + ")";
                default: throw new NotSupportedException("The SqlServer stand-in cannot yet translate the aggregate " + name);
            }
        }

        // ---------------------------------------------------------------- scalar expressions

        string Scalar(DbExpression e)
        {
            var shape = Visit(e);
            if (shape is Leaf leaf) return leaf.Sql;
            throw new NotSupportedException("The SqlServer stand-in expected a single value for " + e.ExpressionKind);
        }

        Shape Visit(DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.VariableReference:
                    return Lookup(((DbVariableReferenceExpression)e).VariableName);
                case DbExpressionKind.Property:
                    {
                        var p = (DbPropertyExpression)e;
                        var instance = Visit(p.Instance);
                        if (instance is Record r) return r[p.Property.Name];
                        throw new NotSupportedException("The SqlServer stand-in cannot read " + p.Property.Name + " from a single value.");
                    }
                case DbExpressionKind.NewInstance:
                    {
                        var n = (DbNewInstanceExpression)e;
                        if (n.ResultType.EdmType is CollectionType)
                            throw new NotSupportedException("The SqlServer stand-in cannot yet use a collection as a value.");
                        var members = n.ResultType.EdmType is RowType rt ? rt.Properties.Select(x => x.Name).ToList()
                            : ((StructuralType)n.ResultType.EdmType).Members.OfType<EdmProperty>().Select(x => x.Name).ToList();
                        var r = new Record();
                        for (int i = 0; i < n.Arguments.Count; i++) r.Add(members[i], Visit(n.Arguments[i]));
                        return r;
                    }
                case DbExpressionKind.IsNull:
                    {
                        var arg = Visit(((DbIsNullExpression)e).Argument);
                        var leaves = new List<Leaf>();
                        Flatten(arg, "", leaves, new List<string>());
                        return Bool("(" + string.Join(" AND ", leaves.Select(l => l.Sql + " IS NULL")) + ")");
                    }
                default:
                    return new Leaf(LeafSql(e), e.ResultType);
            }
        }

        static Leaf Bool(string sql) => new Leaf(sql, TypeUsage.CreateDefaultTypeUsage(PrimitiveType.GetEdmPrimitiveType(PrimitiveTypeKind.Boolean)));

        string LeafSql(DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Constant:
                    {
                        var c = (DbConstantExpression)e;
                        if (_dml && !_inlineValues) return Parameter(c.Value, c.ResultType);
                        return Literal(c.Value, c.ResultType);
                    }
                case DbExpressionKind.Null:
                    return "CAST(NULL AS " + StandInProviderManifest.PgType(e.ResultType) + ")";
                case DbExpressionKind.ParameterReference:
                    {
                        var p = (DbParameterReferenceExpression)e;
                        var sql = "@" + p.ParameterName;
                        return IsString(p.ResultType) ? "CAST(" + sql + " AS citext)" : sql;
                    }
                case DbExpressionKind.Equals: return Binary(e, " = ");
                case DbExpressionKind.NotEquals: return Binary(e, " <> ");
                case DbExpressionKind.LessThan: return Binary(e, " < ");
                case DbExpressionKind.LessThanOrEquals: return Binary(e, " <= ");
                case DbExpressionKind.GreaterThan: return Binary(e, " > ");
                case DbExpressionKind.GreaterThanOrEquals: return Binary(e, " >= ");
                case DbExpressionKind.And: return Binary(e, " AND ");
                case DbExpressionKind.Or: return Binary(e, " OR ");
                case DbExpressionKind.Plus: return Binary(e, " + ");
                case DbExpressionKind.Minus: return Binary(e, " - ");
                case DbExpressionKind.Multiply: return Binary(e, " * ");
                case DbExpressionKind.Divide: return Binary(e, " / ");
                case DbExpressionKind.Modulo: return Binary(e, " % ");
                case DbExpressionKind.Not: return "(NOT " + Scalar(((DbNotExpression)e).Argument) + ")";
                case DbExpressionKind.UnaryMinus: return "(-" + Scalar(((DbArithmeticExpression)e).Arguments[0]) + ")";
                case DbExpressionKind.Like:
                    {
                        var l = (DbLikeExpression)e;
                        // ESCAPE '' turns off PostgreSQL's default backslash escape, as SQL Server
                        // has none. Unlike SQL Server, brackets in a pattern are plain characters
                        // here, not character sets.
                        var escape = l.Escape == null || l.Escape.ExpressionKind == DbExpressionKind.Null ? "''" : Scalar(l.Escape);
                        return "(" + Scalar(l.Argument) + " LIKE " + Scalar(l.Pattern) + " ESCAPE " + escape + ")";
                    }
                case DbExpressionKind.Case:
                    {
                        var c = (DbCaseExpression)e;
                        var sb = new StringBuilder("CASE");
                        for (int i = 0; i < c.When.Count; i++) sb.Append(" WHEN " + Scalar(c.When[i]) + " THEN " + Scalar(c.Then[i]));
                        sb.Append(" ELSE " + Scalar(c.Else) + " END");
                        return sb.ToString();
                    }
                case DbExpressionKind.Cast:
                    {
                        var c = (DbCastExpression)e;
                        return "CAST(" + Scalar(c.Argument) + " AS " + StandInProviderManifest.PgType(c.ResultType) + ")";
                    }
                case DbExpressionKind.In:
                    {
                        var i = (DbInExpression)e;
                        if (i.List.Count == 0) return "false";
                        return "(" + Scalar(i.Item) + " IN (" + string.Join(", ", i.List.Select(Scalar)) + "))";
                    }
                case DbExpressionKind.Element:
                    return "(" + Materialize(Relation(((DbElementExpression)e).Argument)) + ")";
                case DbExpressionKind.IsEmpty:
                    return "(NOT EXISTS (" + Materialize(Relation(((DbIsEmptyExpression)e).Argument)) + "))";
                case DbExpressionKind.Function:
                    return Function((DbFunctionExpression)e);
                default:
                    throw new NotSupportedException("The SqlServer stand-in cannot yet translate " + e.ExpressionKind);
            }
        }

        string Binary(DbExpression e, string op)
        {
            if (e is DbBinaryExpression b) return "(" + Scalar(b.Left) + op + Scalar(b.Right) + ")";
            var a = (DbArithmeticExpression)e;
            return "(" + Scalar(a.Arguments[0]) + op + Scalar(a.Arguments[1]) + ")";
        }

        static bool IsString(TypeUsage t) => (t.EdmType as PrimitiveType)?.PrimitiveTypeKind == PrimitiveTypeKind.String;

        static PrimitiveTypeKind? Kind(TypeUsage t) => (t.EdmType as PrimitiveType)?.PrimitiveTypeKind;

        string Parameter(object value, TypeUsage type)
        {
            var name = "p" + _result.Parameters.Count.ToString(CultureInfo.InvariantCulture);
            if (value is byte b) value = (short)b;
            else if (value is sbyte sb) value = (short)sb;
            var p = new NpgsqlParameter(name, StandInProviderManifest.NpgsqlType(type)) { Value = value ?? DBNull.Value };
            _result.Parameters.Add(p);
            return IsString(type) ? "CAST(@" + name + " AS citext)" : "@" + name;
        }

        internal static string Literal(object value, TypeUsage type)
        {
            var inv = CultureInfo.InvariantCulture;
            switch (value)
            {
                case null: return "CAST(NULL AS " + StandInProviderManifest.PgType(type) + ")";
                case bool b: return b ? "true" : "false";
                // PostgreSQL has no one-byte integer type, so tinyint values travel as smallint,
                // here and in Parameter.
                case byte v: return "CAST(" + v.ToString(inv) + " AS smallint)";
                case sbyte v: return "CAST(" + v.ToString(inv) + " AS smallint)";
                case short v: return "CAST(" + v.ToString(inv) + " AS smallint)";
                case int v: return v < 0 ? "(" + v.ToString(inv) + ")" : v.ToString(inv);
                case long v: return "CAST(" + v.ToString(inv) + " AS bigint)";
                case decimal v: return "CAST(" + v.ToString(inv) + " AS numeric)";
                case double v: return "CAST('" + (double.IsNaN(v) ? "NaN" : double.IsPositiveInfinity(v) ? "Infinity" : double.IsNegativeInfinity(v) ? "-Infinity" : v.ToString("R", inv)) + "' AS double precision)";
                case float v: return "CAST('" + (float.IsNaN(v) ? "NaN" : float.IsPositiveInfinity(v) ? "Infinity" : float.IsNegativeInfinity(v) ? "-Infinity" : v.ToString("R", inv)) + "' AS real)";
                // citext makes comparisons ignore case as SQL Server's default collation does.
                // Unlike SQL Server's =, it does not ignore trailing spaces, so 'a' and 'a '
                // differ here.
                case string v: return "CAST(" + PgNames.Literal(v) + " AS citext)";
                case DateTime v:
                    // Only six fractional digits are written, which is PostgreSQL's microsecond
                    // resolution. The seventh digit of a DateTime's ticks, which SQL Server's
                    // datetime2 keeps, is cut off rather than rounded.
                    return (StandInProviderManifest.PgType(type) == "date")
                        ? "CAST('" + v.ToString("yyyy-MM-dd", inv) + "' AS date)"
                        : "CAST('" + v.ToString("yyyy-MM-dd HH:mm:ss.ffffff", inv) + "' AS timestamp without time zone)";
                case DateTimeOffset v: return "CAST('" + v.ToString("yyyy-MM-dd HH:mm:ss.ffffffzzz", inv) + "' AS timestamp with time zone)";
                case TimeSpan v: return "CAST('" + v.ToString("c", inv) + "' AS time without time zone)";
                case Guid v: return "CAST('" + v.ToString("D") + "' AS uuid)";
                case byte[] v:
                    {
                        var sb = new StringBuilder("CAST('\\x", v.Length * 2 + 20);
                        foreach (var x in v) sb.Append(x.ToString("x2", inv));
                        return sb.Append("' AS bytea)").ToString();
                    }
                default:
                    throw new NotSupportedException("The SqlServer stand-in cannot write a literal of " + value.GetType());
            }
        }

        // ---------------------------------------------------------------- functions

        string Function(DbFunctionExpression f)
        {
            var fn = f.Function;
            if (fn.AggregateAttribute && f.Arguments.Count == 1 && f.Arguments[0].ResultType.EdmType is CollectionType)
            {
                var s = Relation(f.Arguments[0]);
                var sql = Materialize(s, false, out var names, out var leaves);
                var alias = NewAlias();
                return "(SELECT " + AggregateCall(fn.Name, false, new List<string> { alias + ".\"" + names[0] + "\"" }, leaves[0].Type, f.ResultType)
                    + " FROM (" + sql + ") AS " + alias + ")";
            }
            var a = f.Arguments.Select(Scalar).ToList();
            if (fn.NamespaceName != "Edm")
                return (string.IsNullOrEmpty(fn.Schema) ? "" : PgNames.Quote(fn.Schema) + ".") + PgNames.Quote(fn.Name) + "(" + string.Join(", ", a) + ")";
            string Text(string sql) => "CAST(" + sql + " AS citext)";
            string Int(string sql) => "CAST(" + sql + " AS integer)";
            string Part(string part) => Int("date_part('" + part + "', " + a[0] + ")");
            string Add(string unit) => "(" + a[0] + " + make_interval(" + unit + " => " + a[1] + "))";
            string Epoch(string unit, string x) => "date_part('epoch', date_trunc('" + unit + "', " + x + "))";
            string Escaped(string x) => "replace(replace(replace(" + Text(x) + ", '~', '~~'), '%', '~%'), '_', '~_')";
            switch (fn.Name)
            {
                // strings
                case "Concat": return Text("(" + a[0] + " || " + a[1] + ")");
                case "Contains": return "(strpos(" + Text(a[0]) + ", " + Text(a[1]) + ") > 0)";
                case "StartsWith": return "(" + Text(a[0]) + " LIKE " + Text(Escaped(a[1]) + " || '%'") + " ESCAPE '~')";
                case "EndsWith": return "(" + Text(a[0]) + " LIKE " + Text("'%' || " + Escaped(a[1])) + " ESCAPE '~')";
                case "IndexOf": return "strpos(" + Text(a[1]) + ", " + Text(a[0]) + ")";
                // char_length counts trailing spaces, which SQL Server's LEN leaves out: 'ab  ' is
                // 4 here and 2 there.
                case "Length": return "char_length(" + a[0] + ")";
                case "Substring": return Text("substr(" + a[0] + ", " + a[1] + ", " + a[2] + ")");
                // A negative count is accepted here: left and right then drop that many characters
                // from the other end, so left('abcde', -2) is 'abc'. SQL Server's LEFT and RIGHT
                // raise an error instead.
                case "Left": return Text("left(" + a[0] + ", " + a[1] + ")");
                case "Right": return Text("right(" + a[0] + ", " + a[1] + ")");
                case "ToUpper": return Text("upper(" + a[0] + ")");
                case "ToLower": return Text("lower(" + a[0] + ")");
                case "Trim": return Text("btrim(" + a[0] + ")");
                case "LTrim": return Text("ltrim(" + a[0] + ")");
                case "RTrim": return Text("rtrim(" + a[0] + ")");
                case "Replace": return Text("replace(" + Text(a[0]) + ", " + Text(a[1]) + ", " + Text(a[2]) + ")");
                case "Reverse": return Text("reverse(" + a[0] + ")");
                // dates and times
                case "Year": return Part("year");
                case "Month": return Part("month");
                case "Day": return Part("day");
                case "Hour": return Part("hour");
                case "Minute": return Part("minute");
                case "Second": return Int("floor(date_part('second', " + a[0] + "))");
                case "Millisecond": return "(" + Int("floor(date_part('milliseconds', " + a[0] + "))") + " % 1000)";
                case "DayOfYear": return Part("doy");
                // LOCALTIMESTAMP and now() hold the start time of the current transaction, so
                // every statement in one transaction reads the same value. SQL Server reads the
                // clock again for each statement.
                case "CurrentDateTime": return "LOCALTIMESTAMP";
                case "CurrentUtcDateTime": return "CAST(now() AT TIME ZONE 'UTC' AS timestamp without time zone)";
                case "CurrentDateTimeOffset": return "now()";
                case "TruncateTime": return "date_trunc('day', " + a[0] + ")";
                case "CreateDateTime": return "make_timestamp(" + string.Join(", ", a) + ")";
                case "CreateTime": return "make_time(" + string.Join(", ", a) + ")";
                case "AddYears": return Add("years");
                case "AddMonths": return Add("months");
                case "AddDays": return Add("days");
                case "AddHours": return Add("hours");
                case "AddMinutes": return Add("mins");
                case "AddSeconds": return Add("secs");
                case "AddMilliseconds": return "(" + a[0] + " + (" + a[1] + ") * interval '1 millisecond')";
                case "AddMicroseconds": return "(" + a[0] + " + (" + a[1] + ") * interval '1 microsecond')";
                case "AddNanoseconds": return "(" + a[0] + " + (" + a[1] + ") / 1000 * interval '1 microsecond')";
                case "DiffYears": return Int("date_part('year', " + a[1] + ") - date_part('year', " + a[0] + ")");
                case "DiffMonths": return Int("(date_part('year', " + a[1] + ") - date_part('year', " + a[0] + ")) * 12 + date_part('month', " + a[1] + ") - date_part('month', " + a[0] + ")");
                case "DiffDays": return "(CAST(" + a[1] + " AS date) - CAST(" + a[0] + " AS date))";
                case "DiffHours": return Int("(" + Epoch("hour", a[1]) + " - " + Epoch("hour", a[0]) + ") / 3600");
                case "DiffMinutes": return Int("(" + Epoch("minute", a[1]) + " - " + Epoch("minute", a[0]) + ") / 60");
                case "DiffSeconds": return Int(Epoch("second", a[1]) + " - " + Epoch("second", a[0]));
                // The elapsed time is floored instead of counting crossed boundaries as SQL
                // Server's DATEDIFF does. From 12:00:00.0009 to 12:00:00.0011 this gives
                // floor(0.2) = 0 where SQL Server gives 1, and a negative span of 0.2 ms gives -1.
                case "DiffMilliseconds": return Int("floor(date_part('epoch', " + a[1] + " - " + a[0] + ") * 1000)");
                case "DiffMicroseconds": return Int("floor(date_part('epoch', " + a[1] + " - " + a[0] + ") * 1000000)");
                case "DiffNanoseconds": return Int("floor(date_part('epoch', " + a[1] + " - " + a[0] + ") * 1000000000)");
                // numbers
                case "Abs": return "abs(" + a[0] + ")";
                case "Ceiling": return "ceiling(" + a[0] + ")";
                case "Floor": return "floor(" + a[0] + ")";
                case "Power": return "power(" + a[0] + ", " + a[1] + ")";
                case "Round":
                case "Truncate":
                    {
                        var name = fn.Name == "Round" ? "round(" : "trunc(";
                        // With no digit count, PostgreSQL's round on a double may send a half to
                        // the even neighbour (2.5 to 2), where SQL Server's ROUND takes halves
                        // away from zero (2.5 to 3). numeric arguments round halves away from zero
                        // in both.
                        if (a.Count == 1) return name + a[0] + ")";
                        if (Kind(f.Arguments[0].ResultType) == PrimitiveTypeKind.Decimal) return name + a[0] + ", " + a[1] + ")";
                        return "CAST(" + name + "CAST(" + a[0] + " AS numeric), " + a[1] + ") AS " + StandInProviderManifest.PgType(f.ResultType) + ")";
                    }
                case "BitwiseAnd": return "(" + a[0] + " & " + a[1] + ")";
                case "BitwiseOr": return "(" + a[0] + " | " + a[1] + ")";
                case "BitwiseXor": return "(" + a[0] + " # " + a[1] + ")";
                case "BitwiseNot": return "(~" + a[0] + ")";
                case "NewGuid": return "gen_random_uuid()";
                default:
                    throw new NotSupportedException("The SqlServer stand-in cannot yet translate the function Edm." + fn.Name);
            }
        }
    }
}
