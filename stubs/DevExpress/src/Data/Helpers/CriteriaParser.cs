// Stand-in for DevExpress Data (not served by any registry): reads a criteria string such as
// "[Name] = 'x' And Not [Price] Between(1, 5) Or Contains([Code], 'AB')".
using DevExpress.Data.Filtering;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace DevExpress.Data.Helpers
{
    internal class CriteriaParser
    {
        static readonly string[] functions = { "Contains", "StartsWith", "EndsWith", "IsNullOrEmpty", "IsNull" };
        readonly string text;
        int pos;

        CriteriaParser(string text) { this.text = text; }

        public static CriteriaOperator Parse(string criteria)
        {
            if (string.IsNullOrWhiteSpace(criteria)) return null;
            var parser = new CriteriaParser(criteria);
            var result = parser.ParseOr();
            parser.SkipSpace();
            if (parser.pos < criteria.Length) throw parser.Error("unexpected text");
            return result;
        }

        FormatException Error(string message)
        {
            return new FormatException($"Criteria '{text}': {message} at position {pos}.");
        }

        void SkipSpace()
        {
            while (pos < text.Length && char.IsWhiteSpace(text[pos])) pos++;
        }

        bool Symbol(string symbol)
        {
            SkipSpace();
            if (string.CompareOrdinal(text, pos, symbol, 0, symbol.Length) != 0) return false;
            pos += symbol.Length;
            return true;
        }

        /// <summary>
        /// Keywords match whole words, in any case.
        /// </summary>
        bool Keyword(string word)
        {
            SkipSpace();
            int end = pos + word.Length;
            if (end > text.Length || string.Compare(text, pos, word, 0, word.Length, StringComparison.OrdinalIgnoreCase) != 0) return false;
            if (end < text.Length && (char.IsLetterOrDigit(text[end]) || text[end] == '_')) return false;
            pos = end;
            return true;
        }

        void Expect(string symbol)
        {
            if (!Symbol(symbol)) throw Error($"'{symbol}' expected");
        }

        CriteriaOperator ParseOr()
        {
            var operands = new List<CriteriaOperator> { ParseAnd() };
            while (Keyword("Or") || Symbol("||")) operands.Add(ParseAnd());
            return operands.Count == 1 ? operands[0] : new GroupOperator(false, operands);
        }

        CriteriaOperator ParseAnd()
        {
            var operands = new List<CriteriaOperator> { ParseNot() };
            while (Keyword("And") || Symbol("&&")) operands.Add(ParseNot());
            return operands.Count == 1 ? operands[0] : new GroupOperator(true, operands);
        }

        CriteriaOperator ParseNot()
        {
            if (Keyword("Not")) return new UnaryOperator("Not", ParseNot());
            SkipSpace();
            if (pos + 1 < text.Length && text[pos] == '!' && text[pos + 1] != '=')
            {
                pos++;
                return new UnaryOperator("Not", ParseNot());
            }
            return ParseComparison();
        }

        CriteriaOperator ParseComparison()
        {
            var left = ParseAdditive();
            foreach (var op in new[] { "==", "<>", "!=", "<=", ">=", "=", "<", ">" })
            {
                if (Symbol(op))
                {
                    string kind = op == "==" ? "=" : op == "!=" ? "<>" : op;
                    return new BinaryOperator(left, ParseAdditive(), kind);
                }
            }
            if (Keyword("Like")) return new BinaryOperator(left, ParseAdditive(), "Like");
            if (Keyword("Is"))
            {
                bool not = Keyword("Not");
                if (!Keyword("Null")) throw Error("'Null' expected");
                var isNull = new UnaryOperator("IsNull", left);
                return not ? new UnaryOperator("Not", isNull) : (CriteriaOperator)isNull;
            }
            int save = pos;
            bool negate = Keyword("Not");
            if (Keyword("In"))
            {
                Expect("(");
                var inOperator = new InOperator(left, ParseList());
                return negate ? new UnaryOperator("Not", inOperator) : (CriteriaOperator)inOperator;
            }
            pos = save;
            if (Keyword("Between"))
            {
                Expect("(");
                var values = ParseList();
                if (values.Count != 2) throw Error("Between needs two values");
                return new BetweenOperator(left, values[0], values[1]);
            }
            return left;
        }

        /// <summary>
        /// Reads a comma separated list after its opening parenthesis, up to and including the
        /// closing one.
        /// </summary>
        List<CriteriaOperator> ParseList()
        {
            var list = new List<CriteriaOperator>();
            if (Symbol(")")) return list;
            do list.Add(ParseOr()); while (Symbol(","));
            Expect(")");
            return list;
        }

        CriteriaOperator ParseAdditive()
        {
            var left = ParseMultiplicative();
            while (true)
            {
                if (Symbol("+")) left = new BinaryOperator(left, ParseMultiplicative(), "+");
                else if (Symbol("-")) left = new BinaryOperator(left, ParseMultiplicative(), "-");
                else return left;
            }
        }

        CriteriaOperator ParseMultiplicative()
        {
            var left = ParseUnary();
            while (true)
            {
                if (Symbol("*")) left = new BinaryOperator(left, ParseUnary(), "*");
                else if (Symbol("/")) left = new BinaryOperator(left, ParseUnary(), "/");
                else if (Symbol("%")) left = new BinaryOperator(left, ParseUnary(), "%");
                else return left;
            }
        }

        /// <summary>
        /// Only minus is read as a unary operator. DevExpress's UnaryOperatorType also has Plus and
        /// BitwiseNot, and its BinaryOperatorType has BitwiseAnd, BitwiseOr and BitwiseXor; this
        /// parser reads none of them.
        /// </summary>
        CriteriaOperator ParseUnary()
        {
            SkipSpace();
            if (pos < text.Length && text[pos] == '-' && !(pos + 1 < text.Length && char.IsDigit(text[pos + 1])))
            {
                pos++;
                return new UnaryOperator("-", ParseUnary());
            }
            return ParsePrimary();
        }

        CriteriaOperator ParsePrimary()
        {
            SkipSpace();
            if (pos >= text.Length) throw Error("operand expected");
            char c = text[pos];
            if (c == '(')
            {
                pos++;
                var inner = ParseOr();
                Expect(")");
                return inner;
            }
            // A bracket always ends at the first ], so DevExpress's collection conditions are not
            // read. For example, in [Orders][[Amount] > 5].Count(), [Orders] becomes a property,
            // and Parse then throws on the text left over.
            if (c == '[')
            {
                int end = text.IndexOf(']', pos);
                if (end < 0) throw Error("']' expected");
                var name = text.Substring(pos + 1, end - pos - 1).Trim();
                pos = end + 1;
                return new OperandProperty(name);
            }
            if (c == '\'') return new OperandValue(ReadString());
            if (c == '#') return new OperandValue(ReadDelimited('#', s => DateTime.Parse(s, CultureInfo.InvariantCulture)));
            if (c == '{') return new OperandValue(ReadDelimited('}', s => Guid.Parse(s)));
            // DevExpress's Parse takes parameter values and fills each ? placeholder from them;
            // this stub has no such overload, and any ? throws.
            if (c == '?') throw Error("parameters are not supported");
            if (char.IsDigit(c) || c == '-' || c == '.') return new OperandValue(ReadNumber());
            if (Keyword("True")) return new OperandValue(true);
            if (Keyword("False")) return new OperandValue(false);
            if (Keyword("Null")) return new OperandValue(null);
            if (char.IsLetter(c) || c == '_')
            {
                int start = pos;
                while (pos < text.Length && (char.IsLetterOrDigit(text[pos]) || text[pos] == '_' || text[pos] == '.')) pos++;
                var name = text.Substring(start, pos - start);
                if (Symbol("("))
                {
                    // Only these five names are matched, in any case, to one spelling. Any other
                    // name, such as Upper or Iif, which DevExpress knows as FunctionOperatorType
                    // values, is kept as written and parsed without a check.
                    var known = functions.FirstOrDefault(f => string.Equals(f, name, StringComparison.OrdinalIgnoreCase));
                    return new FunctionOperator(known ?? name, ParseList());
                }
                return new OperandProperty(name);
            }
            throw Error("operand expected");
        }

        string ReadString()
        {
            var sb = new System.Text.StringBuilder();
            pos++;
            while (true)
            {
                if (pos >= text.Length) throw Error("unterminated string");
                if (text[pos] == '\'')
                {
                    if (pos + 1 < text.Length && text[pos + 1] == '\'') { sb.Append('\''); pos += 2; continue; }
                    pos++;
                    return sb.ToString();
                }
                sb.Append(text[pos++]);
            }
        }

        object ReadDelimited(char close, Func<string, object> convert)
        {
            int end = text.IndexOf(close, pos + 1);
            if (end < 0) throw Error($"'{close}' expected");
            var value = convert(text.Substring(pos + 1, end - pos - 1));
            pos = end + 1;
            return value;
        }

        /// <summary>
        /// Whole numbers are int (or long when too large); a dot makes a double. The suffixes m,
        /// f, d and L give decimal, float, double and long.
        /// </summary>
        object ReadNumber()
        {
            int start = pos;
            if (text[pos] == '-') pos++;
            while (pos < text.Length && (char.IsDigit(text[pos]) || text[pos] == '.')) pos++;
            var s = text.Substring(start, pos - start);
            var inv = CultureInfo.InvariantCulture;
            char suffix = pos < text.Length ? char.ToLowerInvariant(text[pos]) : ' ';
            if ("mfdl".IndexOf(suffix) >= 0 && !(pos + 1 < text.Length && char.IsLetterOrDigit(text[pos + 1]))) pos++;
            else suffix = ' ';
            switch (suffix)
            {
                case 'm': return decimal.Parse(s, inv);
                case 'f': return float.Parse(s, inv);
                case 'd': return double.Parse(s, inv);
                case 'l': return long.Parse(s, inv);
            }
            if (s.Contains(".")) return double.Parse(s, inv);
            return int.TryParse(s, NumberStyles.Integer, inv, out int i) ? (object)i : long.Parse(s, inv);
        }
    }
}
