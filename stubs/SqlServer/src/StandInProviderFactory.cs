// Stand-in for SQL Server (served here by PostgreSQL through Npgsql): the ADO.NET provider factory,
// registered in app.config under <system.data><DbProviderFactories> as "SqlServerStandIn".
using System.Data.Common;
using Npgsql;

namespace SqlServerStandIn
{
    public sealed class StandInProviderFactory : DbProviderFactory
    {
        public const string InvariantName = "SqlServerStandIn";
        public static readonly StandInProviderFactory Instance = new StandInProviderFactory();

        public override DbConnection CreateConnection() => new StandInConnection();
        public override DbCommand CreateCommand() => new StandInCommand();
        public override DbParameter CreateParameter() => new NpgsqlParameter();
        public override DbConnectionStringBuilder CreateConnectionStringBuilder() => new DbConnectionStringBuilder();
    }
}
