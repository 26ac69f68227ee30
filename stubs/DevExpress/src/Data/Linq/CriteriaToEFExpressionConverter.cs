// Stand-in for DevExpress Data (not served by any registry): turns criteria into a LINQ expression
// tree that Entity Framework can translate to SQL.
using DevExpress.Data.Filtering;
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace DevExpress.Data.Linq
{
    public class CriteriaToEFExpressionConverter
    {
        /// <summary>
        /// Set for in-memory filtering (grids): string functions then ignore case.
        /// </summary>
        internal bool IgnoreCase { get; set; }

        /// <summary>
        /// Builds the boolean body of a Where lambda over the given row expression.
        /// </summary>
        internal Expression Predicate(Expression row, CriteriaOperator criteria)
        {
            return AsBool(Build(row, criteria));
        }

        static Expression AsBool(Expression e)
        {
            if (e.Type == typeof(bool)) return e;
            if (e.Type == typeof(bool?)) return Expression.Equal(e, Expression.Constant(true, typeof(bool?)));
            throw new NotSupportedException($"Criteria part of type {e.Type.Name} is not a condition.");
        }

        Expression Build(Expression row, CriteriaOperator c)
        {
            switch (c)
            {
                case OperandProperty p:
                    return Property(row, p.PropertyName);
                case OperandValue v:
                    return Expression.Constant(v.Value);
                case GroupOperator g:
                    return g.Operands.Select(o => AsBool(Build(row, o))).Aggregate((a, b) => g.IsAnd ? Expression.AndAlso(a, b) : Expression.OrElse(a, b));
                case UnaryOperator u:
                    var operand = Build(row, u.Operand);
                    if (u.Kind == "Not") return Expression.Not(AsBool(operand));
                    if (u.Kind == "-") return Expression.Negate(operand);
                    return IsNull(operand);
                case InOperator i:
                    var left = Build(row, i.Left);
                    if (i.Values.Count == 0) return Expression.Constant(false);
                    return i.Values.Select(v => Compare(left, Build(row, v), "=")).Aggregate(Expression.OrElse);
                case BetweenOperator b:
                    var test = Build(row, b.Test);
                    return Expression.AndAlso(Compare(test, Build(row, b.Begin), ">="), Compare(test, Build(row, b.End), "<="));
                case BinaryOperator bin:
                    return Binary(Build(row, bin.Left), Build(row, bin.Right), bin.Kind);
                case FunctionOperator f:
                    return Function(row, f);
            }
            throw new NotSupportedException("Unknown criteria " + c);
        }

        /// <summary>
        /// Follows a dotted path such as "Country.Name"; a name is matched exactly first, then
        /// ignoring case.
        /// </summary>
        internal static Expression Property(Expression row, string path)
        {
            Expression e = row;
            foreach (var name in path.Split('.'))
            {
                var property = e.Type.GetProperty(name) ?? e.Type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (property == null) throw new ArgumentException($"{e.Type.Name} has no property '{name}'.");
                e = Expression.Property(e, property);
            }
            return e;
        }

        static Expression IsNull(Expression e)
        {
            if (e.Type.IsValueType && Nullable.GetUnderlyingType(e.Type) == null) return Expression.Constant(false);
            return Expression.Equal(e, Expression.Constant(null, e.Type));
        }

        Expression Binary(Expression left, Expression right, string kind)
        {
            switch (kind)
            {
                case "Like":
                    var pattern = (string)((ConstantExpression)right).Value;
                    // Only a % at either end of the pattern acts as a wildcard here. For example,
                    // "%ab%" becomes Contains("ab"), "ab%" becomes StartsWith("ab") and "%ab"
                    // becomes EndsWith("ab"). A % or _ inside the pattern, as in "a_b", stays
                    // literal text and falls through to an equality test. DevExpress criteria, by
                    // contrast, treat % and _ as wildcards anywhere in a Like pattern.
                    bool starts = pattern.EndsWith("%"), ends = pattern.StartsWith("%");
                    var core = Expression.Constant(pattern.Trim('%'));
                    if (starts && ends) return StringCall(left, core, "Contains");
                    if (starts) return StringCall(left, core, "StartsWith");
                    if (ends) return StringCall(left, core, "EndsWith");
                    return Compare(left, core, "=");
                case "+":
                case "-":
                case "*":
                case "/":
                case "%":
                    Unify(ref left, ref right);
                    var type = kind == "+" ? ExpressionType.Add : kind == "-" ? ExpressionType.Subtract : kind == "*" ? ExpressionType.Multiply : kind == "/" ? ExpressionType.Divide : ExpressionType.Modulo;
                    return Expression.MakeBinary(type, left, right);
            }
            return Compare(left, right, kind);
        }

        static Expression Compare(Expression left, Expression right, string kind)
        {
            Unify(ref left, ref right);
            if (left.Type == typeof(string) && kind != "=" && kind != "<>")
            {
                left = Expression.Call(typeof(string).GetMethod("Compare", new[] { typeof(string), typeof(string) }), left, right);
                right = Expression.Constant(0);
            }
            switch (kind)
            {
                case "=": return Expression.Equal(left, right);
                case "<>": return Expression.NotEqual(left, right);
                case "<": return Expression.LessThan(left, right);
                case "<=": return Expression.LessThanOrEqual(left, right);
                case ">": return Expression.GreaterThan(left, right);
                case ">=": return Expression.GreaterThanOrEqual(left, right);
            }
            throw new NotSupportedException("Unknown operator " + kind);
        }

        /// <summary>
        /// Brings both sides to one type: a constant takes the type of the other side, otherwise
        /// the narrower numeric side is widened; a nullable side makes both nullable.
        /// </summary>
        static void Unify(ref Expression left, ref Expression right)
        {
            if (left.Type == right.Type) return;
            if (right is ConstantExpression rc) { right = ConstantOf(rc.Value, left); if (right.Type == left.Type) return; }
            else if (left is ConstantExpression lc) { left = ConstantOf(lc.Value, right); if (right.Type == left.Type) return; }
            var l = Nullable.GetUnderlyingType(left.Type) ?? left.Type;
            var r = Nullable.GetUnderlyingType(right.Type) ?? right.Type;
            var target = l == r ? l : Rank(l) >= Rank(r) ? l : r;
            if (target.IsValueType && (left.Type != l || right.Type != r)) target = typeof(Nullable<>).MakeGenericType(target);
            if (left.Type != target) left = Expression.Convert(left, target);
            if (right.Type != target) right = Expression.Convert(right, target);
        }

        static int Rank(Type t)
        {
            return Array.IndexOf(new[] { typeof(byte), typeof(short), typeof(int), typeof(long), typeof(float), typeof(double), typeof(decimal) }, t);
        }

        static Expression ConstantOf(object value, Expression other)
        {
            var type = other.Type;
            if (value == null)
            {
                if (type.IsValueType && Nullable.GetUnderlyingType(type) == null) type = typeof(Nullable<>).MakeGenericType(type);
                return Expression.Constant(null, type);
            }
            var plain = Nullable.GetUnderlyingType(type) ?? type;
            object converted;
            if (plain.IsEnum) converted = value is string s ? Enum.Parse(plain, s) : Enum.ToObject(plain, value);
            else if (plain == typeof(string)) converted = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            else if (value is string text && plain != typeof(object)) converted = TypeDescriptor.GetConverter(plain).ConvertFromInvariantString(text);
            else if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(plain)) converted = Convert.ChangeType(value, plain, System.Globalization.CultureInfo.InvariantCulture);
            else return Expression.Constant(value);
            return Expression.Constant(converted, type);
        }

        Expression Function(Expression row, FunctionOperator f)
        {
            var args = f.Operands.Select(o => Build(row, o)).ToList();
            switch (f.Name)
            {
                case "Contains":
                case "StartsWith":
                case "EndsWith":
                    if (args.Count == 2) return StringCall(args[0], args[1], f.Name);
                    break;
                case "IsNullOrEmpty":
                    if (args.Count == 1) return Expression.Call(typeof(string).GetMethod("IsNullOrEmpty"), AsString(args[0]));
                    break;
                case "IsNull":
                    if (args.Count == 1) return IsNull(args[0]);
                    break;
            }
            // This stub converts only Contains, StartsWith and EndsWith with two arguments, and
            // IsNullOrEmpty and IsNull with one. Every other function, or another argument count,
            // throws here, whereas DevExpress's converter also translates functions such as Upper,
            // Lower and Len.
            throw new NotSupportedException($"Function {f.Name} with {args.Count} arguments is not supported.");
        }

        /// <summary>
        /// A null text never matches: the call is guarded by a null test.
        /// </summary>
        Expression StringCall(Expression text, Expression part, string method)
        {
            text = AsString(text);
            part = AsString(part);
            Expression target = text;
            if (IgnoreCase)
            {
                var lower = typeof(string).GetMethod("ToLower", Type.EmptyTypes);
                target = Expression.Call(text, lower);
                part = Expression.Call(part, lower);
            }
            var call = Expression.Call(target, typeof(string).GetMethod(method, new[] { typeof(string) }), part);
            return Expression.AndAlso(Expression.NotEqual(text, Expression.Constant(null, typeof(string))), call);
        }

        static Expression AsString(Expression e)
        {
            if (e.Type == typeof(string)) return e;
            if (e is ConstantExpression c) return Expression.Constant(Convert.ToString(c.Value, System.Globalization.CultureInfo.InvariantCulture), typeof(string));
            return Expression.Call(e, e.Type.GetMethod("ToString", Type.EmptyTypes));
        }
    }
}
