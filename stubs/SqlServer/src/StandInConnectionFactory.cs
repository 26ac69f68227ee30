// Stand-in for SQL Server (served here by PostgreSQL through Npgsql): EF's default connection
// factory (<entityFramework><defaultConnectionFactory>). A connection string is taken as SQL Server's
// form; a bare name becomes the database name on the base connection string.
using System.Data.Common;
using System.Data.Entity.Infrastructure;

namespace SqlServerStandIn
{
    public class StandInConnectionFactory : IDbConnectionFactory
    {
        readonly string _baseConnectionString;

        public StandInConnectionFactory() : this("server=127.0.0.1")
        {
        }

        public StandInConnectionFactory(string baseConnectionString)
        {
            _baseConnectionString = baseConnectionString;
        }

        public DbConnection CreateConnection(string nameOrConnectionString)
        {
            if (SqlConnectionStringTranslator.IsConnectionString(nameOrConnectionString))
                return new StandInConnection(nameOrConnectionString);
            var b = new DbConnectionStringBuilder { ConnectionString = _baseConnectionString };
            b["Database"] = nameOrConnectionString;
            return new StandInConnection(b.ConnectionString);
        }
    }
}
