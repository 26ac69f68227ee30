// Stand-in for SQL Server (served here by PostgreSQL through Npgsql): names. SQL Server compares
// identifiers without regard to case, so every name is folded to lower case and quoted.
using System;
using System.Security.Cryptography;
using System.Text;

namespace SqlServerStandIn
{
    internal static class PgNames
    {
        public const string DefaultSchema = "dbo";

        public static string Fold(string name)
        {
            name = name.ToLowerInvariant();
            // SQL Server accepts identifiers of up to 128 characters. Here a name over 63 UTF-8
            // bytes is cut short and ends in an underscore and eight hex digits from its MD5 hash.
            if (Encoding.UTF8.GetByteCount(name) <= 63) return name;
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(name));
                var tail = "_" + BitConverter.ToString(hash, 0, 4).Replace("-", "").ToLowerInvariant();
                var head = name;
                while (Encoding.UTF8.GetByteCount(head) > 63 - tail.Length) head = head.Substring(0, head.Length - 1);
                return head + tail;
            }
        }

        public static string Quote(string name)
        {
            return "\"" + Fold(name).Replace("\"", "\"\"") + "\"";
        }

        // "dbo.Products", "[dbo].[Products]" or "Products" -> schema and table.
        public static void Split(string qualified, out string schema, out string table)
        {
            var parts = SplitParts(qualified);
            if (parts.Length >= 2) { schema = parts[parts.Length - 2]; table = parts[parts.Length - 1]; }
            else { schema = DefaultSchema; table = parts[0]; }
            if (string.IsNullOrEmpty(schema)) schema = DefaultSchema;
        }

        static string[] SplitParts(string name)
        {
            var list = new System.Collections.Generic.List<string>();
            var sb = new StringBuilder();
            char close = '\0';
            foreach (var ch in name)
            {
                if (close != '\0') { if (ch == close) close = '\0'; else sb.Append(ch); }
                else if (ch == '[') close = ']';
                else if (ch == '"') close = '"';
                else if (ch == '.') { list.Add(sb.ToString()); sb.Clear(); }
                else sb.Append(ch);
            }
            list.Add(sb.ToString());
            return list.ToArray();
        }

        public static string Table(string qualified)
        {
            Split(qualified, out var schema, out var table);
            return Quote(schema) + "." + Quote(table);
        }

        public static string Table(string schema, string table)
        {
            return Quote(string.IsNullOrEmpty(schema) ? DefaultSchema : schema) + "." + Quote(table);
        }

        // Index names are unique per table in SQL Server and per schema in PostgreSQL.
        public static string IndexName(string qualifiedTable, string index)
        {
            Split(qualifiedTable, out _, out var table);
            return Quote(table + "." + index);
        }

        public static string Literal(string s)
        {
            return "'" + s.Replace("'", "''") + "'";
        }
    }
}
