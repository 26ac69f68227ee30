// Stand-in for SQL Server (served here by PostgreSQL through Npgsql): SQL Server's dialect in the raw
// SQL the code hands to EF (Database.SqlQuery, ExecuteSqlCommand, a migration's Sql()), taken as far
// as the code uses it: GO between batches, [name] and "name" quoting (folded to lower case), N'...',
// GETDATE()/SYSDATETIME()/GETUTCDATE()/NEWID()/ISNULL/LEN/SERVERPROPERTY, COUNT as int, + next to a
// string literal, SQL Server type names in CAST, TOP n, IF [NOT] EXISTS (...) statement, CREATE OR
// ALTER VIEW, UPDATE ... SET ... FROM <the same table> JOIN ..., a string literal as column alias
// (AS 'name'), ^ as exclusive or, and DATEADD/DATEDIFF/DATENAME (functions of DatabaseSetup, their
// date part passed as text).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    public static class TSqlTranslator
    {
        enum Kind { Space, Word, Name, String, Number, Symbol }

        sealed class Token
        {
            public Kind Kind;
            public string Text;
            public Token(Kind kind, string text) { Kind = kind; Text = text; }
            public bool Is(string word) => Kind == Kind.Word && Text.Equals(word, StringComparison.OrdinalIgnoreCase);
            public bool IsSymbol(string s) => Kind == Kind.Symbol && Text == s;
            public override string ToString() => Text;
        }

        static readonly Regex Go = new Regex(@"^[ \t]*GO[ \t]*(?:--[^\r\n]*)?\r?$", RegexOptions.IgnoreCase | RegexOptions.Multiline);

        public static string Translate(string sql)
        {
            var batches = new List<string>();
            foreach (var batch in Go.Split(sql))
            {
                var tokens = Normalize(Tokenize(batch));
                if (tokens.All(t => t.Kind == Kind.Space || t.IsSymbol(";"))) continue;
                foreach (var statement in SplitStatements(tokens))
                {
                    var text = Statement(statement).Trim();
                    if (text.Length > 0) batches.Add(text);
                }
            }
            return string.Join("\n;\n", batches);
        }

        public static string TranslateExpression(string sql)
        {
            return Emit(Normalize(Tokenize(sql))).Trim();
        }

        // ---------------------------------------------------------------- tokens

        static List<Token> Tokenize(string s)
        {
            var list = new List<Token>();
            int i = 0;
            while (i < s.Length)
            {
                char c = s[i];
                int start = i;
                if (char.IsWhiteSpace(c))
                {
                    while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
                    list.Add(new Token(Kind.Space, s.Substring(start, i - start)));
                }
                else if (c == '-' && i + 1 < s.Length && s[i + 1] == '-')
                {
                    while (i < s.Length && s[i] != '\n') i++;
                    list.Add(new Token(Kind.Space, s.Substring(start, i - start)));
                }
                else if (c == '/' && i + 1 < s.Length && s[i + 1] == '*')
                {
                    int end = s.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = end < 0 ? s.Length : end + 2;
                    list.Add(new Token(Kind.Space, s.Substring(start, i - start)));
                }
                else if (c == '\'' || ((c == 'N' || c == 'n') && i + 1 < s.Length && s[i + 1] == '\''))
                {
                    if (c != '\'') i++;
                    var sb = new StringBuilder("'");
                    i++;
                    while (i < s.Length)
                    {
                        if (s[i] == '\'')
                        {
                            if (i + 1 < s.Length && s[i + 1] == '\'') { sb.Append("''"); i += 2; continue; }
                            i++;
                            break;
                        }
                        sb.Append(s[i++]);
                    }
                    list.Add(new Token(Kind.String, sb.Append('\'').ToString()));
                }
                else if (c == '[' || c == '"')
                {
                    char close = c == '[' ? ']' : '"';
                    var sb = new StringBuilder();
                    i++;
                    while (i < s.Length)
                    {
                        if (s[i] == close)
                        {
                            if (i + 1 < s.Length && s[i + 1] == close) { sb.Append(close); i += 2; continue; }
                            i++;
                            break;
                        }
                        sb.Append(s[i++]);
                    }
                    list.Add(new Token(Kind.Name, PgNames.Quote(sb.ToString())));
                }
                else if (char.IsLetter(c) || c == '_' || c == '@' || c == '#')
                {
                    while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '@' || s[i] == '#' || s[i] == '$')) i++;
                    list.Add(new Token(Kind.Word, s.Substring(start, i - start)));
                }
                else if (char.IsDigit(c) || (c == '.' && i + 1 < s.Length && char.IsDigit(s[i + 1])))
                {
                    while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                    if (i < s.Length && (s[i] == 'e' || s[i] == 'E'))
                    {
                        i++;
                        if (i < s.Length && (s[i] == '+' || s[i] == '-')) i++;
                        while (i < s.Length && char.IsDigit(s[i])) i++;
                    }
                    list.Add(new Token(Kind.Number, s.Substring(start, i - start)));
                }
                else
                {
                    string two = i + 1 < s.Length ? s.Substring(i, 2) : null;
                    if (two == "<>" || two == "!=" || two == ">=" || two == "<=" || two == "::" || two == "||") i += 2;
                    else i++;
                    list.Add(new Token(Kind.Symbol, s.Substring(start, i - start)));
                }
            }
            return list;
        }

        static string Emit(IEnumerable<Token> tokens) => string.Concat(tokens.Select(t => t.Text));

        static int Next(List<Token> t, int i)
        {
            i++;
            while (i < t.Count && t[i].Kind == Kind.Space) i++;
            return i;
        }

        static int Previous(List<Token> t, int i)
        {
            i--;
            while (i >= 0 && t[i].Kind == Kind.Space) i--;
            return i;
        }

        static int Closing(List<Token> t, int open)
        {
            int depth = 0;
            for (int i = open; i < t.Count; i++)
            {
                if (t[i].IsSymbol("(")) depth++;
                else if (t[i].IsSymbol(")") && --depth == 0) return i;
            }
            return t.Count - 1;
        }

        static readonly Dictionary<string, string> TypeNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "nvarchar", "varchar" }, { "nchar", "char" }, { "ntext", "text" }, { "datetime", "timestamp" },
            { "datetime2", "timestamp" }, { "smalldatetime", "timestamp" }, { "bit", "boolean" }, { "tinyint", "smallint" },
            { "uniqueidentifier", "uuid" }, { "varbinary", "bytea" }, { "binary", "bytea" }, { "image", "bytea" },
            { "money", "numeric(19,4)" }, { "smallmoney", "numeric(10,4)" }, { "float", "double precision" },
            { "datetimeoffset", "timestamptz" }, { "rowversion", "bytea" }, { "timestamp", "bytea" }
        };

        // Rewrites that need one token or a short run of them.
        static List<Token> Normalize(List<Token> t)
        {
            var castDepths = new Stack<int>();
            int depth = 0;
            for (int i = 0; i < t.Count; i++)
            {
                var tok = t[i];
                if (tok.IsSymbol("(")) { depth++; continue; }
                if (tok.IsSymbol(")"))
                {
                    if (castDepths.Count > 0 && castDepths.Peek() == depth) castDepths.Pop();
                    depth--;
                    continue;
                }
                if (tok.IsSymbol("+"))
                {
                    int p = Previous(t, i), n = Next(t, i);
                    if ((p >= 0 && t[p].Kind == Kind.String) || (n < t.Count && t[n].Kind == Kind.String)) tok.Text = "||";
                    continue;
                }
                if (tok.IsSymbol("^")) { tok.Text = "#"; continue; }
                if (tok.Kind != Kind.Word) continue;
                int next = Next(t, i);
                bool call = next < t.Count && t[next].IsSymbol("(");
                switch (tok.Text.ToUpperInvariant())
                {
                    case "GETDATE":
                    case "SYSDATETIME":
                    case "CURRENT_TIMESTAMP":
                        if (call) RemoveCall(t, i, next);
                        tok.Text = "LOCALTIMESTAMP";
                        break;
                    case "GETUTCDATE":
                    case "SYSUTCDATETIME":
                        if (call) RemoveCall(t, i, next);
                        tok.Text = "CAST(now() AT TIME ZONE 'UTC' AS timestamp)";
                        break;
                    case "NEWID":
                        if (call) tok.Text = "gen_random_uuid";
                        break;
                    case "ISNULL":
                        if (call) tok.Text = "COALESCE";
                        break;
                    case "LEN":
                        if (call) tok.Text = "char_length";
                        break;
                    case "SERVERPROPERTY":
                        if (call)
                        {
                            int close = Closing(t, next);
                            t.RemoveRange(i + 1, close - i);
                            tok.Text = "current_setting('server_version')";
                        }
                        break;
                    case "COUNT":
                        if (call)
                        {
                            int close = Closing(t, next);
                            int after = Next(t, close);
                            if (after < t.Count && t[after].Is("OVER")) break;
                            tok.Text = "CAST(" + tok.Text;
                            t.Insert(close + 1, new Token(Kind.Space, " AS integer)"));
                        }
                        break;
                    case "DATEADD":
                    case "DATEDIFF":
                    case "DATENAME":
                        int part = Next(t, next);
                        if (call && part < t.Count && t[part].Kind == Kind.Word) t[part] = new Token(Kind.String, PgNames.Literal(t[part].Text.ToLowerInvariant()));
                        break;
                    case "CAST":
                        if (call) castDepths.Push(depth + 1);
                        break;
                    case "AS":
                        if (next < t.Count && t[next].Kind == Kind.String)
                            t[next] = new Token(Kind.Name, PgNames.Quote(t[next].Text.Substring(1, t[next].Text.Length - 2).Replace("''", "'")));
                        else if (castDepths.Count > 0 && castDepths.Peek() == depth && next < t.Count && t[next].Kind == Kind.Word
                            && TypeNames.TryGetValue(t[next].Text, out var pgType))
                        {
                            int after = Next(t, next);
                            bool max = false;
                            if (after < t.Count && t[after].IsSymbol("("))
                            {
                                int close = Closing(t, after);
                                max = t.Skip(after).Take(close - after).Any(x => x.Is("max"));
                                if (max || pgType == "bytea" || pgType == "timestamp" || pgType.StartsWith("numeric")) t.RemoveRange(after, close - after + 1);
                            }
                            t[next].Text = max ? "text" : pgType;
                        }
                        break;
                    case "ALTER":
                        if (next < t.Count && t[next].Is("VIEW"))
                            tok.Text = "CREATE OR REPLACE";
                        break;
                    case "OR":
                        if (Previous(t, i) >= 0 && t[Previous(t, i)].Is("CREATE") && next < t.Count && t[next].Is("ALTER"))
                            t[next].Text = "REPLACE";
                        break;
                }
            }
            return t;
        }

        static void RemoveCall(List<Token> t, int word, int open)
        {
            int close = Closing(t, open);
            t.RemoveRange(word + 1, close - word);
        }

        // Statements in a batch, split at semicolons outside parentheses.
        static List<List<Token>> SplitStatements(List<Token> t)
        {
            var result = new List<List<Token>>();
            var current = new List<Token>();
            int depth = 0;
            foreach (var tok in t)
            {
                if (tok.IsSymbol("(")) depth++;
                else if (tok.IsSymbol(")")) depth--;
                if (depth == 0 && tok.IsSymbol(";"))
                {
                    result.Add(current);
                    current = new List<Token>();
                    continue;
                }
                current.Add(tok);
            }
            result.Add(current);
            return result.Where(s => s.Any(x => x.Kind != Kind.Space)).ToList();
        }

        // ---------------------------------------------------------------- statements

        static string Statement(List<Token> t)
        {
            int first = Next(t, -1);
            if (first >= t.Count) return "";
            var head = t[first];
            if (head.Is("SET"))
            {
                int n = Next(t, first);
                if (n < t.Count && (t[n].Is("NOCOUNT") || t[n].Is("ANSI_NULLS") || t[n].Is("QUOTED_IDENTIFIER"))) return "";
            }
            if (head.Is("IF")) return If(t, first);
            if (head.Is("UPDATE")) return Update(t, first);
            if (head.Is("SELECT")) return Top(t, first);
            return Emit(t);
        }

        static string If(List<Token> t, int first)
        {
            int i = Next(t, first);
            var condition = new StringBuilder();
            if (i < t.Count && t[i].Is("NOT")) { condition.Append("NOT "); i = Next(t, i); }
            if (i >= t.Count || !t[i].Is("EXISTS")) return Emit(t);
            int open = Next(t, i);
            int close = Closing(t, open);
            condition.Append("EXISTS " + Emit(t.GetRange(open, close - open + 1)));
            int body = Next(t, close);
            var rest = t.GetRange(body, t.Count - body);
            int b = Next(rest, -1);
            if (b < rest.Count && rest[b].Is("BEGIN"))
            {
                int e = rest.Count - 1;
                while (e > b && (rest[e].Kind == Kind.Space)) e--;
                if (rest[e].Is("END")) rest = rest.GetRange(b + 1, e - b - 1);
            }
            var inner = string.Join("\n;\n", SplitStatements(rest).Select(Statement));
            return "DO $do$ BEGIN IF " + condition + " THEN " + inner + "\n; END IF; END $do$";
        }

        static string Plain(List<Token> t, int from, int to)
        {
            return string.Concat(t.Skip(from).Take(to - from).Where(x => x.Kind != Kind.Space).Select(x => x.Text)).Replace("\"", "").ToLowerInvariant();
        }

        static string TableKey(string name)
        {
            return name.StartsWith("dbo.") ? name.Substring(4) : name;
        }

        static bool IsClauseWord(Token tok)
        {
            if (tok.Kind != Kind.Word) return false;
            switch (tok.Text.ToUpperInvariant())
            {
                case "INNER": case "LEFT": case "RIGHT": case "FULL": case "CROSS": case "OUTER": case "JOIN":
                case "ON": case "WHERE": case "GROUP": case "ORDER": case "AS": case "WITH":
                    return true;
            }
            return false;
        }

        // UPDATE x SET .. FROM x JOIN .. [WHERE ..]: PostgreSQL's FROM must not repeat the target, so
        // the target gets its own alias and is tied to the FROM's row by ctid.
        static string Update(List<Token> t, int first)
        {
            int set = -1, from = -1, where = -1, depth = 0;
            for (int i = first + 1; i < t.Count; i++)
            {
                if (t[i].IsSymbol("(")) depth++;
                else if (t[i].IsSymbol(")")) depth--;
                else if (depth == 0 && t[i].Kind == Kind.Word)
                {
                    if (set < 0 && t[i].Is("SET")) set = i;
                    else if (set >= 0 && from < 0 && t[i].Is("FROM")) from = i;
                    else if (from >= 0 && where < 0 && t[i].Is("WHERE")) where = i;
                }
            }
            if (set < 0) return Emit(t);
            StripSetQualifiers(t, set, from < 0 ? t.Count : from);
            if (from < 0) return Emit(t);
            var target = TableKey(Plain(t, first + 1, set));
            string match = null, matchName = null;
            int end = where < 0 ? t.Count : where;
            for (int i = from; i < end; i++)
            {
                if (!(t[i].Is("FROM") || t[i].Is("JOIN") || t[i].IsSymbol(","))) continue;
                int a = Next(t, i);
                if (a >= end || t[a].IsSymbol("(")) continue;
                int b = a;
                while (Next(t, b) < end && t[Next(t, b)].IsSymbol(".")) b = Next(t, Next(t, b));
                var name = Emit(t.GetRange(a, b - a + 1)).Trim();
                string alias = null;
                int c = Next(t, b);
                if (c < end && t[c].Is("AS")) c = Next(t, c);
                if (c < end && (t[c].Kind == Kind.Word || t[c].Kind == Kind.Name) && !IsClauseWord(t[c])) alias = t[c].Text;
                var key = TableKey(Plain(t, a, b + 1));
                if (key == target || (alias != null && alias.Replace("\"", "").ToLowerInvariant() == target))
                {
                    match = alias ?? name;
                    matchName = name;
                    break;
                }
            }
            if (match == null) return Emit(t);
            var sb = new StringBuilder("UPDATE " + matchName + " AS __upd " + Emit(t.GetRange(set, from - set)));
            sb.Append(Emit(t.GetRange(from, end - from)).TrimEnd());
            sb.Append("\nWHERE __upd.ctid = " + match + ".ctid");
            if (where >= 0) sb.Append(" AND (" + Emit(t.GetRange(where + 1, t.Count - where - 1)).Trim() + "\n)");
            return sb.ToString();
        }

        static void StripSetQualifiers(List<Token> t, int set, int end)
        {
            int depth = 0;
            int start = Next(t, set);
            for (int i = start; i < end; i++)
            {
                if (t[i].IsSymbol("(")) depth++;
                else if (t[i].IsSymbol(")")) depth--;
                if (i == start)
                {
                    int a = i;
                    while (true)
                    {
                        int dot = Next(t, a);
                        if (dot < end && t[dot].IsSymbol(".") && Next(t, dot) < end)
                        {
                            for (int k = a; k <= dot; k++) t[k].Text = "";
                            a = Next(t, dot);
                        }
                        else break;
                    }
                }
                if (depth == 0 && t[i].IsSymbol(",")) start = Next(t, i);
            }
        }

        // SELECT [DISTINCT] TOP n ... -> SELECT [DISTINCT] ... LIMIT n
        static string Top(List<Token> t, int first)
        {
            int i = Next(t, first);
            if (i < t.Count && t[i].Is("DISTINCT")) i = Next(t, i);
            if (i >= t.Count || !t[i].Is("TOP")) return Emit(t);
            int n = Next(t, i);
            string count;
            int last;
            if (n < t.Count && t[n].IsSymbol("("))
            {
                last = Closing(t, n);
                count = Emit(t.GetRange(n, last - n + 1));
            }
            else
            {
                last = n;
                count = t[n].Text;
            }
            t.RemoveRange(i, last - i + 1);
            return Emit(t).TrimEnd() + "\nLIMIT " + count;
        }
    }
}
