// Stand-in for DevExpress Data (not served by any registry): applies criteria to a query, either as
// an expression tree or as a System.Linq.Dynamic.Core where-string.
using DevExpress.Data.Filtering;
using System;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Text;

namespace DevExpress.Data.Linq.Helpers
{
    public static class CriteriaQueryableExtensions
    {
        /// <summary>
        /// Adds a Where over the query's element type; null criteria leave the query unfiltered.
        /// The result stays on the query's own provider, so Entity Framework runs it.
        /// </summary>
        public static IQueryable AppendWhere(this IQueryable source, CriteriaToEFExpressionConverter converter, CriteriaOperator criteria)
        {
            if (ReferenceEquals(criteria, null)) return source;
            var row = Expression.Parameter(source.ElementType, "x");
            var lambda = Expression.Lambda(converter.Predicate(row, criteria), row);
            var where = Expression.Call(typeof(Queryable), "Where", new[] { source.ElementType }, source.Expression, Expression.Quote(lambda));
            return source.Provider.CreateQuery(where);
        }
    }

    public static class CriteriaToWhereClauseHelper
    {
        /// <summary>
        /// Null criteria give "true". Text functions test for null first, so the clause can run
        /// in memory over objects with empty fields.
        /// </summary>
        public static string GetDynamicLinqWhere(CriteriaOperator criteria)
        {
            if (ReferenceEquals(criteria, null)) return "true";
            var sb = new StringBuilder();
            Write(sb, criteria);
            return sb.ToString();
        }

        static void Write(StringBuilder sb, CriteriaOperator c)
        {
            switch (c)
            {
                case OperandProperty p:
                    // np() stops a path such as Country.Name at a null reference.
                    sb.Append(p.PropertyName.Contains(".") ? "np(" + p.PropertyName + ")" : p.PropertyName);
                    return;
                case OperandValue v:
                    Literal(sb, v.Value);
                    return;
                case GroupOperator g:
                    Join(sb, g.Operands.Select(o => (Action)(() => Write(sb, o))), g.IsAnd ? " && " : " || ");
                    return;
                case UnaryOperator u:
                    if (u.Kind == "IsNull") { sb.Append('('); Write(sb, u.Operand); sb.Append(" == null)"); return; }
                    sb.Append(u.Kind == "Not" ? "!(" : "-(");
                    Write(sb, u.Operand);
                    sb.Append(')');
                    return;
                case InOperator i:
                    if (i.Values.Count == 0) { sb.Append("false"); return; }
                    Join(sb, i.Values.Select(v => (Action)(() => Binary(sb, i.Left, "==", v))), " || ");
                    return;
                case BetweenOperator b:
                    sb.Append('(');
                    Binary(sb, b.Test, ">=", b.Begin);
                    sb.Append(" && ");
                    Binary(sb, b.Test, "<=", b.End);
                    sb.Append(')');
                    return;
                case BinaryOperator bin:
                    if (bin.Kind == "Like") { Like(sb, bin.Left, (string)((OperandValue)bin.Right).Value); return; }
                    Binary(sb, bin.Left, bin.Kind == "=" ? "==" : bin.Kind == "<>" ? "!=" : bin.Kind, bin.Right);
                    return;
                case FunctionOperator f when (f.Name == "Contains" || f.Name == "StartsWith" || f.Name == "EndsWith") && f.Operands.Count == 2:
                    StringCall(sb, f.Operands[0], f.Name, f.Operands[1]);
                    return;
                case FunctionOperator f when f.Name == "IsNullOrEmpty" && f.Operands.Count == 1:
                    sb.Append("String.IsNullOrEmpty(");
                    Write(sb, f.Operands[0]);
                    sb.Append(')');
                    return;
                case FunctionOperator f when f.Name == "IsNull" && f.Operands.Count == 1:
                    Write(sb, new UnaryOperator("IsNull", f.Operands[0]));
                    return;
            }
            // Reached by any function other than Contains, StartsWith, EndsWith, IsNullOrEmpty and
            // IsNull with the argument counts matched above. DevExpress criteria offer many more
            // functions, which this stub does not write out.
            throw new NotSupportedException("Criteria not supported: " + c);
        }

        static void Join(StringBuilder sb, System.Collections.Generic.IEnumerable<Action> parts, string separator)
        {
            sb.Append('(');
            bool first = true;
            foreach (var part in parts)
            {
                if (!first) sb.Append(separator);
                part();
                first = false;
            }
            sb.Append(')');
        }

        static void Binary(StringBuilder sb, CriteriaOperator left, string op, CriteriaOperator right)
        {
            sb.Append('(');
            Write(sb, left);
            sb.Append(' ').Append(op).Append(' ');
            Write(sb, right);
            sb.Append(')');
        }

        static void StringCall(StringBuilder sb, CriteriaOperator text, string method, CriteriaOperator part)
        {
            sb.Append('(');
            Write(sb, text);
            sb.Append(" != null && ");
            Write(sb, text);
            sb.Append('.').Append(method).Append('(');
            Write(sb, part);
            sb.Append("))");
        }

        static void Like(StringBuilder sb, CriteriaOperator text, string pattern)
        {
            var core = new OperandValue(pattern.Trim('%'));
            // As in the expression-tree converter, only a leading or trailing % is a wildcard
            // here: "ab%" is written as StartsWith("ab"), while a % or _ inside the pattern is
            // compared as literal text. DevExpress treats both characters as wildcards anywhere in
            // a Like pattern.
            bool starts = pattern.EndsWith("%"), ends = pattern.StartsWith("%");
            if (starts || ends) StringCall(sb, text, starts && ends ? "Contains" : starts ? "StartsWith" : "EndsWith", core);
            else Binary(sb, text, "==", core);
        }

        static void Literal(StringBuilder sb, object value)
        {
            var inv = CultureInfo.InvariantCulture;
            switch (value)
            {
                case null: sb.Append("null"); break;
                case string s: sb.Append('"').Append(s.Replace("\\", "\\\\").Replace("\"", "\\\"")).Append('"'); break;
                case bool b: sb.Append(b ? "true" : "false"); break;
                case DateTime d: sb.Append(string.Format(inv, "DateTime({0}, {1}, {2}, {3}, {4}, {5})", d.Year, d.Month, d.Day, d.Hour, d.Minute, d.Second)); break;
                case Guid g: sb.Append("Guid(\"").Append(g).Append("\")"); break;
                case decimal m: sb.Append(m.ToString(inv)); break;
                case double d: sb.Append(d.ToString("R", inv)); break;
                case float f: sb.Append(f.ToString("R", inv)); break;
                default: sb.Append(Convert.ToString(value, inv)); break;
            }
        }
    }
}
