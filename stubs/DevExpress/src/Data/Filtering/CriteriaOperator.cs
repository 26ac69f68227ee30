// Stand-in for DevExpress Data (not served by any registry): filter criteria in DevExpress's criteria
// language, as the filter strings of commercial actions and grid filters store them.
using DevExpress.Data.Helpers;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace DevExpress.Data.Filtering
{
    public abstract class CriteriaOperator
    {
        /// <summary>
        /// Returns null for an empty string, as an empty filter selects everything.
        /// </summary>
        public static CriteriaOperator Parse(string criteria)
        {
            return CriteriaParser.Parse(criteria);
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            Write(sb);
            return sb.ToString();
        }

        internal abstract void Write(StringBuilder sb);

        /// <summary>
        /// Inside And/Or and after Not only a nested group needs parentheses.
        /// </summary>
        internal void WriteOperand(StringBuilder sb, bool logical = false)
        {
            bool wrap = this is GroupOperator || !logical && (this is BinaryOperator || this is UnaryOperator u && u.Kind != "-");
            if (wrap) sb.Append('(');
            Write(sb);
            if (wrap) sb.Append(')');
        }
    }

    /// <summary>
    /// These node classes are internal and keep each operator as a string Kind, whereas
    /// DevExpress's OperandProperty, BinaryOperator and the other node classes are public and carry
    /// an enum OperatorType. Outside this assembly, a parsed criterion can therefore only be turned
    /// back into text with ToString.
    /// </summary>
    internal class OperandProperty : CriteriaOperator
    {
        public readonly string PropertyName;
        public OperandProperty(string propertyName) { PropertyName = propertyName; }
        internal override void Write(StringBuilder sb) { sb.Append('[').Append(PropertyName).Append(']'); }
    }

    internal class OperandValue : CriteriaOperator
    {
        public readonly object Value;
        public OperandValue(object value) { Value = value; }

        internal override void Write(StringBuilder sb)
        {
            var inv = CultureInfo.InvariantCulture;
            switch (Value)
            {
                case null: sb.Append("Null"); break;
                case string s: sb.Append('\'').Append(s.Replace("'", "''")).Append('\''); break;
                case bool b: sb.Append(b ? "True" : "False"); break;
                case DateTime d: sb.Append('#').Append(d.ToString(d.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss", inv)).Append('#'); break;
                case Guid g: sb.Append('{').Append(g).Append('}'); break;
                case decimal m: sb.Append(m.ToString(inv)).Append('m'); break;
                case double d: sb.Append(d.ToString("R", inv)).Append(d % 1 == 0 ? ".0" : ""); break;
                case float f: sb.Append(f.ToString("R", inv)).Append('f'); break;
                case long l: sb.Append(l.ToString(inv)).Append('L'); break;
                case Enum e: sb.Append(Convert.ToInt64(e).ToString(inv)); break;
                default: sb.Append(Convert.ToString(Value, inv)); break;
            }
        }
    }

    /// <summary>
    /// Kind is the operator as written: = &lt;&gt; &lt; &lt;= &gt; &gt;= Like + - * / %.
    /// </summary>
    internal class BinaryOperator : CriteriaOperator
    {
        public readonly CriteriaOperator Left, Right;
        public readonly string Kind;
        public BinaryOperator(CriteriaOperator left, CriteriaOperator right, string kind) { Left = left; Right = right; Kind = kind; }

        internal override void Write(StringBuilder sb)
        {
            Left.WriteOperand(sb);
            sb.Append(' ').Append(Kind).Append(' ');
            Right.WriteOperand(sb);
        }
    }

    /// <summary>
    /// Kind is "Not", "-" or "IsNull".
    /// </summary>
    internal class UnaryOperator : CriteriaOperator
    {
        public readonly CriteriaOperator Operand;
        public readonly string Kind;
        public UnaryOperator(string kind, CriteriaOperator operand) { Kind = kind; Operand = operand; }

        internal override void Write(StringBuilder sb)
        {
            if (Kind == "IsNull") { Operand.WriteOperand(sb); sb.Append(" Is Null"); return; }
            sb.Append(Kind == "Not" ? "Not " : "-");
            Operand.WriteOperand(sb, Kind == "Not");
        }
    }

    internal class GroupOperator : CriteriaOperator
    {
        public readonly bool IsAnd;
        public readonly List<CriteriaOperator> Operands;
        public GroupOperator(bool isAnd, List<CriteriaOperator> operands) { IsAnd = isAnd; Operands = operands; }

        internal override void Write(StringBuilder sb)
        {
            for (int i = 0; i < Operands.Count; i++)
            {
                if (i > 0) sb.Append(IsAnd ? " And " : " Or ");
                Operands[i].WriteOperand(sb, true);
            }
        }
    }

    internal class InOperator : CriteriaOperator
    {
        public readonly CriteriaOperator Left;
        public readonly List<CriteriaOperator> Values;
        public InOperator(CriteriaOperator left, List<CriteriaOperator> values) { Left = left; Values = values; }

        internal override void Write(StringBuilder sb)
        {
            Left.WriteOperand(sb);
            sb.Append(" In (");
            WriteList(sb, Values);
            sb.Append(')');
        }

        internal static void WriteList(StringBuilder sb, IEnumerable<CriteriaOperator> operands)
        {
            bool first = true;
            foreach (var o in operands)
            {
                if (!first) sb.Append(", ");
                o.Write(sb);
                first = false;
            }
        }
    }

    internal class BetweenOperator : CriteriaOperator
    {
        public readonly CriteriaOperator Test, Begin, End;
        public BetweenOperator(CriteriaOperator test, CriteriaOperator begin, CriteriaOperator end) { Test = test; Begin = begin; End = end; }

        internal override void Write(StringBuilder sb)
        {
            Test.WriteOperand(sb);
            sb.Append(" Between(");
            InOperator.WriteList(sb, new[] { Begin, End });
            sb.Append(')');
        }
    }

    /// <summary>
    /// Contains, StartsWith, EndsWith, IsNullOrEmpty and IsNull(x) are the functions that can be
    /// turned into a query.
    /// </summary>
    internal class FunctionOperator : CriteriaOperator
    {
        public readonly string Name;
        public readonly List<CriteriaOperator> Operands;
        public FunctionOperator(string name, List<CriteriaOperator> operands) { Name = name; Operands = operands; }

        internal override void Write(StringBuilder sb)
        {
            sb.Append(Name).Append('(');
            InOperator.WriteList(sb, Operands);
            sb.Append(')');
        }
    }
}
