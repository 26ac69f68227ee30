// Stand-in for SQL Server (served here by PostgreSQL through Npgsql): tells EF whether any table of
// a model already exists, so an existing empty database is filled as it would be on SQL Server.
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Linq;

namespace SqlServerStandIn
{
    internal sealed class StandInTableExistenceChecker : TableExistenceChecker
    {
        public override bool AnyModelTableExistsInDatabase(ObjectContext context, DbConnection connection, IEnumerable<EntitySet> modelTables, string edmMetadataContextTableName)
        {
            var wanted = new HashSet<string>(modelTables.Select(t => PgNames.Fold(t.Schema ?? PgNames.DefaultSchema) + "." + PgNames.Fold(t.Table ?? t.Name)));
            if (wanted.Count == 0) return false;
            bool opened = false;
            if (connection.State != System.Data.ConnectionState.Open) { connection.Open(); opened = true; }
            try
            {
                using (var cmd = connection.CreateCommand())
                {
                    cmd.CommandText = StandInCommand.NativeMarker + "SELECT table_schema || '.' || table_name FROM information_schema.tables WHERE table_schema NOT IN ('pg_catalog', 'information_schema')";
                    using (var reader = cmd.ExecuteReader())
                        while (reader.Read())
                            if (wanted.Contains(reader.GetString(0))) return true;
                }
                return false;
            }
            finally
            {
                if (opened) connection.Close();
            }
        }
    }
}
