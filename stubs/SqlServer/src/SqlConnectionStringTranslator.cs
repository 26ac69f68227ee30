// Stand-in for SQL Server (served here by PostgreSQL through Npgsql): turns a SQL Server connection
// string (server=..;database=..;uid=..;pwd=..) into Npgsql's form. Unknown SQL Server keywords are
// ignored, Trusted_Connection without a user name connects without a user name.
using System;
using System.Collections.Concurrent;
using System.Data.Common;
using Npgsql;

namespace SqlServerStandIn
{
    public static class SqlConnectionStringTranslator
    {
        static readonly ConcurrentDictionary<string, string> Cache = new ConcurrentDictionary<string, string>();

        public static string Translate(string connectionString)
        {
            if (string.IsNullOrWhiteSpace(connectionString)) return connectionString ?? "";
            return Cache.GetOrAdd(connectionString, s => Build(s).ConnectionString);
        }

        public static NpgsqlConnectionStringBuilder Build(string connectionString)
        {
            var source = new DbConnectionStringBuilder { ConnectionString = connectionString };
            var b = new NpgsqlConnectionStringBuilder();
            string user = null, password = null;
            foreach (string key in source.Keys)
            {
                var value = Convert.ToString(source[key]);
                switch (key.ToLowerInvariant().Replace(" ", ""))
                {
                    case "server":
                    case "datasource":
                    case "address":
                    case "addr":
                    case "networkaddress":
                    case "host":
                        SetServer(b, value);
                        break;
                    case "port":
                        b.Port = int.Parse(value);
                        break;
                    case "database":
                    case "initialcatalog":
                        b.Database = value.ToLowerInvariant();
                        break;
                    case "uid":
                    case "userid":
                    case "user":
                    case "username":
                        user = value;
                        break;
                    case "pwd":
                    case "password":
                        password = value;
                        break;
                    case "connecttimeout":
                    case "connectiontimeout":
                    case "timeout":
                        // SqlClient reads a timeout of 0 as no limit. Here 0 and anything below it
                        // become one second, and values over 1024 are cut to 1024.
                        b.Timeout = Math.Max(1, Math.Min(1024, int.Parse(value)));
                        break;
                    case "commandtimeout":
                        b.CommandTimeout = int.Parse(value);
                        break;
                    case "pooling":
                        b.Pooling = IsTrue(value);
                        break;
                    case "maxpoolsize":
                        b.MaxPoolSize = int.Parse(value);
                        break;
                    case "minpoolsize":
                        b.MinPoolSize = int.Parse(value);
                        break;
                    case "applicationname":
                    case "app":
                        b.ApplicationName = value;
                        break;
                    case "enlist":
                        b.Enlist = IsTrue(value);
                        break;
                }
            }
            if (string.IsNullOrEmpty(b.Host)) b.Host = "127.0.0.1";
            if (!string.IsNullOrEmpty(user)) b.Username = user;
            if (password != null) b.Password = password;
            b.SearchPath = PgNames.DefaultSchema + ",public";
            var zone = TimeZoneInfo.Local.Id;
            if (zone.Contains("/")) b.Timezone = zone;
            return b;
        }

        static void SetServer(NpgsqlConnectionStringBuilder b, string server)
        {
            server = server.Trim();
            var colon = server.IndexOf(':');
            // A protocol prefix of one to three characters before a colon, such as tcp: or np:, is
            // dropped, so the protocol it names is not used.
            if (colon > 0 && colon < 4) server = server.Substring(colon + 1);
            var comma = server.IndexOf(',');
            if (comma >= 0)
            {
                // 1433 is SQL Server's own port; the stand-in's server listens on PostgreSQL's.
                if (int.TryParse(server.Substring(comma + 1).Trim(), out var port) && port != 1433) b.Port = port;
                server = server.Substring(0, comma);
            }
            var slash = server.IndexOf('\\');
            // A named instance after the backslash is dropped, so every instance name on a host
            // reaches the same server.
            if (slash >= 0) server = server.Substring(0, slash);
            server = server.Trim();
            if (server == "." || server == "" || server.Equals("(local)", StringComparison.OrdinalIgnoreCase)
                || server.Equals("(localdb)", StringComparison.OrdinalIgnoreCase))
                server = "localhost";
            b.Host = server;
        }

        static bool IsTrue(string value)
        {
            value = value.Trim().ToLowerInvariant();
            return value == "true" || value == "yes" || value == "sspi";
        }

        internal static bool IsConnectionString(string nameOrConnectionString)
        {
            return nameOrConnectionString.IndexOf('=') >= 0;
        }
    }
}
